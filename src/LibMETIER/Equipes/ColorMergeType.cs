namespace LibMETIER.Equipes
{
    /// <summary>
    /// How an ImageToMerge layer is combined: tinted and blended over (Normal), drawn centred at
    /// its SpecificPosition (Middle), or used as an alpha mask (MaskTransparency).
    /// </summary>
    public enum ColorMergeType
    {
        Normal,
        Middle,
        MaskTransparency
    }
}
