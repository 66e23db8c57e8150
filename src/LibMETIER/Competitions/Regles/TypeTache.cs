namespace LibMETIER.Competitions.Regles
{
    /// <summary>Whether a staff contract is with a club or a national team (type_contrat of DYN_contrat_person).</summary>
    public enum TypeTache : byte
    {
        Clubs = 0,
        Nationales = 1
    }
}
