namespace LibMETIER.Calendriers.ChampionnatV2
{
    /// <summary>
    /// League news types written by the competition phases.
    /// </summary>
    public enum TypeMessageInformationChampionnatEnumere : short
    {
        /// <summary>Summary sent to the whole league when a competition ends.</summary>
        RESUMENATION_FIN_COMPETITION = 113
    }
}
