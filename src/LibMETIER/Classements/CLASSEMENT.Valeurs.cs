namespace LibMETIER.Classements
{
    /// <summary>Standings kinds of a phase, as compared with PhaseCompetition.TypeClassement.</summary>
    public static class CLASSEMENT
    {
        public const byte CLASSIQUE = 0;
        public const byte POULES = 1;
        public const byte CONFERENCES = 2;
        public const byte SANS_CLASSEMENT = 255;
    }
}
