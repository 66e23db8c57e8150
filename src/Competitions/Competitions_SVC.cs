/*
 * Resolves competition ids to club, national or friendly competition objects and runs the
 * competition-wide work around them: building lists, end-of-match bookkeeping, settling playoff
 * series, seeding group standings, scheduling changes to playable status and finding logo files.
 * Most methods start from RechercherCompetitionParId, which dispatches on the id: 0 gives a
 * friendly, ids below 10000 go to CompetitionsClubs_SVC and the rest go to
 * CompetitionsNationales_SVC. Stored state is read and written through the DAOs and the shared
 * SQLite connection from Connexion_Bdd. Partie_Memoire supplies the game date, the random source,
 * the player's team ids and the modding folder. Many methods catch exceptions, log them to
 * Monitoring with the current game date, and return a default value instead of rethrowing.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Reflection;
using System.Linq;
using LibBDD;
using LibCONSTANTES.Competitions;
using LibDAO.Calendriers;
using LibDAO.Classements;
using LibDAO.Competitions;
using LibDAO.Evenements;
using LibDAO.Objectifs;
using LibDAO.Statistiques;
using LibLOCA;
using LibMEMOIRE.Championnats;
using LibMEMOIRE.Partie;
using LibMETIER.Calendrier;
using LibMETIER.Classements;
using LibMETIER.Competitions;
using LibMETIER.Competitions.Amicaux;
using LibMETIER.Competitions.Clubs;
using LibMETIER.Competitions.Coupes;
using LibMETIER.Competitions.Nationales;
using LibMETIER.Competitions.Phases;
using LibMETIER.Competitions.Regles;
using LibMETIER.Equipes;
using LibMETIER.Evenements;
using LibMETIER.Joueurs;
using LibMETIER.Objectifs;
using LibSVC.Calendriers;
using LibSVC.Classements;
using LibSVC.Competitions.Clubs;
using LibSVC.Competitions.Nationales;
using LibSVC.Competitions.Resumes;
using LibSVC.Equipes;
using LibSVC.Evenements;
using LibSVC.Joueurs;
using LibSVC.Objectifs;
using LibSVC.Recompenses;
using LibSVC.Simulations;
using LibSVC.Statistiques;
using LibTRANSVERSE.Helper;

namespace LibSVC.Competitions
{
    /// <summary>
    /// Holds only static members, so callers use it without creating an instance and it keeps no
    /// state between calls.
    /// </summary>
    public class Competitions_SVC
    {
        private const string nomClasse = "Competitions_SVC";

        /// <summary>
        /// An id of 0 builds a new empty CompetitionAmicale. Every other value below 10000,
        /// negatives included, goes to the club service, and 10000 or more goes to the national
        /// service. If an exception is thrown, it is logged and null is returned, so callers that
        /// dereference the result must expect null.
        /// </summary>
        public static Competition RechercherCompetitionParId(int id_competition)
        {
            Competition retour = null;
            try
            {

                if (id_competition == 0)
                {
                    retour = new CompetitionAmicale();
                }
                else if (id_competition < 10000)
                {
                    retour = CompetitionsClubs_SVC.RechercherCompetitionParId(id_competition);
                }
                else
                {
                    retour = CompetitionsNationales_SVC.RechercherCompetitionParId(id_competition);
                }
            }
            catch (Exception e)
            {
                Monitoring.Exception(e, "Competitions_SVC > " + MethodInfoHelper.GetCurrentMethod("RechercherCompetitionParId"), Partie_Memoire.DateActuelle);
            }
            return retour;
        }

        /// <summary>
        /// Club competitions come first and national ones follow. The jouable flag is passed only
        /// to the club lookup, so national competitions are returned whatever its value.
        /// </summary>
        public static List<Competition> RechercherToutesLesCompetitions(bool jouable = false)
        {
            var retour = new List<Competition>();
            retour.AddRange(CompetitionsClubs_SVC.RechercherToutesLesCompetitions(jouable));
            retour.AddRange(CompetitionsNationales_SVC.RechercherToutesLesCompetitions());
            return retour;
        }

        /// <summary>
        /// Next(0, 10) returns 0 to 9, and values 0 to 6 take the club branch, so a club
        /// competition is picked 7 times in 10. The national pick is read from the in-memory
        /// national competitions rather than from the service.
        /// </summary>
        public static int RechercherCompetitionAuHasard()
        {
            int id_competition = 0;
            if (Partie_Memoire.random.Next(0, 10) < 7)
            {
                id_competition = CompetitionsClubs_SVC.RechercherCompetitionAuHasard(false);
            }
            else
            {
                id_competition = CompetitionsNationales_Memoire.RechercherCompetitionAuHasard();
            }
            return id_competition;
        }

        /// <summary>
        /// Reads Sexe straight from the lookup result; if the lookup returns null, this throws a
        /// NullReferenceException that nothing here catches.
        /// </summary>
        public static byte RechercherLeSexeDeLaCompetition(int id_competition)
        {
            return Competitions_SVC.RechercherCompetitionParId(id_competition).Sexe;
        }

        /// <summary>
        /// Builds the competition object for a stored engagement row. Type 2 always yields a
        /// CompetitionAmicale, copied from the looked-up competition when the id is positive.
        /// Otherwise a positive id is looked up normally, type 50 with no id builds a
        /// CompetitionCoupe for the country and sex, and any other case gets a bare Competition.
        /// Example: (0, 50, 33, 1) gives new CompetitionCoupe(33, 1); (12, 2, 0, 1) gives a
        /// friendly built from competition 12.
        /// </summary>
        public static Competition RechercherCompetitionDepuisLesParametres(int id_competition, byte type_competition, int pays_id, byte sexe)
        {
            Competition competition = null;
            try
            {
                if (type_competition == 2)
                {
                    // Only this branch passes the id to the CompetitionAmicale constructor; with
                    // id 0 the friendly starts empty, like the one RechercherCompetitionParId
                    // builds for id 0.
                    if (id_competition > 0)
                    {
                        competition = new CompetitionAmicale(RechercherCompetitionParId(id_competition));
                    }
                    else
                    {
                        competition = new CompetitionAmicale();
                    }
                }
                else if (id_competition > 0)
                {
                    competition = Competitions_SVC.RechercherCompetitionParId(id_competition);
                }
                else if (type_competition == 50)
                {
                    competition = new CompetitionCoupe(pays_id, sexe);
                }
                else
                {
                    competition = new Competition();
                }
            }
            catch (Exception e)
            {
                Monitoring.Exception(e, "Competitions_SVC > " + MethodInfoHelper.GetCurrentMethod("RechercherCompetitionDepuisLesParametres"), Partie_Memoire.DateActuelle);
            }
            return competition;
        }

        /// <summary>
        /// The stored progress byte is used by CreateScheduleCompetition as the index of the
        /// current phase.
        /// </summary>
        public static byte RechercherAvancementDeLaCompetition(int id_competition)
        {
            return Championnats_DAO.RechercherAvancementDuChampionnat(id_competition);
        }

        /// <summary>
        /// Refreshes the team list of a club competition and, if it has one, of its associated
        /// espoir competition. Both refreshes use one connection from getCurrentSQLiteConnection.
        /// </summary>
        public static void RemplirEquipesCompetitions(Competition competition)
        {
            try
            {
                // The call returns a pair: Item1 is the connection used by both refreshes, and the
                // Item2 flag decides whether this method closes it at the end.
                var getCurrentSqLiteConnection = LibBDD.Connexion_Bdd.getCurrentSQLiteConnection();
                if (competition is CompetitionClub)
                {
                    // The espoir id is read before any refresh; 0 or less means no associated
                    // competition, so only the main list is filled.
                    var id_espoir = CompetitionsClubs_SVC.RechercherIdCompetitionEspoirAssociee(competition.Id);
                    // The list is filled on the instance returned by the club service, not on the
                    // competition object passed in.
                    CompetitionsClubs_SVC.RechercherCompetitionParId(competition.Id).RemplirListeEquipe(getCurrentSqLiteConnection.Item1);
                    if (id_espoir > 0)
                    {
                        CompetitionsClubs_SVC.RechercherCompetitionParId(id_espoir).RemplirListeEquipe(getCurrentSqLiteConnection.Item1);
                    }
                }
                // Non-club competitions skip the refresh but still pass through this close check,
                // so the connection is handled the same way on both paths.
                if (getCurrentSqLiteConnection.Item2)
                    getCurrentSqLiteConnection.Item1.Close();

            }
            catch (Exception e)
            {
                Monitoring.Exception(e, "Competitions_SVC > " + MethodInfoHelper.GetCurrentMethod("RemplirEquipesCompetitions"), Partie_Memoire.DateActuelle);
            }
        }

        /// <summary>
        /// Name search across every club and national competition with no playable filter; matching
        /// and ordering are left to Filtres_Competitions_SVC.
        /// </summary>
        public static List<Competition> RechercherToutesLesCompetitions(string[] mots)
        {
            var toutesLesCompetitions = RechercherToutesLesCompetitions(false);
            return Filtres_Competitions_SVC.TrierSelonNom(mots, toutesLesCompetitions);
        }

        /// <summary>
        /// Calls the default jouable=false overload, so every club and national competition is
        /// tested against its reward rules.
        /// </summary>
        public static List<Competition> RechercherToutesLesCompetitionsQuiOntDesRecompensesSemaines()
        {
            return RechercherToutesLesCompetitions().Where(u => u.Regles.InformationsRecompenses.AuMoinsUneRecompenseSemaineAGenerer).ToList();
        }

        /// <summary>
        /// Each DAO row is a tuple of competition id (Item1), country id (Item2) and competition
        /// type (Item3).
        /// </summary>
        public static List<Competition> RechercherToutesLesCompetitionsDansLesquellesLEquipeEstEngagee(Equipe equipe)
        {
            var retour = new List<Competition>();
            var idClubsInformations = Championnats_DAO.RechercherToutesLesCompetitionsDansLesquellesLEquipeEstEngagee(equipe.IdEquipe);
            for (int i = 0; i < idClubsInformations.Count; i++)
            {
                // The type is passed before the country because
                // RechercherCompetitionDepuisLesParametres takes them in that order. The team's
                // sex only matters when a cup has to be built.
                var competition = Competitions_SVC.RechercherCompetitionDepuisLesParametres(idClubsInformations[i].Item1, idClubsInformations[i].Item3, idClubsInformations[i].Item2, equipe.Sexe);
                // A null result comes from an exception logged inside the lookup, and that row is
                // dropped instead of being added.
                if (competition != null)
                {
                    retour.Add(competition);
                }
            }
            return retour;
        }

        /// <summary>
        /// Collects the distinct ids of the teams in every scheduled match of the competition. Ids
        /// keep the order in which they first appear in the calendar. An exception returns the
        /// teams gathered so far.
        /// </summary>
        public static List<int> RechercherLesEquipesDeLaCompetitionDepuisLeCalendrier(Competition _competition)
        {
            var retour = new List<int>();
            try
            {
                // Calendrier
                var liste_match = Calendrier_DAO.RechercherMatchParChampionnat(_competition.Id);
                for (int i = 0; i < liste_match.Count; i++)
                {
                    // 0 marks an empty home or away slot and is never added; Contains keeps each
                    // team once even though it plays many matches.
                    if (liste_match[i].EquipeHome != 0 && !retour.Contains(liste_match[i].EquipeHome))
                    {
                        retour.Add(liste_match[i].EquipeHome);
                    }
                    if (liste_match[i].EquipeAway != 0 && !retour.Contains(liste_match[i].EquipeAway))
                    {
                        retour.Add(liste_match[i].EquipeAway);
                    }
                }
            }
            catch (Exception e)
            {
                Monitoring.Exception(e, "Competitions_SVC > " + MethodInfoHelper.GetCurrentMethod("RechercherLesEquipesDeLaCompetitionDepuisLeCalendrier"), Partie_Memoire.DateActuelle);
            }
            return retour;
        }

        /// <summary>
        /// Only phases that are a PhaseClassement produce text. Any other phase, or a
        /// TypeClassement other than 0, 1 or 2, gives an empty string.
        /// </summary>
        public static string RechercherLeResumeDeLaJourneeString(Competition competition, PhaseCompetition phase, short annee, byte journee, GererRecompensesJoueurs_SVC stats)
        {
            string retour = string.Empty;
            try
            {
                // RoundSummary works from the statistics list collected by the rewards service for
                // this round.
                var resume_Svc = new RoundSummary(stats.ListeStatistiques);
                if (phase is PhaseClassement phaseClassement)
                    switch (phase.TypeClassement)
                    {
                        // TypeClassement 0, 1 and 2 select the classic, groups and conference
                        // sentence builders.
                        case 0:
                            retour = resume_Svc.DetermineSentencesClassic(competition, phase, annee, journee);
                            break;
                        case 1:
                            retour = resume_Svc.DetermineSentencesGroups(competition, phase, annee, journee);
                            break;
                        case 2:
                            retour = resume_Svc.DetermineSentencesConference(competition, phase, annee, journee);
                            break;
                        default:
                            break;
                    }
            }
            catch (Exception e)
            {
                LibTRANSVERSE.Helper.Monitoring.Exception(e, "Competitions_SVC > " + LibTRANSVERSE.Helper.MethodInfoHelper.GetCurrentMethod("RechercherLeResumeDeLaJourneeString"), Partie_Memoire.DateActuelle);
                // An exception always yields an empty string, so callers never receive partial
                // text.
                return string.Empty;
            }
            return retour;
        }

        /// <summary>
        /// Ids of 0 or less are never playable and are not looked up, so the friendly id 0 never
        /// reaches the Competition overload.
        /// </summary>
        public static bool EstCeQueLeChampionnatEstJouable(int id_competition)
        {
            return id_competition > 0 && EstCeQueLeChampionnatEstJouable(RechercherCompetitionParId(id_competition));
        }

        /// <summary>
        /// A competition counts as playable whenever TypeDeSimulation is anything other than 0.
        /// </summary>
        public static bool EstCeQueLeChampionnatEstJouable(Competition competition)
        {
            return competition.TypeDeSimulation != 0;
        }

        /// <summary>
        /// Returns true at the first playable competition; an empty list gives false.
        /// </summary>
        public static bool EstCeQueUnChampionnatEstJouable(List<CompetitionClub> liste)
        {
            for (int i = 0; i < liste.Count; i++)
            {
                if (EstCeQueLeChampionnatEstJouable(liste[i]))
                {
                    return true;
                }
            }
            return false;
        }

        public static void FairePasserUneCompetitionNonJouable(int id_competition)
        {
            try
            {
                // The change takes effect on 30 June after the competition's latest season year.
                // Example: a latest year of Y gives 30 June of Y + 1.
                var date = new DateTime(Classements_SVC.GetLatestYearFromCompetitionOrYearStart(id_competition) + 1, 6, 30); // Le 30 juin
                var dateActuelle = Partie_Memoire.DateActuelle;
                // If the game date has already reached that day, the change cannot wait for the
                // event queue. It runs at once through the function of a transient Evenement with
                // id 0 that is never stored.
                if (dateActuelle >= date)
                {
                    var _evenement = new Evenement(0, ((byte)date.Day), ((byte)date.Month), ((short)date.Year), new PasserUneCompetitionNonJouable(), id_competition, 0, 0, 0, 0, 0, 0, 0, 0, String.Empty);
                    _evenement.Fonction.Start(new ReqEvenement() { Evenement = _evenement });
                }
                else
                {
                    // Otherwise the event is stored so that it fires on that date. The competition
                    // id goes in the first argument slot and the other slots stay 0.
                    Evenements_SVC.AjouterEvenement(0, date, new PasserUneCompetitionNonJouable(), id_competition, 0, 0, 0, 0, 0, 0, 0, 0, String.Empty);
                }
            }
            catch (Exception e)
            {
                Monitoring.Exception(e, "Competitions_SVC > " + MethodInfoHelper.GetCurrentMethod("FairePasserUneCompetitionNonJouable"), Partie_Memoire.DateActuelle);
            }
        }

        public static void FairePasserUneCompetitionJouable(int id_competition, byte type_simulation)
        {
            try
            {
                // Uses the same 30 June date rule as FairePasserUneCompetitionNonJouable.
                var date = new DateTime(Classements_SVC.GetLatestYearFromCompetitionOrYearStart(id_competition) + 1, 6, 30); // Le 30 juin
                var dateActuelle = Partie_Memoire.DateActuelle;
                if (dateActuelle >= date)
                {
                    // Unlike the non-playable event, type_simulation goes in the argument slot
                    // right after the competition id, so the chosen simulation mode travels with
                    // the event.
                    var _evenement = new Evenement(0, ((byte)date.Day), ((byte)date.Month), ((short)date.Year), new PasserUneCompetitionJouable(), id_competition, type_simulation, 0, 0, 0, 0, 0, 0, 0, String.Empty);
                    _evenement.Fonction.Start(new ReqEvenement() { Evenement = _evenement });
                }
                else
                {
                    Evenements_SVC.AjouterEvenement(0, date, new PasserUneCompetitionJouable(), id_competition, type_simulation, 0, 0, 0, 0, 0, 0, 0, String.Empty);
                }
            }
            catch (Exception e)
            {
                Monitoring.Exception(e, "Competitions_SVC > " + MethodInfoHelper.GetCurrentMethod("FairePasserUneCompetitionJouable"), Partie_Memoire.DateActuelle);
            }
        }

        /// <summary>
        /// Wraps all updates in one transaction. The commit is in finally, so updates made before
        /// an exception are still committed. The exception is logged and the remaining competitions
        /// are skipped.
        /// </summary>
        public static void MettreAJourLesTypesDeSimulationDesCompetitions(List<Competition> _competitions)
        {
            SQLiteTransaction transaction = LibBDD.Connexion_Bdd.CommencerTransaction();
            try
            {
                for (int i = 0; i < _competitions.Count; i++)
                {
                    MettreAJourLeTypeDeSimulationDUneCompetition(_competitions[i]);
                }
            }
            catch (Exception e)
            {
                Monitoring.Exception(e, "Competitions_SVC > " + MethodInfoHelper.GetCurrentMethod("MettreAJourLesTypesDeSimulationDesCompetitions"), Partie_Memoire.DateActuelle);
            }
            finally
            {
                LibBDD.Connexion_Bdd.CommiterTransaction(transaction);
            }
        }

        /// <summary>
        /// Writes the competition's simulation type, then gives every associated competition the
        /// same value and writes it too, so linked competitions stay in step.
        /// </summary>
        public static void MettreAJourLeTypeDeSimulationDUneCompetition(Competition competition)
        {
            Championnats_DAO.MettreAJourLeTypeDeSimulationDUneCompetition(competition);
            for (int i = 0; i < competition.CompetitionsAssociees.Count; i++)
            {
                // Each associated competition is reloaded by id and its loaded instance is changed
                // before saving; an id whose lookup returns null would throw here.
                var temp_comp = Competitions_SVC.RechercherCompetitionParId(competition.CompetitionsAssociees[i].IdCompetition);
                temp_comp.TypeDeSimulation = competition.TypeDeSimulation;
                Championnats_DAO.MettreAJourLeTypeDeSimulationDUneCompetition(temp_comp);
            }
        }

        /// <summary>
        /// Looks for pending events under the function name
        /// competitionJouableAPartirDeLaSaisonProchaine, keyed by competition id.
        /// </summary>
        public static bool EstCeQueLaCompetitionSeraJouableAPartirDeLaSaisonProchaine(int id_competition, ref byte type_simulation)
        {
            var initialisation = Evenement.rechercherEvenementsParArgIdEtFonction("competitionJouableAPartirDeLaSaisonProchaine", id_competition);
            // When one is found, the simulation type stored in its second argument is copied to
            // the caller through ref and true is returned. Only the first event is read. With no
            // event, type_simulation is left as the caller passed it.
            if (initialisation.Count > 0)
            {
                type_simulation = (byte)initialisation[0].Arg_id2;
                return true;
            }
            return false;
        }

        /// <summary>
        /// True as soon as at least one pending competitionNonJouableAPartirDeLaSaisonProchaine
        /// event exists for the competition.
        /// </summary>
        public static bool EstCeQueLaCompetitionNeSeraPlusJouableLaSaisonProchaine(int id_competition)
        {
            return Evenement.rechercherEvenementsParArgIdEtFonction("competitionNonJouableAPartirDeLaSaisonProchaine", id_competition).Count > 0;
        }

        /// <summary>
        /// Deletes every pending playable-next-season event for the competition, so
        /// EstCeQueLaCompetitionSeraJouableAPartirDeLaSaisonProchaine then returns false for it.
        /// </summary>
        public static void AnnulerLEvenementPassageCompetitionJouable(int id_competition)
        {
            var initialisation = Evenement.rechercherEvenementsParArgIdEtFonction("competitionJouableAPartirDeLaSaisonProchaine", id_competition);
            for (int i = 0; i < initialisation.Count; i++)
            {
                Evenements_SVC.SupprimerEvenement(initialisation[i]);
            }
        }

        /// <summary>
        /// Deletes every pending not-playable-next-season event for the competition, so
        /// EstCeQueLaCompetitionNeSeraPlusJouableLaSaisonProchaine then returns false.
        /// </summary>
        public static void AnnulerLEvenementPassageCompetitionNonJouable(int id_competition)
        {
            var initialisation = Evenement.rechercherEvenementsParArgIdEtFonction("competitionNonJouableAPartirDeLaSaisonProchaine", id_competition);
            for (int i = 0; i < initialisation.Count; i++)
            {
                Evenements_SVC.SupprimerEvenement(initialisation[i]);
            }
        }

        /// <summary>
        /// Rewrites the progress byte through updateAvancementChampionnat;
        /// AjouterAvancementChampionnat below goes through a separate DAO call.
        /// </summary>
        public static void UpdateAvancementChampionnat(int id_competition, byte avancement)
        {
            Championnats_DAO.updateAvancementChampionnat(id_competition, avancement);
        }

        public static void AjouterAvancementChampionnat(int id_competition, byte avancement)
        {
            Championnats_DAO.AjouterAvancementChampionnat(id_competition, avancement);
        }

        /// <summary>
        /// Applies every side effect of a finished match. The satisfaction records of the winner
        /// and loser are loaded first, changed in place and written back last.
        /// </summary>
        public static void FinMatchs(CalendrierMatch game, Equipe teamHome, Equipe teamAway, int id_vic, int id_def, int score_home, int score_away, bool Playoff, bool save_changes)
        {
            try
            {
                // A. Recherche satisfaction des deux equipes
                var _satisfaction_vic = Satisfaction_DAO.RechercheSatisfactionByIdEquipe(id_vic);
                var _satisfaction_def = Satisfaction_DAO.RechercheSatisfactionByIdEquipe(id_def);
                // Type 2 matches skip win streaks, supporter satisfaction, standings and round
                // tracking; cohesion and the match summary still run for them.
                if (game.Type_competition != 2)
                {
                    Statistiques.StatistiqueComplementaireEquipe_SVC.AjouterVictoireALaSerie(id_vic, id_def, game.IdCompetition);
                    // Both satisfaction records are passed by ref and changed here, and the saves
                    // at the end of the method persist them.
                    Satisfaction_SVC.SatisfactionSupporterApresMatch1(game, ref _satisfaction_vic, ref _satisfaction_def, score_home, score_away, Playoff);
                    FinMatchsSelonChampionnat(Competitions_SVC.RechercherCompetitionParId(game.IdCompetition), game, id_vic, id_def, score_home, score_away, Playoff, save_changes);
                    // Playoff games leave the ranking and round counter alone. Other games flag
                    // the competition to be ranked again and record the round and phase reached.
                    if (!Playoff)
                    {
                        // Hors playoffs, on met a jour le classement
                        Competitions_Memoire.DemanderAFaireLeClassement(game.IdCompetition);
                        Competitions_Memoire.SetJourneeChampionnat(game.IdCompetition, game.Journee, game.IdPhase);
                    }
                }
                // Cohesion is updated for every match, including type 2.
                Equipes.Cohesion_SVC.UpdateCohesionAfterAGame(game, score_home, score_away, id_vic, id_def, Playoff, teamHome, teamAway);
                // A summary is sent only when the player's club or national team plays, both slots
                // hold real teams, and the score is neither 30-0 nor 0-30.
                if (game.EquipeHome == Partie_Memoire.Equipe_id || game.EquipeAway == Partie_Memoire.Equipe_id || game.EquipeHome == Partie_Memoire.EquipeNationaleId || game.EquipeAway == Partie_Memoire.EquipeNationaleId)
                {
                    if (game.EquipeHome > 0 && game.EquipeAway > 0)
                    {
                        if (score_home != 30 || score_away != 0)
                        {
                            if (score_home != 0 || score_away != 30)
                            {
                                Simulations.simulation.EnvoyerResumeMatch(game, id_vic, id_def, score_home, score_away);
                            }
                        }
                    }
                }
                // Sauvegarde effective
                Satisfaction_DAO.UpdateUneSatisfaction(_satisfaction_def);
                Satisfaction_DAO.UpdateUneSatisfaction(_satisfaction_vic);
            }
            catch (Exception e)
            {
                Monitoring.Exception(e, "Competitions_SVC > " + MethodInfoHelper.GetCurrentMethod("FinMatchs"), Partie_Memoire.DateActuelle);
            }
            return;
        }

        public static void FinMatchsSelonChampionnat(Competition competition, CalendrierMatch cm, int id_vic, int id_def, int score_home, int score_away, bool Playoff, bool save_changes)
        {
            // A missing phase, or a TypeClassement of 255, leaves wins and losses unchanged. The
            // scores, Playoff and save_changes are not used by this method.
            var phase = competition.Regles.RechercherPhaseDepuisId(cm.IdPhase, true);
            if (phase != null && phase.TypeClassement != 255)
            {
                Classements_SVC.MettreAJourLesVictoiresDefaitesApresUnMatch(competition, cm, id_vic, id_def, phase);
            }
        }

        public static void CreateScheduleCompetition(int id_competition)
        {
            try
            {
                // The stored progress byte is used as the phase index. A missing phase, or one
                // that Phases_SVC says must wait, gets no schedule.
                var competition = RechercherCompetitionParId(id_competition);
                var avancement = RechercherAvancementDeLaCompetition(competition.Id);
                var phase = competition.Regles.RechercherPhaseDepuisIndex(avancement);
                if (phase != null && !LibSVC.Competitions.Phases.Phases_SVC.EstCeQueLaPhaseDoitAttendre(phase))
                {
                    LibSVC.Competitions.Phases.Phases_SVC.CreateSchedulePhase(phase, competition);
                }
                // For an international competition with an associated competition id, the
                // national-team meetings still missing are then generated from this phase's games.
                // This step reads phase.Id, so a null phase here ends in the logged exception.
                if (competition is CompetitionInternationale && ((CompetitionInternationale)competition).IdCompetitionAssociee > 0)
                {
                    // Pour chaque pays associé a la competition...    
                    EquipesNationales_SVC.GenerateMissingMeetingsForCompetition(competition, phase, Calendrier_SVC.GetGamesForPhase(competition.Id, phase.Id));
                }
            }
            catch (Exception e)
            {
                Monitoring.Exception(e, "Competitions_SVC > " + MethodInfoHelper.GetCurrentMethod("CreateScheduleCompetition"), Partie_Memoire.DateActuelle);
            }
        }

        /// <summary>
        /// Settles a playoff series from its played results. It counts the wins of the two sides,
        /// removes any games that are no longer needed and, for the final of the last phase,
        /// records the loser's disappointment.
        /// </summary>
        public static void VerifierPlay(int id_champ, int index_match, int tour, int conference, int groupe, int finale, int id_phase)
        {
            LibBDD.DatabaseInfos tuple_bdd = null;
            try
            {
                tuple_bdd = LibBDD.Connexion_Bdd.getCurrentSQLiteConnection();
                var competition = RechercherCompetitionParId(id_champ);
                var phase = ((PhaseElimination)competition.Regles.RechercherPhaseDepuisId(id_phase, true));
                // tounois is the number of games in the series, or NombreMatchsFinale when finale
                // is 1.
                int tounois = phase.NombreMatchs;
                if (finale == 1)
                {
                    tounois = phase.NombreMatchsFinale;
                }

                // This SQL fragment is used only by the DAO call that looks for unplayed series
                // games; the main query binds conference and group as parameters.
                string conf_groupe = " AND DYN_playoff_correspondance.conference=" + conference + " AND DYN_playoff_correspondance.groupe=" + groupe;
                // Wins needed = ceil(tounois / 2). Example: 5 games gives 3 and 7 games gives 4,
                // while 1 or 2 games gives 1, which switches to the total-score rule below.
                int play = Convert.ToInt32(Math.Ceiling((double)tounois / 2)); // Arrondi au supérieur
                var latestYearFromPhase = LibSVC.Classements.Classements_SVC.GetLatestYearFromPhaseOrYearStart(phase);
                // Joins playoff correspondence, results and calendar rows for this exact series
                // slot and season, keeping only matches that already have a result.
                using (var command = new SQLiteCommand("SELECT DYN_calendrier.equipe_home, DYN_calendrier.equipe_away,DYN_playoff_correspondance.id_match,DYN_resultat.home_score, DYN_resultat.away_score FROM DYN_playoff_correspondance, DYN_resultat, DYN_calendrier WHERE DYN_calendrier.match_id=DYN_playoff_correspondance.id_match  AND DYN_playoff_correspondance.id_match IN (SELECT id_match FROM DYN_resultat) AND DYN_resultat.id_match = DYN_calendrier.match_id  AND DYN_playoff_correspondance.id_competition=@id_competition  AND DYN_playoff_correspondance.id_phase=@id_phase  AND DYN_playoff_correspondance.tour=@tour  AND DYN_playoff_correspondance.annee=@annee  AND DYN_playoff_correspondance.index_match=@index_match  AND DYN_playoff_correspondance.conference=@conference AND DYN_playoff_correspondance.groupe=@groupe", tuple_bdd.Item1))
                {
                    command.Parameters.AddWithValue("@id_competition", id_champ);
                    command.Parameters.AddWithValue("@id_phase", id_phase);
                    command.Parameters.AddWithValue("@tour", tour);
                    command.Parameters.AddWithValue("@annee", latestYearFromPhase);
                    command.Parameters.AddWithValue("@index_match", index_match);
                    command.Parameters.AddWithValue("@conference", conference);
                    command.Parameters.AddWithValue("@groupe", groupe);
                    using (var reader = command.ExecuteReader())
                    {
                        int team1 = 0;
                        int team2 = 0;
                        int compteur = 0;
                        // The first row fixes the orientation: equipes[0] is its home team and
                        // equipes[1] its away team. Later rows may have the two sides swapped.
                        int[] equipes = new[] { 0, 0 };
                        int gameScoreTeam1 = 0;
                        int gameScoreTeam2 = 0;
                        while (reader.Read())
                        {
                            if (compteur == 0)
                            {
                                equipes[0] = Convert.ToInt32(reader["equipe_home"]);
                                equipes[1] = Convert.ToInt32(reader["equipe_away"]);
                            }
                            var scoreHome = Convert.ToInt32(reader["home_score"]);
                            var scoreAway = Convert.ToInt32(reader["away_score"]);
                            // A home win counts for team1 when the home side is equipes[0],
                            // otherwise for team2, and the scores are added to the matching side's
                            // total. Example: the second row has B at home beating A 80-70, so
                            // team2 gets the win, A's total gets 70 and B's total gets 80.
                            if (scoreHome > scoreAway)
                            {
                                if (equipes[0] == (Convert.ToInt32(reader["equipe_home"])))
                                {
                                    team1++;
                                    gameScoreTeam1 += scoreHome;
                                    gameScoreTeam2 += scoreAway;
                                }
                                else
                                {
                                    team2++;
                                    gameScoreTeam1 += scoreAway;
                                    gameScoreTeam2 += scoreHome;
                                }
                            }
                            else
                            {
                                // Draws and away wins land here: the win goes to team2 when the
                                // away side is equipes[1], otherwise to team1.
                                if (equipes[1] == (Convert.ToInt32(reader["equipe_away"])))
                                {
                                    team2++;
                                    gameScoreTeam1 += scoreHome;
                                    gameScoreTeam2 += scoreAway;
                                }
                                else
                                {
                                    team1++;
                                    gameScoreTeam1 += scoreAway;
                                    gameScoreTeam2 += scoreHome;
                                }
                            }
                            compteur++;
                        }

                        reader.Close();

                        int id_vainqueur = 0;
                        // When one win decides the series, the side with the larger total score
                        // goes through, and a tie goes to equipes[1]. Otherwise the first side to
                        // reach play wins goes through, and the winner stays 0 while neither has.
                        if (play == 1)
                        {
                            if (gameScoreTeam1 > gameScoreTeam2)
                            {
                                id_vainqueur = equipes[0];
                            }
                            else
                            {
                                id_vainqueur = equipes[1];
                            }
                        }
                        else if (team1 >= play)
                        {
                            id_vainqueur = equipes[0];
                        }
                        else if (team2 >= play)
                        {
                            id_vainqueur = equipes[1];
                        }
                        var latestYearFromPhase1 = LibSVC.Classements.Classements_SVC.GetLatestYearFromPhaseOrYearStart(phase);
                        // Nothing further happens until one side has reached the number of wins
                        // needed.
                        if (team1 >= play || team2 >= play)
                        {
                            // In a series of more than one game, any scheduled game still without
                            // a result is no longer needed. Each such game is deleted along with
                            // its verifyplayoff event and its playoff correspondence row.
                            if (play > 1)
                            {
                                // On regarde si il y a des matchs en trop.
                                var matchSansResultatTroitres = ChampionnatRegulier_Calendrier_DAO.RechercherMatchPlayoffsNotInResultats(id_champ, tour, latestYearFromPhase1, index_match, id_phase, conf_groupe);
                                foreach (var match in matchSansResultatTroitres)
                                {
                                    int id_match = match.IdMatch;
                                    Calendrier_DAO.SupprimerUnMatch(id_match);
                                    Evenement.supprimerEvenementsParArgId1234EtFonction("verifyplayoff", id_champ, index_match, tour, id_match);
                                    Calendrier_DAO.SupprimerCorrespondancePlayoffs(id_champ, id_match);
                                }
                            }
                            // Only the final round of the last phase (Ordre equal to the phase
                            // count minus one) records a disappointment, and it goes to the side
                            // that did not win.
                            if (tour == (int)PHASE_ELIMINATION_TOUR.FINALE && phase.Ordre == competition.Regles.ListePhases.Count - 1)
                            {
                                EtatJoueurs_SVC.AjouterDeceptionDefaiteEnFinale(id_vainqueur == equipes[0] ? equipes[1] : equipes[0], id_champ, phase.Ordre);
                            }
                        }
                    }
                }
                // The shared connection is reset only when the flag returned with it is set.
                if (tuple_bdd.Item2)
                    LibBDD.Connexion_Bdd.resetCurrentSQLiteConnection();

            }
            catch (Exception e)
            {
                Monitoring.Exception(e, "Competitions_SVC > " + MethodInfoHelper.GetCurrentMethod("VerifierPlay"), Partie_Memoire.DateActuelle);
            }
        }

        /// <summary>
        /// Takes a match id and runs VerifierPlay for every verifyplayoff event whose fourth
        /// argument is that match, deleting each event afterwards.
        /// </summary>
        public static void AvancerVirerPlayoff(int matchid)
        {
            try
            {
                var match = Calendrier_SVC.RechercherMatchParId(matchid);
                var team1 = match.EquipeHome;
                var team2 = match.EquipeAway;
                var evenements_DAO = new Evenements_DAO();
                var liste_evenements = Evenement.rechercherEvenementsParArgId4EtFonction("verifyplayoff", matchid);
                for (int i = 0; i < liste_evenements.Count; i++)
                {
                    int idevenement = liste_evenements[i].Id;
                    // The event arguments map to the series: Arg_id is the competition, Arg_id2
                    // the match index, Arg_id3 the round, Arg_id5 the conference, Arg_id7 the
                    // group, Arg_id9 the final flag and Arg_id6 the phase id.
                    VerifierPlay(liste_evenements[i].Arg_id, liste_evenements[i].Arg_id2, liste_evenements[i].Arg_id3, liste_evenements[i].Arg_id5, liste_evenements[i].Arg_id7, liste_evenements[i].Arg_id9, liste_evenements[i].Arg_id6);
                    Evenements_SVC.SupprimerEvenement(liste_evenements[i]);
                }
            }
            catch (Exception e)
            {
                Monitoring.Exception(e, "Competitions_SVC > " + MethodInfoHelper.GetCurrentMethod("AvancerVirerPlayoff"), Partie_Memoire.DateActuelle);
            }
        }

        /// <summary>
        /// Creates the standings rows for each qualified group. Group j gets number nb_debut_groupe
        /// + j, and each team starts at its list position plus one.
        /// </summary>
        public static void AjouterLeClassementPoulePourLesEquipes(Competition competition, short annee, int nb_debut_groupe, PhaseCompetition phase, List<List<int>> equipesQualifiees)
        {
            try
            {
                // The budget offset is computed for phase ordinal Ordre + 1, and the STAD
                // objectives for this phase's ordinal. Both go to every row created below.
                int decalage_budget = LibSVC.Competitions.Phases.Phases_SVC.RechercherDecalageBudget(competition, (byte)(phase.Ordre + 1));
                var tousLeObjectifs = LibSVC.Objectifs.Objectifs_SVC.RechercherTousLesObjectifsSTADUneCompetition(competition, phase.Ordre);
                List<Classement> oldclassement = null;
                PhaseCompetition oldphase = null;
                // The previous phase's standings are loaded only when results are carried over.
                // That phase is the one at Ordre - 1.
                if (phase.ReportClassementDeLaPhasePrecedente != (byte)REPORT_CLASSEMENT.NON)
                {
                    oldphase = competition.Regles.RechercherPhaseDepuisIndex((byte)(phase.Ordre - 1));
                    oldclassement = LibSVC.Classements.Classements_SVC.RechercherTousLesClassementsDeLaPhase(oldphase, false, 0);
                }
                // The qualified teams of all groups are loaded once and given to each row creation
                // as one list.
                List<Equipe> oldteams = new List<Equipe>();
                for (int j = 0; j < equipesQualifiees.Count; j++)
                {
                    oldteams.AddRange(equipesQualifiees[j].Select(u => LibSVC.Equipes.Equipes_SVC.RechercherEquipeParId(u)).ToList());
                }
                for (int j = 0; j < equipesQualifiees.Count; j++)
                {
                    byte poule = (byte)(nb_debut_groupe + j);
                    for (int i = 0; i < equipesQualifiees[j].Count; i++)
                    {
                        byte victoires = 0, defaites = 0;
                        switch (phase.ReportClassementDeLaPhasePrecedente)
                        {
                            // Copies the team's wins and losses from the previous phase's
                            // standings; a team without a row there starts at 0 and 0.
                            case (byte)REPORT_CLASSEMENT.DEPUIS_CLASSEMENT_PRECEDENT:
                                var classement_tmp = oldclassement.Where(u => u.IdEquipe == equipesQualifiees[j][i]).FirstOrDefault();
                                if (classement_tmp != null)
                                {
                                    victoires = classement_tmp.Victoires;
                                    defaites = classement_tmp.Defaites;
                                }
                                break;
                            case (byte)REPORT_CLASSEMENT.DEPUIS_PLAYOFFS_PRECEDENTS:
                                // Asks for the previous phase's games of this team against the
                                // teams of its own group, then counts the wins and losses in the
                                // team's entry in DictionaryTeams.
                                var datas_tmp = Calendrier_DAO.RechercherMatchsSelonPhaseEtEquipes(competition.Id, oldphase.Id, 0, equipesQualifiees[j][i], equipesQualifiees[j]);
                                if (datas_tmp != null && datas_tmp.DictionaryTeams.ContainsKey(equipesQualifiees[j][i]))
                                {
                                    victoires = (byte)datas_tmp.DictionaryTeams[equipesQualifiees[j][i]].Wins.Count;
                                    defaites = (byte)datas_tmp.DictionaryTeams[equipesQualifiees[j][i]].Losses.Count;
                                }
                                break;
                        }
                        // Points = wins × NombrePointsVictoire + losses × NombrePointsDefaite.
                        // Example: 3 wins and 1 loss at 2 and 1 points give 7. Convert.ToByte
                        // throws above 255, and the catch below logs that.
                        byte nb_points = Convert.ToByte(victoires * competition.Regles.NombrePointsVictoire + defaites * competition.Regles.NombrePointsDefaite);
                        Classements_SVC.AjouterClassementEquipePoules(competition, equipesQualifiees[j][i], annee, poule, phase, (byte)(i + 1), victoires, defaites, nb_points, tousLeObjectifs, oldteams, decalage_budget);
                    }
                }
                // When results were carried over, DoClassementPoules ranks the phase's groups
                // again once every row exists, replacing the list-order ranks.
                if (phase.ReportClassementDeLaPhasePrecedente != (byte)REPORT_CLASSEMENT.NON)
                {
                    Classements_SVC.DoClassementPoules((PhaseClassement)phase);
                }
            }
            catch (Exception e)
            {
                // The log message also includes the competition id and the number of groups.
                Monitoring.Exception(e, "Competitions_SVC> competition :" + competition.Id + " > teams:" + equipesQualifiees.Count + " > " + MethodInfoHelper.GetCurrentMethod("AjouterLeClassementPoulePourLesEquipes"), Partie_Memoire.DateActuelle);
            }
        }

        public static String GetLienLogo(int id_championnat, bool smallLogo = false, bool whiteBackground = false, bool darkBackground = true)
        {
            // The competition is looked up only to read its logo abbreviation.
            var abreviation_logo = RechercherCompetitionParId(id_championnat).AbrevLogo;
            return GetLienLogo(id_championnat, abreviation_logo, smallLogo, whiteBackground, darkBackground);
        }

        public static String GetLienLogo(Competition competition, bool smallLogo = false, bool whiteBackground = false, bool darkBackground = true)
        {
            return GetLienLogo(competition.Id, competition.AbrevLogo, smallLogo, whiteBackground, darkBackground);
        }

        /// <summary>
        /// Tries candidate files in a fixed order: the id on a dark background, then on white, each
        /// only if requested, then the id with no background. The same three are then tried with
        /// the abbreviation. The first file that exists wins, and no file gives an empty string.
        /// Example: id 12 with dark requested checks 12_DARKBG before 12.
        /// </summary>
        public static String GetLienLogo(int idCompetition, String abreviation_logo, bool smallLogo = false, bool whiteBackground = false, bool darkBackground = true)
        {
            String link = null;

            // On essaye avec l'identifiant sur le fond demandé
            if (darkBackground)
            {
                link = getLinkLogoFromID(idCompetition.ToString(), smallLogo, false, darkBackground);
                if (link != null)
                    return link;
            }

            if (whiteBackground)
            {
                link = getLinkLogoFromID(idCompetition.ToString(), smallLogo, true, false);
                if (link != null)
                    return link;
            }

            // Pareil mais sans fond
            link = getLinkLogoFromID(idCompetition.ToString(), smallLogo, false, false);
            if (link != null)
                return link;

            // On essaye avec l'abréviation sur fond demandé
            if (darkBackground)
            {
                link = getLinkLogoFromID(abreviation_logo, smallLogo, false, darkBackground);
                if (link != null)
                    return link;
            }

            if (whiteBackground)
            {
                link = getLinkLogoFromID(abreviation_logo, smallLogo, true, false);
                if (link != null)
                    return link;
            }

            // Sinon normal
            link = getLinkLogoFromID(abreviation_logo, smallLogo, false, false);
            if (link != null)
                return link;

            return String.Empty;
        }

        /// <summary>
        /// Builds &lt;modding folder&gt;/league_logos/&lt;abrev&gt; followed by optional _DARKBG,
        /// _WHITEBG and _SMALL, then .png. GetLienLogo never passes both background flags at once.
        /// </summary>
        public static String getLinkLogoFromID(string abrev, bool smallLogo, bool whiteBackground, bool darkBackground)
        {
            // A small request tries the _SMALL file first and falls back to the full-size name
            // when that file is missing.
            if (smallLogo && Partie_Memoire.PATH_FOLDER_MODDING.Length > 0)
            {
                var link_tmp = System.IO.Path.Combine(Partie_Memoire.PATH_FOLDER_MODDING, @"league_logos", abrev + (darkBackground ? "_DARKBG" : String.Empty) + (whiteBackground ? "_WHITEBG" : String.Empty) + @"_SMALL.png");
                if (System.IO.File.Exists(link_tmp))
                {
                    return link_tmp;
                }
            }

            var link = System.IO.Path.Combine(Partie_Memoire.PATH_FOLDER_MODDING, @"league_logos", abrev + (darkBackground ? "_DARKBG" : String.Empty) + (whiteBackground ? "_WHITEBG" : String.Empty) + @".png");
            // An empty modding path turns the lookup off and returns null, even when a file with
            // the relative name exists.
            if ((Partie_Memoire.PATH_FOLDER_MODDING).Length > 0 && System.IO.File.Exists(link))
            {
                return link;
            }

            return null;
        }

        /// <summary>
        /// True only when the logo search found a file that still exists on disk.
        /// </summary>
        public static bool HasImage(Competition competition)
        {
            var link = GetLienLogo(competition);
            return !string.IsNullOrEmpty(link) && System.IO.File.Exists(link);
        }

        public static string RechercherPhaseFromChampionnat(int id_competition, int id_phase, int journee)
        {
            string retour = String.Empty;
            try
            {
                // Phase id 255 returns the localized COMPETITION_TERMINEE label without loading
                // the competition.
                if (id_phase == 255)
                {
                    retour = Localisation.GetStringFromResources("COMPETITION_TERMINEE");
                }
                else
                {
                    var phase = RechercherCompetitionParId(id_competition).Regles.RechercherPhaseDepuisId(id_phase, true);
                    if (phase != null)
                    {
                        // A phase that cannot be found leaves the name empty.
                        retour = phase.NomPhase;
                    }
                    // For ranking phases a positive round number is added after two spaces, except
                    // for competition 44.
                    if (phase is PhaseClassement && journee > 0 && id_competition != 44)
                    {
                        retour = retour + "  " + Localisation.GetStringFromResources("JOURNEE") + " " + journee;
                    }
                }
            }
            catch (Exception e)
            {
                Monitoring.Exception(e, "Competitions_SVC> " + id_competition + "-" + id_phase + "-" + journee + " > " + MethodInfoHelper.GetCurrentMethod("RechercherPhaseFromChampionnat"), Partie_Memoire.DateActuelle);
            }
            return retour;
        }

        public static string RechercherIconeTypeCompetition(int id_competition, int type_competition, int championnat_pays)
        {
            // Builds a path under images/decor/games next to the executing assembly.
            var retour = System.IO.Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + @"/images/decor/games/";
            // The checks run in order: type 2 comes before everything else, then a positive
            // country id, then ids of 10000 or more. Everything else gets the championship icon.
            if (type_competition == 2)
            {
                retour += "friendly.png";
            }
            else if (championnat_pays > 0)
            {
                retour += "interclub.png";
            }
            else if (id_competition >= 10000)
            {
                retour += "international.png";
            }
            else
            {
                retour += "championship.png";
            }
            return retour;
        }

        public static void ViderLesAvancements()
        {
            // Clears every stored progress byte through the DAO.
            Championnats_DAO.ViderLesAvancements();
        }

        /// <summary>
        /// At season end, each club competition with a cursus adds a year to every player who has
        /// statistics in it.
        /// </summary>
        public static void IncrementerLesCursusEnFinDeSaison()
        {
            var competitions = CompetitionsClubs_SVC.RechercherToutesLesCompetitions(false);
            for (int i = 0; i < competitions.Count; i++)
            {
                if (competitions[i].Regles.AUnCursus)
                {
                    var joueursConcernes = Statistiques_DAO.RechercherTousLesJoueursQuiOntDesStatsDansLaCompetition(competitions[i].Id);
                    for (int j = 0; j < joueursConcernes.Count; j++)
                    {
                        var joueur = Joueurs_SVC.RechercherJoueurParId(joueursConcernes[j]);
                        var cursus = Cursus_SVC.AugmenterLeCursusDUnJoueur(joueur, competitions[i].Id);
                        // The count is read from the cursus returned by the increment. Example:
                        // with a maximum of 3, a returned count of 3 ends that player's cursus.
                        if (cursus.AnneesEffectuees >= competitions[i].Regles.NombreAnneesMaxCursus)
                        {
                            Cursus_SVC.FinDeCursusDUnJoueur(joueur, competitions[i].Id);
                        }
                    }
                }
            }
        }


    }
}
