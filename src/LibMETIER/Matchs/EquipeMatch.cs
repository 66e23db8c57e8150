using LibMETIER.Equipes;

namespace LibMETIER.Matchs
{
    /// <summary>
    /// Common base of a side in a played or simulated match.
    /// </summary>
    public abstract class EquipeMatch
    {
        public Equipe ObjetEquipe { get; set; }
        public int NbJoueur { get; set; }
        /// <summary>Average rating of the players on the sheet.</summary>
        public double Moyennej { get; set; }
        /// <summary>Cohesion for this match only (team cohesion plus the relationships bonus).</summary>
        public float CohesionDefensive { get; set; }
        public float CohesionOffensive { get; set; }
    }
}
