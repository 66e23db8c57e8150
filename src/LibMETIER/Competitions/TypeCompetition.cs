namespace LibMETIER.Competitions
{
    /// <summary>Competition type codes compared with Competition.TypeCompetition and match or statistic rows.</summary>
    public static class TypeCompetition
    {
        // Code 2 is the friendly: exhibition games, including national-team friendlies, which keep no
        // standings and are left out of the records (as Records_Equipes_SVC does with the literal 2).
        public const byte Amical = 2;
        public const byte Internationale_equipe = 2;
        public const byte CHAMPIO = 2;
    }
}
