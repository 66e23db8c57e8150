namespace LibMETIER.Recompenses
{
    /// <summary>
    /// Award types with a special meaning; Statistiques is the statistics leader award.
    /// </summary>
    public enum TypeRecompenses : byte
    {
        Statistiques = 7
    }
}
