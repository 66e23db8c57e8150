namespace LibMETIER.Biographies
{
    /// <summary>
    /// Kind of entry written to the news feed (priority byte of a SimulationInformation).
    /// </summary>
    public enum TypeJournalInformation : byte
    {
        /// <summary>A player broke a record.</summary>
        NouveauRecord = 10
    }
}
