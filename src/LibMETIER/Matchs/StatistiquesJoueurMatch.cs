using LibMETIER.Statistiques;

namespace LibMETIER.Matchs
{
    /// <summary>
    /// A player's box score in the match being played, with the value used to pick the man of the match.
    /// </summary>
    public class StatistiquesJoueurMatch : StatistiquesJoueur
    {
        public double valeurHommeDuMatch { get; set; }
    }
}
