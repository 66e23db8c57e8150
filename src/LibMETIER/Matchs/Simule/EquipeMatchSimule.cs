using System.Collections.Generic;
using System.Linq;
using LibCONSTANTES.Calendriers;
using LibMETIER.Calendrier;
using LibMETIER.Equipes;
using LibMETIER.Matchs.Joue.Coachs;
using LibMETIER.Persons;
using LibMETIER.Statistiques;

namespace LibMETIER.Matchs.Simule
{
    /// <summary>
    /// A side of a simulated match: its line-up entries (each with its JoueurMatch), coach, stake and team totals.
    /// </summary>
    public class EquipeMatchSimule : EquipeMatch
    {
        /// <summary>False when the side cannot play (empty slot or fewer than five players): the match is forfeited.</summary>
        public bool continuer { get; set; } = true;
        public List<CompositionEquipe> Joueurs { get; } = new List<CompositionEquipe>();
        public CoachMatch Coach { get; }
        /// <summary>Team totals of the match (sum of the players' lines once the match is simulated).</summary>
        public StatistiquesJoueur Stats { get; set; }
        public Calendrier_CONSTANTES.ImportanceGame ImportanceGameForTeam { get; }
        /// <summary>Stake of the match for the side, 0-100.</summary>
        public float ImportanceGameForTeamCoefficient { get; }

        public EquipeMatchSimule(Equipe equipe, Person coach, CalendrierMatch cm, Calendrier_CONSTANTES.ImportanceGame importance, float coefficientImportance)
        {
            ObjetEquipe = equipe;
            Coach = new CoachMatch(coach, coefficientImportance);
            ImportanceGameForTeam = importance;
            ImportanceGameForTeamCoefficient = coefficientImportance;
            Stats = new StatistiquesJoueur
            {
                IdEquipe = equipe?.IdEquipe ?? 0,
                IdMatch = cm.IdMatch,
                IdCompetition = cm.IdCompetition,
                IdPhase = cm.IdPhase,
                TypeCompetition = cm.Type_competition
            };
        }

        /// <summary>Puts a line-up entry on the sheet; entries without their player object are left out.</summary>
        public void AjouterJoueur(CompositionEquipe composition, CalendrierMatch cm)
        {
            JoueurMatch jm = composition?.JoueurObjetMatch;
            if (jm == null || jm.ObjetJoueur == null)
                return;
            jm.Stats.IdEquipe = ObjetEquipe.IdEquipe;
            jm.Stats.IdMatch = cm.IdMatch;
            jm.Stats.IdCompetition = cm.IdCompetition;
            jm.Stats.IdPhase = cm.IdPhase;
            jm.Stats.TypeCompetition = cm.Type_competition;
            Joueurs.Add(composition);
        }

        public JoueurMatch GetJoueur(int index)
        {
            return Joueurs[index].JoueurObjetMatch;
        }

        /// <summary>Average rating of the players on the sheet.</summary>
        public void CalculerMoyenne()
        {
            Moyennej = Joueurs.Count == 0 ? 0 : Joueurs.Average(u => u.JoueurObjetMatch.ObjetJoueur.EtatCivil.Moyenne);
        }
    }
}
