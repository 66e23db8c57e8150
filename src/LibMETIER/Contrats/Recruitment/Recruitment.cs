namespace LibMETIER.Contrats.Recruitment
{
    /// <summary>
    /// Recruitment-type values of a club team (EquipeClub.TypeRecrutement): the pro types come before Jeunes.
    /// </summary>
    public static class Recruitment
    {
        public const byte Jeunes = 2;
        /// <summary>Every team, pro and youth (the "all" filter value, as 100 is for sexes).</summary>
        public const byte ProAndJeunes = 100;
    }
}
