namespace LibCONSTANTES.Competitions.Clubs
{
    /// <summary>State of a contract row (accepte column of DYN_contrat and DYN_contrat_person).</summary>
    public enum ApprobationContrat : byte
    {
        /// <summary>Contract in force.</summary>
        accepté = 0,
        /// <summary>Contract ended and replaced (same code as a release by the club).</summary>
        remplacé = 1
    }
}
