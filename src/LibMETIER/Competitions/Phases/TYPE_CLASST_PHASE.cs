namespace LibMETIER.Competitions.Phases
{
    /// <summary>Standings kinds of a phase, as compared with PhaseCompetition.TypeClassement.</summary>
    public static class TYPE_CLASST_PHASE
    {
        public const byte STANDARD = 0;
        public const byte POULES = 1;
        public const byte CONFERENCES = 2;
    }
}
