using System;
using System.Collections.Generic;
using System.Linq;
using LibDAO.Equipes;
using LibMEMOIRE.Partie;
using LibMETIER.Equipes;
using LibSVC.Equipes;
using LibTRANSVERSE.Helper;

namespace LibSVC.Statistiques
{
    /// <summary>
    /// A team's running figures per competition (DYN_statistique_complementaire_equipe), kept in
    /// Equipe.StatsComplementaires: the current win (positive) or loss (negative) streak.
    /// </summary>
    public static class StatistiqueComplementaireEquipe_SVC
    {
        private const string nomClasse = "StatistiqueComplementaireEquipe_SVC";

        /// <summary>Rows grouped by team id (on game load).</summary>
        public static Dictionary<int, List<StatistiqueComplementaireEquipe>> RecupererListStatComplementaireParEquipe()
        {
            return StatistiqueComplementaireEquipe_DAO.RechercherToutesLesStatistiquesComplementaires()
                .GroupBy(s => s.IdEquipe)
                .ToDictionary(g => g.Key, g => g.ToList());
        }

        /// <summary>Starts the team's figures in the competition (streak 0) unless they exist.</summary>
        public static void InsererStatComplementaireEquipe(Equipe equipe, int idCompetition)
        {
            if (equipe == null || equipe.StatsComplementaires.Any(s => s.IdCompetition == idCompetition)) return;
            var stat = new StatistiqueComplementaireEquipe(equipe.IdEquipe, idCompetition, 0);
            StatistiqueComplementaireEquipe_DAO.InsererStatistiqueComplementaire(stat);
            equipe.StatsComplementaires.Add(stat);
        }

        /// <summary>After a match: the winner's streak grows (or restarts at 1), the loser's falls (or restarts at -1).</summary>
        public static void AjouterVictoireALaSerie(int idVainqueur, int idVaincu, int idCompetition)
        {
            try
            {
                MettreAJourLaSerie(idVainqueur, idCompetition, true);
                MettreAJourLaSerie(idVaincu, idCompetition, false);
            }
            catch (Exception e)
            {
                Monitoring.Exception(e, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod("AjouterVictoireALaSerie"), Partie_Memoire.DateActuelle);
            }
        }

        private static void MettreAJourLaSerie(int idEquipe, int idCompetition, bool victoire)
        {
            Equipe equipe = Equipes_SVC.RechercherEquipeParId(idEquipe);
            if (equipe == null) return;
            InsererStatComplementaireEquipe(equipe, idCompetition);
            var stat = equipe.StatsComplementaires.First(s => s.IdCompetition == idCompetition);
            stat.Serie = victoire ? (stat.Serie > 0 ? stat.Serie + 1 : 1) : (stat.Serie < 0 ? stat.Serie - 1 : -1);
            StatistiqueComplementaireEquipe_DAO.MettreAJourLaSerie(stat);
        }

        /// <summary>End of season: every team's figures are cleared.</summary>
        public static void ViderLesStatistiquesComplementaires()
        {
            StatistiqueComplementaireEquipe_DAO.ViderLaTable();
            foreach (var equipe in LibMEMOIRE.Equipes.EquipesClubs_Memoire.ListeEquipe.Where(e => e != null))
                equipe.StatsComplementaires.Clear();
            foreach (var equipe in LibMEMOIRE.Equipes.EquipesNationales_Memoire.ListeEquipe.Where(e => e != null))
                equipe.StatsComplementaires.Clear();
        }
    }
}
