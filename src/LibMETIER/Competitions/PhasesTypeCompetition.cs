namespace LibMETIER.Competitions
{
    /// <summary>Pseudo phase ids.</summary>
    public enum PhasesTypeCompetition
    {
        /// <summary>The whole competition (totals over every phase of the season).</summary>
        EN_FIN_DE_SAISON = 255
    }
}
