namespace LibCONSTANTES.Matchs
{
    /// <summary>Order in which a fixture is shown (Parameters.TYPE_AFFICHAGE_MATCHS).</summary>
    public static class Constantes_Matchs
    {
        /// <summary>Home team first.</summary>
        public const byte MATCH_AFFICHER_EXT_INT = 0;
        /// <summary>Away team first.</summary>
        public const byte MATCH_AFFICHER_INT_EXT = 1;
    }
}
