namespace LibCONSTANTES
{
    /// <summary>Type codes shared by several tables.</summary>
    public static class ConstantesType
    {
        /// <summary>Competition type of a match or statistic row (type_competition).</summary>
        public enum TYPE_COMPETITION : byte
        {
            MATCH_AMICAL = 2
        }
    }
}
