using System;
using System.Collections.Generic;
using System.Linq;
using LibMETIER.Calendrier;
using LibMETIER.Statistiques;

namespace LibDAO.Statistiques
{
    /// <summary>
    /// Figures the awards are decided on, read from the box scores (DYN_statistiques_joueur) of a list of matches; the
    /// order of the phase of each match comes from STA_competition_phase.
    /// </summary>
    public class GererRecompenses_DAO
    {
        /// <summary>One line per player and team: averages per match over the matches played, with the matches started, the furthest phase and his first match (his match, in one round).</summary>
        public static List<StatistiquesMoyennes> InitialisationListStat(List<CalendrierMatch> matchs)
        {
            var retour = new List<StatistiquesMoyennes>();
            foreach (var groupe in InitialisationListStatAvecToutesLesStats(matchs).GroupBy(s => new { s.Id_joueur, s.Id_equipe }))
            {
                var ligne = new StatistiquesMoyennes { Id_joueur = groupe.Key.Id_joueur, Id_equipe = groupe.Key.Id_equipe, Match_id = groupe.First().Match_id };
                foreach (StatistiquesMoyennes match in groupe)
                    ligne.AjouterStatistiques(match, true);
                ligne.Diviser(ligne.Nb_match);
                retour.Add(ligne);
            }
            return retour;
        }

        /// <summary>One line per player and match played (Nb_match 1), for the matches of the list.</summary>
        public static List<StatistiquesMoyennes> InitialisationListStatAvecToutesLesStats(List<CalendrierMatch> matchs)
        {
            if (matchs == null || matchs.Count == 0)
                return new List<StatistiquesMoyennes>();
            Dictionary<int, int> ordres = Requete.Lire("SELECT id, ordre FROM STA_competition_phase WHERE id IN (@phases)",
                new { phases = matchs.Select(m => m.IdPhase).Distinct().ToList() }, r => Tuple.Create(Convert.ToInt32(r["id"]), Convert.ToInt32(r["ordre"])))
                .ToDictionary(t => t.Item1, t => t.Item2);
            return Statistiques_DAO.RechercherLesStatistiquesDesMatchs(matchs.Select(m => m.IdMatch).Distinct().ToList())
                .Select(s => new StatistiquesMoyennes(s) { OrdrePhaseMax = ordres.TryGetValue(s.IdPhase, out int ordre) ? ordre : 0 })
                .ToList();
        }
    }
}
