namespace LibMETIER.Contrats
{
    /// <summary>
    /// A player's contract: the terms shared by every kind of player contract.
    /// </summary>
    public class ContratJoueur : Contrat
    {
        /// <summary>How a signing was started; the value is the contract type it creates.</summary>
        public enum TypeSigningNegotiationEnum : byte
        {
            /// <summary>A club invites a youth player to join it: a youth contract (TypeContrat.Espoir).</summary>
            ProposerVenirDansLEquipe = 2
        }

        /// <summary>Values of TypeException for a player contract.</summary>
        public enum TypeExceptionJoueur : byte
        {
            /// <summary>Signed within the cap space, with no salary-cap exception.</summary>
            Normal = 1
        }

        public int Id_joueur { get; set; }
        /// <summary>Id of the team need that produced the offer (0 if none).</summary>
        public int IdBesoinAssocie { get; set; }
        /// <summary>Role granted to the player in the squad.</summary>
        public byte Statut { get; set; }
        public byte Responsabilite { get; set; }
        public byte Promesse { get; set; }
        /// <summary>Salary-cap exception used to sign the contract (see ContratType).</summary>
        public byte TypeException { get; set; }
        /// <summary>Yearly raise, in percent of the salary.</summary>
        public float Augmentation_annuelle { get; set; }
    }
}
