using System.Collections.Generic;

namespace LibMETIER.Contrats
{
    /// <summary>
    /// A team's recruitment need: the profile and price sought, and the players approached for it.
    /// </summary>
    public class BesoinJoueurEquipe
    {
        public int Id { get; set; }
        public int Id_equipe { get; set; }
        /// <summary>Kind of need; 5 is met by an NBA trade.</summary>
        public byte Type { get; set; }
        /// <summary>Progress of the search (2 offer sent, 3 trade sent, 5 interest shown...).</summary>
        public byte Phase { get; set; }
        /// <summary>Players already approached for this need.</summary>
        public List<int> Joueurs { get; set; } = new List<int>();
        public int Nationalite { get; set; }
        /// <summary>Yearly salary the team wants to pay.</summary>
        public int PrixSouhaite { get; set; }
        /// <summary>Highest yearly salary the team can pay.</summary>
        public int PrixMax { get; set; }
        /// <summary>Status sought (see StatutJoueurContrat).</summary>
        public byte Status { get; set; }
        public byte Poste { get; set; }
    }
}
