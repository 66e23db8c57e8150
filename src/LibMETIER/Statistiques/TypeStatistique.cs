namespace LibMETIER.Statistiques
{
    /// <summary>
    /// Statistic a single-match record is about (same numbering as TypeRecord).
    /// </summary>
    public enum TypeStatistique : byte
    {
        Points = 1,
        Rebonds = 6,
        PassesDecisives = 11
    }
}
