namespace LibCONSTANTES.Ressources.Technique
{
    /// <summary>Technical codes shared by the news ticker.</summary>
    public static class Constantes_Ressources
    {
        /// <summary>"None/all" value of a byte id (no statistic shown yet, all phases of a season).</summary>
        public const byte ID_ZERO_255 = 255;
        /// <summary>Competition type of the national cups.</summary>
        public const byte COMPETITION_TYPE_COUPE = 50;
    }
}
