namespace LibMETIER.Contrats
{
    /// <summary>
    /// A transfer bid from one club (Idt_Emission) to the player's club (Idt_Reception).
    /// </summary>
    public class Transfert
    {
        public int Id { get; set; }
        public int Id_Joueur { get; set; }
        /// <summary>Bidding club.</summary>
        public int Idt_Emission { get; set; }
        /// <summary>Club that owns the player.</summary>
        public int Idt_Reception { get; set; }
        /// <summary>0 while unanswered; counts the contract offers sent on the bid, which closes at 4.</summary>
        public byte Accepte { get; set; }
        /// <summary>Transfer fee.</summary>
        public int Montant { get; set; }
    }
}
