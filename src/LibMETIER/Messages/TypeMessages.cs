namespace LibMETIER.Messages
{
    /// <summary>
    /// Named mail types of the transfer market.
    /// </summary>
    public static class TypeMessages
    {
        /// <summary>Values of MessageEmail.TypeEmail for transfer mails.</summary>
        public enum MessageEmail
        {
            LettreTransfertEntrant = 39,
            LettreTransfertSortant = 40,
            FinOffreTransfertEchuTempsEquipe = 42,
            FinOffreTransfertEchuTempsJoueur = 43
        }
    }
}
