using LibMETIER.Equipes;
using LibMETIER.Joueurs;

namespace LibMETIER.Matchs
{
    /// <summary>
    /// A player on a match sheet: the player, his line-up entry and his box score for this match.
    /// </summary>
    public class JoueurMatch
    {
        public Joueur ObjetJoueur { get; set; }
        /// <summary>Box score; before the match TempsDeJeu holds the planned playing time (ms).</summary>
        public StatistiquesJoueurMatch Stats { get; set; }
        /// <summary>1 when the player starts the match.</summary>
        public byte CinqDepart { get; set; }
        /// <summary>Injury caught in this match: 0 none, 1 slight, 2 big (level given to Blessure.FindInjuryGames).</summary>
        public byte Blesse { get; set; }

        public JoueurMatch(Joueur joueur, int idEquipe, int idCompetition, int idPhase, byte cinqDepart, CompositionEquipe composition)
        {
            ObjetJoueur = joueur;
            // A starting post (1-5) in the line-up makes the player a starter whatever the caller passed.
            CinqDepart = composition != null && composition.Poste >= 1 && composition.Poste <= 5 ? (byte)1 : cinqDepart;
            Stats = new StatistiquesJoueurMatch
            {
                IdJoueur = joueur != null ? joueur.EtatCivil.IdJoueur : composition?.IdJoueur ?? 0,
                IdEquipe = idEquipe,
                IdCompetition = idCompetition,
                IdPhase = idPhase,
                CinqMajeur = CinqDepart,
                TempsDeJeu = composition?.TempsJeu ?? 0
            };
        }
    }
}
