using System;
using System.Collections.Generic;
using System.Linq;
using LibDAO.Entrainements;
using LibMEMOIRE.Partie;
using LibMETIER.Competitions.Clubs;
using LibMETIER.Entrainements;
using LibMETIER.Equipes;
using LibMETIER.Joueurs;
using LibMETIER.Scouting;
using LibMETIER.Statistiques;
using LibSVC.Equipes;
using LibSVC.Joueurs;
using LibTRANSVERSE.Helper;

namespace LibSVC.Entrainements
{
    /// <summary>
    /// Training plans of the playable teams (DYN_entrainement, DYN_entrainement_individuel): daily and monthly
    /// sessions, progress after a match, and the level a player can still reach.
    /// </summary>
    public static class Entrainement_SVC
    {
        private const string nomClasse = "Entrainement_SVC";

        /// <summary>Cohesion gained per hour of team training, for attack and defence.</summary>
        public class InformationEntrainement
        {
            public float CohesionAttaque { get; set; }
            public float CohesionDefense { get; set; }
        }

        private static readonly Dictionary<int, Entrainement> _entrainements = new Dictionary<int, Entrainement>();

        /// <summary>Loads every stored plan in memory (on game load).</summary>
        public static void LoadTrainings()
        {
            try
            {
                _entrainements.Clear();
                foreach (var entrainement in Entrainement_DAO.RechercherTousLesEntrainements())
                    _entrainements[entrainement.IDEquipe] = entrainement;
            }
            catch (Exception e)
            {
                Monitoring.Exception(e, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod("LoadTrainings"), Partie_Memoire.DateActuelle);
            }
        }

        /// <summary>Gives the team the default plan (medium intensity, 2 h team + 1 h individual) when it has none.</summary>
        public static void AjouterEntrainementEquipe(int idEquipe)
        {
            if (idEquipe <= 0 || _entrainements.ContainsKey(idEquipe)) return;
            var entrainement = new Entrainement(idEquipe, (byte)NiveauIntensite.Moyenne, 2, 1, 1, 1, false);
            Entrainement_DAO.InsererEntrainement(entrainement);
            _entrainements[idEquipe] = entrainement;
        }

        public static void SupprimerEntrainementEquipe(int idEquipe)
        {
            if (idEquipe <= 0) return;
            Entrainement_DAO.SupprimerEntrainement(idEquipe);
            _entrainements.Remove(idEquipe);
        }

        /// <summary>Index of the player's individual plan in the team plan, -1 when he has none.</summary>
        public static int ChercherEntrainementIndividuelJoueurParID(int idJoueur, Entrainement entrainement)
        {
            return entrainement == null ? -1 : entrainement.EntrainementsIndividuels.FindIndex(u => u.IdJoueur == idJoueur);
        }

        /// <summary>Cohesion per team hour: collective work builds defence a little faster than attack.</summary>
        public static InformationEntrainement RechercherInformationEntrainement(Entrainement entrainement)
        {
            float heures = entrainement.NombreHeureEquipe;
            float partEquipe = entrainement.NombreHeureTotal > 0 ? heures / entrainement.NombreHeureTotal : 0;
            return new InformationEntrainement
            {
                CohesionAttaque = 0.08f * heures * (0.5f + partEquipe),
                CohesionDefense = 0.1f * heures * (0.5f + partEquipe)
            };
        }

        /// <summary>
        /// Daily training of the teams the user controls: the day's hours are cut the day before and after a
        /// match, teams on holiday rest unless their plan says otherwise; shape, fatigue, satisfaction and cohesion
        /// follow.
        /// </summary>
        public static void EffectuerTousLesEntrainementsDesEquipesJouables()
        {
            if (!Partie_Memoire.EntrainementOn) return;
            foreach (int idEquipe in new[] { Partie_Memoire.Equipe_id, Partie_Memoire.EquipeNationaleId }.Where(id => id > 0).Distinct())
            {
                try
                {
                    Equipe equipe = Equipes_SVC.RechercherEquipeParId(idEquipe);
                    if (equipe == null) continue;
                    AjouterEntrainementEquipe(idEquipe);
                    Entrainement duJour = EntrainementDuJour(equipe, _entrainements[idEquipe]);
                    if (duJour == null) continue;
                    EtatJoueurs_SVC.ModifierFormeEtFatigueApresEntrainement(equipe, duJour);
                    foreach (int idJoueur in equipe.ListeJoueurs.ToList())
                    {
                        Joueur joueur = Joueurs_SVC.RechercherJoueurParId(idJoueur);
                        if (joueur == null) continue;
                        int index = ChercherEntrainementIndividuelJoueurParID(idJoueur, duJour);
                        EtatJoueurs_SVC.EvaluerSatisfactionJoueurApresEntrainement(joueur, duJour, index >= 0 ? duJour.EntrainementsIndividuels[index] : null);
                    }
                    Cohesion_SVC.ModificationCohesionEquipeParUnEntrainement(equipe, duJour, 1);
                }
                catch (Exception e)
                {
                    Monitoring.Exception(e, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod("EffectuerTousLesEntrainementsDesEquipesJouables"), Partie_Memoire.DateActuelle);
                }
            }
        }

        // The plan adjusted to the day, or null when the team does not train.
        private static Entrainement EntrainementDuJour(Equipe equipe, Entrainement plan)
        {
            if (equipe.EstEnVacances && !plan.EntrainementVacances) return null;
            var jour = new Entrainement(plan);
            DateTime aujourdhui = Partie_Memoire.DateActuelle.Date;
            var prochains = LibSVC.Calendriers.Calendrier_SVC.RechercherLesProchainsMatchsDesEquipes(new List<int> { equipe.IdEquipe });
            bool veille = prochains.Any(m => m.DateDuMatch.Date == aujourdhui.AddDays(1));
            if (prochains.Any(m => m.DateDuMatch.Date == aujourdhui)) return null;
            if (veille && plan.NombreHeuresVeilleMatch > 0)
                jour.NombreHeureTotal = Math.Min(jour.NombreHeureTotal, plan.NombreHeuresVeilleMatch);
            return jour;
        }

        /// <summary>
        /// Monthly progress of the players of every team with a plan: the harder and longer the training, the closer
        /// a player gets to his ceiling (young players progress, players past 30 decline).
        /// </summary>
        public static void EffectuerEntrainementMensuelEquipes()
        {
            foreach (var entrainement in _entrainements.Values.ToList())
            {
                try
                {
                    Equipe equipe = Equipes_SVC.RechercherEquipeParId(entrainement.IDEquipe);
                    if (equipe == null) continue;
                    foreach (int idJoueur in equipe.ListeJoueurs.ToList())
                    {
                        Joueur joueur = Joueurs_SVC.RechercherJoueurParId(idJoueur);
                        if (joueur == null) continue;
                        int index = ChercherEntrainementIndividuelJoueurParID(idJoueur, entrainement);
                        if (index >= 0 && entrainement.EntrainementsIndividuels[index].EstEnRepos) continue;
                        byte intensite = index >= 0 ? entrainement.EntrainementsIndividuels[index].Intensite : entrainement.Intensite;
                        double charge = entrainement.NombreHeureTotal * (0.5 + 0.25 * intensite) / 6.0;
                        double ecart = RechercherLeNiveauMaxEstimeDuJoueur(joueur, null) - joueur.EtatCivil.Moyenne;
                        double delta = joueur.EtatCivil.Age >= 30 ? -0.1 * (joueur.EtatCivil.Age - 29) * (1 - Math.Min(1, charge) / 2) * 0.2 : Math.Max(0, ecart) * 0.04 * charge;
                        FaireProgresser(joueur, delta);
                    }
                }
                catch (Exception e)
                {
                    Monitoring.Exception(e, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod("EffectuerEntrainementMensuelEquipes"), Partie_Memoire.DateActuelle);
                }
            }
        }

        /// <summary>
        /// Progress from playing: minutes on court against the competition's level move the player a little
        /// towards his ceiling (young players only gain when the level is above theirs).
        /// </summary>
        public static void AugmenterStatistiquesJoueurApresMatch(StatistiquesJoueur stats, CompetitionNiveauMoyen niveauCompetition)
        {
            try
            {
                if (stats == null || stats.TempsDeJeu <= 0) return;
                Joueur joueur = Joueurs_SVC.RechercherJoueurParId(stats.IdJoueur);
                if (joueur == null) return;
                double ecart = RechercherLeNiveauMaxEstimeDuJoueur(joueur, null) - joueur.EtatCivil.Moyenne;
                if (ecart <= 0) return;
                double niveau = niveauCompetition != null ? (niveauCompetition.Min_bon + niveauCompetition.Max_bon) / 2 : joueur.EtatCivil.Moyenne;
                double facteurNiveau = niveau >= joueur.EtatCivil.Moyenne ? 1.0 : 0.5;
                // 40 minutes against his level gives about 1% of the remaining gap.
                double gain = ecart * 0.01 * Math.Min(48, stats.TempsDeJeu) / 40.0 * facteurNiveau;
                FaireProgresser(joueur, gain);
            }
            catch (Exception e)
            {
                Monitoring.Exception(e, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod("AugmenterStatistiquesJoueurApresMatch"), Partie_Memoire.DateActuelle);
            }
        }

        // Moves every skill attribute (not potential, injury proneness, experience) by delta, then recomputes the
        // player's average and value and saves the attributes.
        private static void FaireProgresser(Joueur joueur, double delta)
        {
            if (delta == 0) return;
            for (byte type = JoueurAttributs.ATTRIBUT_DEFENSE_INT; type <= JoueurAttributs.ATTRIBUT_COLLECTIF; type++)
            {
                if (type == JoueurAttributs.ATTRIBUT_FREQUENCE_BLESSURE || type == JoueurAttributs.ATTRIBUT_EXPERIENCE) continue;
                joueur.Attributs.SetAttribut(type, joueur.Attributs.GetAttribut(type) + delta);
            }
            joueur.CalculerMoyenneJoueur(true);
            Joueurs_SVC.UpdateTousLesAttributsDuJoueur(joueur.Attributs);
        }

        /// <summary>
        /// Level the player can still reach: his potential (same scale as his average) weighed by age (all of it up
        /// to 21, none from 30); from a scouting report, the report's estimates replace the true values.
        /// </summary>
        public static double RechercherLeNiveauMaxEstimeDuJoueur(Joueur joueur, RapportScouting rapport)
        {
            double niveau = rapport != null ? rapport.NiveauJoueur : joueur.EtatCivil.Moyenne;
            double potentiel = rapport != null ? rapport.Potentiel : joueur.Attributs.PotentielDouble;
            int age = joueur.EtatCivil.Age;
            double part = age <= 21 ? 1.0 : age >= 30 ? 0.0 : (30 - age) / 9.0;
            return Math.Max(niveau, niveau + (potentiel - niveau) * part);
        }
    }
}
