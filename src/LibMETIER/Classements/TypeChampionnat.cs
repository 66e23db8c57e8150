namespace LibMETIER.Classements
{
    /// <summary>Scope of a league: a country's or a continent's.</summary>
    public enum TypeChampionnat : byte
    {
        Pays = 0,
        Continental = 1
    }
}
