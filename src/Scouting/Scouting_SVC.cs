/*
 * Player and country scouting service. Thin wrappers pass queries and inserts to Scouting_DAO. The
 * report path builds a RapportScouting from the player's true potential, level, injury frequency
 * and mental ratings, each blurred by a random margin. The margin shrinks as more reports exist on
 * the player and as the scout's judging attributes rise. Descriptive items are then derived by
 * comparing the player with league averages. A country mission is scheduled as monthly report
 * events plus an end event, whose handlers build reports in bulk, store them and send messages.
 * The current date, the own club and national team ids and the random generator all come from the
 * shared Partie_Memoire state.
 */
using LibMEMOIRE;
using LibMEMOIRE.Partie;
using LibMETIER.Contrats;
using LibMETIER.Contrats.RaisonsRefus;
using LibMETIER.Dates;
using LibMETIER.Equipes;
using LibMETIER.Equipes.Clubs;
using LibMETIER.Equipes.Staffs;
using LibMETIER.Evenements;
using LibSVC.Joueurs;
using System;
using System.Collections.Generic;
using System.Linq;
using LibSVC.Contrats.ContratChoix;
using LibTRANSVERSE.Helper;
using LibMETIER.Scouting.Items;
using LibLOCA;
using LibMETIER.Scouting;
using LibMETIER.Joueurs;
using LibMETIER.Humains;
using LibMETIER.Geographie;
using LibMETIER.Competitions;
using LibMETIER.Humains.Affinites;
using LibMETIER.Competitions.Clubs;
using LibSVC.Equipes;
using LibSVC.Equipes.Staffs;
using LibSVC.Competitions;
using LibMETIER.Persons;
using LibSVC.Evenements;
using LibSVC.Geographie;
using LibSVC.Design;
using LibSVC.Contrats;
using LibSVC.Entrainements;
using LibSVC.Messageries;
using LibDAO.Competitions;
using LibSVC.Competitions.Clubs;
using LibBDD;
using System.Data.SQLite;
using System.Data.SqlClient;
using LibDAO.Scouting;
using LibDAO.Joueurs;

namespace LibSVC.Scouting
{ 
    /// <summary>
    /// Stateless static service; every method reads game state from Partie_Memoire and the
    /// database, so results depend on the current game date and on which club or national team is
    /// being managed.
    /// </summary>
    public class Scouting_SVC
    {
        /// <summary>
        /// Prefix for the label passed to Monitoring.Exception in every catch block, so logged
        /// errors read as "Scouting_SVC &gt; method name".
        /// </summary>
        private const string nomClasse = "Scouting_SVC";


        /// <returns>retourne le rapport sur un joueur</returns>
        public static RapportScouting RechercherLeRapportDunJoueur(int id_joueur)
        {
            // Looks up by player id alone. Nouveau_rapport_observation uses this overload to
            // decide whether an existing report can be updated or a new one must be built.
            return LibDAO.Scouting.Scouting_DAO.RechercherLeRapportDunJoueur(id_joueur);
        }

        public static List<ScoutingJoueur> RechercherLesRapportsEnCoursDUnJoueur(int id_joueur)
        {
            // Uses the game date held in Partie_Memoire, not the system clock, so in-progress
            // status follows simulated time.
            return LibDAO.Scouting.Scouting_DAO.RechercherTousLesRapportsEnCoursPourUnJoueur(id_joueur,Partie_Memoire.DateActuelle);
        }

        /// <summary>
        /// Retourne le rapport sur un joueur d'un scout à la date de l'instant
        /// </summary>
        /// <returns>retourne le rapport sur un joueur d'un scout à la date de l'instant</returns>
        public static RapportScouting RechercherLeRapportsSurUnJoueur(int id_joueur,int id_equipe)
        {
            // Same lookup as above but with a team id passed as well, so different teams can hold
            // different reports on the same player.
            return LibDAO.Scouting.Scouting_DAO.RechercherLeRapportDunJoueur(id_joueur, id_equipe);
        }

        /// <returns>retourne tous les rapports de l'équipe du joueur séparés par id joueurs</returns>
        public static Dictionary<int,RapportScouting> RechercherTousLesRapportsParJoueur()
        {
            // The result is keyed by player id, so each player maps to a single RapportScouting in
            // the returned dictionary.
            return LibDAO.Scouting.Scouting_DAO.RechercherTousLesRapportsParJoueur();
        }

        /// <summary>
        /// retourne le nb de rapports en cours sur des joueurs pour un scout à une date
        /// </summary>
        public static int RechercherLeNombreDeRapportsPourUnScout(int id_scout,DateTime dateActuelle)
        {
            // The caller supplies the date, unlike RechercherLesRapportsEnCoursDUnJoueur, which
            // reads it from Partie_Memoire.
            return LibDAO.Scouting.Scouting_DAO.RechercherLeNombreDeRapportsEnCoursPourUnScout(id_scout,dateActuelle);
        }
		
		        /// <summary>
        /// retourne si un joueur est scouté ou pas
        /// </summary>
        public static bool VerifierSiUnJoueurEstScoute(int idJoueur, DateTime dateActuelle)
        {
            // The date is passed through unchanged, so callers decide whether the check is against
            // the current game date or another one.
            return LibDAO.Scouting.Scouting_DAO.VerifierSiUnJoueurEstScoute(idJoueur, dateActuelle);
        }

        /// <returns>retourne une operation de scouting dans un pays</returns>
        public static ScoutingPays RechercherUneOperationDeScoutingDansUnPays(int idOperation)
        {
            // Loads a mission by its own id; Nouveau_rapport_observation_pays uses the DAO
            // directly for the same lookup when a monthly report event fires.
            return LibDAO.Scouting.Scouting_DAO.RechercherUneOperationDeScoutingDansUnPays(idOperation);
        }
        /// <returns>retourne une operation de scouting dans un pays selon idScout</returns>
        public static ScoutingPays RechercherUneOperationDeScoutingDansUnPaysEnCoursSelonIdScout(int idScout)
        {
            // Looks up the mission by scout rather than by mission id, matching the scout-level
            // state set by EnvoyerUnScoutDansUnPays.
            return LibDAO.Scouting.Scouting_DAO.RechercherUneOperationDeScoutingDansUnPaysEnCoursSelonIdScout(idScout);
        }

        /// <returns>retourne tous les rapports en cours sur des joueurs pour un scout à une date</returns>
        public static List<ScoutingJoueur> RechercherTousLesRapportsEnCoursPourUnScout(int id_scout, DateTime date_actuelle)
        {
            // TerminerTousLesRapportsDuScout relies on this list to find every observation it must
            // close for a scout.
            return LibDAO.Scouting.Scouting_DAO.RechercherTousLesRapportsEnCoursPourUnScout(id_scout, date_actuelle);
        }

        public static List<Pays> RechercherPaysScoutesParDesScouts(List<int> idScoutsSelectionnes)
        {
            // Accepts several scout ids at once, so a caller can gather the countries covered by a
            // whole selection of scouts in one query.
            return LibDAO.Scouting.Scouting_DAO.RechercherPaysScoutesParDesScouts(idScoutsSelectionnes);
        }


        public static List<RapportScouting> RechercherTousLesRapportsLiesADesPaysPourUnScout(int idScout, List<int> listePays)
        {
            // Filters one scout's reports by a list of country ids; reports built by
            // Nouveau_rapport_observation_pays carry the mission's IdPays, which links them to a
            // country.
            return LibDAO.Scouting.Scouting_DAO.RechercherTousLesRapportsLiesADesPaysPourUnScout(idScout, listePays);
        }



        /// <summary>
        /// Methode servant à calculer le cout de départ dans un pays
        /// </summary>
        /// <returns>méthode servant à calculer le cout de départ dans un pays</returns>
        public static double EvaluerCoutDepartDansUnPays(Ville villeDepart, Ville villeArrivee, DateTime dateDebut, DateTime dateFin)
        {
            // The trip cost is a sum of five terms, two of which are fixed at zero here (plane
            // cost and per diems), so the result comes from daily spending, hotel rent per full
            // month and travel distance.
            var coutAvion = 0;
            double montantPerDiems = 0; //------Versement d'argent tous les jours pour la nourriture ou les stjr fortuits
            var diffDates = dateFin - dateDebut;
            // TimeSpan.Days counts whole days only. For example, a 45-day trip gives 45 * 40 =
            // 1800 in daily spending.
            var montantDepenses = diffDates.Days * 40;
            // Hotel rent is charged per completed 30-day block, truncated by the int cast. 45 days
            // gives (int)1.5 = 1, so 1000; 29 days gives 0.
            var montantLoyerHotel = 1000 * (int)(diffDates.TotalDays / 30);
            // Distance between the two cities divided by 8, then doubled for the round trip. For
            // example, a distance of 800 gives 200.
            var montantDeplacements = LibSVC.Geographie.Villes_SVC.RechercherLaDistanceEntreDeuxVilles(villeDepart, villeArrivee) / 8 * 2;


            // With the sample values above (1800 + 1000 + 200, plus the two zero terms), the total
            // cost is 3000.
            var coutReel = coutAvion + montantPerDiems + montantDepenses + montantLoyerHotel + montantDeplacements;
            //------> MONTANT TOTAL
            return coutReel;
        }


        /// <summary>
        /// Full reports are refreshed for every player of the managed club and its associated
        /// teams, then for the national team and its associated teams. All notes are released for
        /// each player.
        /// </summary>
        public static void ScouterLesJoueursDeMesEquipes()
        {
            // The whole batch runs in one database transaction. The finally block commits it even
            // when the catch has logged an exception, so reports written before a failure are
            // kept.
            var transaction = LibBDD.Connexion_Bdd.CommencerTransaction();

            try
            {

                List<Joueur> joueursAScouter = new List<Joueur>();

                //NOUVELLE PARTIE CAREER

                if (Partie_Memoire.Equipe_id > 0)
                {
                    // The team is loaded only to reach its EquipesAssociees list; the players
                    // themselves are fetched by id below.
                    Equipe equipeJoueurSelectionne = Equipes_SVC.RechercherEquipeParId(Partie_Memoire.Equipe_id);

                    joueursAScouter.AddRange(LibSVC.Joueurs.Joueurs_SVC.RechercherJoueursEquipe(Partie_Memoire.Equipe_id));

                    // Players of each associated team are appended, so a player found on more than
                    // one listed team appears more than once and gets a report each time.
                    for (int i = 0; i < equipeJoueurSelectionne.EquipesAssociees.Count; i++)
                    {
                        joueursAScouter.AddRange(LibSVC.Joueurs.Joueurs_SVC.RechercherJoueursEquipe(equipeJoueurSelectionne.EquipesAssociees[i].IdEquipe));
                    }

                }

                // Runs independently of the club block, so a career with both a club and a
                // national team gathers both rosters into the same list.
                if (Partie_Memoire.EquipeNationaleId > 0)
                {
                    var equipeNat = Equipes_SVC.RechercherEquipeParId(Partie_Memoire.EquipeNationaleId);

                    joueursAScouter.AddRange(LibSVC.Joueurs.Joueurs_SVC.RechercherJoueursEquipe(Partie_Memoire.EquipeNationaleId));

                    for (int i = 0; i < equipeNat.EquipesAssociees.Count; i++)
                    {
                        joueursAScouter.AddRange(LibSVC.Joueurs.Joueurs_SVC.RechercherJoueursEquipe(equipeNat.EquipesAssociees[i].IdEquipe));
                    }
                }

                for (int i = 0; i < joueursAScouter.Count; i++)
                {
                    // Arguments are: automatic report, no existing report (a fresh one is built),
                    // persist it, keep error margins, release all notes. The national-team flag is
                    // left at false, so the scout is chosen from the club staff when a club
                    // exists.
                    FaireUnRapportCompletDuJoueur(joueursAScouter[i], true,null,true,false,true);
                }

            }
            catch (Exception ex)
            {
                LibTRANSVERSE.Helper.Monitoring.Exception(ex, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod("ScouterLesJoueursDeMesEquipes"), Partie_Memoire.DateActuelle);
            }
            finally
            {
                // The commit sits in finally so the transaction opened above is closed on every
                // path, including after a logged exception.
                LibBDD.Connexion_Bdd.CommiterTransaction(transaction);
            }
        }

        public static void ScouterLesMeilleursJoueursDuMonde()
        {
           

            // Same transaction pattern as ScouterLesJoueursDeMesEquipes: one transaction around
            // the whole batch, committed in finally.
            var transaction = LibBDD.Connexion_Bdd.CommencerTransaction();

            try
            {
               
                // Two ranked lists are concatenated: 150 ids with second argument 0, then 75 ids
                // with second argument 1. An id present in both lists is scouted twice.
                List<int> joueursAScouter = LibDAO.Joueurs.Joueurs_DAO.RechercherLesMeilleursJoueurs(150, 0);

                joueursAScouter.AddRange(LibDAO.Joueurs.Joueurs_DAO.RechercherLesMeilleursJoueurs(75, 1));


                for (int i = 0; i < joueursAScouter.Count; i++)
                {
                    // Each id is turned back into a full Joueur before reporting.
                    // libererToutesLesNotes is false here, so note release follows the scout's
                    // reputation instead of revealing everything.
                    FaireUnRapportCompletDuJoueur(LibSVC.Joueurs.Joueurs_SVC.RechercherJoueurParId(joueursAScouter[i]), true, null, true, false, false);
                }



            }
            catch (Exception ex)
            {
                LibTRANSVERSE.Helper.Monitoring.Exception(ex, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod("ScouterLesMeilleursJoueursDuMonde"), Partie_Memoire.DateActuelle);
            }
            finally
            {
                LibBDD.Connexion_Bdd.CommiterTransaction(transaction);
            }
        }

        /// <summary>
        /// Refreshes a report only for a player on the managed club or one of its associated teams,
        /// and only when the player has no report or the last one is more than 30 days old.
        /// </summary>
        public static void ScouterUnJoueurSiNecessaire(Joueur joueur)
        {
            if (joueur.EtatCivil.IdEquipe > 0)
            {
                // A player without a team (IdEquipe 0 or less) is skipped by the outer test. The
                // associated-team lookup runs only when a club is being managed.
                if (joueur.EtatCivil.IdEquipe == Partie_Memoire.Equipe_id || (Partie_Memoire.Equipe_id > 0 && LibSVC.Equipes.Equipes_SVC.RechercherEquipeParId(Partie_Memoire.Equipe_id).EquipesAssociees.Where(u => u.IdEquipe == joueur.EtatCivil.IdEquipe).Count() > 0))
                {
                    RapportScouting rapportScoutingJoueur = joueur.RapportSurLeJoueur;

                    //si aucun rapport on en fait un
                    //si  la date du rapport est superieur à 1mois
                    if(rapportScoutingJoueur == null || (Partie_Memoire.DateActuelle - rapportScoutingJoueur.DateRapport) > TimeSpan.FromDays(30))
                    {
                        // Uses the optional defaults: a new report is built, persisted and stored
                        // on the player, with normal error margins and reputation-based note
                        // release. For example, a report dated 1 March is refreshed on 1 April (31
                        // days), but not on 31 March (exactly 30 days).
                        FaireUnRapportCompletDuJoueur(joueur, true);
                    }
                }
            }
        }

        /// <summary>
        /// Starts a country scouting mission. The scout is marked as visiting the country, a
        /// ScoutingPays row stores the search filters, and report events are scheduled for each
        /// month of the mission plus one end event.
        /// </summary>
        public static void EnvoyerUnScoutDansUnPays(Person scout, Pays pays, int duree,int ageMinimum,int ageMaximum,int sexe,bool rechercheAilier,bool rechercheArriere,bool rechercheInterieur,bool rechercheMeneur,bool recherchePivot, bool exclureFaibles, bool exclureForts, byte AgentsLibres, byte statutJoueurs)
        {
            try
            {
                DateTime dateDebut = Partie_Memoire.DateActuelle;
                // The game date is truncated to midnight, so the end date and every monthly event
                // fall at the start of a day. DateDebut on the mission keeps the full date and
                // time.
                DateTime dtActu = new System.DateTime(dateDebut.Year, dateDebut.Month, dateDebut.Day);
                
                // AddMonths clamps to the last valid day. For example, starting on 31 January with
                // duree 1 ends on 28 or 29 February.
                DateTime dateFin = dtActu.AddMonths(duree);

                // Written to the database just below through UpdateVisitedCountry.
                // FinDePeriodeDeScoutSurUnpays and TerminerLesTravauxDUnScout reset it to -1.
                scout.IdCountryVisited = pays.Id;
           

	            //MAJ SCOUT
                LibDAO.Persons.Persons_DAO.UpdateVisitedCountry(scout);
                
                //MAJ RAPPORT SCOUTING
                ScoutingPays scoutRapport = new ScoutingPays();
                // Convert.ToByte throws OverflowException for ages or sex values outside 0–255.
                // The catch below logs it, and no mission row or events are then created.
                scoutRapport.AgeMaximum = Convert.ToByte(ageMaximum);
                scoutRapport.AgeMinimum  = Convert.ToByte(ageMinimum);
                scoutRapport.DateDebut = Partie_Memoire.DateActuelle;
                scoutRapport.DateFin = dateFin;
                scoutRapport.ExclureJoueursFaibles = exclureFaibles;
                scoutRapport.ExclureJoueursForts = exclureForts;
                scoutRapport.AgentsLibres = AgentsLibres;
                scoutRapport.StatutJoueurs = statutJoueurs;
                scoutRapport.PaysId = pays.Id;
                scoutRapport.RechercheAilier = rechercheAilier;
                scoutRapport.RechercheArriere  = rechercheArriere;
                scoutRapport.RechercheInterieur = rechercheInterieur;
                scoutRapport.RechercheMeneur = rechercheMeneur;
                scoutRapport.RecherchePivot = recherchePivot;
                scoutRapport.ScoutId = scout.IdPerson;
                scoutRapport.Sexe = Convert.ToByte(sexe);
                // The events scheduled below pass scoutRapport.Id as their second argument, so
                // they read the id after this insert. That id is how the monthly report handler
                // and the end handler find the mission again.
                LibDAO.Scouting.Scouting_DAO.InsererUneObservationPourUnPays(scoutRapport);

                //AJOUT EVENEMENT DE RAPPORT ET DE FIN DE MISSION EN FIN DE PROCESSUS, 1 FOIS PAR MOIS

                
                // One report event per month is scheduled from month 1 to duree. The last one
                // falls on the same day as the end-of-mission event, added after them so that it
                // runs after that report; for example, duree 3 gives reports at +1, +2 and +3 months.
                for(int i = 1;i<=duree;i++)
                {
                    // The date is rebuilt from dateDebut on each pass and offset by i months, so
                    // month lengths do not accumulate drift. Day clamping still applies, for
                    // example 31 January plus 1 month.
                    DateTime dateEventRapportPays = new DateTime(dateDebut.Year, dateDebut.Month, dateDebut.Day).AddMonths(i);
                    Evenements_SVC.AjouterEvenement(0, dateEventRapportPays, new LibSVC.Evenements.NouveauRapportObservationPays(), scout.IdPerson, scoutRapport.Id, 0, 0, 0, 0, 0, 0, 0, null);
                }
                // The scout id and mission id are passed in the same argument slots as the monthly
                // events. TerminerLesTravauxDUnScout removes both kinds by scout id, and
                // FinDePeriodeDeScoutSurUnpays removes the monthly ones by mission id.
                Evenements_SVC.AjouterEvenement(0, dateFin, new LibSVC.Evenements.FinDePeriodeDeScout(), scout.IdPerson, scoutRapport.Id, 0, 0, 0, 0, 0, 0, 0, null);



            }
            catch (Exception ex)
            {
                LibTRANSVERSE.Helper.Monitoring.Exception(ex, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod("EnvoyerUnScoutDansUnPays"), Partie_Memoire.DateActuelle);
            }
        }


        /// <summary>
        /// Lance l'observation d'un joueur par un scout et programme l'evenement de fin du rapport
        /// </summary>
        public static void FaireUneObservation(int idj, Person scout, int id_equipe)
        {
            try
            {
                // Retired players are skipped with no message. For others, a report-completion
                // event is scheduled 8 to 14 days ahead and an observation row covering that
                // period is inserted.
                Joueur joueur = Joueurs_SVC.RechercherJoueurParId(idj);

                // Only Retraite == 0 goes ahead; any other value leaves the method without
                // scheduling anything.
                if (joueur.EtatCivil.Retraite == 0)
                {
                    Joueur j = LibSVC.Joueurs.Joueurs_SVC.RechercherJoueurParId(idj);


                    //---------EVENEMENT DE DEBUT DE RAPPORT
                    DateTime dateDebutRapport = Partie_Memoire.DateActuelle;
                    DateTime dateRapport = Partie_Memoire.DateActuelle;
                    //ON AJOUTE ENTRE 8 ET 14 JOURS
                    int randomFinRapport = Partie_Memoire.random.Next(8, 15);
                    dateRapport = dateRapport.AddDays(randomFinRapport);

                    // The event carries the player id, then the scout id, in its first two
                    // argument slots. TerminerUnRapportSurUnJoueur removes events by that same
                    // player and scout pair. The completion time is also passed as seconds in the
                    // date, which Nouveau_rapport_observation later converts back.
                    Evenements_SVC.AjouterEvenement(0, dateRapport.Day,dateRapport.Month,dateRapport.Year, new LibSVC.Evenements.NouveauRapportObservation(),
                        joueur.EtatCivil.IdJoueur, scout.IdPerson, 0, LibMETIER.Dates.DateMetier.RechercherNombreSecondesDansLaDate(dateRapport),0,0,0,0,0,"");


                    //AJOUT DE L OBSERVATION EN BDD
                    InsererUneObservationPourUnJoueur(new ScoutingJoueur()
                    {
                        JoueurId = idj,
                        ScoutId = scout.IdPerson,
                        DateDebut = dateDebutRapport,
                        DateFin = dateRapport
                    });

                }

            }
            catch (Exception ex)
            {
                LibTRANSVERSE.Helper.Monitoring.Exception(ex, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod("FaireUneObservation"), Partie_Memoire.DateActuelle);
            }
        }
        
        //Le rapport : Plus ou moins bon sur le joueur
        public static void Nouveau_rapport_observation(int idj, int idScout, int type, int dateFin, int prov)
        {
            try
            {
                // Handler for a finished observation. It loads the player, the scout and the
                // managed club, updates or creates the player's report, stores it, then closes the
                // observation.
                Joueur joueur = Joueurs_SVC.RechercherJoueurParId(idj);

                Person scout = LibSVC.Persons.Persons_SVC.GetPersonById(idScout);


                EquipeClub monEquipe = null;

                if (Partie_Memoire.Equipe_id > 0)
                {
                    // monEquipe stays null when no club is managed. CreerUnRapport then skips the
                    // team-dependent parts: own-team margins and the club-only interest fields.
                    monEquipe = EquipesClubs_SVC.RechercherEquipeParId(Partie_Memoire.Equipe_id);
                }

                //RECUPERATION ET MAJ DU RAPPORT
                RapportScouting rapport = RechercherLeRapportDunJoueur(idj);
                
                // The lookup is by player id only, so an existing report is reused and overwritten
                // with the new estimates. A missing one is created in memory and filled in below.
                if(rapport == null)
                {
                    //CREATION DU RAPPORT SCOUTING SI PAS TROUVE EN BDD, ON LE CREEE JUSTE POUR LE CALCUL, MAIS SAUVEGAREDR
                    rapport = new RapportScouting();
                    rapport.IdJoueur = idj;
                    rapport.IdScout = scout.IdPerson;
                    rapport.IdEquipe = joueur.EtatCivil.IdEquipe;
                    rapport.IdPays = 0;
                }


                // The report's running count sets how wide the random margins are in
                // AvancerLeRapportDUnScout. More earlier reports give tighter estimates.
                int nb = rapport.Nb;
                // Normal error margins are kept, and all notes are not released, so the amount
                // revealed depends on the scout's reputation.
                CreerUnRapport(rapport, monEquipe, joueur, scout, nb,false,false);

                
                // The seconds value stored in the event is converted back to a date, so the report
                // is dated at the scheduled completion time rather than at the moment the handler
                // runs.
                rapport.DateRapport = LibMETIER.Dates.DateMetier.RechercherDateDepuisSecondes(dateFin);
                PersisterUnRapportDObservation(rapport);
                // Persist first, then close. Closing removes the pending observation events for
                // this player and scout pair, updates the report date, and sends a message only
                // when a club is managed.
                TerminerUnRapportSurUnJoueur(rapport.IdJoueur, rapport.IdScout, Partie_Memoire.Equipe_id > 0);

	            //observe le joueur palier 1 terminé
                //MAJ DE LA DATE D'OBSERVATION DANS L'OBJET JOUEUR
                joueur.RapportSurLeJoueur = rapport;
            }
            catch (Exception ex)
            {
                LibTRANSVERSE.Helper.Monitoring.Exception(ex, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod("Nouveau_rapport_observation"), Partie_Memoire.DateActuelle);
            }
        }
        
        //Le rapport : Plus ou moins bon sur le joueur
        public static void FaireUnRapportCompletDuJoueur(Joueur joueur,bool estCeUnRapportAutomatique,RapportScouting rapport = null,bool persist_rapport=true,bool deactivate_errors = false,bool libererToutesLesNotes = false,bool notre_equipe_est_une_selection = false)
        {
            try
            {

                // The scout who gets credit starts at -1, meaning none. It stays -1 when no scout
                // or assistant coach is found, and that value is then written to both the
                // observation and a new report.
                int idScoutQuiARealiseLeRapport = -1;
                // 255 marks "no scout chosen yet". The club lookup below runs only while this
                // marker is still set.
                byte reputationScout = 255;
                Equipe monEquipe = null;
                Person meilleurScout = null;

                if (estCeUnRapportAutomatique && notre_equipe_est_une_selection && Partie_Memoire.EquipeNationaleId > 0)
                {
                    // The national-team staff is used only when all three conditions hold:
                    // automatic report, the flag is set, and a national team is managed.
                    monEquipe = EquipesNationales_SVC.RechercherEquipeNationaleParId(Partie_Memoire.EquipeNationaleId);

                    //CHECK SI ON AVAIT UN SCOUT, SI PAS DE SCOUT -> ON REGARDE SI ON A UN AS
                    meilleurScout = Staff_SVC.GetBestScout(Partie_Memoire.EquipeNationaleId);
                    // The assignment inside the condition falls back to the best assistant coach
                    // when no scout exists. meilleurScout ends up null only when both lookups
                    // return null.
                    if(meilleurScout != null || (meilleurScout = Staff_SVC.GetBestAssistantCoach(Partie_Memoire.EquipeNationaleId)) != null)
                    {
                        reputationScout = (byte)meilleurScout.HomeReputation;
                        idScoutQuiARealiseLeRapport = meilleurScout.IdPerson;
                    }

                }

                // Runs when the national-team path was skipped or found nobody. In that case
                // monEquipe is replaced by the club, so later margins and interest fields compare
                // against the club.
                if (reputationScout == 255 && Partie_Memoire.Equipe_id > 0)
                {
                    monEquipe = EquipesClubs_SVC.RechercherEquipeParId(Partie_Memoire.Equipe_id);

                    //CHECK SI ON AVAIT UN SCOUT, SI PAS DE SCOUT -> ON REGARDE SI ON A UN AS
                    meilleurScout = Staff_SVC.GetBestScout(Partie_Memoire.Equipe_id);
                    if (meilleurScout != null || (meilleurScout = Staff_SVC.GetBestAssistantCoach(Partie_Memoire.Equipe_id)) != null)
                    {
                        reputationScout = (byte)meilleurScout.HomeReputation;
                        idScoutQuiARealiseLeRapport = meilleurScout.IdPerson;
                    }
                    
                }






                //OBSERVATION AUTO EN BDD
                InsererUneObservationPourUnJoueur(new ScoutingJoueur()
                {
                    JoueurId = joueur.EtatCivil.IdJoueur,
                    ScoutId = idScoutQuiARealiseLeRapport,
                    DateDebut = Partie_Memoire.DateActuelle,
                    DateFin = Partie_Memoire.DateActuelle
                });

                // The observation inserted just above has the same start and end date, so it is
                // recorded as an instant rather than a timed period. A caller-supplied report
                // skips the creation below and is updated in place.
                if (rapport == null)
                {
                    //CREATION DU RAPPORT SCOUTING SI PAS TROUVE EN BDD, ON LE CREEE JUSTE POUR LE CALCUL ET SAUVEGARDER
                    rapport = new RapportScouting();
                    rapport.IdJoueur = joueur.EtatCivil.IdJoueur;

                    rapport.IdScout = idScoutQuiARealiseLeRapport;
                    rapport.IdEquipe = joueur.EtatCivil.IdEquipe;
                    rapport.IdPays = 0;
                    rapport.DateRapport = Partie_Memoire.DateActuelle;
                    // The number of reports already made on the player sets the error margins: 3,
                    // 5 and 10 reports are the thresholds that narrow them in
                    // AvancerLeRapportDUnScout.
                    rapport.Nb = Scouting_DAO.RechercherLeNombreDeRapportsFaitsSurUnJoueur(joueur.EtatCivil.IdJoueur);
                }
                // Set on both new and caller-supplied reports, so a manual report passed in with
                // false keeps that flag when persisted.
                rapport.IsRapportAutomatique = estCeUnRapportAutomatique;
                int nb = rapport.Nb;
                // meilleurScout may be null. The margin and note-release code then falls back to
                // index 1, the widest non-zero margins, and to two notes of each kind.
                CreerUnRapport(rapport, monEquipe, joueur, meilleurScout, nb, deactivate_errors, libererToutesLesNotes);

                // With persist_rapport false, the report is computed but neither stored nor
                // attached to the player. Notes can still have been released inside
                // CreerUnRapport.
                if (persist_rapport)
                {
                    PersisterUnRapportDObservation(rapport);



                    //observe le joueur palier 1 terminé
                    //MAJ DE LA DATE D'OBSERVATION DANS L'OBJET JOUEUR
                    joueur.RapportSurLeJoueur = rapport;
                }


            }
            catch (Exception ex)
            {
                LibTRANSVERSE.Helper.Monitoring.Exception(ex, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod("FaireUnRapportCompletDuJoueur"), Partie_Memoire.DateActuelle);
            }
        }

        /// <summary>
        /// Fills a report in three steps: an estimate for each of the 14 data types, a rebuild of
        /// the items list, then a release of displayed notes on the player.
        /// </summary>
        private static void CreerUnRapport(RapportScouting rapport,Equipe equipe,Joueur joueur,Person scout,int nb_rapports_faits,bool deactivate_errors,bool libererToutesLesNotes)
        {
            try
            {
                //ON TESTE CHACUN DES ATTRIBUTS UN A UN POUR COMPARER LE RESULTAT AVEC CEUX DU JOUEUR
                for (int i = 0; i <= 13; i++)
                {
                    // typeDonnee values 0–13 each map to one case in AvancerLeRapportDUnScout.
                    // Each call catches its own exceptions, so a failure on one type does not stop
                    // the others.
                    AvancerLeRapportDUnScout(rapport, equipe, joueur, scout,nb_rapports_faits, i,deactivate_errors);
                }


                //ON DETERMINE LES ITEMS SELON LA COMPARAISON DES ELEMENTS OBSERVES AVEC CEUX MEMORISES
                rapport.Items.Clear();
                // Items are cleared first, so a reused report does not keep items from an earlier
                // pass. DeterminerLesItemsDuRapport adds items only when a managed club and league
                // averages are available.
                DeterminerLesItemsDuRapport(rapport, joueur);

                //SI ON A UNE EQUIPE EN CAREER, LES RAPPORTS LIBERENT DES NOTES SELON LA REPUTATION DU SCOUT

                if (Partie_Memoire.Equipe_id > 0 | libererToutesLesNotes)
                {
                    int nombreDeNotesAAppendre = 1;
                    int nombreDeNotesDeMentalAAppendre = 1;
                    // Reputation is bucketed in tens, rounded up. For example, HomeReputation 37
                    // gives ceil(3.7) = 4. A null scout counts as 1, and a reputation of 0 gives
                    // 0, which falls to the default case.
                    int reputationScout = scout == null ? 1 : Convert.ToInt32(Math.Ceiling((double)scout.HomeReputation / 10d));

                    // Higher tiers reveal more general notes, but mental notes peak at tiers 2–4.
                    // Tier 5 reveals 6 general but only 2 mental. Tiers above 5 (reputation over
                    // 50) fall to the default 2 and 2.
                    switch (reputationScout)
                    {
                        case 1:
                            nombreDeNotesAAppendre = 2;
                            nombreDeNotesDeMentalAAppendre = 2;
                            break;
                        case 2:
                            nombreDeNotesAAppendre = 3;
                            nombreDeNotesDeMentalAAppendre = 3;
                            break;
                        case 3:
                            nombreDeNotesAAppendre = 4;
                            nombreDeNotesDeMentalAAppendre = 3;
                            break;
                        case 4:
                            nombreDeNotesAAppendre = 5;
                            nombreDeNotesDeMentalAAppendre = 3;
                            break;
                        case 5:
                            nombreDeNotesAAppendre = 6;
                            nombreDeNotesDeMentalAAppendre = 2;
                            break;
                        default:
                            nombreDeNotesAAppendre = 2;
                            nombreDeNotesDeMentalAAppendre = 2;
                            break;
                    }

                    // Each tier count is multiplied by 4. Tier 4 gives 5 × 4 = 20 general notes
                    // and 3 × 4 = 12 mental notes.
                    nombreDeNotesAAppendre *= 4;
                    nombreDeNotesDeMentalAAppendre *= 4;

                    // The release-all flag overrides the reputation result with 100 of each, which
                    // ScouterLesJoueursDeMesEquipes and Nouveau_rapport_observation_pays use.
                    if (libererToutesLesNotes)
                    {
                        nombreDeNotesAAppendre = 100;
                        nombreDeNotesDeMentalAAppendre = 100;
                    }

                    // Applied to the player's AffichageNotes, so the released notes belong to the
                    // player object, not to the report.
                    AfficherNotes_SVC.LibererNotes(joueur.AffichageNotes, nombreDeNotesAAppendre, nombreDeNotesDeMentalAAppendre);
                }

            }
            catch (Exception ex)
            {
                LibTRANSVERSE.Helper.Monitoring.Exception(ex, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod("CreerUnRapport"), Partie_Memoire.DateActuelle);
            }

        }


        /// <summary>
        /// Computes one report field per call. Each random margin is picked from a six-slot array
        /// indexed by a scout judging value divided by 4 and rounded up. The array itself is chosen
        /// by how many reports exist and whether errors are turned off.
        /// </summary>
        private static void AvancerLeRapportDUnScout(RapportScouting rapport,Equipe equipe, Joueur joueur,Person scout,int nbRapportsFaitsSurCeJoueur, int typeDonnee,bool deactivate_errors)
        {
            try
            {


                // Judging level 9 gives ceil(2.25) = 3. The margin arrays have six slots, so
                // judging values above 20 give an index past the end. The catch below then logs
                // the exception, and that field keeps its previous value. A null scout uses index
                // 1, and a judging value of 0 uses index 0, whose margin is 0, so the estimate is
                // exact.
                int renomeeScout = scout == null ? 1 : Convert.ToInt32(Math.Ceiling((double)scout.AttributeJudgingLevel / 4d));
                
                switch (typeDonnee)
                {
                    case 1:
                        //NOUS ON N'AFFICHE JAMAIS LES SALAIRES EN NBA, DONC REQUETE INUTILE
                        if (!EquipesClubs_SVC.EquipeAppartenantAuChampNBA(Partie_Memoire.Equipe_id) && Partie_Memoire.Equipe_id > 0)
                        {
                            int salaireDemande = Convert.ToInt32(Contrats.Contrats_SVC.GetSalaryWantedPlayer(joueur, equipe));

                            int[] marges = { 0, 50000, 45000, 40000, 35000, 30000, 25000, 20000,15000,10000,5000 };

                            int renomeeEquipe = scout == null ? 1 : Convert.ToInt32(Math.Ceiling((double)scout.HomeReputation / 10d));

                            // The salary margin is indexed by HomeReputation in tens. For example,
                            // reputation 37 gives index 4, so an offset between -35000 and 34999,
                            // with negative results clamped to 0.
                            salaireDemande += Partie_Memoire.random.Next(-marges[renomeeEquipe], marges[renomeeEquipe]);

                            if (salaireDemande <= 0)
                            {
                                salaireDemande = 0;
                            }

                        }
                        break;
                    case 0:
                        //SI PAS FAIT DE RAPPORT SUR CE JOUEUR //AFFICHE SA NOTE EXACTE
                        int correctPotential = joueur.Attributs.PotentielMatch;

                        int[] margesPotentiels = { 0, 0, 0, 0, 0, 0 };

                        // Margin tiers for potential are checked from the most reports down. 10 or
                        // more reports gives an exact value. 5 or more, or a player already on the
                        // team passed in, gives tiny margins. Turning errors off only reaches the
                        // third tier here, unlike the other cases.
                        if(nbRapportsFaitsSurCeJoueur >= 10)
                        {
                            margesPotentiels = new int[]{ 0, 0, 0, 0, 0, 0 };
                        }
                        else if (nbRapportsFaitsSurCeJoueur >= 5 || (equipe != null && equipe.IdEquipe == joueur.EtatCivil.IdEquipe))
                        {
                            margesPotentiels = new int[]{ 0, 2, 1, 1, 0, 0 };
                        }
                        else if (nbRapportsFaitsSurCeJoueur >= 3 || deactivate_errors)
                        {
                            margesPotentiels = new int[]{ 0, 5, 4, 3, 2, 1 };
                        }
                        else
                        {
                            margesPotentiels = new int[]{ 0, 15, 10, 8, 6, 4 };
                        }
                        correctPotential *= 5; // exemple : Le joueur fait 17 de note en niv 1 //->85
                        // The index comes from AttributeJudgingPotential, not the judging level.
                        // For example, potential 17 with judging potential 6 and fewer than 3
                        // reports: 17 × 5 = 85, index ceil(1.5) = 2, margin 10.
                        int indexMargePotentiel = scout == null ? 1 : Convert.ToInt32(Math.Ceiling((double)scout.AttributeJudgingPotential / 4d));

                        // The upper bound here is exclusive with no +1. Margin 10 gives an offset
                        // of -10 to 9, so 75 to 94. Integer division by 5 then gives 15 to 18.
                        correctPotential += Partie_Memoire.random.Next(-margesPotentiels[indexMargePotentiel], margesPotentiels[indexMargePotentiel]); //-60=25 | 60=145
                        correctPotential /= 5; //25/5=5* | 85/5=17* //145/5=29 //PAS LE MEME ORDRE QCQ CEST VOLONTAIRE

                        // Clamps to the 1–20 scale. 0 and below become 1, which can happen for low
                        // values with wide margins.
                        if (correctPotential <= 0)
                        {
                            correctPotential = 1;
                        }
                        else if (correctPotential > 20)
                        {
                            correctPotential = 20;
                        }

                        ////METS LE RESULTAT SUR LE RAPPORT
                        rapport.Potentiel = correctPotential;
                        break;
                    case 6:

          

                        int[] margesNiveau = { 0, 0, 0, 0, 0, 0 };

                        // Level estimates become exact after 5 reports or with errors turned off.
                        // Otherwise own-team players and those with 3 or more reports get the
                        // middle margins.
                        if (nbRapportsFaitsSurCeJoueur >= 5 | deactivate_errors)
                        {
                            margesNiveau = new int[] { 0, 0, 0, 0, 0, 0 };
                        }
                        else if (nbRapportsFaitsSurCeJoueur >= 3 || (equipe != null && equipe.IdEquipe == joueur.EtatCivil.IdEquipe))
                        {
                            margesNiveau = new int[] { 0, 5, 4, 3, 2, 1 };
                        }
                        else
                        {
                            // With fewer than 3 reports and not on the team, players whose Moyenne
                            // is above 12 get narrower margins than weaker players.
                            if(joueur.EtatCivil.Moyenne > 12)
                            {
                                margesNiveau = new int[] { 0, 4, 3, 2, 1, 0 };
                            }
                            else
                            {
                                margesNiveau = new int[] { 0, 8, 6, 5, 4, 2 };
                            }
                        }

                        //SI PAS FAIT DE RAPPORT SUR CE JOUEUR //AFFICHE SA NOTE EXACTE
                        double correctNiveau = joueur.EtatCivil.Moyenne;

                        

                        int indexRenomee = scout == null ? 1 : Convert.ToInt32(Math.Ceiling((double)scout.AttributeJudgingLevel / 4d));

                        // Double arithmetic keeps fifths of a point. For example, Moyenne 10.4
                        // with judging level 9 (index 3) and the weaker-player array gives margin
                        // 5, offset -5 to 5 (the +1 makes the bound inclusive), so 47 to 57 and
                        // then 9.4 to 11.4.
                        correctNiveau = correctNiveau * 5 + Partie_Memoire.random.Next( -margesNiveau[indexRenomee], margesNiveau[indexRenomee] + 1); //-60=25 | 60=145 //1,2,3,4,5
                        correctNiveau = correctNiveau / 5d; //25/5=5* | 85/5=17* //145/5=29 //PAS LE MEME ORDRE QCQ CEST VOLONTAIRE

                        // Same 1–20 clamp as the other estimates, applied before the conversion to
                        // float for NiveauJoueur.
                        if (correctNiveau <= 0)
                        {
                            correctNiveau = 1;
                        }
                        else if (correctNiveau > 20)
                        {
                            correctNiveau = 20;
                        }

                        ////METS LE RESULTAT SUR LE RAPPORT
                        rapport.NiveauJoueur = Convert.ToSingle(correctNiveau);
                        break;

                    case 2:
                        
                        int[] margesBlessure = { 0, 0, 0, 0, 0, 0 };

                        //SI PAS FAIT DE RAPPORT SUR CE JOUEUR //AFFICHE SA NOTE EXACTE
                        int correctBlessure = joueur.Attributs.FrequenceBlessureMatch;
                        // Injury frequency uses its own margins, wider than the mental ones.
                        // Turning errors off or having 5 reports makes it exact. There is no
                        // own-team shortcut here.
                        if (nbRapportsFaitsSurCeJoueur >= 5 | deactivate_errors)
                        {
                            margesBlessure = new int[]{ 0, 0, 0, 0, 0, 0 };
                        }
                        else if (nbRapportsFaitsSurCeJoueur >= 3)
                        {
                            margesBlessure = new int[]{ 0, 10, 7, 5, 3, 2 };
                        }
                        else
                        {
                            margesBlessure = new int[]{ 0, 20, 17, 12, 7, 4 };
                        }
                        int indexMargeBlessure = scout == null ? 1 : Convert.ToInt32(Math.Ceiling((double)scout.AttributeJudgingPotential / 4d));

                        correctBlessure *= 5; // exemple : Le joueur fait 17 de note en niv 1 //->85
                        // Integer math with an inclusive upper bound. For example, frequency 8 at
                        // index 1 with fewer than 3 reports: 40 plus -20 to 20 gives 20 to 60, and
                        // integer division by 5 gives 4 to 12.
                        correctBlessure += Partie_Memoire.random.Next(-margesBlessure[indexMargeBlessure], margesBlessure[indexMargeBlessure] + 1); //-60=25 | 60=145
                        correctBlessure /= 5; //25/5=5* | 85/5=17* //145/5=29 //PAS LE MEME ORDRE QCQ CEST VOLONTAIRE

                        if (correctBlessure <= 0)
                        {
                            correctBlessure = 1;
                        }
                        else if (correctBlessure > 20)
                        {
                            correctBlessure = 20;
                        }

                        ////METS LE RESULTAT SUR LE RAPPORT
                        rapport.FrequenceBlessure = correctBlessure;
                        break;
                    // Cases 3 to 5 copy the player's exact interest values, with no margin, and
                    // only when the team passed in is an EquipeClub whose TypeRecrutement equals
                    // 2. In any other case these report fields keep whatever they held before.
                    case 3:
                        //INTERET VILLE, POUR UN JOUEUR,SEULEMENT POUR LA NBA
                        if((equipe as EquipeClub)?.TypeRecrutement == 2)
                        {
                            byte noteVille = joueur.Mental.InteretPourVille;


                            rapport.InteretVille = noteVille;
                        }
                        break;
                    case 4:
                        //INTERET ARGENT, POUR UN JOUEUR,SEULEMENT POUR LA NBA
                        if ((equipe as EquipeClub)?.TypeRecrutement == 2)
                        {
                            byte correctInteretArgent = joueur.Mental.InteretPourArgent;


                            rapport.InteretArgent = correctInteretArgent;
                        }
                        break;
                    case 5:
                        //INTERET RENOMMEE, POUR UN JOUEUR,SEULEMENT POUR LA NBA
                        if ((equipe as EquipeClub)?.TypeRecrutement == 2)
                        {
                            byte noteRenomee = joueur.Mental.InteretPourRenommeeEquipe;

                            rapport.InteretRenomee = noteRenomee;
                        }
                        break;
                    case 7:
           


                        // Cases 7 to 13 share GetNoteMental and use renomeeScout, computed from
                        // the judging level at the top of this method, as the margin index.
                        rapport.MentalTravail = GetNoteMental(joueur.Mental.Travail, renomeeScout,nbRapportsFaitsSurCeJoueur,deactivate_errors);
                        break;
                    case 8:
                        

                        rapport.MentalComprehension = GetNoteMental(joueur.Mental.Comprehension, renomeeScout, nbRapportsFaitsSurCeJoueur, deactivate_errors);
                        break;
                    case 9:
                        

                        rapport.MentalConfiance = GetNoteMental(joueur.Mental.Confiance , renomeeScout, nbRapportsFaitsSurCeJoueur, deactivate_errors);
                        break;
                    case 10:
                       

                        rapport.MentalSociabilite = GetNoteMental(joueur.Mental.Sociabilite, renomeeScout, nbRapportsFaitsSurCeJoueur, deactivate_errors);
                        break;
                    case 11:
                       

                        rapport.MentalBesoinSocial = GetNoteMental(joueur.Mental.BesoinSociabilite, renomeeScout, nbRapportsFaitsSurCeJoueur, deactivate_errors);
                        break;
                    case 12:
                        
                        rapport.MentalPatience = GetNoteMental(joueur.Mental.Patience, renomeeScout, nbRapportsFaitsSurCeJoueur, deactivate_errors);
                        break;
                    case 13:

                        rapport.MentalDiplomatie = GetNoteMental(joueur.Mental.Diplomatie, renomeeScout, nbRapportsFaitsSurCeJoueur, deactivate_errors);
                        break;

                }
            }
            catch (Exception ex)
            {
                LibTRANSVERSE.Helper.Monitoring.Exception(ex, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod("AvancerLeRapportDUnScout"), Partie_Memoire.DateActuelle);
            }
        }
        /// <summary>
        /// Blurs one mental rating with a random margin and returns it on the 1–20 scale. The
        /// margin is exact after 5 reports or with errors turned off, and narrower from 3 reports.
        /// </summary>
        private static byte GetNoteMental(float note, int indexRenommeeScout, int nbRapportsFaitsSurCeJoueur, bool deactivate_errors)
        {
            //MENTAL

            int[] marges = { 0, 0, 0, 0, 0, 0 };


            // The single | evaluates both operands. Both are plain values, so the result is the
            // same as with ||.
            if (nbRapportsFaitsSurCeJoueur >= 5 | deactivate_errors)
            {
                marges = new int[] { 0, 0, 0, 0, 0, 0 };
            }
            else if (nbRapportsFaitsSurCeJoueur >= 3)
            {
                marges = new int[] { 0, 5, 4, 3, 2, 1 };
            }
            else
            {
                marges = new int[] { 0, 8,6,5,4,2 };
            }



            // Float math with an inclusive upper bound. For example, note 12, fewer than 3
            // reports, index 2: margin 6, so 54 to 66, then 10.8 to 13.2.
            note = note * 5f + Partie_Memoire.random.Next(-marges[indexRenommeeScout], marges[indexRenommeeScout] + 1); //-60=25 | 60=145 //1,2,3,4,5
            note = note / 5f;

            if (note <= 0)
            {
                note = 1;
            }
            else if (note > 20)
            {
                note = 20;
            }

            // Convert.ToByte rounds to the nearest integer instead of truncating. 10.8 becomes 11
            // here, while the integer cases above truncate.
            return Convert.ToByte(note);
        }
        
        /// <summary>
        /// Builds the report's descriptive items by comparing the estimated and true ratings of the
        /// player with averages of the managed club's league. Any exception is logged, and the
        /// items added so far are kept.
        /// </summary>
        private static void DeterminerLesItemsDuRapport(RapportScouting rapport,Joueur joueur)
        {
            try
            {
                //COMPARE AVEC LE NIVEAU MOYEN 1ER DIV

                CompetitionNiveauMoyen niv_moy = null;
                Competition league = null;


                EquipeClub equipe = null;



                // Without a managed club, or with a club that has no championship, niv_moy stays
                // null and the whole item block below is skipped.
                if (Partie_Memoire.Equipe_id > 0)
                {
                    equipe = EquipesClubs_SVC.RechercherEquipeParId(Partie_Memoire.Equipe_id);
                    if(equipe.ChampionnatId > 0)
                    {
                        league = Competitions_SVC.RechercherCompetitionParId(equipe.ChampionnatId);

                        niv_moy = CompetitionNiveauMoyen_SVC.RechercherCompetitionNiveauMoyen(league);
                    }

                }




                // Players of the other sex than the managed club get no items, because the league
                // averages would not apply to them.
                if (niv_moy != null && equipe != null && equipe.Sexe == joueur.EtatCivil.Sexe)
                {
                    byte posPrin = joueur.Aptitudes.GetAptitudePrincipale();
                    var plusLong = 5d;

                    double moyenneBeneLF = 0;
                    int nbJoueursBeneLF = 0;
                    double moyenneTaille = 0;
                    int nbJoueursAttributs = 0;
                    // Two averaging queries fill their ref outputs. The first covers all positions
                    // 1 to 5 and is used for free throws. The second covers only the player's main
                    // position; its ref average is used as the height mean, and its count decides
                    // whether comparisons by position are allowed.
                    List<TupleAverageAttribute> attrBeneLancer = Joueurs_DAO.RechercherLaMoyenneDesJoueurs(new List<byte>() { 1, 2, 3, 4, 5 }, league.Id, ref moyenneBeneLF, ref nbJoueursBeneLF);
                    List<TupleAverageAttribute> attributs = Joueurs_DAO.RechercherLaMoyenneDesJoueurs(new List<byte>() { posPrin }, league.Id, ref moyenneTaille, ref nbJoueursAttributs);
                    // Roster of the managed club, used below for shared languages and for
                    // teammates of a similar age.
                    List<Joueur> joueursEquipe = Joueurs_SVC.RechercherJoueursEquipe(equipe);
                    


                    //SUPERIORITE NIVEAU
                    if (rapport.NiveauJoueur < niv_moy.Min_Mauvais)
                    {
                        // The level item uses the noisy estimate from the report. A level in none
                        // of the four tested ranges, for example between Max_bon and Min_star,
                        // gets no level item.
                        rapport.Items.Add(new ItemScoutingNiveauMauvais(rapport.Id, 0,league.Id));
                    }
                    else if(rapport.NiveauJoueur < niv_moy.Min_remplacant)
                    {
                        // Within the bench band, the note is 20 when the level is above the middle
                        // of the weak band. For example, Min_Mauvais 6 and Max_mauvais 9 give a
                        // midpoint of 7.5, so a level of 8 gets 20.
                        byte noteItem = 10;
                        if (rapport.NiveauJoueur > (niv_moy.Min_Mauvais + ((niv_moy.Max_mauvais - niv_moy.Min_Mauvais) / 2d)))
                        {
                            noteItem = 20;
                        }

                        rapport.Items.Add(new ItemScoutingNiveauBoutDuBanc(rapport.Id, noteItem, league.Id));
                    }
                    else if(rapport.NiveauJoueur < niv_moy.Max_bon && rapport.NiveauJoueur >= niv_moy.Min_bon)
                    {
                        // The upper half of the good band scores 60, the lower half 50. For
                        // example, Min_bon 10 and Max_bon 13 give a midpoint of 11.5.
                        byte noteItem = 50;
                        if (rapport.NiveauJoueur > niv_moy.Min_bon + ((niv_moy.Max_bon  - niv_moy.Min_bon) / 2d))
                        {
                            noteItem = 60;
                        }
                        else
                        {
                            noteItem = 50;
                        }

                        rapport.Items.Add(new ItemScoutingNiveauBon(rapport.Id, noteItem, league.Id));
                    }
                    else if(rapport.NiveauJoueur >= niv_moy.Min_star)
                    {
                        // Star notes step from 70 to 100. For example, with Min_star 14 and
                        // Max_star 16: a level of 17.5 (above 17) gets 100, 16.5 gets 90, 15.5
                        // (above the midpoint 15) gets 80, and 14.5 gets 70.
                        byte noteItem = 70;

                        if (rapport.NiveauJoueur > niv_moy.Max_star + 1)
                        {
                            noteItem = 100;
                        }
                        else if (rapport.NiveauJoueur > niv_moy.Max_star)
                        {
                            noteItem = 90;
                        }
                        else if (rapport.NiveauJoueur > niv_moy.Min_star + ((niv_moy.Max_star - niv_moy.Min_star) / 2d))
                        {
                            noteItem = 80;
                        }

                        rapport.Items.Add(new ItemScoutingNiveauStar(rapport.Id, noteItem, league.Id));
                    }

                    if (joueur.Attributs.Attribut_regularite <= 5)
                    {
                        // The test uses Attribut_regularite, but the note uses RegulariteMatch ×
                        // 9. For example, 4 gives 36.
                        rapport.Items.Add(new ItemScoutingIrregulier(rapport.Id, Convert.ToByte(joueur.Attributs.RegulariteMatch * 9)));
                    }
                    else if (joueur.Attributs.Attribut_regularite > niv_moy.Max_star + 2)
                    {
                        // The regular item needs the attribute to exceed the league's Max_star +
                        // 2. Its note then steps by RegulariteMatch from 60 (15 or below) up to 90
                        // (20).
                        byte noteItem = 60;

               

                        switch (joueur.Attributs.RegulariteMatch)
                        {
                            case 20:
                                noteItem = 90;
                                break;
                            case 19:
                                noteItem = 85;
                                break;
                            case 18:
                                noteItem = 80;
                                break;
                            case 17:
                                noteItem = 75;
                                break;
                            case 16:
                                noteItem = 70;
                                break;
                            default:
                                noteItem = 60;
                                break;
                        }

                        rapport.Items.Add(new ItemScoutingRegulier(rapport.Id, noteItem));
                    }


                    // Counts position ratings of 80 or more. Zero or one gives the one-position
                    // item at 20. Two or more gives 50 + 10 per position, so 3 positions gives 80.
                    int nbDeNotesSuperieureA80 = joueur.Aptitudes.Poste.Where(u => u >= 80).Count();
                    if (nbDeNotesSuperieureA80 <= 1)
                    {
                        rapport.Items.Add(new ItemScoutingUnSeulPoste(rapport.Id, 20));
                    }
                    else
                    {
                        rapport.Items.Add(new ItemScoutingPeutJouerPlusieursPostes(rapport.Id, Convert.ToByte((50 + (nbDeNotesSuperieureA80 * 10)))));
                    }

                    // These items use the player's true injury frequency, not the blurred report
                    // value. Frequency 2 gives 70 + 10 = 80. Frequency 15 gives 10 + 25 = 35, and
                    // 20 gives 10.
                    if (joueur.Attributs.FrequenceBlessureMatch <= 5)
                    {
                        rapport.Items.Add(new ItemScoutingPeuDeBlessures(rapport.Id, Convert.ToByte((70 + (joueur.Attributs.FrequenceBlessureMatch * 5)))));
                    }
                    else if (joueur.Attributs.FrequenceBlessureMatch >= 15)
                    {
                        rapport.Items.Add(new ItemScoutingBeaucoupDeBlessures(rapport.Id, Convert.ToByte(10 + ((20 - joueur.Attributs.FrequenceBlessureMatch) * 5))));
                    }

                    // Branches are tested in order and the first match wins. For example,
                    // experience 14 at age 21 fails the first age test (20 or under) but passes
                    // experience 13 or more at age 22 or under, and gets the experience-for-age
                    // item.
                    if (joueur.Attributs.ExperienceMatch <= 5)
                    {
                        rapport.Items.Add(new ItemScoutingInexperimente(rapport.Id, 30));
                    }
                    else if (joueur.Attributs.ExperienceMatch >= 10 && joueur.EtatCivil.Age <= 20)
                    {
                        rapport.Items.Add(new ItemScoutingExperienceAge(rapport.Id, 80));
                    }
                    else if (joueur.Attributs.ExperienceMatch >= 13 && joueur.EtatCivil.Age <= 22)
                    {
                        rapport.Items.Add(new ItemScoutingExperienceAge(rapport.Id, 80));
                    }
                    else if (joueur.Attributs.ExperienceMatch >= 15 && joueur.EtatCivil.Age <= 24)
                    {
                        rapport.Items.Add(new ItemScoutingExperienceAge(rapport.Id, 80));
                    }
                    else if (joueur.Attributs.ExperienceMatch >= 17)
                    {
                        rapport.Items.Add(new ItemScoutingExperience(rapport.Id, 80));
                    }

                    // A collective rating of 7 or less is reported only when the main aptitude is
                    // 1. For other positions the threshold is 3 or less, with a different note.
                    if (joueur.Attributs.CollectifMatch >= 17)
                    {
                        rapport.Items.Add(new ItemScoutingCollectif(rapport.Id, 70));
                    }
                    else if (joueur.Attributs.CollectifMatch <= 7 && posPrin == 1)
                    {
                        rapport.Items.Add(new ItemScoutingNonCollectif(rapport.Id, 30));
                    }
                    else if (joueur.Attributs.CollectifMatch <= 3)
                    {
                        rapport.Items.Add(new ItemScoutingNonCollectif(rapport.Id, 40));
                    }

                    // Positions 4 and 5 count as tall. This choice selects the defensive attribute
                    // and its league average further down.
                    bool joueurSelonsaPosEstGrand = false;

                    switch (posPrin)
                    {
                        case 1:
                            plusLong = 5;
                            break;
                        case 2:
                            plusLong = 5;
                            break;
                        case 3:
                            plusLong = 4;
                            break;
                        case 4:
                            plusLong = 3;
                            joueurSelonsaPosEstGrand = true;
                            break;
                        case 5:
                            plusLong = 3;
                            joueurSelonsaPosEstGrand = true;
                            break;
                    }

                    // The height gap threshold depends on the position, from 3 to 5, and positions
                    // outside 1 to 5 keep 5. For example, 8 above the mean gives 70 + 40 = 110,
                    // capped at 100.
                    if (joueur.EtatCivil.Taille - moyenneTaille >= plusLong)
                    {
                        double note = 70 + ((joueur.EtatCivil.Taille - moyenneTaille) * 5);
                        if (note >= 100)
                        {
                            note = 100;
                        }
                        rapport.Items.Add(new ItemScoutingGrand(rapport.Id, Convert.ToByte(note),league.Id));
                    }
                    else if(moyenneTaille - joueur.EtatCivil.Taille >= plusLong)
                    {
                        // Shorter players score 45 minus 5 per unit of gap, floored at 0. For
                        // example, a gap of 4 with threshold 3 gives 25.
                        double note = 45 - ((moyenneTaille - joueur.EtatCivil.Taille) * 5);
                        if (note <= 0)
                        {
                            note = 00;
                        }
                        rapport.Items.Add(new ItemScoutingPetit(rapport.Id, Convert.ToByte(note), league.Id));
                    }

                    //SUPERIORITE RELATIONNELLE

                    //SI AFFINITE AVEC LE COACH
                    Affinite aff = null;

                    // The assignment inside the condition keeps the affinity, so its value is
                    // reused as the item note. Only affinities of 50 or more with the current
                    // coach count.
                    if ((aff = joueur.EtatDuJoueur.EstCeQueLeJoueurApprecieCeCoach(Partie_Memoire.Coach_id)) != null && aff.ValeurAffinite >= 50)
                    {
                        rapport.Items.Add(new ItemScoutingAmiAvecCoach(rapport.Id, aff.ValeurAffinite));
                    }

                    //SI AFFINITE AVEC DES JOUEURS BIG AMIS
                    var affinites = joueur.EtatDuJoueur.ListeDAffinites.Where(u => u.TypePersonneAimee == 1 && u.ValeurAffinite >= 50 && equipe.ListeJoueurs.Contains(u.IdPersonneAimee)).ToList();

                    // One item is added per friend who has TypePersonneAimee 1, affinity 50 or
                    // more, and is listed in the club's ListeJoueurs, so a player can collect
                    // several of these.
                    for (int i = 0; i < affinites.Count; i++)
                    {
                        rapport.Items.Add(new ItemScoutingAmiAvec(rapport.Id, affinites[i].ValeurAffinite,affinites[i].IdPersonneAimee));
                    }

                    //POTENTIEL
                    if (joueur.EtatCivil.Age < 30)
                    {
                        // Uses the blurred Potentiel from the report, so the same player can get
                        // different potential items from different scouts.
                        if (rapport.Potentiel >= 17)
                        {
                            rapport.Items.Add(new ItemScoutingTresGrosPotentiel(rapport.Id, 100));
                        }
                        else if (rapport.Potentiel >= 14)
                        {
                            rapport.Items.Add(new ItemScoutingBonPotentiel(rapport.Id, 80));
                        }
                    }
                    //REGRESSION
                    if (joueur.EtatCivil.Age >= 30)
                    {
                        // Regression starts at 40 at age 30 and drops 7 per year. Age 33 gives 19,
                        // and age 36 gives -2, floored to 0.
                        int note = 40 - ((joueur.EtatCivil.Age - 30) * 7);
                        if (note < 0)
                        {
                            note = 0;
                        }
                        rapport.Items.Add(new ItemScoutingRegressionAVenir(rapport.Id, Convert.ToByte(note)));
                    }

                    //MAX 
                    double niveauEstimeMax = Entrainements.Entrainement_SVC.RechercherLeNiveauMaxEstimeDuJoueur(joueur, rapport);
                    // Added for players under 30 whose estimated maximum is less than 0.8 above
                    // the reported level. For example, a maximum of 12.5 against a level of 12
                    // gives a diff of 0.5, so note 30.
                    if (niveauEstimeMax - rapport.NiveauJoueur < 0.8 && joueur.EtatCivil.Age < 30)
                    {
                        byte note = 30;
                        double diff = niveauEstimeMax - rapport.NiveauJoueur;

                        if (diff < -1)
                        {
                            note = 10;
                        }
                        else if (diff < 0)
                        {
                            note = 20;
                        }
                        else
                        {
                            note = 30;
                        }

                        rapport.Items.Add(new ItemScoutingMaxPotentiel(rapport.Id, note));
                    }

                    //PROGRESSION MOYENNE
                    List<ProgressionJoueur> tabProgression = LibSVC.Joueurs.Progression_Joueur_SVC.RechercherLaProgressionDUnJoueur(joueur.EtatCivil.IdJoueur).Where(u => u.TypeCaracteristique == 255 && (Partie_Memoire.DateActuelle - u.Date) < TimeSpan.FromDays(155))
                        .OrderByDescending(u => u.Date)
                        .ToList();

                    // The progression entries are filtered to type 255 within the last 155 days
                    // and sorted newest first. The last element is therefore the oldest entry in
                    // that window, and the change is measured against it.
                    if (tabProgression.Count > 0)
                    {
                        // For example, old 11.0 and current 11.6 is a gain of 0.6, which gives 85.
                        // A loss of 0.35 gives 20, and a loss of 0.1 gives no item.
                        double oldMoyenne = tabProgression[tabProgression.Count - 1].Valeur;
                        if (joueur.EtatCivil.Moyenne - oldMoyenne >= 0.3)
                        {
                            byte note = 75;

                            if(joueur.EtatCivil.Moyenne - oldMoyenne >= 1.0)
                            {
                                note = 100;
                            }else if(joueur.EtatCivil.Moyenne - oldMoyenne >= 0.5)
                            {
                                note = 85;
                            }

                            rapport.Items.Add(new ItemScoutingAProgresseRecemment(rapport.Id, note));
                        }
                        else if (oldMoyenne - joueur.EtatCivil.Moyenne >= 0.15)
                        {
                            byte note = 30;

                            if (oldMoyenne - joueur.EtatCivil.Moyenne >= 1)
                            {
                                note = 0;
                            }
                            else if (oldMoyenne - joueur.EtatCivil.Moyenne >= 0.5)
                            {
                                note = 10;
                            }
                            else if (oldMoyenne - joueur.EtatCivil.Moyenne >= 0.3)
                            {
                                note = 20;
                            }

                            rapport.Items.Add(new ItemScoutingARegresseDernierement(rapport.Id, note));
                        }
                    }


                    //LANGUES

                    List<LangueDeLHumain> _languesParlees = joueur.EtatCivil.LanguesParlees.Where(u => u.Apprentissage >= 70).ToList();
                    
                    // The item is added when the player speaks no language at 70 or more, or when
                    // no club player shares any such language at 70 or more. A player already on
                    // the roster matches himself.
                    if(_languesParlees.Count == 0 || joueursEquipe.Where(u => u.EtatCivil.LanguesParlees.Where(v => v.Apprentissage >= 70 && _languesParlees.Where(w => w.IdLangue == v.IdLangue).Count() > 0).Count() > 0).Count() == 0)
                    {
                        rapport.Items.Add(new ItemScoutingLanguage(rapport.Id, 20));
                    }


                    //CHOIX DE LA COMP
                    ContratChoix sim = LibSVC.Contrats.Contrats_SVC.SimulerLEnvoiDUnContrat(joueur, equipe);

                    // The contract simulation against the managed club supplies both the
                    // competition refusals and the interest value. A null result adds nothing.
                    if (sim != null)
                    {
                        //SI REFUS 3E DIV OU REFUS 2D DIV
                        RaisonRefus raison = null;
                        // The no-chance refusal is checked first, so a player with both refusal
                        // types gets only that item.
                        if ((raison = sim.RaisonsDuRefus.Where(u => u is RefusDeJouerDansCetteCompetitionAucuneChance).FirstOrDefault()) != null)
                        {
                            rapport.Items.Add(new ItemScoutingNeJoueraPasEnC1(rapport.Id, 0, ((RefusDeJouerDansCetteCompetitionAucuneChance)raison).IdCompetition));
                        }
                        else if ((raison = sim.RaisonsDuRefus.Where(u => u is RefusDeJouerDansCetteCompetitionPeuDeChances).FirstOrDefault()) != null)
                        {
                            rapport.Items.Add(new ItemScoutingPeuDeChancesDeJouerEnC1(rapport.Id, 0, ((RefusDeJouerDansCetteCompetitionPeuDeChances)raison).IdCompetition));
                        }

                        if (raison == null)
                        {
                            // The interest items are added only when no competition refusal was
                            // found, because raison is still null in that case. Values between 8
                            // and 84 add nothing.
                            if (sim.InteretPourEquipe <= 7)
                            {
                                rapport.Items.Add(new ItemScoutingPasInteresseParNotreEquipe(rapport.Id, 0));
                            }
                            else if (sim.InteretPourEquipe >= 85)
                            {
                                rapport.Items.Add(new ItemScoutingInteresseParNotreEquipe(rapport.Id, Convert.ToByte(sim.InteretPourEquipe)));
                            }
                        }
                    }



                    //VILLE
                    if (equipe.IdVille > 0)
                    {
                        List<Ville> listeVillesJeune = LibSVC.Joueurs.Joueurs_SVC.RechercherLesVillesApprecieesParLeJoueur(joueur);



                        if (listeVillesJeune.Count > 0)
                        {
                            //SI LA VILLE ENCENSEE EST lA NOTRE
                            if (listeVillesJeune.Where(u => u.Id == equipe.IdVille).Count() == 1)
                            {
                                rapport.Items.Add(new ItemScoutingVille(rapport.Id, 75, equipe.IdVille));
                            }
                            else
                            {
                                //on va chercher l'id de la ville la plus proche et sa distance
                                Ville villeEquipe = LibSVC.Geographie.Villes_SVC.RechercherVilleParId(equipe.IdVille);
                                // Each liked city is paired with its distance to the club's city
                                // and sorted ascending, so element 0 is the nearest.
                                List<VilleDistance<Ville, double>> villesJoueursProches = listeVillesJeune.Select(u => new VilleDistance<Ville, double>(u, LibSVC.Geographie.Villes_SVC.RechercherLaDistanceEntreDeuxVilles(u, villeEquipe))).OrderBy(u => u.Distance).ToList();

                                if (villesJoueursProches.Count > 0)
                                {
                                    // The nearby-city item needs the nearest liked city within 80
                                    // in the units returned by
                                    // RechercherLaDistanceEntreDeuxVilles.
                                    if (villesJoueursProches[0].Distance <= 80)
                                    {
                                        rapport.Items.Add(new ItemScoutingVilleProche(rapport.Id, 75, villesJoueursProches[0].VilleObjet.Id));
                                    }
                                }
                            }
                        }
                    }
                    //SPECIALITES

                    //PUISSANT AUX LF

                    if (joueur.Attributs.Attribut_lancer_franc >= 16)
                    {
                        // Absolute items carry 0 as the competition, while league-relative ones
                        // carry league.Id. The thresholds test Attribut_lancer_franc, but the note
                        // uses LFMatch. For example, LFMatch 18 gives 75.
                        int note = 65 + ((joueur.Attributs.LFMatch - 16) * 5);
                        if (note > 100)
                        {
                            note = 100;
                        }
                        rapport.Items.Add(new ItemScoutingFortAuxLfs(rapport.Id, Convert.ToByte(note), 0));
                    }
                    else if (joueur.Attributs.Attribut_lancer_franc <= 5)
                    {
                        // Weak free throws score LFMatch × 5, capped at 25. For example, LFMatch 3
                        // gives 15.
                        int note = (joueur.Attributs.LFMatch) * 5;
                        if (note > 25)
                        {
                            note = 25;
                        }
                        rapport.Items.Add(new ItemScoutingFaibleAuxLFs(rapport.Id, Convert.ToByte(note), 0));
                    }
                    //SI LF SUPERIEURE A LA NORMALE
                    else if (nbJoueursBeneLF > 70 && attrBeneLancer != null)
                    {                        
                        // The league comparison needs more than 70 players in the sample, and uses
                        // the average whose Item1 is 8.
                        double moyenne = attrBeneLancer.Where(u => u.Item1 == 8).FirstOrDefault().Item2;
                        if (joueur.Attributs.Attribut_lancer_franc >= (moyenne + 2))
                        {
                            // For example, an average of 11 with attribute and LFMatch both 14: 14
                            // is at least 13, so the note is 50 + 15 = 65, capped at 85.
                            double note = 50 + ((joueur.Attributs.LFMatch - moyenne) * 5);
                            if (note > 85)
                            {
                                note = 85;
                            }
                            rapport.Items.Add(new ItemScoutingFortAuxLfs(rapport.Id, Convert.ToByte(note), league.Id));
                        }
                        else if (joueur.Attributs.Attribut_lancer_franc <= (moyenne - 2))
                        {
                            double note = 45 - (((moyenne)- joueur.Attributs.LFMatch) * 5);
                            if (note < 20)
                            {
                                note = 20;
                            }
                            rapport.Items.Add(new ItemScoutingFaibleAuxLFs(rapport.Id, Convert.ToByte(note), league.Id));
                        }
                    }

                    //DEFENSE

                    double note_def = joueur.Attributs.GetAttribut(joueurSelonsaPosEstGrand ? (byte)1 : (byte)2);


                    // GetAttribut is called with 1 for tall positions and 2 otherwise. Extreme
                    // values get fixed notes, and anything between 4 and 16 is compared with an
                    // average.
                    if (note_def >= 17)
                    {
                        rapport.Items.Add(new ItemScoutingBonDefenseur(rapport.Id, 90, 0));
                    }
                    else if (note_def <= 3)
                    {
                        rapport.Items.Add(new ItemScoutingMauvaisDefenseur(rapport.Id, 10, 0));
                    }
                    else
                    {
                        //SI DEF SUPERIEURE A LA NORMALE
                        if (nbJoueursAttributs >= 20 && attributs != null)
                        {
                            // The average for Item1 2 is taken first and replaced by the one for
                            // Item1 1 for tall players, matching the attribute read above. For
                            // example, an average of 10 with a rating of 13 gives 60 + 15 = 75.
                            double moyenne = attributs.Where(u => u.Item1 == 2).FirstOrDefault().Item2;
                            if (joueurSelonsaPosEstGrand)
                            {
                                moyenne = attributs.Where(u => u.Item1 == 1).FirstOrDefault().Item2;
                            }


                            if (note_def >= (moyenne + 2))
                            {
                                double note = 60 + ((note_def - moyenne) * 5);
                                if (note > 85)
                                {
                                    note = 85;
                                }
                                rapport.Items.Add(new ItemScoutingBonDefenseur(rapport.Id, Convert.ToByte(note), league.Id));
                            }
                            else if (note_def <= (moyenne - 2))
                            {
                                double note = 45 - ((moyenne - note_def) * 5);
                                if (note < 20)
                                {
                                    note = 20;
                                }
                                rapport.Items.Add(new ItemScoutingMauvaisDefenseur(rapport.Id, Convert.ToByte(note), league.Id));
                            
                            }
                        }
                        else
                        {
                            // With fewer than 20 players in the position sample, the league's
                            // Max_bon and Min_bon level bounds are used as the reference instead
                            // of an attribute average.
                            if (note_def >= (niv_moy.Max_bon + 2))
                            {
                                double note = 60 + ((note_def - niv_moy.Max_bon) * 5);
                                if (note > 85)
                                {
                                    note = 85;
                                }
                                rapport.Items.Add(new ItemScoutingBonDefenseur(rapport.Id, Convert.ToByte(note), league.Id));
                            }
                            else if (note_def <= (niv_moy.Min_bon - 2))
                            {
                                double note = 45 - ((niv_moy.Min_bon - note_def) * 5);
                                if (note < 20)
                                {
                                    note = 20;
                                }
                                rapport.Items.Add(new ItemScoutingMauvaisDefenseur(rapport.Id, Convert.ToByte(note), league.Id));
                            }
                        }
                    }

                    // The absolute test (both ratings 15 or more) wins over the league test (both
                    // at Max_bon + 2 or more). The two add the same note and differ only in the
                    // competition id.
                    if(joueur.Attributs.DefenseExtMatch >= 15 && joueur.Attributs.DefenseIntMatch >= 15)
                    {
                        rapport.Items.Add(new ItemScoutingDefenseurInterieurEtExterieur(rapport.Id, 85, 0));
                    }else if(joueur.Attributs.DefenseIntMatch >= (niv_moy.Max_bon + 2) && joueur.Attributs.DefenseExtMatch >= (niv_moy.Max_bon + 2))
                    {
                        rapport.Items.Add(new ItemScoutingDefenseurInterieurEtExterieur(rapport.Id, 85, league.Id));
                    }

                    //ENDURANCE
                    if (joueur.Attributs.EnduranceMatch >= 14)
                    {
                        // The note goes down as endurance goes up: 14 gives 80, and 20 gives 50.
                        int note = 50 + ((20 - joueur.Attributs.EnduranceMatch) * 5);
                        if (note > 100)
                        {
                            note = 100;
                        }
                        rapport.Items.Add(new ItemScoutingTresEndurant(rapport.Id, Convert.ToByte(note)));
                    }else if(joueur.Attributs.EnduranceMatch <= 5)
                    {
                        // Low endurance scores 40 minus 5 per point below 5. For example, 5 gives
                        // 40 and 0 gives 15.
                        int note = 40 - ((5 - joueur.Attributs.EnduranceMatch) * 5);
                        if (note < 0)
                        {
                            note = 0;
                        }
                        rapport.Items.Add(new ItemScoutingPeuEndurant(rapport.Id, Convert.ToByte(note)));
                    }


                    //INT OU PIV
                    bool joueurEstUnPostIntOuP = false;


                  
                    //INTERIEUR OU PIVOT
                    if (joueur.Aptitudes.Aptitude_interieur >= 80 || joueur.Aptitudes.Aptitude_pivot >= 80)
                    {
                        // The averages for interior and pivot players come from positions 4 and 5
                        // only, with their own sample count.
                        double moyenneTirIntJe = 0;
                        int nbJoueursTirIntJe = 0;
                        List<TupleAverageAttribute> attrJe = Joueurs_DAO.RechercherLaMoyenneDesJoueurs(new List<byte>() { 4, 5 }, league.Id, ref moyenneTirIntJe, ref nbJoueursTirIntJe);
                        //TIR PROCHE

                        if (joueur.Attributs.TirInterieurMatch >= 16)
                        {
                            int note = 65 + ((joueur.Attributs.TirInterieurMatch - 16) * 5);
                            if (note > 100)
                            {
                                note = 100;
                            }
                            rapport.Items.Add(new ItemScoutingTirInterieurFiable(rapport.Id, Convert.ToByte(note), 0));
                        }
                        else if (joueur.Attributs.TirInterieurMatch <= 4)
                        {
                            int note = joueur.Attributs.TirInterieurMatch * 5;
                            if (note > 25)
                            {
                                note = 25;
                            }
                            rapport.Items.Add(new ItemScoutingTirInterieurNonFiable(rapport.Id, Convert.ToByte(note), 0));
                        }
                        //SI TIR INT SUPERIEURE A LA NORMALE
                        else if (nbJoueursTirIntJe >= 35 && attrJe != null)
                        {
                            // The league comparison for inside shooting needs at least 35 players
                            // and uses the average whose Item1 is 12.
                            double moyenne = attrJe.Where(u => u.Item1 == 12).FirstOrDefault().Item2;

                            if (joueur.Attributs.TirInterieurMatch >= (moyenne + 2))
                            {
                                double note = 65 + ((joueur.Attributs.TirInterieurMatch - moyenne) * 5);
                                if (note > 85)
                                {
                                    note = 85;
                                }
                                rapport.Items.Add(new ItemScoutingTirInterieurFiable(rapport.Id, Convert.ToByte(note), league.Id));
                            }
                            else if (joueur.Attributs.TirInterieurMatch <= (moyenne - 2))
                            {
                                double note = 45 - ((moyenne - joueur.Attributs.TirInterieurMatch) * 5);
                                if (note < 20)
                                {
                                    note = 20;
                                }
                                rapport.Items.Add(new ItemScoutingTirInterieurNonFiable(rapport.Id, Convert.ToByte(note), league.Id));
                            }
                        }

                        //SUPERIORITE AU REBOND car intérieur

                        double max_a_equilibrer = (joueur.Attributs.Attribut_rebond_def + (joueur.Attributs.Attribut_rebond_off * 0.5)) / 1.5;

                        // Rebounding blends defensive and half-weighted offensive rebounds. For
                        // example, defensive 18 and offensive 12 give (18 + 6) / 1.5 = 16, so the
                        // note is 65.
                        if (max_a_equilibrer >= 16)
                        {
                            double note = 65 + ((max_a_equilibrer - 16) * 5);
                            if (note > 100)
                            {
                                note = 100;
                            }
                            rapport.Items.Add(new ItemScoutingBonRebondeur(rapport.Id, Convert.ToByte(note), 0));
                        }
                        else if (max_a_equilibrer <= 4)
                        {
                            double note = 0 + ((max_a_equilibrer) * 5);
                            if (note > 25)
                            {
                                note = 25;
                            }
                            rapport.Items.Add(new ItemScoutingMauvaisRebondeur(rapport.Id, Convert.ToByte(note), 0));
                        }
                        //SI REBOND SUPERIEURE A LA NORMALE
                        else if (nbJoueursTirIntJe >= 40 && attrJe != null)
                        {
                            // The league average is blended the same way, from Item1 5 and Item1
                            // 4, and needs at least 40 players, a higher bar than the shooting
                            // comparison.
                            double moyenneInt = attrJe.Where(u => u.Item1 == 5).FirstOrDefault().Item2;
                            double moyenneExt = attrJe.Where(u => u.Item1 == 4).FirstOrDefault().Item2;


                            double moyenneRebond = (moyenneInt + (moyenneExt * 0.5)) / 1.5;

                            if (max_a_equilibrer >= (moyenneRebond + 2))
                            {
                                double note = 65 + ((max_a_equilibrer - moyenneRebond) * 5);
                                if (note > 85)
                                {
                                    note = 85;
                                }
                                rapport.Items.Add(new ItemScoutingBonRebondeur(rapport.Id, Convert.ToByte(note), league.Id));
                            }
                            else if (max_a_equilibrer <= (moyenneRebond - 2))
                            {
                                double note = 45 - ((moyenneRebond - max_a_equilibrer) * 5);
                                if (note < 20)
                                {
                                    note = 20;
                                }
                                rapport.Items.Add(new ItemScoutingMauvaisRebondeur(rapport.Id, Convert.ToByte(note), league.Id));
                            }
                        }

                        // Setting this flag stops the block for exterior players from adding a
                        // second rebounding item for players who have interior or pivot aptitude.
                        joueurEstUnPostIntOuP = true;
                    }

                    // A player can pass both aptitude tests. The flag set above, or set by any
                    // drive item here, then keeps the rebounding check below from running twice.
                    if(joueur.Aptitudes.Aptitude_meneur >= 80 || joueur.Aptitudes.Aptitude_arriere >= 80 || joueur.Aptitudes.Aptitude_ailier >= 80)
                    {
                        //SI JOUEUR EXT
                        int noteShootTrois = 0;

                        // Drive items use the raw Attribut_penetration. For example, 18 gives 65 +
                        // 10 = 75, and 3 gives 15.
                        if (joueur.Attributs.Attribut_penetration >= 16)
                        {
                            double note = 65 + ((joueur.Attributs.Attribut_penetration - 16) * 5);
                            if (note > 100)
                            {
                                note = 100;
                            }
                            rapport.Items.Add(new ItemScoutingDriveFiable(rapport.Id, Convert.ToByte(note), 0));
                            joueurEstUnPostIntOuP = true;
                        }
                        else if (joueur.Attributs.Attribut_penetration <= 4)
                        {
                            double note = 0 + ((joueur.Attributs.Attribut_penetration) * 5);
                            if (note > 25)
                            {
                                note = 25;
                            }
                            rapport.Items.Add(new ItemScoutingPenetrationNonFiable(rapport.Id, Convert.ToByte(note), 0));
                            joueurEstUnPostIntOuP = true;
                        }
                        //SI PENETRATION SUPERIEURE A LA NORMALE
                        else if (noteShootTrois >= 60 && attributs != null)
                        {
                            double moyenne = attributs.Where(u => u.Item1 == 11).FirstOrDefault().Item2;

                            if (joueur.Attributs.Attribut_penetration >= (moyenne + 2))
                            {
                                double note = 65 + ((joueur.Attributs.Attribut_penetration - moyenne) * 5);
                                if (note > 85)
                                {
                                    note = 85;
                                }
                                rapport.Items.Add(new ItemScoutingDriveFiable(rapport.Id, Convert.ToByte(note), league.Id));
                                joueurEstUnPostIntOuP = true;
                            }
                            else if (joueur.Attributs.Attribut_penetration <= (moyenne - 2))
                            {
                                double note = 45 - ((moyenne - joueur.Attributs.Attribut_penetration) * 5);
                                if (note < 20)
                                {
                                    note = 20;
                                }
                                rapport.Items.Add(new ItemScoutingPenetrationNonFiable(rapport.Id, Convert.ToByte(note), league.Id));
                                joueurEstUnPostIntOuP = true;
                            }
                        }


                        // Rebounding is judged here only for players without interior or pivot
                        // aptitude and without a drive item, using the same absolute thresholds as
                        // above.
                        if (!joueurEstUnPostIntOuP)
                        {
                            double max_a_equilibrer = (joueur.Attributs.Attribut_rebond_def + (joueur.Attributs.Attribut_rebond_off * 0.5)) / 1.5;

                            if (max_a_equilibrer >= 16)
                            {
                                double note = 65 + ((max_a_equilibrer - 16) * 5);
                                if (note > 100)
                                {
                                    note = 100;
                                }
                                rapport.Items.Add(new ItemScoutingBonRebondeur(rapport.Id, Convert.ToByte(note), 0));
                            }
                            else if (max_a_equilibrer <= 4)
                            {
                                double note = 0 + ((max_a_equilibrer) * 5);
                                if (note > 25)
                                {
                                    note = 25;
                                }
                                rapport.Items.Add(new ItemScoutingMauvaisRebondeur(rapport.Id, Convert.ToByte(note), 0));
                            }
                        }
                    }


                    //SHOOT
                    double noteShoot = (joueur.Attributs.Attribut_3_points + joueur.Attributs.Attribut_2_points) / 2d;
                    // The shooting rating averages the 3-point and 2-point attributes. For
                    // example, 17 and 15 give 16.
                    double moyenneShootIntMid = 0;
                    double moyenneShootTroisPts = 0;

                    // Both attributes must be 16 or more. For example, 18 and 16 give an average
                    // of 17, so 65 + 5 = 70.
                    if (joueur.Attributs.Attribut_3_points >= 16 && joueur.Attributs.Attribut_2_points >= 16)
                    {
                        double note = 65 + ((noteShoot - 16) * 5);
                        if (note > 100)
                        {
                            note = 100;
                        }
                        rapport.Items.Add(new ItemScoutingShootFiable(rapport.Id, Convert.ToByte(note), 0));
                    }
                    else if (joueur.Attributs.Attribut_3_points <= 5 && joueur.Attributs.Attribut_2_points >= 5 )
                    {
                        // This branch needs a weak 3-point attribute but a 2-point attribute of 5
                        // or more. Its note is the two-shot average × 5, capped at 25.
                        double note = 0 + (noteShoot * 5);
                        if (note > 25)
                        {
                            note = 25;
                        }
                        rapport.Items.Add(new ItemScoutingTirNonFiable(rapport.Id, Convert.ToByte(note), 0));
                    }
                    //SI TIR SUPERIEUR A LA NORMALE
                    else if (attributs != null)
                    {
                        // Averages for Item1 7 and Item1 6 of the player's main position are
                        // combined into one shooting mean.
                        moyenneShootIntMid = attributs.Where(u => u.Item1 == 7).FirstOrDefault().Item2;
                        moyenneShootTroisPts = attributs.Where(u => u.Item1 == 6).FirstOrDefault().Item2;

                        double moyenne_shoot = (moyenneShootTroisPts + moyenneShootIntMid) / 2;

                        // The combined item needs at least 20 players, both attributes at or above
                        // their own averages, and the overall average at least 2 above the
                        // combined mean.
                        if (nbJoueursAttributs >= 20 && joueur.Attributs.Attribut_3_points >= moyenneShootTroisPts && joueur.Attributs.Attribut_2_points >= moyenneShootIntMid && noteShoot >= (moyenne_shoot + 2))
                        {
                            double note = 65 + ((noteShoot - moyenne_shoot) * 5);
                            if (note > 85)
                            {
                                note = 85;
                            }
                            rapport.Items.Add(new ItemScoutingShootFiable(rapport.Id, Convert.ToByte(note), league.Id));
                        }
                        else if (nbJoueursAttributs >= 20 && joueur.Attributs.Attribut_3_points <= moyenneShootTroisPts && joueur.Attributs.Attribut_2_points <= moyenneShootIntMid && noteShoot <= (moyenne_shoot - 2))
                        {
                            double note = 45 - ((moyenne_shoot - noteShoot) * 5);
                            if (note < 20)
                            {
                                note = 20;
                            }
                            rapport.Items.Add(new ItemScoutingTirNonFiable(rapport.Id, Convert.ToByte(note), league.Id));
                        }
                        else
                        {
                            //FIABILITE DE SHOOT 3 PTS
                            if (joueur.Attributs.Attribut_3_points >= 16)
                            {
                                // The two shot types are judged separately only when no combined
                                // item applied, and each can add its own item.
                                double note = 65 + ((joueur.Attributs.Attribut_3_points - 16) * 5);
                                if (note > 100)
                                {
                                    note = 100;
                                }
                                rapport.Items.Add(new ItemScoutingShoot3PtsFiable(rapport.Id, Convert.ToByte(note), 0));
                            }
                            else if (joueur.Attributs.Attribut_3_points <= 4 )
                            {
                                // The weak 3-point note uses the two-shot average, not the 3-point
                                // attribute alone, capped at 25.
                                double note = 0 + (noteShoot * 5);
                                if (note > 25)
                                {
                                    note = 25;
                                }
                                rapport.Items.Add(new ItemScoutingTirA3PtsNonFiable(rapport.Id, Convert.ToByte(note), 0));
                            }else if(nbJoueursAttributs >= 60)
                            { 
                                // Comparing a single shot type with the league needs at least 60
                                // players, three times the combined check's 20.
                                if (joueur.Attributs.Attribut_3_points >= (moyenneShootTroisPts + 2))
                                {
                                    double note = 65 + ((joueur.Attributs.Attribut_3_points - moyenneShootTroisPts) * 5);
                                    if (note > 85)
                                    {
                                        note = 85;
                                    }
                                    rapport.Items.Add(new ItemScoutingShoot3PtsFiable(rapport.Id, Convert.ToByte(note), league.Id));
                                    joueurEstUnPostIntOuP = true;
                                }
                                else if (joueur.Attributs.Attribut_3_points <= (moyenneShootTroisPts - 2))
                                {
                                    double note = 45 - ((moyenneShootTroisPts - joueur.Attributs.Attribut_3_points) * 5);
                                    if (note < 20)
                                    {
                                        note = 20;
                                    }
                                    rapport.Items.Add(new ItemScoutingTirA3PtsNonFiable(rapport.Id, Convert.ToByte(note), league.Id));
                                    joueurEstUnPostIntOuP = true;
                                }
                            }

                            //FIABILITE DU TIR MID
                            if (joueur.Attributs.Attribut_2_points >= 16)
                            {
                                double note = 65 + ((joueur.Attributs.Attribut_2_points - 16) * 5);
                                if (note > 100)
                                {
                                    note = 100;
                                }
                                rapport.Items.Add(new ItemScoutingShootMiDistanceFiable(rapport.Id, Convert.ToByte(note), 0));
                            }
                            else if (joueur.Attributs.Attribut_2_points <= 4 )
                            {
                                double note = 0 + (noteShoot * 5);
                                if (note > 25)
                                {
                                    note = 25;
                                }
                                rapport.Items.Add(new ItemScoutingTirMiDistanceNonFiable(rapport.Id, Convert.ToByte(note), 0));
                            }
                            else if (nbJoueursAttributs >= 60)
                            {
                                if (joueur.Attributs.Attribut_2_points >= (moyenneShootIntMid + 2))
                                {
                                    double note = 65 + ((joueur.Attributs.Attribut_2_points - moyenneShootIntMid) * 5);
                                    if (note > 85)
                                    {
                                        note = 85;
                                    }
                                    rapport.Items.Add(new ItemScoutingShootMiDistanceFiable(rapport.Id, Convert.ToByte(note), league.Id));
                                    joueurEstUnPostIntOuP = true;
                                }
                                else if (joueur.Attributs.Attribut_2_points <= (moyenneShootIntMid - 2))
                                {
                                    double note = 45 - ((moyenneShootIntMid - joueur.Attributs.Attribut_2_points) * 5);
                                    if (note < 20)
                                    {
                                        note = 20;
                                    }
                                    rapport.Items.Add(new ItemScoutingTirMiDistanceNonFiable(rapport.Id, Convert.ToByte(note), league.Id));
                                    joueurEstUnPostIntOuP = true;
                                }
                            }

                            // The items based on mental ratings use the blurred report values, and
                            // sit inside this last else. They are evaluated only when no combined
                            // shooting item was added and the position averages were available.
                            if (rapport.MentalPatience <= 4)
                            {
                                double note = (rapport.MentalPatience ) * 5;
                                if (note > 25)
                                {
                                    note = 25;
                                }
                                rapport.Items.Add(new ItemScoutingNonPatient(rapport.Id, Convert.ToByte(note), 0));
                            }

                            // Sociability 18 gives 65 + 10 = 75. At 4 or less the note is 5 per
                            // point, so 3 gives 15.
                            if(rapport.MentalSociabilite >= 16)
                            {
                                double note = 65 + ((rapport.MentalSociabilite-16) * 5);
                                if (note > 100)
                                {
                                    note = 100;
                                }
                                rapport.Items.Add(new ItemScoutingSociable(rapport.Id, Convert.ToByte(note)));
                            }else if (rapport.MentalSociabilite <= 4)
                            {
                                double note = (rapport.MentalSociabilite) * 5;
                                if (note > 25)
                                {
                                    note = 25;
                                }
                                rapport.Items.Add(new ItemScoutingNotSociable(rapport.Id, Convert.ToByte(note)));
                            }


                            if(rapport.MentalTravail >= 16)
                            {
                                double note = 65 + ((rapport.MentalTravail - 16) * 5);
                                if (note > 100)
                                {
                                    note = 100;
                                }
                                rapport.Items.Add(new ItemScoutingTravailleur(rapport.Id, Convert.ToByte(note)));
                            }

                            // Counts club players within 4 years of the player's age, including
                            // the player himself when he is on the roster.
                            int nbCoequipiersDuMemeAge = joueursEquipe.Where(u => Math.Abs(u.EtatCivil.Age - joueur.EtatCivil.Age) <= 4).Count();
                            
                            // A player with sociability of 10 or less and fewer than 4 teammates
                            // of similar age gets a not-sociable note of 5 per teammate. This can
                            // be a second not-sociable item alongside the one above.
                            if (rapport.MentalSociabilite <= 10)
                            {
                                if (nbCoequipiersDuMemeAge < 4)
                                {
                                    double note = nbCoequipiersDuMemeAge * 5;
                                    if (note > 25)
                                    {
                                        note = 25;
                                    }
                                    rapport.Items.Add(new ItemScoutingNotSociable(rapport.Id, Convert.ToByte(note)));
                                }
                            }

                        }//FIN ELSE
                    }
                }//FIN SI GET NIV

            }
            catch (Exception ex)
            {
                LibTRANSVERSE.Helper.Monitoring.Exception(ex, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod("DeterminerLesItemsDuRapport"), Partie_Memoire.DateActuelle);
            }
        }
        
        /// <summary>
        /// Handler for each monthly country event. It reloads the mission, asks the DAO for
        /// matching players, builds a fresh report for each with all notes released, stores them
        /// all at once, then sends the scout's message.
        /// </summary>
        public static void Nouveau_rapport_observation_pays(int idRecherche)
        {
            try
            {
                // The mission is reloaded by id on each call, so filters stored by
                // EnvoyerUnScoutDansUnPays drive every monthly search.
                ScoutingPays recherche = Scouting_DAO.RechercherUneOperationDeScoutingDansUnPays(idRecherche);

                //RECUPERER LE SCOUT
                Person scout = LibSVC.Persons.Persons_SVC.GetPersonById(recherche.ScoutId);
                //RECUPERER LA COMPETITION DU PAYS
                List<CompetitionClub> equipes = LibSVC.Competitions.Clubs.CompetitionsClubs_SVC.RechercherToutesLesCompetitions(false).Where(u => u.ChampionnatPays == recherche.PaysId).ToList();
                //RECUPERER NOTRE COMPETITION
                CompetitionClub notreCompetition = EquipesClubs_SVC.RechercherChampionnatFromIdDeLEquipe(scout.EquipeId);
                //RECUPERER LES JOUEURS DU PAYS
                List<int> joueurs = Scouting_DAO.RechercherListeJoueursScoutes(recherche, equipes, scout, notreCompetition, Partie_Memoire.DateActuelle);

                List<RapportScouting> list = new List<RapportScouting>();
                string email = null;
                // The managed club, or null without one, is passed to CreerUnRapport as the
                // comparison team for each player.
                EquipeClub monEquipe = Partie_Memoire.Equipe_id > 0 ? EquipesClubs_SVC.RechercherEquipeParId(Partie_Memoire.Equipe_id) : null;

                for (int i = 0; i < joueurs.Count; i++)
                {
                    Joueur joueur = Joueurs_SVC.RechercherJoueurParId(joueurs[i]);

                    //---------CREATION DU RAPPORT AVEC TOUTES LES FONCTIONS NECESSAIRES
                    RapportScouting rs = new RapportScouting();
                    rs.IdJoueur = joueurs[i];
                    rs.IdScout = scout.IdPerson;
                    rs.IdEquipe = joueur.EtatCivil.IdEquipe;
                    rs.IdPays = recherche.PaysId;
                    rs.DateRapport = Partie_Memoire.DateActuelle;
                    // Each report starts new with the mission's country id and the current date.
                    // Nb counts the reports already made on the player, which sets the margins.
                    rs.Nb = Scouting_DAO.RechercherLeNombreDeRapportsFaitsSurUnJoueur(joueur.EtatCivil.IdJoueur);

                    // Errors are kept but all notes are released, so every player found has his
                    // displayed notes opened regardless of the scout's reputation.
                    CreerUnRapport(rs, monEquipe, joueur, scout, rs.Nb, false, true);

                    //ON NE SUPPRIME PAS LES RAPPORTS MAIS ON LES TERMINE POUR POUVOIR RECUPERER LES INFOS DU RAPPORT : VOIR SP_CHARGE_LES_INFORMATIONS_DUN_RAPPORT_PAYS

                    list.Add(rs);
                    joueur.RapportSurLeJoueur = rs;

                }

                //---------INSERTION DU TABLEAU D OBSERVATION DANS LA BDD
                Scouting_DAO.InsererDesRapportsDobservations(list);



                string sujetRapport = scout.NomComplet;

                // The message sent depends on whether any player was found: resource keys 131 or
                // 132 with #sc1 replaced by the scout's full name. The mission id is attached in
                // both cases.
                if (joueurs.Count > 0)
                {
                    
                    email = LibLOCA.Localisation.GetStringFromResources("MESSAGE_SUJET_131").Replace("#sc1",scout.NomComplet);
                    LibSVC.Messageries.Messagerie_SVC.envoyerEmail( Partie_Memoire.DateActuelle, sujetRapport, email, 131, 0, scout.IdPerson , recherche.Id, 0, 0, 0, 0, 0, 0);
                }
                else
                {
                    email = LibLOCA.Localisation.GetStringFromResources("MESSAGE_SUJET_132").Replace("#sc1", scout.NomComplet);

                    LibSVC.Messageries.Messagerie_SVC.envoyerEmail( Partie_Memoire.DateActuelle, sujetRapport, email, 132, 0, scout.IdPerson, recherche.Id, 0, 0, 0, 0, 0, 0);
                }

            }
            catch (Exception ex)
            {
                LibTRANSVERSE.Helper.Monitoring.Exception(ex, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod("Nouveau_rapport_observation_pays"), Partie_Memoire.DateActuelle);
            }
        }

        /// <summary>
        /// Ends a country mission. The scout is marked as no longer travelling, the country report
        /// is closed, remaining monthly events for this mission are deleted, and a message is sent.
        /// </summary>
        public static void FinDePeriodeDeScoutSurUnpays(int idScout, int idOperation)
        {
            try
            {
                Person scout = LibSVC.Persons.Persons_SVC.GetPersonById(idScout);
	            
                //DIRE QUIL EST PLUS EN VOYAGE
                scout.IdCountryVisited = -1;
                // -1 is the value this class writes for a scout who is not abroad.
                // TerminerLesTravauxDUnScout resets it the same way.
                LibDAO.Persons.Persons_DAO.UpdateVisitedCountry(scout);

                //TERMINER LE RAPPORT
                TerminerUnRapportSurUnPays(idOperation);


                //SUPPRIMER LES EVENEMENTS RESTANTS

                LibSVC.Evenements.Evenement.supprimerEvenementsParArgId2EtFonction("nouveau_rapport_observation_pays", idOperation);


                //ENVOYER UN EMAIL
                string sujetRapport = scout.NomComplet;
                // The message uses resource key 133 and the same #sc1 placeholder as the monthly
                // reports, with the mission id attached.
                string email = LibLOCA.Localisation.GetStringFromResources("MESSAGE_SUJET_133").Replace("#sc1", scout.NomComplet);

                LibSVC.Messageries.Messagerie_SVC.envoyerEmail( Partie_Memoire.DateActuelle, sujetRapport, email, 133, 0, idScout , idOperation, 0, 0, 0, 0, 0, 0);
                    
            }
            catch (Exception ex)
            {
                LibTRANSVERSE.Helper.Monitoring.Exception(ex, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod("FinDePeriodeDeScoutSurUnpays"), Partie_Memoire.DateActuelle);
            }
        }

        /// <summary>
        /// Sends the end-of-report message for the given id, then sets fini to 1 on the passed
        /// SQLite connection. The message goes out even if the update later throws.
        /// </summary>
        public static void Rapport_Fin_espoir(SQLiteConnection connev, int ide)
        {
            try
            {
                // The subject and body are fixed resource strings, with no placeholder replaced;
                // the id travels as a message argument instead.
                string sujetRapport = LibLOCA.Localisation.GetStringFromResources("TITRE_SCOUT");
                string email = LibLOCA.Localisation.GetStringFromResources("ESPOIR_FIN_RAPPORT");

              
                LibSVC.Messageries.Messagerie_SVC.envoyerEmail( Partie_Memoire.DateActuelle, sujetRapport, email, 13, ide, 0, 0, 0, 0, 0, 0, 0, 0);

              




                // The id is bound as a parameter, not concatenated into the SQL text. The using
                // block disposes the command, while the connection stays open and belongs to the
                // caller.
                using (SQLiteCommand cmd =
                new SQLiteCommand("UPDATE DYN_rapport_espoir SET fini=1 WHERE id_espoir=@id_espoir", connev))
                {
                    cmd.Parameters.AddWithValue("@id_espoir", ide);
                    cmd.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                LibTRANSVERSE.Helper.Monitoring.Exception(ex, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod("Rapport_Fin_espoir"), Partie_Memoire.DateActuelle);
            }
        }


        /// <summary>
        /// Supprime les rapports d'une équipe sur un joueur
        /// </summary>

        public static void SupprimerLesRapportsDUnJoueur(int id_joueur,int id_equipe)
        {
            // The team id is passed through, so the delete targets one team's reports on the
            // player.
            Scouting_DAO.SupprimerLesRapportsDUnJoueur(id_joueur, id_equipe);
        }

        /// <summary>
        /// Stops everything a scout is doing: every in-progress player observation is closed
        /// without messages, the travel state is reset, and the country report and end events keyed
        /// by the scout's id are deleted.
        /// </summary>
        public static void TerminerLesTravauxDUnScout(Person scout)
        {
            try
            {

                // Runs before the travel reset, so the in-progress observations are found while
                // the scout's records are unchanged.
                TerminerTousLesRapportsDuScout(scout);

                //DIRE QUIL EST PLUS EN VOYAGE
                scout.IdCountryVisited = -1;
                // The event deletions that follow match by the scout id stored in the first
                // argument slot, which is where EnvoyerUnScoutDansUnPays placed it.
                LibDAO.Persons.Persons_DAO.UpdateVisitedCountry(scout);

                //SUPPRIME ENUITE TOUS LES EVNEMENTS DE FIN ET DE NOUVEAUX RAPPORTS DE VOYAGES
                LibSVC.Evenements.Evenement.supprimerEvenementsParArgIdEtFonction("nouveau_rapport_observation_pays", scout.IdPerson);
                LibSVC.Evenements.Evenement.supprimerEvenementsParArgIdEtFonction("fin_periode_scout", scout.IdPerson);



            }
            catch (Exception ex)
            {
                LibTRANSVERSE.Helper.Monitoring.Exception(ex, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod("TerminerLesTravauxDUnScout"), Partie_Memoire.DateActuelle);
            }

        }

        /// <summary>
        /// Closes each in-progress observation found for the scout at the current game date, with
        /// messages turned off.
        /// </summary>
        private static void TerminerTousLesRapportsDuScout(Person scout)
        {
            try
            {
                //RECUPERATION DES RAPPORTS EN COURS
                List<ScoutingJoueur> rapports = RechercherTousLesRapportsEnCoursPourUnScout(scout.IdPerson,Partie_Memoire.DateActuelle);

                for(int i=0; i< rapports.Count; i++)
                {
                    // The scout id is taken from each record, not from the person passed in, so
                    // each close uses the exact player and scout pair under which the events were
                    // stored.
                    TerminerUnRapportSurUnJoueur(rapports[i].JoueurId, rapports[i].ScoutId, false);
                }

            }
            catch (Exception ex)
            {
                LibTRANSVERSE.Helper.Monitoring.Exception(ex, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod("TerminerTousLesRapportsDuScout"), Partie_Memoire.DateActuelle);
            }
            

        }


        /// <summary>
        /// Single mission close, also used by FinDePeriodeDeScoutSurUnpays.
        /// </summary>
        public static void TerminerUnRapportSurUnPays(int idrapport)
        {
            Scouting_DAO.TerminerUnRapportSurUnpays(idrapport);
        }

        /// <summary>
        /// Environnement : arrête un rapport d'un scout sur un joueur a la demande après quoi on peut relancer de nouveaux rapports, Arrête aussi les fins de rapport automatiques
        /// </summary>
        public static void TerminerUnRapportSurUnJoueur(ScoutingJoueur rapport,bool envoyer_message)
        {
            // Convenience overload that unpacks the player and scout ids from an observation
            // record.
            TerminerUnRapportSurUnJoueur(rapport.JoueurId, rapport.ScoutId, envoyer_message);
        }


        /// <summary>
        /// Environnement : arrête un rapport d'un scout sur un joueur a la demande après quoi on peut relancer de nouveaux rapports, Arrête aussi les fins de rapport automatiques
        /// </summary>
        public static void TerminerUnRapportSurUnJoueur(int idJoueur, int idScout,bool envoyer_message)
        {
            // Deletes the pending report and end events for this player and scout pair, sends a
            // message if asked, and sets the report date to today.
            try
            {
                //SUPPRIME LES ARRETS DE RAPPORT AUTOMATIQUE DANS LES EVENEMENTS
                LibSVC.Evenements.Evenement.supprimerEvenementsParArgIdEtArgId2EtFonction("nouveau_rapport_observation", idJoueur, idScout);
                LibSVC.Evenements.Evenement.supprimerEvenementsParArgIdEtArgId2EtFonction("fin_rapport_observation", idJoueur, idScout);


                // Nouveau_rapport_observation passes true only when a club is managed;
                // TerminerTousLesRapportsDuScout always passes false.
                if (envoyer_message)
                {
                    //ENVOYE UN EMAIL
                    Joueur joueur = Joueurs_SVC.RechercherJoueurParId(idJoueur);
                    Person scout = idScout > 0 ? LibSVC.Persons.Persons_SVC.GetPersonById(idScout) : null;

                    // The suffix from RechercherStringSexe is appended to the resource key, so the
                    // message wording follows the player's sex. #j1 is replaced by the short name.
                    string coc = Design_SVC.RechercherStringSexe(joueur.EtatCivil.Sexe);

                    // With no scout (id 0 or less) the sender is the scout title alone, otherwise
                    // the name with the title in parentheses.
                    string aveug = (scout == null ? LibLOCA.Localisation.GetStringFromResources("TITRE_SCOUT") : (scout.NomComplet +" ("+ LibLOCA.Localisation.GetStringFromResources("TITRE_SCOUT") + ")"));
                    string email = LibLOCA.Localisation.GetStringFromResources("SUJET_MESSAGE_6" + coc).Replace("#j1",joueur.EtatCivil.NomCourt);

                    LibSVC.Messageries.Messagerie_SVC.envoyerEmail( Partie_Memoire.DateActuelle, aveug, email, 6, 0, idJoueur, 0, 0, 0, 0, 0, 0, 0);
                }

                // Runs whether or not a message was sent, and stamps the current game date on the
                // report for this scout and player.
                Scouting_DAO.UpdateDateRapportJoueur(idScout, idJoueur, Partie_Memoire.DateActuelle);
            }
            catch (Exception ex)
            {
                LibTRANSVERSE.Helper.Monitoring.Exception(ex, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod("TerminerUnRapportSurUnJoueur"), Partie_Memoire.DateActuelle);
            }
        }
        
        public static void PersisterUnRapportDObservation(RapportScouting rs)
        {
            // Nouveau_rapport_observation and FaireUnRapportCompletDuJoueur both store finished
            // reports through this method; the country path inserts in bulk instead.
            Scouting_DAO.PersisterUnRapportDObservation(rs);
        }

        public static void InsererUneObservationPourUnJoueur(ScoutingJoueur observation)
        {
            // Observation rows come from FaireUneObservation (a timed period) and
            // FaireUnRapportCompletDuJoueur (an instant).
            Scouting_DAO.InsererUneObservationPourUnJoueur(observation);
        }

        public static void InsererUneObservationPourUnPays(ScoutingPays observation)
        {
            // Counterpart for country missions; EnvoyerUnScoutDansUnPays calls the DAO directly
            // instead.
            Scouting_DAO.InsererUneObservationPourUnPays(observation);
        }
        
    }
}
