/*
 * Turns a competition's season matches into stored coach awards, then applies reputation changes,
 * a message and achievements for each one. GenererRecompensesAnnee asks GererRecompensesCoachs_SVC
 * for the winners. For each winner it calls PersistRecompenseIndivCoach, which updates the coach's
 * reputation and stores the award, and then EnvoyerEmailCoach, which acts only for the coach held
 * in Partie_Memoire.Coach_id. The remaining public methods hand award queries straight to the data
 * layer. Each step logs its own exceptions through Monitoring, so one failing award does not stop
 * the others.
 */
using LibLOCA;
using LibMEMOIRE.Partie;
using LibMETIER.Competitions;
using LibMETIER.Persons;
using LibMETIER.Recompenses;
using LibSVC.Achievements;
using LibSVC.Competitions;
using LibSVC.Competitions.Nationales;
using LibSVC.Contrats;
using LibSVC.Design;
using LibSVC.Messageries;
using LibSVC.Persons;
using LibSVC.Recompenses.Helpers;
using LibSVC.Statistiques;
using LibTRANSVERSE.Helper;
using System;
using System.Collections.Generic;

namespace LibSVC.Recompenses
{
    /// <summary>
    /// Classe de gestion des récompenses individuelles coach.
    /// </summary>
    public class RecompensesCoachs_SVC
    {
        private const string nomClasse = "RecompensesCoachs_SVC";

        #region -----> Méthodes statiques publiques de la classe.

        /// <summary>
        /// Génère et enregistre les récompenses annuelles des coachs d'une compétition.
        /// </summary>
        /// <param name="competition"></param>
        /// <param name="listMatch"></param>
        public static void GenererRecompensesAnnee(LibMETIER.Competitions.Competition competition, List<LibMETIER.Calendrier.CalendrierMatch> listMatch)
        {
            try
            {
                // Stays empty when there are no matches, so nothing is stored or sent.
                var listRecompense = new List<TupleIndivAwardCoach>();

                if (listMatch.Count > 0)
                {
                    var gere = new GererRecompensesCoachs_SVC(listMatch);
                    // Passes type 3, match day 0 and phase 255, together with the competition's
                    // latest year; only type 3 produces awards in CreerRecompenses.
                    listRecompense = gere.CreerRecompenses(competition.Regles.InformationsRecompenses, competition
                        , 3, 0, 255, Classements.Classements_SVC.GetLatestYearFromCompetitionOrYearStart(competition));
                }

                #region -----> Enregistrement en base.

                // Persistance des récompenses individuelles.
                if (listRecompense.Count != 0)
                {
                    for (int i = 0; i < listRecompense.Count; i++)
                    {
                        // Item1 is used as the coach id. The award is stored with 255 as both day
                        // and phase, and 3 as the period.
                        PersistRecompenseIndivCoach(listRecompense[i], competition.Id
                           , 255
                            , 3, 255);

                        // Item2, Item3 and Item4 reach the message as award value, conference and
                        // group.
                        EnvoyerEmailCoach(listRecompense[i].Item1
                            , 3, competition, listRecompense[i].Item2, 255, listRecompense[i].Item3, listRecompense[i].Item4);
                    }
                }

                #endregion
            }
            catch (Exception e) { LibTRANSVERSE.Helper.Monitoring.Exception(e, "RecompensesCoachs_SVC > " + MethodInfoHelper.GetCurrentMethod("GenererRecompensesAnnee"), Partie_Memoire.DateActuelle); }
        }

        #endregion

        #region -----> Méthodes privées de la classe.

        /// <summary>
        /// Enregistre la récompense d'un coach et met à jour sa réputation.
        /// </summary>
        /// <param name="list"></param>
        private static void PersistRecompenseIndivCoach(TupleIndivAwardCoach list, int id_competition,
             byte jour, byte periode, int id_phase)
        {
            try
            {
                DateTime date;

                // Date pour l'enregistrement.
                date = Partie_Memoire.DateActuelle;
                // The award is dated with the game's current date, but only its month is stored.
                int id_equipecoach = 0;

                LibMETIER.Persons.Person coach = LibSVC.Persons.Persons_SVC.GetPersonById(list.Item1);

                // Competition ids below 10000 use the coach's club team. Other ids use the
                // national team and add a flat 1.5 to HomeReputation.
                if (id_competition < 10000)
                {
                    id_equipecoach = coach.EquipeId;
                }
                else
                {
                    id_equipecoach = coach.EquipeNationaleId;

                    coach.HomeReputation += 1.5f;
                }

                var comp = LibSVC.Competitions.Competitions_SVC.RechercherCompetitionParId(id_competition);

                var rep = comp.Reputation;

                // Award value 150 adds 1.5 × (0.015 × competition reputation + 0.25). A reputation
                // of 60 gives 1.5 × 1.15 = 1.725, on top of the flat 1.5 for a national-team
                // award.
                if (list.Item2 == 150)
                {
                    coach.HomeReputation += Convert.ToSingle(1.5 * ((0.015 * (double)rep) + 0.25));
                }

                // Reputation is saved before the award row, so a failure while storing the award
                // leaves the reputation change in place.
                LibSVC.Persons.Persons_SVC.PersistReputation(coach);

                // Enregistrement de l'équipe
                LibDAO.Recompenses.Recompense_Indiv_DAO.PersistRecompenseIndivCoach(new LibMETIER.Recompenses.RecompenseIndividuelleCoach(list, id_competition, id_equipecoach,
                    (int)Classements.Classements_SVC.GetLatestYearFromCompetitionOrYearStart(id_competition), date.Month, jour, periode, id_phase));
            }
            catch (Exception e) { LibTRANSVERSE.Helper.Monitoring.Exception(e, "RecompensesCoachs_SVC > " + MethodInfoHelper.GetCurrentMethod("PersistRecompenseIndivCoach"), Partie_Memoire.DateActuelle); }
        }

        /// <summary>
        /// Envoi les emails personnalisés à tous les coach informés de la victoire
        /// </summary>
        /// <param name="id_coach"></param>
        /// <param name="type"></param>
        /// <param name="competition"></param>
        /// <param name="recomp"></param>
        public static void EnvoyerEmailCoach(int id_coach, byte type, LibMETIER.Competitions.Competition competition, byte recomp, byte phase, int id_conference, int groupe)
        {
            try
            {
                // Only the coach whose id equals Partie_Memoire.Coach_id receives a message, and
                // ids of 0 or below are ignored.
                if (id_coach > 0 && id_coach == Partie_Memoire.Coach_id)
                {
                    // This string is appended to the subject's resource key, so the key differs by
                    // the coach's sex.
                    string femme = LibSVC.Design.Design_SVC.RechercherStringSexe(Persons.Persons_SVC.RechercherSexeCoach(id_coach));
                    String genre = String.Empty;

                    // A conference name takes precedence, and a group name is used only when there
                    // is no conference. An empty group name adds nothing. The suffix has the form
                    // " (name)".
                    if (id_conference > 0)
                    {
                        var c = LibSVC.Competitions.Clubs.CompetitionsClubs_SVC.RechercherConferenceParId(id_conference);

                        if (c != null)
                        {
                            genre = " (" + c.Nom + ")";
                        }
                    }
                    else if (groupe > 0)
                    {
                        var p = competition.Regles.RechercherPhaseDepuisIndex(phase);

                        string s = LibSVC.Competitions.Phases.Phases_SVC.RechercherLeNomDuGroupe(groupe, p);

                        if (s.Length > 0)
                        {
                            genre = " (" + s + ")";
                        }
                    }

                    // Only award value 150 leads to a message.
                    if (recomp == 150)
                    {
                        EnvoyerEmailEntraineurDeLaCompetition(id_coach, type, competition, recomp, femme, genre);
                    }
                }
            }
            catch (Exception e) { LibTRANSVERSE.Helper.Monitoring.Exception(e, "RecompensesCoachs_SVC > " + MethodInfoHelper.GetCurrentMethod("EnvoyerEmailCoach"), Partie_Memoire.DateActuelle); }
        }

        /// <summary>
        /// Envoi d'un email à l'entraineur récompensé dans la compétition.
        /// </summary>
        /// <param name="id_coach"></param>
        /// <param name="type"></param>
        /// <param name="competition"></param>
        /// <param name="recompense"></param>
        /// <param name="femme"></param>
        /// <param name="nom_conference_groupe"></param>
        private static void EnvoyerEmailEntraineurDeLaCompetition(int id_coach, byte type, LibMETIER.Competitions.Competition competition, byte recompense, String femme, String nom_conference_groupe)
        {
            try
            {
                var r = Partie_Memoire.random;

                // Nothing is sent unless type is 3.
                if (type == 3)
                {
                    // The competition is reloaded by id. Its AbrevChamp goes into the message, and
                    // its runtime type decides which achievement is granted.
                    var competitionTemp = LibSVC.Competitions.Competitions_SVC.RechercherCompetitionParId(competition.Id);

                    string abv = competitionTemp.AbrevChamp;

                    // The subject is the resource text for SUJET_MESSAGE_117 plus the sex suffix,
                    // with #c1 replaced by the coach's full name, followed by the conference or
                    // group suffix.
                    String sujet = LibLOCA.Localisation.GetStringFromResources("SUJET_MESSAGE_117" + femme).Replace("#c1", LibSVC.Persons.Persons_SVC.GetFullNamePerson(id_coach)) + nom_conference_groupe;

                    // Message 117 is sent with the coach id filling two arguments and the
                    // competition id a third; the remaining ones are 0.
                    LibSVC.Messageries.Messagerie_SVC.envoyerEmail(Partie_Memoire.DateActuelle, abv, sujet, 117
                                                  , id_coach, id_coach, competition.Id, 0, 0, 0
                                                  , 0, 0, 0);

                    // International competitions grant a different achievement from all others.
                    if (competitionTemp is LibMETIER.Competitions.Nationales.CompetitionInternationale)
                    {
                        Achievements_SVC.AjouterAchievment("MEILLEUR_COACH_COMPETITION_INTERNATIONALE");
                    }
                    else
                    {
                        Achievements_SVC.AjouterAchievment("MEILLEUR_COACH_COMPETITION");
                    }

                    // These two ids grant an extra achievement on top of the one above.
                    if (competition.Id == 10011 || competition.Id == 10012) //competitions jeux olympiques
                    {
                        Achievements_SVC.AjouterAchievment("COACH_COMPETITION_JO");
                    }
                }
            }
            catch (Exception e) { LibTRANSVERSE.Helper.Monitoring.Exception(e, "RecompensesCoachs_SVC > " + MethodInfoHelper.GetCurrentMethod("EnvoyerEmailEntraineurDeLaCompetition"), Partie_Memoire.DateActuelle); }
        }

        #endregion

        #region -----> Méthodes publiques de la classe.

        /// <summary>
        /// Retourne la liste des récompenses pour un entraîneur
        /// </summary>
        /// <param name="id_coach"></param>
        /// <returns></returns>
        public static List<RecompenseIndividuelleCoach> RecherchePalmaresParIdCoach(int id_coach)
        {
            // Straight pass-through to the data layer, with no filtering here.
            return LibDAO.Recompenses.Recompense_Indiv_DAO.RecherchePalmaresParIdCoach(id_coach);
        }

        /// <summary>
        /// The two overloads differ by filter: this one takes year, match day, month and
        /// periodicity, and the next takes only the competition and periodicity.
        /// </summary>
        public static List<RecompenseIndividuelleCoach> RechercherToutesLesRecompenses(int id_championnat, short annee, int journee, int mois, byte periodicite)
        {
            return LibDAO.Recompenses.Recompense_Indiv_DAO.RechercherToutesLesRecompensesCoachs(id_championnat, annee, journee, mois, periodicite);
        }

        public static List<RecompenseIndividuelleCoach> RechercherToutesLesRecompenses(int id_competition, byte periodicite)
        {
            return LibDAO.Recompenses.Recompense_Indiv_DAO.RechercherToutesLesRecompensesCoachs(id_competition, periodicite);
        }

        /// <summary>
        /// Returns the coach awards stored for one phase of the competition, read straight from the
        /// data layer.
        /// </summary>
        public static List<RecompenseIndividuelleCoach> RechercherToutesLesRecompensesDesPhasesDeLaCompetition(int id_competition, int id_phase)
        {
            return LibDAO.Recompenses.Recompense_Indiv_DAO.RechercherToutesLesRecompensesDesPhasesDeLaCompetitionCoach(id_competition, id_phase);
        }
        #endregion
    }
}
