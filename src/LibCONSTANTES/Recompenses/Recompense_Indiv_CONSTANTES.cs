namespace LibCONSTANTES.Recompenses
{
    /// <summary>Individual award type codes: players below 150, coaches from 150 (coach of the year).</summary>
    public static class Recompense_Indiv_CONSTANTES
    {
        private const byte PREMIER_TYPE_RECOMPENSE_COACH = 150;

        public static bool IsRecompenseJoueur(byte type_recompense)
        {
            return type_recompense < PREMIER_TYPE_RECOMPENSE_COACH;
        }

        public static bool IsRecompenseCoach(byte type_recompense)
        {
            return type_recompense >= PREMIER_TYPE_RECOMPENSE_COACH;
        }
    }
}
