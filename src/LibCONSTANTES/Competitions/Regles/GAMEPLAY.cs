namespace LibCONSTANTES.Competitions.Regles
{
    /// <summary>Ids and codes the standings code treats specially.</summary>
    public static class GAMEPLAY
    {
        /// <summary>Competitions with their own standings flow.</summary>
        public static class COMPETITIONS
        {
            /// <summary>The NBA-type league (divisions inside conferences).</summary>
            public const int ID_ASB_LIGUE = 44;
            public const int ID_NCAA = 71;
        }

        /// <summary>Kind of position a qualification or imposed final rank refers to (EnumTypePosition values).</summary>
        public static class CLASSEMENTS
        {
            public const byte TYPE_POSITION_CLASSEMENT_GENERAL = 0;
            public const byte TYPE_POSITION_CLASSEMENT_CONFERENCE = 2;
        }
    }
}
