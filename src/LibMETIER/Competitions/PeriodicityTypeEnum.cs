namespace LibMETIER.Competitions
{
    /// <summary>Period an individual award covers (same values as Calendrier.EnumPeriodicite).</summary>
    public enum PeriodicityTypeEnum
    {
        /// <summary>One matchday.</summary>
        CareerEvent = 0,
        Week = 1,
        Month = 2,
        Season = 3,
        Phase = 4
    }
}
