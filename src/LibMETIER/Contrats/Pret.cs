using System;

namespace LibMETIER.Contrats
{
    /// <summary>
    /// A loan offer: the player's club (IdtEmission) lends him to another club (IdtReception) from Date.
    /// </summary>
    public class Pret
    {
        public int Id { get; set; }
        public int Id_Joueur { get; set; }
        /// <summary>Club lending the player.</summary>
        public int IdtEmission { get; set; }
        /// <summary>Club receiving the player.</summary>
        public int IdtReception { get; set; }
        /// <summary>0 unanswered, 1 loan running, 2 loan over.</summary>
        public byte Accepte { get; set; }
        /// <summary>Start of the loan.</summary>
        public DateTime Date { get; set; }
    }
}
