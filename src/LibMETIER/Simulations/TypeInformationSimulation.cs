namespace LibMETIER.Simulations
{
    /// <summary>
    /// Title ids of news items built outside the statistics draw.
    /// </summary>
    public enum TypeInformationSimulation : byte
    {
        /// <summary>A record broken in a match.</summary>
        Recors = 7
    }
}
