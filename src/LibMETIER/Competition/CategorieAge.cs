namespace LibMETIER.Competition
{
    /// <summary>Age category of a competition or club calendar (Competition.CategorieAgeCalendrier values).</summary>
    public static class CategorieAge
    {
        public const byte Senior = 0;
        /// <summary>Women's competitions.</summary>
        public const byte Feminines = 2;
    }
}
