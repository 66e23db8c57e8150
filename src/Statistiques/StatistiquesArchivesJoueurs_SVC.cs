using System;
using System.Collections.Generic;
using System.Linq;
using LibDAO.Statistiques;
using LibMETIER.Statistiques;

namespace LibSVC.Statistiques
{
    /// <summary>Season totals of the players archived at the end of each season (DYN_statistiques_archives_joueur).</summary>
    public static class StatistiquesArchivesJoueurs_SVC
    {
        public static List<StatistiquesArchivesJoueur> RechercherLesStatsArchiveesDeLEquipe(int idEquipe)
        {
            return Statistiques_DAO.RechercherLesStatsArchiveesDeLEquipe(idEquipe);
        }

        public static List<StatistiquesArchivesJoueur> RechercherLesStatsArchiveesDeLaCompetition(int idCompetition)
        {
            return Statistiques_DAO.RechercherLesStatsArchiveesDeLaCompetition(idCompetition);
        }

        /// <summary>
        /// Sums a player's match lines played up to dateMax into one total per team and competition (and per phase
        /// when parPhase), friendlies left out when sansMatchsAmicaux; the totals are stored when enregistrer.
        /// </summary>
        public static List<StatistiquesArchivesJoueur> CalculerLesStatistiquesAArchiver(int idJoueur, bool enregistrer, DateTime dateMax,
            List<TupleStatsAndDatePlayer> statistiques, bool parPhase, bool sansMatchsAmicaux)
        {
            var archives = statistiques
                .Where(s => s.Item1.IdJoueur == idJoueur && s.Item2 <= dateMax)
                .Where(s => !sansMatchsAmicaux || s.Item1.TypeCompetition != (byte)LibCONSTANTES.ConstantesType.TYPE_COMPETITION.MATCH_AMICAL)
                .GroupBy(s => new { s.Item1.IdEquipe, s.Item1.IdCompetition, s.Item1.TypeCompetition, IdPhase = parPhase ? s.Item1.IdPhase : 0 })
                .Select(g =>
                {
                    var archive = new StatistiquesArchivesJoueur(idJoueur, g.Key.IdEquipe, g.Key.IdCompetition, g.Key.TypeCompetition, g.Key.IdPhase);
                    foreach (var ligne in g)
                        archive.AjouterStatistiques(ligne.Item1, ligne.Item2);
                    return archive;
                })
                .ToList();
            if (enregistrer)
                foreach (var archive in archives)
                    Statistiques_DAO.InsererStatistiquesArchivees(archive);
            return archives;
        }
    }
}
