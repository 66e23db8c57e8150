/*
 * Advances the game by one simulated day when run as a BackgroundWorker's DoWork handler. It may
 * autosave first, reads the day's stored events grouped by function name, and runs the daily,
 * weekly, monthly and fixed-date routines of the other services. It then handles each event group
 * in its own transaction, moves the game date forward, and simulates the matches of the day it
 * just left on a dedicated thread. Progress goes out both through ReportProgress and through the
 * shared static currentStatusSimulation byte. Every step reads the current date and team ids from
 * the shared Partie_Memoire state, so the order of steps decides which date each one sees.
 * NettoyerLaSaison is a separate entry point that archives and clears season data under two
 * transactions.
 */
using LibTRANSVERSE.Helper;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.SQLite;
using System.Linq;
using LibCONSTANTES.Parties;
using LibLOCA;
using LibSVC.Evenements;

namespace LibSVC.Partie
{
    public class Partie_SVC
    {
        private const string nomClasse = "Partie_SVC";
        public static string detailsSimulationsJours = string.Empty;
        /// <summary>
        /// Holds an enumStatusSimulation value cast to byte, moving from Start through the
        /// ProgressOfSimu steps to End as SimulerUnJour runs; being static, it is shared by all
        /// callers.
        /// </summary>
        public static byte currentStatusSimulation = 0;

        /// <summary>
        /// sender should be the BackgroundWorker; if it is anything else, progress reports are
        /// skipped but the day is still simulated.
        /// </summary>
        public static void SimulerUnJourWorker(object sender, DoWorkEventArgs e)
        {
            SimulerUnJour(sender, e);
        }

        private static void SimulerUnJour(object sender, DoWorkEventArgs e)
        {
            try
            {
                // The as-cast gives null when sender is not a BackgroundWorker, which is why every
                // ReportProgress call below is guarded.
                var worker = sender as BackgroundWorker;
                if (worker != null) worker.ReportProgress(0);
                currentStatusSimulation = (byte)enumStatusSimulation.Start;

                // Item1 is the connection handed to the event handlers and to the staff renewal;
                // when Item2 is true that connection is closed at the end of a run that reached
                // the last step.
                var dframe = LibBDD.Connexion_Bdd.getCurrentSQLiteConnection();

                var daysBetweenAutoSaves = GetDaysBetweenEachAutoSaves();
                // Example: with FrequenceAutoSave 1 the threshold is 15, so the save happens once
                // the counter reaches 15 and the counter goes back to 0; the counter is
                // incremented at the end of each completed day.
                if (LibMEMOIRE.Partie.Partie_Memoire.DaysSinceLastAutoSave >= daysBetweenAutoSaves)
                {
                    currentStatusSimulation = (byte)enumStatusSimulation.StartAutoSave;
                    LibBDD.Connexion_Bdd.SauvegarderPartie();
                    LibMEMOIRE.Partie.Partie_Memoire.DaysSinceLastAutoSave = 0;
                    currentStatusSimulation = (byte)enumStatusSimulation.EndAutoSave;
                }

                // Events are read for the current date before any step changes the date, and they
                // are grouped by Fonction.Nom so each group can be handled later inside its own
                // transaction.
                var listOfEventsByFonction =
                    Evenements.Evenement
                        .rechercherEvenementsParDate(LibMEMOIRE.Partie.Partie_Memoire.DateActuelle.Day,
                            LibMEMOIRE.Partie.Partie_Memoire.DateActuelle.Month,
                            LibMEMOIRE.Partie.Partie_Memoire.DateActuelle.Year)
                        .GroupBy(u => u.Fonction.Nom).Select(p => new
                        {
                            Fonction = p.Key,
                            Liste = p.ToList()
                        }).ToList();

                FaireEvenementsQuotidiens();

                // Monday runs the weekly messages and recruitment, Sunday builds the weekly
                // rewards, and other days do neither.
                switch (LibMEMOIRE.Partie.Partie_Memoire.DateActuelle.DayOfWeek)
                {
                    case DayOfWeek.Monday:
                        EffectuerLesFonctionsDuLundi();
                        break;
                    case DayOfWeek.Sunday:
                        LibSVC.Recompenses.Recompenses_SVC.GenererToutesRecompensesSemaines();
                        break;
                }

                if (worker != null) worker.ReportProgress(10);
                currentStatusSimulation = (byte)enumStatusSimulation.ProgressOfSimu10;
                LibSVC.Joueurs.Joueurs_SVC.FaireEvenementsQuotidiensJoueurs();
                LibSVC.Persons.Persons_SVC.FaireEvenementsQuotidiensCoachs();

                // Staff contract checks run only for teams the user manages; an id of 0 or less
                // means the user has no such team.
                if (LibMEMOIRE.Partie.Partie_Memoire.Equipe_id > 0)
                    LibSVC.Equipes.Staffs.Staff_SVC.VerifierLaFinDeContratDesMembresDuStaff(
                        LibSVC.Equipes.Equipes_SVC.RechercherEquipeParId(LibMEMOIRE.Partie.Partie_Memoire.Equipe_id));
                if (LibMEMOIRE.Partie.Partie_Memoire.EquipeNationaleId > 0)
                    LibSVC.Equipes.Staffs.Staff_SVC.VerifierLaFinDeContratDesMembresDuStaff(
                        LibSVC.Equipes.Equipes_SVC.RechercherEquipeParId(
                            LibMEMOIRE.Partie.Partie_Memoire.EquipeNationaleId));

                LibSVC.Contrats.Contrats_SVC.MettreLesContratsFinissants();

                if (worker != null) worker.ReportProgress(15);
                for (int i = 0; i < listOfEventsByFonction.Count; i++)
                {
                    var listOfEvents = listOfEventsByFonction[i].Liste;

                    // choisir_contrat events are reordered so that the event whose Arg_id points
                    // to the player with the higher EtatCivil.Moyenne is handled first.
                    if (listOfEventsByFonction[i].Fonction == "choisir_contrat")
                        listOfEvents =
                            listOfEvents.OrderByDescending(u =>
                                    LibSVC.Joueurs.Joueurs_SVC.RechercherJoueurParId(u.Arg_id).EtatCivil.Moyenne)
                                .ToList();

                    // Each group gets its own transaction; an exception stops that group's
                    // remaining events and is logged, yet finally still commits what already ran,
                    // and the next group continues.
                    var transaction = LibBDD.Connexion_Bdd.CommencerTransaction();
                    try
                    {
                        for (int j = 0; j < listOfEvents.Count; j++)
                            Evenements_SVC.GererJourSuivant(dframe.Item1, listOfEvents[j]);
                    }
                    catch (Exception ex)
                    {
                        LibTRANSVERSE.Helper.Monitoring.Exception(ex,
                            "Partie_SVCEvents > " + MethodInfoHelper.GetCurrentMethod("SimulerUnJour"),
                            LibMEMOIRE.Partie.Partie_Memoire.DateActuelle);
                    }
                    finally
                    {
                        LibBDD.Connexion_Bdd.CommiterTransaction(transaction);
                    }
                }

                if (worker != null) worker.ReportProgress(25);
                currentStatusSimulation = (byte)enumStatusSimulation.ProgressOfSimu25;
                // on vérifie si les competitions en attentes peuvent démarrer 
                LibSVC.Competitions.Phases.Phases_SVC.VerifierLesCompetitionsQuiAttendent();

                if (worker != null) worker.ReportProgress(35);
                currentStatusSimulation = (byte)enumStatusSimulation.ProgressOfSimu35;
                EffectuerTransfert();

                if (worker != null) worker.ReportProgress(45);
                currentStatusSimulation = (byte)enumStatusSimulation.ProgressOfSimu45;
                LibSVC.Entrainements.Entrainement_SVC.EffectuerTousLesEntrainementsDesEquipesJouables();
                LibSVC.Calendriers.Calendrier_SVC.CalculerLesCotesDeTousLesMatchs();

                if (worker != null) worker.ReportProgress(65);
                currentStatusSimulation = (byte)enumStatusSimulation.ProgressOfSimu65;
                // These date branches form an else-if chain: 10 June runs the staff renewal, the
                // DATE_FIN_SAISON day runs the season-end events, and 26 June runs player contract
                // renewal; only the first matching date runs.
                if (LibMEMOIRE.Partie.Partie_Memoire.DateActuelle.Day == 10 &&
                    LibMEMOIRE.Partie.Partie_Memoire.DateActuelle.Month == 6)
                    EffectuerLesRenouvellementsStaffFinDeSaison(dframe.Item1);
                else if (LibMEMOIRE.Partie.Partie_Memoire.DateActuelle.Day == Partie_CONSTANTES.DATE_FIN_SAISON.Day &&
                         LibMEMOIRE.Partie.Partie_Memoire.DateActuelle.Month ==
                         Partie_CONSTANTES.DATE_FIN_SAISON.Month)
                    EffectuerLesEvenementsDeFinDeSaison();
                else if (LibMEMOIRE.Partie.Partie_Memoire.DateActuelle.Day == 26 &&
                         LibMEMOIRE.Partie.Partie_Memoire.DateActuelle.Month == 6)
                    EffectuerLesRenouvellementsJoueurFinDeSaison();

                if (worker != null) worker.ReportProgress(70);
                currentStatusSimulation = (byte)enumStatusSimulation.ProgressOfSimu70;
                // The method checks for the 1st of the month itself, so it is safe to call every
                // day.
                EffectuerLesEvenementsDuPremierDuMois();

                // recherche des joueurs à scouter
                if (worker != null) worker.ReportProgress(80);
                currentStatusSimulation = (byte)enumStatusSimulation.ProgressOfSimu80;
                // On the 1st and the 15th, contracts refused in the previous month are removed,
                // while scouting of the user's own teams happens only on the 1st.
                if ((LibMEMOIRE.Partie.Partie_Memoire.DateActuelle.Day == 1) ||
                    (LibMEMOIRE.Partie.Partie_Memoire.DateActuelle.Day == 15))
                {
                    LibSVC.Contrats.Contrats_SVC.SupprimerLesContratsRefusesMoisPrecedent();
                    if (LibMEMOIRE.Partie.Partie_Memoire.DateActuelle.Day == 1)
                    {
                        LibSVC.Scouting.Scouting_SVC.ScouterLesJoueursDeMesEquipes();
                    }
                }
                // 1 July opens the season with world scouting and salary increases; 2 July resets
                // the arenas for the new season.
                if (LibMEMOIRE.Partie.Partie_Memoire.DateActuelle.Day == 1 && LibMEMOIRE.Partie.Partie_Memoire.DateActuelle.Month == 7)
                {
                    LibSVC.Scouting.Scouting_SVC.ScouterLesMeilleursJoueursDuMonde();
                    LibSVC.Contrats.GestionContrats.AugmenterSalaire();
                } else if (LibMEMOIRE.Partie.Partie_Memoire.DateActuelle.Day == 2 && LibMEMOIRE.Partie.Partie_Memoire.DateActuelle.Month == 7)
                {
                    LibSVC.Equipes.Salle_SVC.initSallesNouvelleSaison();
                }

                // mise a jour de la date de la partie
                var dateDuJourDeSimulation = LibMEMOIRE.Partie.Partie_Memoire.DateActuelle.AddDays(1);
                // The date moves forward before match simulation, so the simulation call gets the
                // new date minus one day, the day that was just simulated. The casts fit, since
                // day and month are at most 31 and 12.
                Date_SVC.MiseAJourDeLaDate((byte)dateDuJourDeSimulation.Day,
                    (byte)dateDuJourDeSimulation.Month, (short)dateDuJourDeSimulation.Year);

                // lance les simulations des matchs des autres équipes
                EffectuerLesSimulationsDesMatchs(
                    LibMEMOIRE.Partie.Partie_Memoire.DateActuelle.AddDays(-1));

                if (worker != null) worker.ReportProgress(100);
                currentStatusSimulation = (byte)enumStatusSimulation.End;

                // Setting these flags to 1 marks the league and calendar data as changed for the
                // interface.
                LibMEMOIRE.IHM.IHM_Memoire.Ligue_a_change = 1;
                LibMEMOIRE.IHM.IHM_Memoire.Calendrier_a_change = 1;

                LibMEMOIRE.Partie.Partie_Memoire.DaysSinceLastAutoSave++;

                if (dframe.Item2) dframe.Item1.Close();
            }
            catch (Exception ex)
            {
                // Any exception that escapes the inner handlers ends the day here, so the steps
                // after it are skipped, including the date change when it happens earlier.
                Monitoring.Exception(ex, "Partie_SVC > " + ex.Message);
            }
        }

        /// <summary>
        /// Maps the FrequenceAutoSave setting to a number of days: 1 gives 15, 2 gives 30, and 3 or
        /// any other value gives int.MaxValue, which the day counter will in practice never reach.
        /// </summary>
        private static int GetDaysBetweenEachAutoSaves()
        {
            switch (LibMEMOIRE.Partie.Partie_Memoire.FrequenceAutoSave)
            {
                case 1: return 15;
                case 2: return 30;
                case 3: return int.MaxValue;
                default: return int.MaxValue;
            }
        }

        private static void FaireEvenementsQuotidiens()
        {
            LibSVC.Messageries.Messagerie_SVC.EnvoyerUnMessagePourLesFinsDePeriodeDeRecrutement();
            // The flag passed is true only on the 1st of the month.
            LibSVC.Competitions.Clubs.CompetitionsClubs_SVC.FindTeamsPlayingInBetterCompetitions(
                LibMEMOIRE.Partie.Partie_Memoire.DateActuelle.Day == 1);
        }

        private static void EffectuerLesFonctionsDuLundi()
        {
            LibSVC.Messageries.Messagerie_SVC.EnvoyerUnMessagePourLesJoueursFinissants();
            // The youth recruitment step is skipped on Mondays in July.
            if (LibMEMOIRE.Partie.Partie_Memoire.DateActuelle.Month != 7)
            {
                LibSVC.Contrats.GestionContrats.RecrutementDesEquipesJeunesJouables();
            }
            LibSVC.Equipes.EquipesNationales_SVC.DebloquerEquipesNationalesBloquees();
        }

        /// <summary>
        /// Compar is the day whose matches are played. Each match of the user's club or national
        /// team whose coach is available is kept out of the thread's list, and the others are
        /// simulated on a new foreground thread at the highest priority.
        /// </summary>
        private static void EffectuerLesSimulationsDesMatchs(DateTime Compar)
        {
            try
            {
                //*** lancement du thread de simulation
                LibSVC.Simulations.simulation.thread1 =
                    new System.Threading.Thread(LibSVC.Simulations.simulation.routineThreadMatch);
                LibSVC.Simulations.simulation.thread1.Name = "thread 1";
                LibSVC.Simulations.simulation.thread1.IsBackground = false;
                LibSVC.Simulations.simulation.thread1.Priority = System.Threading.ThreadPriority.Highest;

                List<LibMETIER.Matchs.ParametresThreadSimulations> dataMatchs = new List<LibMETIER.Matchs.ParametresThreadSimulations>();
                // Reset so that a match picked on an earlier day is not offered again.
                LibSVC.Simulations.simulation.match_equipe = null;
                var matchs = LibSVC.Calendriers.Calendrier_SVC.RechercherMatchParDateSimulation(Compar, 0);
                bool isDone = false;

                int count = matchs.Count;
                int i;
                for (i = 0; i < count; i++)
                {
                    var matchDate = matchs[i].DateDuMatch;
                    // The search results are filtered again on day, month and year, so only
                    // matches dated exactly on Compar are handled.
                    if ((matchDate.Day == Compar.Day) &&
                        (matchDate.Month == Compar.Month) &&
                        (matchDate.Year == Compar.Year))
                    {
                        isDone = false;
                        // A club match is kept for the user only when the coach is available to
                        // train the club; otherwise it falls through to the national team check or
                        // the thread's list.
                        if (matchs[i].EquipeHome == LibMEMOIRE.Partie.Partie_Memoire.Equipe_id || matchs[i].EquipeAway == LibMEMOIRE.Partie.Partie_Memoire.Equipe_id)
                        {
                            if (LibSVC.Persons.Persons_SVC.EstCeQueLeCoachEstDisponiblePourEntrainer(LibMEMOIRE.Partie.Partie_Memoire.Coach_id, LibSVC.Equipes.EquipesClubs_SVC.RechercherEquipeParId(LibMEMOIRE.Partie.Partie_Memoire.Equipe_id)))
                            {
                                LibSVC.Simulations.simulation.match_equipe = matchs[i];
                                isDone = true;
                            }
                        }

                        // The national team is checked only when the club check has not already
                        // claimed this match.
                        if (!isDone && LibMEMOIRE.Partie.Partie_Memoire.EquipeNationaleId > 0)
                        {
                            if (matchs[i].EquipeHome == LibMEMOIRE.Partie.Partie_Memoire.EquipeNationaleId || matchs[i].EquipeAway == LibMEMOIRE.Partie.Partie_Memoire.EquipeNationaleId)
                            {
                                if (LibSVC.Persons.Persons_SVC.EstCeQueLeCoachEstDisponiblePourEntrainer(LibMEMOIRE.Partie.Partie_Memoire.Coach_id, LibSVC.Equipes.EquipesNationales_SVC.RechercherEquipeNationaleParId(LibMEMOIRE.Partie.Partie_Memoire.EquipeNationaleId)))
                                {
                                    // match_equipe is overwritten for each claimed match, so if
                                    // several are claimed it keeps the last one, while none of
                                    // them are simulated by the thread.
                                    LibSVC.Simulations.simulation.match_equipe = matchs[i];
                                    isDone = true;
                                }
                            }
                        }

                        if ((!isDone))
                        {
                            var ps = new LibMETIER.Matchs.ParametresThreadSimulations(matchs[i]);
                            dataMatchs.Add(ps);
                        }
                    }
                }

                // The claimed match is queued for the interface as a JouerUnMatch control, so the
                // user plays it instead of the thread.
                if (LibSVC.Simulations.simulation.match_equipe != null) LibMEMOIRE.IHM.IHM_Memoire.AjouterUnControleAAfficher("JouerUnMatch", LibSVC.Simulations.simulation.match_equipe);

                // Start passes the list as the thread's parameter object, and Join blocks this
                // method until every other match has been simulated.
                LibSVC.Simulations.simulation.thread1.Start(dataMatchs);
                LibSVC.Simulations.simulation.thread1.Join();
            }
            catch (Exception ex)
            {
                LibTRANSVERSE.Helper.Monitoring.Exception(ex,
                    "Partie_SVC > " + MethodInfoHelper.GetCurrentMethod("EffectuerLesSimulationsDesMatchs"),
                    LibMEMOIRE.Partie.Partie_Memoire.DateActuelle);
            }
        }

        private static void EffectuerLesEvenementsDeFinDeSaison()
        {
            try
            {
                // Runs on the day given by Partie_CONSTANTES.DATE_FIN_SAISON; an exception is
                // logged so the rest of the day still goes on.
                Evenements_SVC.routineThread27Juin();
            }
            catch (Exception ex)
            {
                LibTRANSVERSE.Helper.Monitoring.Exception(ex,
                    "Partie_SVC > " + MethodInfoHelper.GetCurrentMethod("EffectuerLesEvenementsDeFinDeSaison"),
                    LibMEMOIRE.Partie.Partie_Memoire.DateActuelle);
            }
        }

        private static void EffectuerLesRenouvellementsStaffFinDeSaison(SQLiteConnection connev)
        {
            LibSVC.Contrats.GestionContrats.EnvoyerA_Contrat_espoir(connev);
        }

        private static void EffectuerLesRenouvellementsJoueurFinDeSaison()
        {
            LibSVC.Contrats.GestionContrats.RenouvelerContrats();
        }

        private static void EffectuerTransfert()
        {
            try
            {
                // Team needs are updated before club coaches run their search, and both share one
                // try, so a failure in the first step skips the second.
                LibSVC.Contrats.GestionContrats.MAJBesoinEquipe();
                LibSVC.Contrats.BesoinJoueurEquipe_SVC.RechercherLesCoachsDesClubs();
            }
            catch (Exception ex)
            {
                LibTRANSVERSE.Helper.Monitoring.Exception(ex,
                    "Partie_SVC > " + MethodInfoHelper.GetCurrentMethod("EffectuerTransfert"),
                    LibMEMOIRE.Partie.Partie_Memoire.DateActuelle);
            }
        }

        private static void EffectuerLesEvenementsDuPremierDuMois()
        {
            try
            {
                var dateActuelle = LibMEMOIRE.Partie.Partie_Memoire.DateActuelle;
                if (dateActuelle.Day == 1)
                {
                    // All the monthly work shares one transaction that finally commits even after
                    // a logged exception, so the steps that ran before the failure are kept.
                    var tr = LibBDD.Connexion_Bdd.CommencerTransaction();
                    try
                    {
                        LibSVC.Recompenses.Recompenses_SVC.GenererToutesRecompensesMois();
                        LibSVC.Joueurs.Joueurs_SVC
                            .FaireProgresserTousLesJoueursJouablesMensuellementLanguesEtAffinites();
                        LibSVC.Joueurs.Interets_Equipes_SVC.SupprimerLesInteretsDontLaDateEstTerminee();
                        LibSVC.Objectifs.Satisfaction_SVC.SatisfactionEquipeMensuel();

                        // The bank step is skipped on 1 July.
                        if (dateActuelle.Month != 7)
                        {
                            LibSVC.Equipes.Clubs.Banque_SVC.FaireBanque();
                        }

                        // supprime les events dont le mois est le mois précédent
                        if (dateActuelle.Month == 1)
                        {
                            var es = LibSVC.Evenements.Evenement.rechercherEvenementsParDate(dateActuelle.Year - 1);
                            for (int i = 0; i < es.Count; i++)
                            {
                                Evenements_SVC.SupprimerEvenement(es[i]);
                            }
                        }
                        else
                        {
                            var es = LibSVC.Evenements.Evenement.rechercherEvenementsParDate(
                                dateActuelle.AddMonths(-1).Month, dateActuelle.Year);
                            for (int i = 0; i < es.Count; i++)
                            {
                                Evenements_SVC.SupprimerEvenement(es[i]);
                            }
                        }

                        LibSVC.Entrainements.Entrainement_SVC.EffectuerEntrainementMensuelEquipes();
                    }
                    catch (Exception ex)
                    {
                        LibTRANSVERSE.Helper.Monitoring.Exception(ex,
                            "Partie_SVC > " + MethodInfoHelper.GetCurrentMethod("EffectuerLesEvenementsDuPremierDuMois"));
                    }
                    finally
                    {
                        LibBDD.Connexion_Bdd.CommiterTransaction(tr);
                    }
                }
            }
            catch (Exception ex)
            {
                LibTRANSVERSE.Helper.Monitoring.Exception(ex,
                    "Partie_SVC > " + MethodInfoHelper.GetCurrentMethod("EffectuerLesEvenementsDuPremierDuMois"),
                    LibMEMOIRE.Partie.Partie_Memoire.DateActuelle);
            }
        }

        /// <summary>
        /// Opens the main and the statistics transactions together and commits both in finally,
        /// even after a logged failure. The steps run in order, so a failure skips the clears after
        /// it while the earlier ones are still committed.
        /// </summary>
        public static void NettoyerLaSaison()
        {
            var tr = LibBDD.Connexion_Bdd.CommencerTransaction();
            var tr2 = LibBDD.Connexion_Bdd.CommencerTransactionStats();
            try
            {
                //on charge la liste de toutes les infos joueurs pour modifier au fur à mesure
                LibSVC.Joueurs.Joueurs_SVC.CreateHastable();
                LibSVC.Statistiques.Statistiques_SVC.ArchiverToutesLesStatistiques();
                LibSVC.Statistiques.StatistiqueComplementaireEquipe_SVC.ViderLesStatistiquesComplementaires();
                // The bank table is cleared outright instead of being archived like the
                // statistics.
                LibDAO.Equipes.Clubs.Banque_DAO.ViderLaTable();
                //supprime les présences au stades
                LibSVC.Equipes.Salle_SVC.SupprimerTableAffluence();
                //supprime les contrat refusés
                LibDAO.Contrats.Contrats_DAO.SupprimerLesContratsRefuses();
                LibSVC.Contrats.BesoinJoueurEquipe_SVC.ViderTable();
                // Match archiving is the last step, so it is the one skipped by a failure in any
                // earlier clear.
                Evenements_SVC.ArchiverMatchs();
            }
            catch (Exception ex)
            {
                LibTRANSVERSE.Helper.Monitoring.Exception(ex,
                    "Partie_SVC > " + MethodInfoHelper.GetCurrentMethod("NettoyerLaSaison"),
                    LibMEMOIRE.Partie.Partie_Memoire.DateActuelle);
            }
            finally
            {
                LibBDD.Connexion_Bdd.CommiterTransaction(tr);
                LibBDD.Connexion_Bdd.CommiterTransactionStats(tr2);
            }
        }
    }
}
