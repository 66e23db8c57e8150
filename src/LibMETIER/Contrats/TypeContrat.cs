namespace LibMETIER.Contrats
{
    /// <summary>
    /// Kinds of player contract (ContratJoueur.TypeContrat); 30 and above are the NBA kinds.
    /// </summary>
    public enum TypeContrat : byte
    {
        Normal = 0,
        /// <summary>Contract of a loaned player.</summary>
        Transfert = 1,
        Espoir = 2,
        PigisteMedical = 3,
        NBA_Normal = 30,
        NBA_Espoir = 31,
        NBA_Superstar = 32,
        NBA_Rose = 33,
        NBA_Designed = 34,
        NBA_Rookie = 35
    }
}
