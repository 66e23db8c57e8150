namespace LibMETIER.Competitions.Phases
{
    /// <summary>Round codes of knockout phases (same codes as Calendrier_CONSTANTES).</summary>
    public enum PHASE_ELIMINATION_TOUR
    {
        FINALE = 80
    }
}
