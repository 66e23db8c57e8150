using System;

namespace LibMETIER.Joueurs
{
    /// <summary>
    /// A scout's observation of a player over a period.
    /// </summary>
    public class ScoutingJoueur
    {
        public int Id { get; set; }
        public int JoueurId { get; set; }
        public int ScoutId { get; set; }
        public DateTime DateDebut { get; set; }
        public DateTime DateFin { get; set; }
    }
}
