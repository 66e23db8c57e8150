namespace LibMETIER.Calendrier
{
    /// <summary>
    /// How bad an injury drawn at training is.
    /// </summary>
    public enum SeriousnessInjury : byte
    {
        SlightInjury = 0,
        BigInjury = 1,
        SeriousInjury = 2
    }
}
