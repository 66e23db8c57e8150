namespace LibCONSTANTES.Calendriers
{
    /// <summary>Promotion/relegation vocabulary of the non-relegable-team rules.</summary>
    public static class AttributionPointsPromotionRelegation_CONSTANTES
    {
        /// <summary>Direction asked to CompetitionEquipeNonRelegable.EstCeQueLEquipePeutMonterOuDescendre (1 up, 0 down).</summary>
        public enum eTypePromotionRelegation : byte
        {
            Relegation = 0,
            Promotion = 1
        }
    }
}
