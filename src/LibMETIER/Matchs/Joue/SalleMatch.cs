using LibMETIER.Equipes.Salle;

namespace LibMETIER.Matchs.Joue
{
    /// <summary>
    /// The hall of a played match: the home club's arena (null for national teams) and its look.
    /// </summary>
    public class SalleMatch
    {
        public SalleXML Salle { get; }
        /// <summary>Seats of all the stands, 0 without an arena.</summary>
        public int Capacite { get; }
        public EtatSalle EtatSalleObjet { get; }

        public SalleMatch(SalleXML salle, MatchJoue match)
        {
            Salle = salle;
            Capacite = salle?.getTribuneCapaciteTotale() ?? 0;
            EtatSalleObjet = new EtatSalle(this, match.Aleatoire);
        }
    }
}
