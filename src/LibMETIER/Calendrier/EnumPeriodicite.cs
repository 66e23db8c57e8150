namespace LibMETIER.Calendrier
{
    /// <summary>
    /// How often individual awards are given (the periodicity byte of the awards rules).
    /// </summary>
    public enum EnumPeriodicite : byte
    {
        Journee = 0,
        Semaine = 1,
        Mois = 2,
        Annuel = 3,
        Phase = 4
    }
}
