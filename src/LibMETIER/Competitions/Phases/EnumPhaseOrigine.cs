namespace LibMETIER.Competitions.Phases
{
    /// <summary>Special origin phase of a qualification rule.</summary>
    public enum EnumPhaseOrigine : byte
    {
        /// <summary>No phase: the competition's final ranking is read.</summary>
        PASDEPHASE = 255
    }
}
