namespace LibMETIER.Competitions.Phases
{
    /// <summary>Special phase order of a promotion/relegation rule.</summary>
    public enum OrdrePhaseRelegationPromotion : byte
    {
        /// <summary>The rule reads the competition's final ranking.</summary>
        Classement = 255
    }
}
