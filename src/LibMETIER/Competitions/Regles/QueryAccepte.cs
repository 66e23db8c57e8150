namespace LibMETIER.Competitions.Regles
{
    /// <summary>State of a contract or offer (the accepte column of DYN_contrat / DYN_contrat_person).</summary>
    public enum QueryAccepte : byte
    {
        /// <summary>Contract in force (same code as ApprobationContrat.accepté).</summary>
        ValidateContract = 0,
        /// <summary>Signed contract that starts at a later date (validated on that day; a loan's return contract).</summary>
        ContractInProgress = 1,
        /// <summary>Offer sent, the player is still thinking about it.</summary>
        EnvoyerEnvoyerContrat_EnReflexion = 2,
        /// <summary>Contract closed: ended, replaced or released by the club (a loaned player's old contract).</summary>
        ClubTerminateContract_GivePlayerFreedom = 4
    }
}
