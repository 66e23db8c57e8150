namespace LibMETIER.Competitions.Phases
{
    /// <summary>How teams are put in the first knockout round (STA_competition_phase.type_repartition).</summary>
    public static class TypesRepartitionPhase
    {
        /// <summary>Seeded from the brackets.</summary>
        public const byte Brackets = 0;
        /// <summary>Random draw.</summary>
        public const byte Aleatoire = 1;
    }
}
