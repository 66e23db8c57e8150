namespace LibCONSTANTES.Systemes
{
    /// <summary>Team defence vocabulary.</summary>
    public static class Defenses_CONSTANTES
    {
        /// <summary>Defence a team plays (DYN_systemes.defense, EquipeMatchJoue.TypeDefense).</summary>
        public enum DefenseType : byte
        {
            OneOnOne = 0,
            // Man-to-man is the half-court individual defence.
            ManToMan = OneOnOne,
            IndividualWholeCourt = 1,
            ZoneMatch2_3 = 2,
            ZoneMatch3_2 = 3,
            ZoneMatch1_3_1 = 4,
            ZonePress = 5
        }
    }
}
