/*
 * Reads a saved game's SQLite database and loads the chosen save into shared static stores such as
 * Partie_Memoire. RechercherLesInformationsDeLaPartie builds the summary shown for one save: coach
 * name, team label, current date, logo and national-team country. InitialiserLaPartie sets the
 * load order: the date, then the game parameters and allowed competitions, then tutorials, systems
 * and the remaining data, then teams, contracts, matches, players and persons, and last a pass
 * over matches. ChargerParametresPartie and the routine loaders take the current connection from
 * Connexion_Bdd and close or reset it only when the tuple's second item is true.
 */
using System;
using System.Collections.Generic;
using LibMETIER.Partie;
using LibMETIER.Competitions.Clubs;
using LibMEMOIRE.Partie;
using LibMEMOIRE.Options;
using LibMEMOIRE.Joueurs;
using LibBDD;
using LibDAO.Joueurs;
using LibDAO.Persons;
using LibLOCA;
using LibSVC.Evenements;
using LibSVC.Tutoriels;
using System.ComponentModel;
using LibTRANSVERSE.Helper;
using LibSVC.Systemes;
using LibSVC.Entrainements;
using LibMEMOIRE.Contrats;
using System.Data.SQLite;
using LibSVC.Joueurs;
using LibSVC.Classements;
using System.Diagnostics;
using LibSVC.Options;
using LibSVC.Contrats;
using LibSVC.Competitions;
using LibSVC.Competitions.Clubs;
using LibSVC.Simulations;
using LibMETIER.Geographie;

namespace LibSVC.Partie
{
    public class Charger_SVC
    {
        /// <summary>
        /// Prefixed to every Monitoring message so each logged exception names the class it came
        /// from.
        /// </summary>
        private const string nomClasse = "Charger_SVC";

        /// <summary>
        /// Static flag set to false when InitialiserLaPartie starts and set to true only when every
        /// load step has returned; it stays false after a failed load.
        /// </summary>
        public static bool IsLoadingDone = false;

        /// <summary>
        /// Renvoyer les informations relative à la partie donnée en paramètre
        /// </summary>
        public static ListePartie RechercherLesInformationsDeLaPartie(string nomPartie)
        {
            // Stays null when no person has attribut_controle_user=1, when either coach name part
            // is empty, or when any query throws, so callers must handle null.
            ListePartie resListePartie = null;
            try
            {
                // Connection for the named save; the using block disposes it even when a query
                // throws.
                using (var cnx = Connexion_Bdd.ProvisoireDocument(nomPartie))
                {
                    // In encrypted saves the coach and club names are stored compressed, and this
                    // flag decides whether they go through DecompressString below.
                    bool isCrypted = Connexion_Bdd.IsDatabaseCrypted(cnx);

                    // Coach
                    string coachNom = "";
                    string coachPrenom = "";

                    // Equipe
                    int equipeId = 0;
                    string equipeNom = "";
                    string equipeLogo = "";

                    // Contenu associé
                    Pays equipeNationalePays = null;

                    // Date
                    int date_jour = 0;
                    int date_mois = 0;
                    int date_annee = 0;

                    // Only the first row of DYN_param_partie is read; with no row the path stays
                    // empty.
                    string path_mod_associe = string.Empty;
                    using (SQLiteCommand cmd = new SQLiteCommand("SELECT * FROM DYN_param_partie", cnx))
                    {
                        using (SQLiteDataReader reader_param_partie = cmd.ExecuteReader())
                        {
                            if (reader_param_partie.Read())
                            {
                                path_mod_associe = Convert.ToString(reader_param_partie["path_mod_associe"]);
                            }
                            reader_param_partie.Close();
                        }
                    }

                    // Informations coach
                    using (SQLiteCommand cmd = new SQLiteCommand("SELECT * FROM DYN_person WHERE attribut_controle_user=1", cnx))
                    {
                        // Only the first user-controlled person is used; with none, nothing below
                        // runs and the method returns null.
                        using (SQLiteDataReader reader_person = cmd.ExecuteReader())
                        {
                            if (reader_person.Read())
                            {
                                coachNom = Convert.ToString(reader_person["nom"]);
                                coachPrenom = Convert.ToString(reader_person["prenom"]);
                                // An id of 0 means no club; for the national team id below, 0
                                // means no national team.
                                equipeId = Convert.ToInt32(reader_person["equipe_id"]);
                                int equipeNationaleId = Convert.ToInt32(reader_person["equipe_nationale_id"]);

                                // Informations équipe
                                if (equipeId > 0)
                                {
                                    // Nom + logo
                                    using (SQLiteCommand cmdEquipe = new SQLiteCommand("SELECT nom_court_equipe FROM DYN_equipe WHERE id_equipe=" + equipeId, cnx))
                                    {
                                        // A missing row gives a null scalar, which
                                        // Convert.ToString turns into an empty string.
                                        equipeNom = Convert.ToString(cmdEquipe.ExecuteScalar());
                                    }

                                    // Decompression has to happen here, before the country name is
                                    // appended, so only the stored club name goes through
                                    // DecompressString.
                                    if (isCrypted)
                                        equipeNom = String_Utils.DecompressString(equipeNom, "RechercherLesInformationsDeLaPartie");

                                    // The logo abbreviation is used as stored, with no
                                    // decompression.
                                    using (SQLiteCommand cmdEquipeLogo = new SQLiteCommand("SELECT abrev_logo FROM DYN_equipe WHERE id_equipe=" + equipeId, cnx))
                                    {
                                        equipeLogo = Convert.ToString(cmdEquipeLogo.ExecuteScalar());
                                    }
                                }

                                // Nom + logo de l'équipe nationale
                                if (equipeNationaleId > 0)
                                {
                                    // Equipe nationale : Pays
                                    using (SQLiteCommand cmd_pays = new SQLiteCommand("SELECT DYN_pays.* FROM DYN_equipe_nationale, DYN_pays ON id=pays_id WHERE id_equipe=" + equipeNationaleId, cnx))
                                    {
                                        using (SQLiteDataReader reader_pays = cmd_pays.ExecuteReader())
                                        {
                                            if (reader_pays.Read())
                                            {
                                                equipeNationalePays = new Pays(reader_pays, cnx, true);

                                                // Builds the combined label: club "ClubA" with a
                                                // national team gives "ClubA, <country>", and with
                                                // no club the label is the country alone.
                                                if (equipeId > 0)
                                                    equipeNom += ", ";

                                                equipeNom += Convert.ToString(equipeNationalePays.NomPays);
                                            }

                                            reader_pays.Close();
                                        }
                                    }
                                }

                                // Libre !
                                if (equipeId == 0 && equipeNationaleId == 0)
                                    equipeNom = Localisation.GetStringFromResources("COACH_LIBRE");

                                // Date de la saison
                                using (SQLiteCommand cmdDate = new SQLiteCommand("SELECT * FROM DYN_date", cnx))
                                {
                                    using (SQLiteDataReader readerSemaine = cmdDate.ExecuteReader())
                                    {
                                        // Each row overwrites the parts, so the last row of
                                        // DYN_date wins; with no row all three stay 0.
                                        while (readerSemaine.Read())
                                        {
                                            date_jour = Convert.ToInt32(readerSemaine["date_jour"]);
                                            date_mois = Convert.ToInt32(readerSemaine["date_mois"]);
                                            date_annee = Convert.ToInt32(readerSemaine["date_annee"]);
                                        }
                                        readerSemaine.Close();
                                    }
                                }

                                // Décompression
                                if (isCrypted)
                                {
                                    coachPrenom = String_Utils.DecompressString(coachPrenom, "RechercherLesInformationsDeLaPartie");
                                    coachNom = String_Utils.DecompressString(coachNom, "RechercherLesInformationsDeLaPartie");
                                }

                                // Formater date
                                DateTime dateActuelle = new DateTime(date_annee, date_mois, date_jour);

                                // With all date parts at 0, the DateTime above throws, which lands
                                // in the catch and yields null; otherwise both name parts must be
                                // non-empty after decompression for a summary to be built.
                                if (coachNom.Length > 0 && coachPrenom.Length > 0)
                                    resListePartie = new ListePartie(nomPartie, coachPrenom + " " + coachNom, equipeNom, dateActuelle, equipeId, string.Empty, path_mod_associe, equipeLogo, equipeNationalePays);
                            }
                            reader_person.Close();
                        }
                    }

                    cnx.Close();
                }
            }
            catch (Exception ex)
            {
                // The save name is part of the log context; the exception is swallowed and null is
                // returned, and the date logged is the in-memory current date, not this save's
                // date.
                Monitoring.Exception(ex, nomClasse + " > " + nomPartie + " > " + LibTRANSVERSE.Helper.MethodInfoHelper.GetCurrentMethod(), Partie_Memoire.DateActuelle);
            }
            return resListePartie;
        }

        /// <summary>
        /// Overload with no progress reporting, spanning the full 0 to 100 range.
        /// </summary>
        public static void InitialiserLaPartie(object param)
        {
            InitialiserLaPartie(param, null, 0.0, 100.0);
        }

        /// <summary>
        /// Initialiser la partie Football Manager Simulator
        /// </summary>
        public static void InitialiserLaPartie(object param, BackgroundWorker worker, double minPercentage, double maxPercentage)
        {
            // Progress values are mapped into [minPercentage, maxPercentage] so this load can fill
            // one part of a larger progress bar; any exception from a step is logged and swallowed
            // here, leaving IsLoadingDone false.
            try
            {
                IsLoadingDone = false;

                Stopwatch watch = new Stopwatch();
                watch.Start();

                // The unboxing cast throws if param is null or not a boxed bool, before anything
                // is loaded.
                bool isNewSaveGame = (bool)param;

                // Récupérer la date actuelle
                Partie_Memoire.DateActuelle = Date_SVC.RecupererLaDate();

                // On charge les autorisation en premier pour connaitre les contenus autorisés
                ChargerParametresPartie();

                // Charger les explications associés aux tutoriels
                Tutoriels_SVC.InitialiserTousLesTutoriels();

                // Charger les classements en premier
                routineChargementSystemes();

                // Loads trainings, events, followed players, contract lists and team needs, after
                // the systems above.
                routineChargementAutre();

                SalariesWanted_SVC.LoadStaticData();

                // Unlike the other steps, this one rethrows, so a failure here skips the progress
                // reports, the match pass, saving the last career and IsLoadingDone = true.
                routineChargementJoueursEquipesMatchsCoachs();

                if (worker != null) worker.ReportProgress(LibTRANSVERSE.Helper.Utils.ConvertPercentageForLoading(50, minPercentage, maxPercentage));

                if (worker != null) worker.ReportProgress(LibTRANSVERSE.Helper.Utils.ConvertPercentageForLoading(90, minPercentage, maxPercentage));

                // Runs once teams, matches and players are in memory.
                simulation.CorrigerMatchsAvant();

                // Only an existing career is recorded as the last one loaded; a new save game
                // skips this.
                if (!isNewSaveGame)
                    Options_SVC.SaveLastCareerLoaded();

                DisposeThreads();

                // Afficher que le chargement est terminé
                if (worker != null) worker.ReportProgress(LibTRANSVERSE.Helper.Utils.ConvertPercentageForLoading(100, minPercentage, maxPercentage));

                // Reached only when every step above returned without throwing.
                IsLoadingDone = true;

                watch.Stop();
            }
            catch (Exception ex)
            {
                Monitoring.Exception(ex, nomClasse + " > " + LibTRANSVERSE.Helper.MethodInfoHelper.GetCurrentMethod(), Partie_Memoire.DateActuelle);
            }
        }

        private static void DisposeThreads()
        {
        }

        /// <summary>
        /// Walks all club competitions and sets TypeDeSimulation to 0 for each one that was
        /// simulated (non-zero) but is not playable under the version authorizations; competitions
        /// already at 0 are left as they are.
        /// </summary>
        private static void RemplirTableauChampionnatsAutorises()
        {
            try
            {
                Connexion_Bdd.getCurrentSQLiteConnection();

                List<CompetitionClub> lstChampionnats = CompetitionsClubs_SVC.RechercherToutesLesCompetitions(false);

                for (int index = 0; index < lstChampionnats.Count; index++)
                {
                    // Competitions at 0 need no check, so the authorization lookup runs only for
                    // non-zero types.
                    if (lstChampionnats[index].TypeDeSimulation != 0)
                    {
                        // Si c'est une competition non autorisée
                        if (!Options_Memoire.AutorisationsVersionsDuJeu.EstCeQueCetteCompetitionEstJouable(lstChampionnats[index].Id))
                        {
                            lstChampionnats[index].TypeDeSimulation = 0;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Monitoring.Exception(ex, nomClasse + " > " + LibTRANSVERSE.Helper.MethodInfoHelper.GetCurrentMethod(), Partie_Memoire.DateActuelle);
            }
        }

        /// <summary>
        /// Charger les paramtres d'autorisations liés à la partie
        /// </summary>
        private static void ChargerParametresPartie()
        {
            try
            {
                // Item1 is the connection; Item2 decides whether this method resets the shared
                // connection at the end.
                DatabaseInfos currentCnx = Connexion_Bdd.getCurrentSQLiteConnection();

                using (SQLiteCommand cmd = new SQLiteCommand("SELECT * FROM DYN_param_partie", currentCnx.Item1))
                {
                    using (SQLiteDataReader readerParametres = cmd.ExecuteReader())
                    {
                        // Every row overwrites the same static fields, so the last row of
                        // DYN_param_partie wins.
                        while (readerParametres.Read())
                        {
                            // Entrainement
                            if (Convert.ToInt32(readerParametres["entrainement_on"]) == 1)
                            {
                                Partie_Memoire.EntrainementOn = true;
                            }
                            else
                            {
                                Partie_Memoire.EntrainementOn = false;
                            }

                            Partie_Memoire.DisplayImportantMessages = Convert.ToBoolean(readerParametres["display_important_messages"]);

                            // Fréquence auto save
                            Partie_Memoire.FrequenceAutoSave = Convert.ToByte(readerParametres["frequence_auto_save"]);

                            // Essayer catch le cas ou c'est pas encore présent dans la base de données
                            try
                            {
                                // If a column is missing, the reader's indexer throws and both
                                // offer flags fall back to false instead of aborting the whole
                                // parameter load.
                                Partie_Memoire.IgnorerOffresClubs = Convert.ToBoolean(readerParametres["avoid_club_offers"]);
                                Partie_Memoire.IgnorerOffresInternationales = Convert.ToBoolean(readerParametres["avoid_international_offers"]);
                            }
                            catch
                            {
                                Partie_Memoire.IgnorerOffresClubs = false;
                                Partie_Memoire.IgnorerOffresInternationales = false;
                            }

                            try
                            {
                                // The mod path replaces PATH_FOLDER_MODDING only when it is
                                // non-empty, so an empty column keeps the previous value, while
                                // ID_MOD is always overwritten; a missing column clears both.
                                var path_mod_associe = Convert.ToString(readerParametres["path_mod_associe"]);
                                
                                // Pas d'importation si c'est une partie crée sans le mod !!
                                if (!string.IsNullOrEmpty(path_mod_associe))
                                    Partie_Memoire.PATH_FOLDER_MODDING = path_mod_associe;

                                Partie_Memoire.ID_MOD = Convert.ToString(readerParametres["id_mod_associe"]);
                            }
                            catch
                            {
                                Partie_Memoire.PATH_FOLDER_MODDING = string.Empty;
                                Partie_Memoire.ID_MOD = string.Empty;
                            }
                        }
                        readerParametres.Close();
                    }
                }

                // The auto-save day counter restarts at zero on each load.
                Partie_Memoire.DaysSinceLastAutoSave = 0;

                // Réinitialiser les valeurs des championnats -> Pour remetre à zero à chaque reload
                ChargementDonneesPartie_SVC.ChargerChampionnats(currentCnx.Item1);

                // Must follow ChargerChampionnats, which restores the database values, so
                // disallowed competitions are trimmed again on every reload.
                RemplirTableauChampionnatsAutorises();

                // Charger la géographie
                ChargementDonneesPartie_SVC.ChargerGeographie(currentCnx.Item1);

                // Charger les blessures ainsi que les time out (Ils sont à utilisés pour cette partie alors que sa n'est pas le cas pour la generation !
                Blessures_Memoire.InitialiserListeBlessures(Blessures_DAO.RechercherToutesLesBlessures());

                Classements_SVC.MettreAJourTousLesClassements(1);

                // Si le championnat du joueur n'est pas jouable -> Mettre à jour l'information !!
                using (SQLiteCommand cmd = new SQLiteCommand("SELECT equipe_id FROM DYN_person WHERE attribut_controle_user=1", currentCnx.Item1))
                {
                    // A null scalar converts to 0, so with no user-controlled person Equipe_id and
                    // Coach_id become 0 and the checks below do nothing.
                    Partie_Memoire.Equipe_id = Convert.ToInt32(cmd.ExecuteScalar());
                }

                using (SQLiteCommand cmd = new SQLiteCommand("SELECT id_person FROM DYN_person WHERE attribut_controle_user=1", currentCnx.Item1))
                {
                    Partie_Memoire.Coach_id = Convert.ToInt32(cmd.ExecuteScalar());
                }

                // Read by person id, so it depends on Coach_id having been set just above.
                using (SQLiteCommand cmdEquipeNationale = new SQLiteCommand("SELECT equipe_nationale_id FROM DYN_person WHERE id_person=" + Partie_Memoire.Coach_id, currentCnx.Item1))
                {
                    Partie_Memoire.EquipeNationaleId = Convert.ToInt32(cmdEquipeNationale.ExecuteScalar());
                }

                // The league check applies only to a coach who has a club.
                if (Partie_Memoire.Equipe_id > 0)
                {
                    using (SQLiteCommand cmd = new SQLiteCommand("SELECT championnat_id FROM DYN_equipe WHERE id_equipe=" + Partie_Memoire.Equipe_id, currentCnx.Item1))
                    {
                        Partie_Memoire.LigueJoueur = Convert.ToInt32(cmd.ExecuteScalar());
                    }

                    // Si le championnat n'est pas jouable !!
                    if (!Competitions_SVC.EstCeQueLeChampionnatEstJouable(Partie_Memoire.LigueJoueur))
                    {
                        // A coach whose league is not playable in this version becomes free, both
                        // in memory and in the saved person row, so the change persists into later
                        // loads.
                        Partie_Memoire.Equipe_id = 0;

                        Persons_DAO.UpdateClubTeam(Partie_Memoire.Coach_id, 0);
                    }
                }

                // Same rule for the national team when national selections are not playable in
                // this version.
                if (
                    Partie_Memoire.EquipeNationaleId > 0 && !Options_Memoire.AutorisationsVersionsDuJeu.IsSelectionNationaleJouables
                    )
                {
                    Partie_Memoire.EquipeNationaleId = 0;
                    
                    Persons_DAO.UpdateNationalTeam(Partie_Memoire.Coach_id, 0);
                }

                // Fermer les connexions
                if (currentCnx.Item2)
                    Connexion_Bdd.resetCurrentSQLiteConnection();
            }
            catch (Exception ex)
            {
                // Logged and swallowed, so InitialiserLaPartie goes on with whatever parameters
                // were set before the failure.
                Monitoring.Exception(ex, nomClasse + " > " + LibTRANSVERSE.Helper.MethodInfoHelper.GetCurrentMethod(), Partie_Memoire.DateActuelle);
            }
        }

        public static void routineChargementJoueursEquipesMatchsCoachs()
        {
            try
            {
                DatabaseInfos currentCnx = Connexion_Bdd.getCurrentSQLiteConnection();

                // Cleared first, so the player list is rebuilt by ChargerJoueurs during this load.
                Joueurs_Memoire.ListeJoueurs = null;

                ChargementDonneesPartie_SVC.ChargerEquipe();

                ChargementDonneesPartie_SVC.ChargerContrats();

                ChargementDonneesPartie_SVC.ChargerMatchs();

                /// Charger après match !
                ChargementDonneesPartie_SVC.ChargerJoueurs();

                // Persons load last, after players.
                ChargementDonneesPartie_SVC.LoadPersons();

                // Fermer les connexions
                if (currentCnx.Item2)
                    currentCnx.Item1.Close();
            }
            catch (Exception ex)
            {
                Monitoring.Exception(ex, nomClasse + " > " + LibTRANSVERSE.Helper.MethodInfoHelper.GetCurrentMethod(), Partie_Memoire.DateActuelle);
                // Rethrows after logging so the caller sees the failure; in InitialiserLaPartie
                // the outer catch then stops the load before IsLoadingDone is set.
                throw;
            }
        }
    
        public static void routineChargementAutre()
        {
            try{
                // Events and followed players receive this connection explicitly; the connection
                // is closed at the end only when Item2 is true.
                DatabaseInfos currentCnx = Connexion_Bdd.getCurrentSQLiteConnection();

                #region (A) Charger les systemes après la finalisation des classements !!!!
                /// Charger les systemes après les classements associés aux équipes
                Entrainement_SVC.LoadTrainings();
                #endregion

                /// Charger les évenements
                Evenement.ChargerEvenements(currentCnx.Item1);

                /// Charger les joueurs suivis avec les notes indiquées dans le popup de la fiche du jouer
                JoueursSuivis_SVC.initialiserListeJoueursSuivis(currentCnx.Item1);

                // Initialisation des contrats
                Contrats_Memoire.InitAllList();

                // Runs after the contract lists are initialised on the line above.
                BesoinJoueurEquipe_SVC.ChargementDesBesoinsEquipeJoueur();

                // Fermer les connexions
                if (currentCnx.Item2)
                    currentCnx.Item1.Close();

            }
            catch (Exception ex)
            {
                // Logged and swallowed, so loading goes on even if one of these steps failed.
                Monitoring.Exception(ex, nomClasse + " > " + LibTRANSVERSE.Helper.MethodInfoHelper.GetCurrentMethod(), Partie_Memoire.DateActuelle);
            }
        }

        /// <summary>
        /// Has no connection handling and no catch, so an exception here propagates to
        /// InitialiserLaPartie.
        /// </summary>
        public static void routineChargementSystemes()
        {
            #region (A) On charge les systemes pour la suite des données
            Systemes_SVC.ChargerTouslesSystemes();
            #endregion
        }

        /// <summary>
        /// Has the signature of a BackgroundWorker DoWork handler.
        /// </summary>
        public static void VerifierQueLesFichiersSontPresentsDansMesDocuments(object sender, DoWorkEventArgs e)
        {
            try{
            }
            catch (Exception ex)
            {
                Monitoring.Exception(ex, nomClasse + " > " + LibTRANSVERSE.Helper.MethodInfoHelper.GetCurrentMethod(), Partie_Memoire.DateActuelle);
            }
        }
    }
}
