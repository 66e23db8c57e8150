using System.Collections.Generic;
using LibMETIER.Calendrier;
using LibMETIER.Classements;
using LibMETIER.Competitions;
using LibMETIER.Competitions.Clubs;

namespace LibSVC.Recompenses.Helpers
{
    /// <summary>
    /// Season of one head coach, candidate to the coach-of-the-year award: his team's standing, its squad level
    /// and payroll, and the matches he coached. CalculerCoeff scores how far he took the team beyond its means.
    /// </summary>
    public class ResultatCoachAnnee
    {
        private readonly Classement _classement;
        private readonly bool _classementConference;
        private readonly double _masseSalariale;

        public ResultatCoachAnnee(int idCoach, int idEquipe, Classement classement, Competition competition,
            bool classementConference, double masseSalariale, List<CalendrierMatch> matchsCoach)
        {
            IdCoach = idCoach;
            _classement = classement;
            _classementConference = classementConference;
            _masseSalariale = masseSalariale;
            NombreMatchsCoach = matchsCoach == null ? 0 : matchsCoach.Count;
            IdConference = classementConference && classement is ClassementConference conf ? conf.Conference : 0;
            // Club squads are read from the club list, national squads from the player pool.
            MoyenneJoueurs = competition is CompetitionClub
                ? Equipes.EquipesClubs_SVC.GetMoyenneEquipe(idEquipe)
                : Equipes.Equipes_SVC.RechercherMoyenneEquipe(idEquipe);
        }

        public int IdCoach { get; }
        /// <summary>Conference of the team when the award is given per conference, else 0.</summary>
        public int IdConference { get; }
        /// <summary>Average rating of the team's players.</summary>
        public double MoyenneJoueurs { get; }
        /// <summary>Matches of the team coached by him this season.</summary>
        public int NombreMatchsCoach { get; }
        /// <summary>Score set by CalculerCoeff; the best score wins.</summary>
        public double CoeffCalcul { get; private set; }

        /// <summary>
        /// Scores the season: 2 points per place gained over the rank the squad level suggests (rangMoyenne,
        /// 1 = best squad among the candidates), 10 x the winning percentage, and up to 5 points for a payroll
        /// below the candidates' highest (masseMax, 0 when payrolls are not compared).
        /// </summary>
        public void CalculerCoeff(double masseMax, int rangMoyenne)
        {
            int position = _classementConference && _classement is ClassementConference conf && conf.PositionConference > 0
                ? conf.PositionConference
                : _classement.Position;
            int matchs = _classement.Victoires + _classement.Defaites;
            double pourcentage = matchs > 0 ? (double)_classement.Victoires / matchs : 0;
            double economie = masseMax > 0 ? 1 - _masseSalariale / masseMax : 0;
            CoeffCalcul = 2.0 * (rangMoyenne - position) + 10.0 * pourcentage + 5.0 * economie;
        }
    }
}
