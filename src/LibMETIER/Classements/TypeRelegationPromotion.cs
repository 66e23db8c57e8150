namespace LibMETIER.Classements
{
    /// <summary>Direction of a promotion/relegation rule (CompetitionRelegationPromotion.Type).</summary>
    public enum TypeRelegationPromotion : byte
    {
        Promotion = 1,
        Relegation = 0
    }
}
