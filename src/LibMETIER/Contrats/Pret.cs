using System;

namespace LibMETIER.Contrats
{
    /// <summary>
    /// A loan offer: the club IdtEmission asks the player of the club IdtReception until Date.
    /// </summary>
    public class Pret
    {
        public int Id { get; set; }
        public int Id_Joueur { get; set; }
        /// <summary>Club asking for the player, who plays for it during the loan.</summary>
        public int IdtEmission { get; set; }
        /// <summary>Club that owns and lends the player.</summary>
        public int IdtReception { get; set; }
        /// <summary>0 unanswered, 1 loan running, 2 loan over.</summary>
        public byte Accepte { get; set; }
        /// <summary>End of the loan: the player's return contract starts that day.</summary>
        public DateTime Date { get; set; }
    }
}
