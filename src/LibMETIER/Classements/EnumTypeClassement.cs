namespace LibMETIER.Classements
{
    /// <summary>How the teams of a previous phase are ranked to fill brackets.</summary>
    public enum EnumTypeClassement : byte
    {
        PARPOINTS = 0,
        PARPOULES = 1,
        PARTAILLEPOULE = 2
    }
}
