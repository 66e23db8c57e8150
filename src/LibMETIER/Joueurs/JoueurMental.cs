using System.Collections.Generic;

namespace LibMETIER.Joueurs
{
    /// <summary>
    /// Mind of a player: character traits (1-20), what he cares about (1-5) and the clubs' interest in him.
    /// </summary>
    public class JoueurMental
    {
        public byte Sociabilite { get; set; }
        public byte BesoinSociabilite { get; set; }
        public byte Travail { get; set; }
        public byte Patience { get; set; }
        public byte Diplomatie { get; set; }
        public byte Confiance { get; set; }
        public byte Comprehension { get; set; }
        public byte InteretPourVille { get; set; }
        public byte InteretPourArgent { get; set; }
        public byte InteretPourRenommeeEquipe { get; set; }
        public List<JoueurInteret> ListeInterets { get; set; } = new List<JoueurInteret>();
    }
}
