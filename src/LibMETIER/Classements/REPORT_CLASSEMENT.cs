namespace LibMETIER.Classements
{
    /// <summary>Whether a phase starts from the standings of the previous phase.</summary>
    public enum REPORT_CLASSEMENT : byte
    {
        NON = 0,
        DEPUIS_CLASSEMENT_PRECEDENT = 1,
        DEPUIS_PLAYOFFS_PRECEDENTS = 2
    }
}
