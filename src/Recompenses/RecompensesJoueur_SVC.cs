/*
 * Turns matches into individual player awards for a competition at five periodicities: 0 matchday,
 * 1 week, 2 month, 3 year and 4 phase. Each Generer method selects its matches and asks a
 * GererRecompensesJoueurs_SVC built on them for (player, award type) tuples. It then stores each
 * tuple with PersistRecompenseIndivJoueur, which also adds a morale factor for some award types,
 * and passes each stored award to EnvoyerEmailJoueur, which mails the user only about their own
 * players and unlocks an achievement. One EnvoyerInfosLigue call closes the batch when at least
 * one award was produced. The current game date and the user's team ids are read from
 * Partie_Memoire, and every method with a try block logs exceptions to Monitoring instead of
 * rethrowing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LibDAO.Recompenses;
using LibLOCA;
using LibMEMOIRE.Partie;
using LibMETIER.Calendrier;
using LibMETIER.Competitions;
using LibMETIER.Competitions.Clubs;
using LibMETIER.Competitions.Nationales;
using LibMETIER.Competitions.Phases;
using LibMETIER.Equipes;
using LibMETIER.Joueurs;
using LibMETIER.Joueurs.Morals;
using LibMETIER.Joueurs.Morals.Positifs;
using LibMETIER.Recompenses;
using LibSVC.Achievements;
using LibSVC.Calendriers;
using LibSVC.Classements;
using LibSVC.Competitions;
using LibSVC.Competitions.Clubs;
using LibSVC.Competitions.Phases;
using LibSVC.Design;
using LibSVC.Equipes;
using LibSVC.Joueurs;
using LibSVC.Messageries;
using LibTRANSVERSE.Helper;

namespace LibSVC.Recompenses
{
    /// <summary>
    /// Holds only static methods and one constant, so it keeps no state between calls; everything
    /// shared comes from Partie_Memoire, the DAO and the other services.
    /// </summary>
    public class RecompensesJoueur_SVC
    {
        //le nom de la classe pour les monitoring
        private const string nomClasse = "RecompensesJoueur";

        /// <summary>
        /// Stores one award for the tuple's player (Item1) and award type (Item2), then adds a
        /// morale factor for selected types. The team stored with it is the player's club for
        /// competition ids below 10000 and the chosen national team otherwise. The month depends on
        /// periode. Returns the award, or null if any step throws; callers then skip the player's
        /// email but keep looping.
        /// </summary>
        private static RecompenseIndividuelle PersistRecompenseIndivJoueur(TupleIndivAwardPlayer list, int id_competition, byte jour, byte periode, int id_phase)
        {
            try
            {
                var date_courante = LibMEMOIRE.Partie.Partie_Memoire.DateActuelle;
                var team = 0;
                // A competition id below 10000 takes the club branch and anything else takes the
                // national branch, while the year override below tests for strictly above 10000.
                if (id_competition < 10000)
                {
                    team = LibSVC.Joueurs.Joueurs_SVC.RechercherEquipeIdJoueur(list.Item1);
                }
                else
                {
                    team = Joueurs_SVC.RechercherJoueurParId(list.Item1).EtatCivil.EquipeNationaleChoisie;
                }
                // Default year, taken from the competition's classification; it is replaced by the
                // current calendar year for ids above 10000.
                short annee = Classements_SVC.GetLatestYearFromCompetitionOrYearStart(id_competition);
                int mois = date_courante.Month;
                // Month awards run after the month has ended, so periode 2 stores the previous
                // month. With a current date in March, mois becomes 2, and in January
                // AddMonths(-1) gives 12. Periode 3 stores 255 instead of a month, and periods 0,
                // 1 and 4 keep the current month.
                if (periode == 2)
                {
                    mois = LibMEMOIRE.Partie.Partie_Memoire.DateActuelle.AddMonths(-1).Month;
                }
                else if (periode == 3)
                {
                    mois = 255;
                }
                if (id_competition > 10000)
                {
                    annee = (short)LibMEMOIRE.Partie.Partie_Memoire.DateActuelle.Year;
                }

                // Built and persisted before the switch because every morale factor below is given
                // recompense.Id.
                RecompenseIndividuelleJoueur recompense = new RecompenseIndividuelleJoueur(list, id_competition, team, annee, mois, jour, periode, id_phase);
                Recompense_Indiv_DAO.PersistRecompenseIndivJoueur(recompense);
                //generer les morals
                switch (list.Item2)
                {
                    //30 - Meilleur 5 de l'année
                    //31 - Meilleur 5 de l'année de la compétition
                    //32 - Meilleur 5 compétition internationale
                    //54 - Meilleur 5 du mois
                    case 30:
                    case 31:
                    case 32:
                    case 33:
                    case 34:
                    case 54:
                        {
                            // Top-five types 30 to 34 and 54 get a morale factor whose last
                            // argument is 4. The blocks below differ only in that argument: 8 for
                            // types 1 and 2, 12 for 0, 3 and 4, 6 for 5, 6 and 13, 7 for 53, and 4
                            // again for 57 and 58. Each block fetches the player again and casts
                            // EtatCivil to JoueurEtatCivil to read the id.
                            Joueur le_joueur = Joueurs_SVC.RechercherJoueurParId(list.Item1);
                            FacteurMoral moral = new FacteurMoralRecompenseIndividuelle(((JoueurEtatCivil)le_joueur.EtatCivil).IdJoueur, LibMEMOIRE.Partie.Partie_Memoire.DateActuelle, 0, id_competition, recompense.Id, 4);
                            EtatJoueurs_SVC.AjouterMoralJoueur(le_joueur, moral);
                            break;
                        }
                    //1 - Meilleur joueur jeune de l'année
                    //2 - Meilleur joueur jeune competition internationale
                    case 1:
                    case 2:
                        {
                            Joueur le_joueur = Joueurs_SVC.RechercherJoueurParId(list.Item1);
                            FacteurMoral moral = new FacteurMoralRecompenseIndividuelle(((JoueurEtatCivil)le_joueur.EtatCivil).IdJoueur, LibMEMOIRE.Partie.Partie_Memoire.DateActuelle, 0, id_competition, recompense.Id, 8);
                            EtatJoueurs_SVC.AjouterMoralJoueur(le_joueur, moral);
                            break;
                        }
                    //0 - Meilleur Joueur année
                    //3 - Meilleur Joueur année - competition internationale
                    //4 - Meilleur Joueur de la Phase
                    case 0:
                    case 3:
                    case 4:
                        {
                            Joueur le_joueur = Joueurs_SVC.RechercherJoueurParId(list.Item1);
                            FacteurMoral moral = new FacteurMoralRecompenseIndividuelle(((JoueurEtatCivil)le_joueur.EtatCivil).IdJoueur, LibMEMOIRE.Partie.Partie_Memoire.DateActuelle, 0, id_competition, recompense.Id, 12);
                            EtatJoueurs_SVC.AjouterMoralJoueur(le_joueur, moral);
                            break;
                        }
                    //5 - Meilleur sixième homme
                    //6 - Meilleur Defenseur
                    //13
                    case 5:
                    case 6:
                    case 13:
                        {
                            Joueur le_joueur = Joueurs_SVC.RechercherJoueurParId(list.Item1);
                            FacteurMoral moral = new FacteurMoralRecompenseIndividuelle(((JoueurEtatCivil)le_joueur.EtatCivil).IdJoueur, LibMEMOIRE.Partie.Partie_Memoire.DateActuelle, 0, id_competition, recompense.Id, 6);
                            EtatJoueurs_SVC.AjouterMoralJoueur(le_joueur, moral);
                            break;
                        }
                    //53 - Meilleur joueur du mois
                    case 53:
                        {
                            Joueur le_joueur = Joueurs_SVC.RechercherJoueurParId(list.Item1);
                            FacteurMoral moral = new FacteurMoralRecompenseIndividuelle(((JoueurEtatCivil)le_joueur.EtatCivil).IdJoueur, LibMEMOIRE.Partie.Partie_Memoire.DateActuelle,
                                0, id_competition, recompense.Id, 7);
                            EtatJoueurs_SVC.AjouterMoralJoueur(le_joueur, moral);
                            break;
                        }
                    //57 - Meilleur recrue du mois
                    //58 - Meilleur recrue de l'année
                    case 57:
                    case 58:
                        {
                            Joueur le_joueur = Joueurs_SVC.RechercherJoueurParId(list.Item1);
                            FacteurMoral moral = new FacteurMoralRecompenseIndividuelle(((JoueurEtatCivil)le_joueur.EtatCivil).IdJoueur, LibMEMOIRE.Partie.Partie_Memoire.DateActuelle,
                                0, id_competition, recompense.Id, 4);
                            EtatJoueurs_SVC.AjouterMoralJoueur(le_joueur, moral);
                            break;
                        }
                    // Other types, such as 77, 88, 90 or 100 that the email dispatch handles, are
                    // stored without any morale factor.
                    default:
                        break;
                }

                return recompense;
            }
            catch (Exception ex)
            {
                LibTRANSVERSE.Helper.Monitoring.Exception(ex, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod("PersistRecompenseIndivJoueur"),LibMEMOIRE.Partie.Partie_Memoire.DateActuelle);
            }
            // Reached only after a caught exception; the null makes the calling loop skip this
            // player's email.
            return null;
        }

        /// <summary>
        /// Generates the awards of one matchday (periodicity 0) of a phase. It does nothing when
        /// id_phase is 255, when the rules declare no matchday award, when the phase is not found,
        /// or when that phase's matchday awards are cancelled. It proceeds only if the matchday has
        /// at least one match and all of them are finished. Returns true as soon as that check
        /// passes, even if later steps throw or yield no award.
        /// </summary>
        public static bool GenererRecompensesJournees(Competition competition, byte journee, int id_phase)
        {
            bool returned = false;
            try
            {
                PhaseCompetition phase = null;
                // The rules flag is checked before the phase lookup, so competitions without
                // matchday awards never search their phases.
                if (id_phase != 255 && competition.Regles.InformationsRecompenses.AuMoinsUneRecompenseJourneeAGenerer)
                {
                    phase = competition.Regles.RechercherPhaseDepuisId(id_phase, true);
                    if (phase != null)
                    {
                        //ont alloue les recompenses que si l'on a permet au generation des recompenses pour la phase et si on en a pas deja annule pour la jourï¿½e
                        if (!phase.RecompensesDeLaJourneeAnnulees)
                        {
                            //annee reference pour les exports, ne tient pas compte des promo_year
                            short annee = Classements_SVC.GetLatestYearFromCompetitionOrYearStart(competition);
                            List<CalendrierMatch> les_matchs = Calendrier_SVC.RechercherMatchParChampionnat(competition.Id, journee, id_phase);
                            // The Count test comes first so that an empty matchday is never
                            // treated as finished.
                            if (les_matchs.Count > 0 && Calendrier_SVC.isMatchsTermines(les_matchs))
                            {
                                returned = true;
                                // The same manager instance feeds both the awards and the summary
                                // text, so both are computed from this one match list.
                                GererRecompensesJoueurs_SVC gererRecompensesJoueurs_svc = new GererRecompensesJoueurs_SVC(les_matchs);
                                List<TupleIndivAwardPlayer> liste = gererRecompensesJoueurs_svc.CreerRecompenses(competition.Regles.InformationsRecompenses, competition, 0, journee,  id_phase, annee);
                                // The summary is built before any award is stored, and it is
                                // reused for the user's mail and the league news item below.
                                string contenu = Competitions_SVC.RechercherLeResumeDeLaJourneeString(competition, phase, annee, journee, gererRecompensesJoueurs_svc);
                                //je dois envoyer un email de synthese a l'utilisateur s'il a joue un match lors de la journee
                                if (liste.Count > 0 && LibMEMOIRE.Partie.Partie_Memoire.Equipe_id > 0)
                                {
                                    // Counts matches where the user's club plays at home or away;
                                    // for example, three matches with the user's club away in one
                                    // give 1, and the mail goes out.
                                    int nombreDeMatchsJoues = les_matchs.Count(u => u.EquipeHome == LibMEMOIRE.Partie.Partie_Memoire.Equipe_id || u.EquipeAway == LibMEMOIRE.Partie.Partie_Memoire.Equipe_id);
                                    if (nombreDeMatchsJoues > 0)
                                    {
                                        string entete = competition.NomCompetition;
                                        string sujet = Localisation.GetStringFromResources("SUJET_MESSAGE_75_0") + " - " + competition.AbrevChamp;
                                        // Message type 75 uses the same subject resource as the
                                        // league news title, with the competition abbreviation
                                        // appended; the summary text is the body.
                                        Messagerie_SVC.envoyerEmail(Partie_Memoire.DateActuelle, entete, sujet, 75, contenu, journee, competition.Id, annee, id_phase, Partie_Memoire.DateActuelle.Month,  0, 0, 0);
                                    }
                                }
                                
                                //liste des MVP de la journee
                                if (liste.Count > 0)
                                {
                                    // Each tuple is stored with the matchday as jour and periode
                                    // 0. A null result skips only that player's mail, because
                                    // PersistRecompenseIndivJoueur catches its own errors.
                                    for (int i = 0; i < liste.Count; i += 1)
                                    {
                                        RecompenseIndividuelle r = null;
                                        //on genere la recompense
                                        r = PersistRecompenseIndivJoueur(liste[i], competition.Id, // id de la competition
                                                                         journee, //journee
                                                                         0, // periode
                                                                         id_phase); // id de la phase
                                        if (r != null)
                                        {
                                            //j'envoi l'email au joueur
                                            EnvoyerEmailJoueur(liste[i].Item1, r, competition);
                                        }
                                    }
                                    // on envoi un message dans "infos Ligue"
                                    EnvoyerInfosLigue(0, competition.Id, id_phase, journee, contenu);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LibTRANSVERSE.Helper.Monitoring.Exception(ex, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod("GenererRecompensesJournees"), LibMEMOIRE.Partie.Partie_Memoire.DateActuelle);
            }
            // false when a guard failed, the matchday was empty or unfinished, or an exception
            // came before the finished check.
            return returned;
        }

        /// <summary>
        /// Weekly awards (periodicity 1), with the same guards as the matchday method but using the
        /// weekly rules flag and cancellation flag. Matches come from a date range rather than a
        /// matchday, are not checked for being finished, and no summary mail or summary text is
        /// produced.
        /// </summary>
        public static void GenererRecompensesSemaines(Competition competition, int week, short year, int id_phase)
        {
            try
            {
                PhaseCompetition phase = null;
                if (id_phase != 255 && competition.Regles.InformationsRecompenses.AuMoinsUneRecompenseSemaineAGenerer)
                {
                    phase = competition.Regles.RechercherPhaseDepuisId(id_phase, true);
                    if (phase != null)
                    {
                        //ont alloue les recompenses que si l'on a permet au generation des recompenses pour la phase et si on en a pas deja annule pour la journï¿½e
                        if (!phase.RecompensesDeLaSemaineAnnulees)
                        {
                            // Starts empty so that a week without matches reaches the Count check
                            // below and sends nothing.
                            List<TupleIndivAwardPlayer> liste = new List<TupleIndivAwardPlayer>();
                            // Both bounds come from Date_Utils.GetFirstDateOfWeek(year, week); the
                            // end is that start plus seven days.
                            List<CalendrierMatch> matchs = Calendrier_SVC.RechercherMatchSelonPlage(competition.Id, LibTRANSVERSE.Helper.Date_Utils.GetFirstDateOfWeek(year, week),
                                                                                                    LibTRANSVERSE.Helper.Date_Utils.GetFirstDateOfWeek(year, week).AddDays(7));
                            if (matchs.Count > 0)
                            {
                                GererRecompensesJoueurs_SVC gererRecompensesJoueurs_svc = new GererRecompensesJoueurs_SVC(matchs);
                                // The week number goes in the slot the matchday method uses for
                                // the matchday, together with periodicity 1.
                                liste = gererRecompensesJoueurs_svc.CreerRecompenses(competition.Regles.InformationsRecompenses, competition, 1,  week, id_phase, Classements_SVC.GetLatestYearFromCompetitionOrYearStart(competition));
                            }
                            //on sauvegarde chaque récompense
                            if (liste.Count > 0)
                            {
                                for (int i = 0; i < liste.Count; i += 1)
                                {
                                    RecompenseIndividuelle r = null;
                                    //on generere les recompenses
                                    r = PersistRecompenseIndivJoueur(liste[i], competition.Id, (byte)week, 1, id_phase);
                                    if (r != null)
                                    {
                                        //j'envoi l'email au joueur
                                        EnvoyerEmailJoueur(liste[i].Item1, r, competition);
                                    }
                                }
                                // on envoi un message dans "infos Ligue"
                                EnvoyerInfosLigue(1, competition.Id, id_phase, (byte)week, "");
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LibTRANSVERSE.Helper.Monitoring.Exception(ex, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod("GenererRecompensesSemaines"), LibMEMOIRE.Partie.Partie_Memoire.DateActuelle);
            }
        }

        /// <summary>
        /// Monthly awards (periodicity 2), meant to run once a month has ended. Matches are taken
        /// from one month before the current date to the day before it, so a run on the first of a
        /// month covers the whole previous month. annee is only passed to the award computation;
        /// PersistRecompenseIndivJoueur derives the stored year itself.
        /// </summary>
        public static void GenererRecompensesMois(Competition competition, short annee, int id_phase)
        {
            try
            {
                PhaseCompetition phase = null;
                if (id_phase != 255 && competition.Regles.InformationsRecompenses.AuMoinsUneRecompenseMoisAGenerer)
                {
                    phase = competition.Regles.RechercherPhaseDepuisId(id_phase, true);
                    if (phase != null)
                    {
                        //ont alloue les recompenses que si l'on a permet au generation des recompenses pour la phase et si on en a pas deja annule pour la mois
                        if (!phase.RecompensesDuMoisAnnulees)
                        {
                            List<TupleIndivAwardPlayer> liste = new List<TupleIndivAwardPlayer>();
                            //on recupere les matchs a jour
                            List<CalendrierMatch> les_matchs = Calendrier_SVC.RechercherMatchSelonPlage(competition.Id,
                                                                                                        LibMEMOIRE.Partie.Partie_Memoire.DateActuelle.AddMonths(-1),
                                                                                                        LibMEMOIRE.Partie.Partie_Memoire.DateActuelle.AddDays(-1));
                            if (les_matchs.Count > 0)
                            {
                                GererRecompensesJoueurs_SVC gererRecompensesJoueurs_svc = new GererRecompensesJoueurs_SVC(les_matchs);
                                // The previous month's number fills the matchday/week slot, which
                                // matches the month PersistRecompenseIndivJoueur stores for
                                // periode 2.
                                liste = gererRecompensesJoueurs_svc.CreerRecompenses(competition.Regles.InformationsRecompenses, competition, 2, LibMEMOIRE.Partie.Partie_Memoire.DateActuelle.AddMonths(-1).Month, id_phase, annee);
                            }
                            if (liste.Count > 0)
                            {
                                for (int i = 0; i < liste.Count; i += 1)
                                {
                                    RecompenseIndividuelle r = null;
                                    //on generere les recompenses
                                    r = PersistRecompenseIndivJoueur(liste[i], competition.Id, 255, 2, id_phase);
                                    if (r != null)
                                    {
                                        //j'envoi l'email au joueur
                                        EnvoyerEmailJoueur(liste[i].Item1, r, competition);
                                    }
                                }
                                // on envoi un message dans "infos Ligue"
                                EnvoyerInfosLigue(2, competition.Id, id_phase, 255, "");
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LibTRANSVERSE.Helper.Monitoring.Exception(ex, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod("GenererRecompensesMois"), LibMEMOIRE.Partie.Partie_Memoire.DateActuelle);
            }
        }

        /// <summary>
        /// Yearly awards (periodicity 3) over a match list supplied by the caller. There is no
        /// rules-flag, phase or cancellation check here, and 255 fills the phase slot. An empty
        /// list stores and sends nothing, and a null list throws on Count; that exception is only
        /// logged.
        /// </summary>
        public static void GenererRecompensesAnnee(Competition competition, List<CalendrierMatch> listMatch)
        {
            try
            {
                List<TupleIndivAwardPlayer> liste = new List<TupleIndivAwardPlayer>();
                if (listMatch.Count > 0)
                {
                    GererRecompensesJoueurs_SVC gererRecompensesJoueurs_svc = new GererRecompensesJoueurs_SVC(listMatch);
                    // Periodicity 3 with 0 in the matchday slot and 255 as phase, and the year
                    // from the competition's classification.
                    liste = gererRecompensesJoueurs_svc.CreerRecompenses(competition.Regles.InformationsRecompenses, competition, 3,  0, 255, Classements_SVC.GetLatestYearFromCompetitionOrYearStart(competition));
                }
                if (liste.Count > 0)
                {
                    for (int i = 0; i < liste.Count; i += 1)
                    {
                        RecompenseIndividuelle r = null;
                        //on generer les recompense
                        r = PersistRecompenseIndivJoueur(liste[i], competition.Id, 255, 3, 255);
                        if (r != null)
                        {
                            //j'envoi l'email au joueur
                            EnvoyerEmailJoueur(liste[i].Item1, r, competition);
                        }
                    }
                    // on envoi un message dans "infos Ligue"
                    EnvoyerInfosLigue(3, competition.Id, 255, 255, "");
                }
            }
            catch (Exception ex)
            {
                LibTRANSVERSE.Helper.Monitoring.Exception(ex, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod("GenererRecompensesAnnee"), LibMEMOIRE.Partie.Partie_Memoire.DateActuelle);
            }
        }

        /// <summary>
        /// Phase awards (periodicity 4) over a caller-supplied match list. phase is read only when
        /// the list has matches, and its Id is used both for the computation and for every stored
        /// award. There is no cancellation check here.
        /// </summary>
        public static void GenererLesRecompensesDeLaPhase(Competition competition, PhaseCompetition phase, List<CalendrierMatch> listMatch)
        {
            try
            {
                List<TupleIndivAwardPlayer> liste = new List<TupleIndivAwardPlayer>();
                if (listMatch.Count > 0)
                {
                    GererRecompensesJoueurs_SVC gererRecompensesJoueurs_svc = new GererRecompensesJoueurs_SVC(listMatch);
                    // 255 fills the matchday slot for the computation, while the stored awards
                    // below use jour 0.
                    liste = gererRecompensesJoueurs_svc.CreerRecompenses(competition.Regles.InformationsRecompenses, competition, 4,  255, phase.Id, Classements_SVC.GetLatestYearFromCompetitionOrYearStart(competition));
                }
                if (liste.Count > 0)
                {
                    for (int i = 0; i < liste.Count; i += 1)
                    {
                        RecompenseIndividuelle r = null;
                        //on generer les recompense
                        r = PersistRecompenseIndivJoueur(liste[i], competition.Id, 0, 4, phase.Id);
                        if (r != null)
                        {
                            //j'envoi l'email au joueur
                            EnvoyerEmailJoueur(liste[i].Item1, r, competition);
                        }
                    }
                    // on envoi un message dans "infos Ligue"
                    EnvoyerInfosLigue(4, competition.Id, phase.Id, 0, "");
                }
            }
            catch (Exception ex)
            {
                LibTRANSVERSE.Helper.Monitoring.Exception(ex, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod("GenererLesRecompensesDeLaPhase"), LibMEMOIRE.Partie.Partie_Memoire.DateActuelle);
            }
        }

        /// <summary>
        /// Notifies the user only about awards won by one of their own players. That means a club
        /// competition whose winner's club equals the user's club, or an international competition
        /// whose winner is in the roster of the user's national team. The conference name, or
        /// failing that the group name, is passed in parentheses to the helpers. Award types
        /// missing from the switch send nothing.
        /// </summary>
        public static void EnvoyerEmailJoueur(int id_joueur, RecompenseIndividuelle recompense, Competition competition)
        {
            try
            {
                // The club lookup runs for every call, including international competitions where
                // the first branch cannot match.
                var equipeId = Joueurs_SVC.RechercherEquipeIdJoueur(id_joueur);
                // Club branch: positive player id, club competition, and a positive club id equal
                // to the user's club. International branch: the user has a national team and
                // FindIndex finds the player id in its roster, with -1 meaning absent.
                if ((id_joueur > 0 && competition is CompetitionClub && equipeId > 0 &&  equipeId == LibMEMOIRE.Partie.Partie_Memoire.Equipe_id) ||
                    (LibMEMOIRE.Partie.Partie_Memoire.EquipeNationaleId > 0 && competition is CompetitionInternationale &&
                     EquipesNationales_SVC.RechercherlesJoueursDeLEquipe(LibMEMOIRE.Partie.Partie_Memoire.EquipeNationaleId).FindIndex(u => ((JoueurEtatCivil)u.EtatCivil).IdJoueur == id_joueur) >
                     -1))
                {
                    // The sex-dependent string is appended to each resource key in the helpers, so
                    // every subject key needs a variant for each value it can take.
                    var femme = Design_SVC.RechercherStringSexe(Joueurs_SVC.RechercherSexeJoueur(id_joueur));
                    string nom_conference_groupe = string.Empty;
                    // The conference takes precedence: the group name is looked up only when
                    // IdConference is not positive.
                    if (recompense.IdConference > 0)
                    {
                        var conf = CompetitionsClubs_SVC.RechercherConferenceParId(recompense.IdConference);
                        if (conf != null)
                        {
                            nom_conference_groupe = " (" + conf.Nom + ")";
                        }
                    }
                    else if (recompense.Groupe > 0)
                    {
                        var phase = competition.Regles.RechercherPhaseDepuisId(recompense.IdPhase, true);
                        string nom_groupe = Phases_SVC.RechercherLeNomDuGroupe(recompense.Groupe, phase);
                        // An empty group name leaves the suffix empty instead of adding empty
                        // parentheses.
                        if (nom_groupe.Length > 0)
                        {
                            nom_conference_groupe = " (" + nom_groupe + ")";
                        }
                    }
                    // Type 53 goes to the MVP helper, 54, 77 and 90 to the top-five helper, and
                    // 100 to the phase MVP helper; the top-five helper takes no conference or
                    // group suffix.
                    switch (recompense.Type_recompense)
                    {
                        //0 - - Meilleur Joueur année
                        //3 - - Meilleur Joueur année - competition internationale
                        //4 - Meilleur Joueur de la Phase
                        //88 - Mvp de la semaine
                        //53 - Mvp du mois
                        case 0:
                        case 3:
                        case 4:
                        case 88:
                        case 53:
                            EnvoyerEmailMVP(id_joueur, recompense, competition, femme, nom_conference_groupe);
                            break;
                        //5
                        case 5:
                            EnvoyerEmail6emeHomme(id_joueur, recompense, competition, femme, nom_conference_groupe);
                            break;
                        //1
                        //2
                        //57
                        //58
                        case 1:
                        case 2:
                        case 57:
                        case 58:
                            EnvoyerEmailJeune(id_joueur, recompense, competition, femme, nom_conference_groupe);
                            break;
                        //6
                        case 6:
                            EnvoyerEmailDefenseur(id_joueur, recompense, competition, femme, nom_conference_groupe);
                            break;
                        //30	Meilleur 5 de l'année
                        //31	Meilleur 5 de l'année de la compétition
                        //32	Meilleur 5 compétition internationale
                        //54	Meilleur 5 du Mois
                        //77	Meilleur 5 de la journée
                        //90	Meilleur 5 de la semaine
                        case 30:
                        case 31:
                        case 32:
                        case 54:
                        case 77:
                        case 90:
                            EnvoyerEmailMeilleur5(id_joueur, recompense, competition, femme);
                            break;
                        case 100:
                        EnvoyerEmailMVPPhase(id_joueur, recompense, competition, femme, nom_conference_groupe);
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                LibTRANSVERSE.Helper.Monitoring.Exception(ex, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod("EnvoyerEmailJoueur"), LibMEMOIRE.Partie.Partie_Memoire.DateActuelle);
            }
        }

        // MVP année 
        // MVP année competition internationale
        // MVP de la semaine
        // MVP du mois
        private static void EnvoyerEmailMVP(int id_joueur, RecompenseIndividuelle recompense, Competition competition, string femme, string nom_conference_groupe)
        {
            // Maps the award type to a resource key, a message type and an achievement. Types 0, 3
            // and 4 share SUJET_MESSAGE_64 with message type 64, and the achievement depends on
            // whether the competition is international. Type 88 uses message type 54 and type 53
            // uses 55. #j1 in the localized text becomes the player's short name, the conference
            // or group suffix is appended, and the achievement is added after the mail.
            try
            {
                Random equipe_random = LibMEMOIRE.Partie.Partie_Memoire.random;
                string sujet = string.Empty;
                string achievement = string.Empty;
                int type_message = 0;
                // MVP année 
                // MVP année competition internationale
                switch (recompense.Type_recompense)
                {
                    //0	Meilleur Joueur année
                    //3	Meilleur Joueur année - competition internationale
                    //4	Meilleur Joueur de la Phase
                    case 0:
                    case 3:
                    case 4:
                        sujet = "SUJET_MESSAGE_64";
                        type_message = 64;
                        if (competition is CompetitionInternationale)
                        {
                            achievement = "MVP_COMPETITION_INTERNATIONALE";
                        }
                        else
                        {
                            achievement = "MVP_ANNEE";
                        }
                        break;
                    //88	Mvp de la semaine
                    case 88:
                        sujet =  "SUJET_MESSAGE_60_2";
                        type_message = 54;
                        achievement = "MVP_SEMAINE";
                        break;
                    //53	Mvp du mois
                    case 53:
                        sujet = "SUJET_MESSAGE_62_1";
                        type_message = 55;
                        achievement = "MVP_MOIS_CHAMP";
                        break;
                }
                string entete = competition.AbrevChamp;
                // The resource key is the subject key followed by the sex string; for example,
                // SUJET_MESSAGE_60_2 plus that suffix for a weekly MVP.
                string message = Localisation.GetStringFromResources(sujet + (femme)).Replace("#j1", Joueurs_SVC.RechercherNomCourtJoueur(id_joueur)) + nom_conference_groupe;
                // The award id is passed last, linking the message to the stored award.
                Messagerie_SVC.envoyerEmail(Partie_Memoire.DateActuelle, entete, message, type_message, id_joueur, competition.Id, 0, 0, 0, 0, 0, 0, recompense.Id);
                Achievements_SVC.AjouterAchievment(achievement);
            }
            catch (Exception ex)
            {
                LibTRANSVERSE.Helper.Monitoring.Exception(ex, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod("EnvoyerEmailMVP"), Partie_Memoire.DateActuelle);
            }
        }

        // MVP de la phase
        private static void EnvoyerEmailMVPPhase(int id_joueur, RecompenseIndividuelle recompense, Competition competition, string femme, string nom_conference_groupe)
        {
            // Builds the phase MVP message with key SUJET_MESSAGE_56 and type 56. #j1 becomes the
            // player's short name and #c1 becomes the phase name, a dash and the competition
            // abbreviation. The phase is found from recompense.IdPhase and its NomPhase is read
            // directly, so a missing phase throws before the mail and the error is logged. Unlike
            // the other helpers, it passes the phase id to the mail.
            try
            {
                Random equipe_random = LibMEMOIRE.Partie.Partie_Memoire.random;
                string sujet = string.Empty;
                string achievement = string.Empty;
                int type_message = 0;
                sujet = "SUJET_MESSAGE_56";
                type_message = 56;

                string entete = competition.AbrevChamp;
                string message = Localisation.GetStringFromResources(sujet + (femme)).Replace("#j1", 
                                       Joueurs_SVC.RechercherNomCourtJoueur(id_joueur)).Replace("#c1", competition.Regles.RechercherPhaseDepuisId(recompense.IdPhase, true).NomPhase + " - " + competition.AbrevChamp) + nom_conference_groupe;
                Messagerie_SVC.envoyerEmail(Partie_Memoire.DateActuelle, entete, message, type_message, id_joueur, competition.Id, recompense.IdPhase, 0, 0, 0, 0, 0, recompense.Id);
                Achievements_SVC.AjouterAchievment(achievement);
            }
            catch (Exception ex)
            {
                LibTRANSVERSE.Helper.Monitoring.Exception(ex, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod("EnvoyerEmailMVPPhase"), Partie_Memoire.DateActuelle);
            }
        }

        // 6emehomme
        private static void EnvoyerEmail6emeHomme(int id_joueur, RecompenseIndividuelle recompense, Competition competition, string femme, string nom_conference_groupe)
        {
            try
            {
                // Only yearly awards (Periodicite 3) produce this mail and the MVP_6HOMME
                // achievement; other periodicities of type 5 end here without effect.
                Random equipe_random = LibMEMOIRE.Partie.Partie_Memoire.random;
                // 6emehomme
                if (recompense.Periodicite == 3)
                {
                    string entete = competition.AbrevChamp;
                    string message = Localisation.GetStringFromResources("SUJET_MESSAGE_58" + (femme)).Replace("#j1", Joueurs_SVC.RechercherNomCourtJoueur(id_joueur)) + nom_conference_groupe;
                    Messagerie_SVC.envoyerEmail(Partie_Memoire.DateActuelle, entete, message, 58, id_joueur, competition.Id, 0, 0, 0, 0, 0, 0, recompense.Id);
                    Achievements_SVC.AjouterAchievment("MVP_6HOMME");
                }
            }
            catch (Exception ex)
            {
                LibTRANSVERSE.Helper.Monitoring.Exception(ex, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod("EnvoyerEmail6emeHomme"), Partie_Memoire.DateActuelle);
            }
        }

        // Meilleur defenseur
        // Meilleur defenseur de l'année
        private static void EnvoyerEmailDefenseur(int id_joueur, RecompenseIndividuelle recompense, Competition competition, string femme, string nom_conference_groupe)
        {
            try
            {
                Random equipe_random = LibMEMOIRE.Partie.Partie_Memoire.random;
                // Same yearly-only rule as the sixth-man helper, with key SUJET_MESSAGE_65,
                // message type 65 and the yearly defender achievement.
                if (recompense.Periodicite == 3)
                {
                    string entete = competition.AbrevChamp;
                    string message = Localisation.GetStringFromResources("SUJET_MESSAGE_65" + (femme)).Replace("#j1", Joueurs_SVC.RechercherNomCourtJoueur(id_joueur)) + nom_conference_groupe;
                    Messagerie_SVC.envoyerEmail(Partie_Memoire.DateActuelle, entete, message, 65, id_joueur, competition.Id, 0, 0, 0, 0, 0, 0, recompense.Id);
                    Achievements_SVC.AjouterAchievment("MVP_DEFENSEUR_ANNEE");
                }
            }
            catch (Exception ex)
            {
                LibTRANSVERSE.Helper.Monitoring.Exception(ex, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod("EnvoyerEmailDefenseur"), Partie_Memoire.DateActuelle);
            }
        }

        //Meilleur joueur jeune
        //Meilleur joueur jeune competition internationale
        //Meilleur recrue de l'année
        //Meilleur joueur jeune du mois
        //COndition
        //- Sexe
        //- Type de message et sujet
        private static void EnvoyerEmailJeune(int id_joueur, RecompenseIndividuelle recompense, Competition competition, string femme, string nom_conference_groupe)
        {
            // Picks the achievement and message type from the periodicity first, then the resource
            // key from the award type. Periodicity 2 gives type 66, with key SUJET_MESSAGE_66_2
            // for 57 and SUJET_MESSAGE_109 for 58. Periodicity 3 gives type 59, with
            // SUJET_MESSAGE_66 for 1 and SUJET_MESSAGE_109 for 2, and type 2 in an international
            // competition switches to the international achievement.
            try
            {
                Random equipe_random = LibMEMOIRE.Partie.Partie_Memoire.random;
                var achievment = string.Empty;
                var sujet = string.Empty;
                int type_message = 0;
                switch (recompense.Periodicite)
                {
                    case 2 :
                        achievment = "MVP_JEUNE_MOIS";
                        type_message = 66;
                        switch (recompense.Type_recompense)
                        {
                            //57 - Meilleur recrue du mois
                            case 57:
                                sujet = "SUJET_MESSAGE_66_2";
                                break;
                            //58
                            case 58:
                                sujet = "SUJET_MESSAGE_109";
                                break;
                        }
                        break;
                    //Meilleur joueur jeune de l'année
                    //Meilleur joueur jeune competition internationale
                    case 3 :
                        achievment = "MVP_JEUNE_ANNEE";
                        type_message = 59;
                        switch (recompense.Type_recompense)
                        {
                            //1 - Meilleur joueur jeune de l'année
                            case 1:
                                sujet = "SUJET_MESSAGE_66";
                                break;
                            //2 - Meilleur joueur jeune de l'année (comp internationale)
                            case 2:
                                // Only type 2 checks the competition's class; type 1 keeps the
                                // yearly young-player achievement whatever the competition.
                                if (competition is CompetitionInternationale)
                                {
                                    achievment = "MVP_JEUNE_COMPETITION_INTERNATIONALE";
                                }
                                sujet = "SUJET_MESSAGE_109";
                                break;
                        }
                        break;
                }
                string entete = competition.AbrevChamp;
                string message = Localisation.GetStringFromResources(sujet + (femme)).Replace("#j1", Joueurs_SVC.RechercherNomCourtJoueur(id_joueur));
                Messagerie_SVC.envoyerEmail(Partie_Memoire.DateActuelle, entete, message, type_message, id_joueur, competition.Id, 0, 0, 0, 0, 0, 0, recompense.Id);
                Achievements_SVC.AjouterAchievment(achievment);
            }
            catch (Exception ex)
            {
                LibTRANSVERSE.Helper.Monitoring.Exception(ex, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod("EnvoyerEmailJeune"), Partie_Memoire.DateActuelle);
            }
        }

        // Meilleur 5 de l'année
        // Meilleur 5 de l'année de la compétition
        // Meilleur 5 compétition internationale
        // COndition
        // - Sexe
        // - Type de message et sujet
        private static void EnvoyerEmailMeilleur5(int id_joueur, RecompenseIndividuelle recompense, Competition competition, string femme)
        {
            // Type 77 sets only the achievement and leaves type_message at 0. The type_message
            // check below therefore sends no mail for it, but the achievement is still added. Type
            // 30 in an international competition switches to the international achievement while
            // keeping message type 69.
            try
            {
                Random equipe_random = LibMEMOIRE.Partie.Partie_Memoire.random;
                string sujet = string.Empty;
                string achievment = string.Empty;
                int type_message = 0;
                // Meilleur 5 de l'année
                // Meilleur 5 de l'année de la compétition
                // Meilleur 5 compétition internationale
                switch (recompense.Type_recompense)
                {
                    //30	Meilleur 5 de l'année
                    case 30:
                        sujet = "SUJET_MESSAGE_107";
                        type_message = 69;
                        achievment = "M5_ANNEE";
                        if (competition is CompetitionInternationale)
                        {
                            achievment = "M5_COMPETITION_INTERNATIONALE";
                        }
                        break;
                    //31	Meilleur 5 de l'année de la compétition
                    case 31:
                        sujet = "SUJET_MESSAGE_72";
                        type_message = 72;
                        achievment = "M52_ANNEE";
                        break;
                    //32	Meilleur 5 compétition internationale
                    case 32:
                        sujet = "SUJET_MESSAGE_73";
                        type_message = 73;
                        achievment = "M53_ANNEE";
                        break;
                    //77	Meilleur 5 de la journée
                    case 77:
                        achievment = "M5_JOURNEE";
                        break;
                    //54	Meilleur 5 du Mois
                    case 54:
                        sujet = "SUJET_MESSAGE_68";
                        type_message = 68;
                        achievment = "M5_MOIS";
                        break;
                    //90	Meilleur 5 de la semaine
                    case 90:
                        sujet = "SUJET_MESSAGE_67";
                        type_message = 67;
                        achievment = "M5_SEMAINE";
                        break;
                }
                // Guards the mail alone; the achievement call after it runs for every handled
                // type, and also runs with an empty name for unhandled ones.
                if (type_message > 0)
                {
                    string entete = competition.AbrevChamp;
                    string message = Localisation.GetStringFromResources(sujet + (femme)).Replace("#j1",
                                                                         Joueurs_SVC.RechercherNomCourtJoueur(id_joueur));
                    Messagerie_SVC.envoyerEmail(Partie_Memoire.DateActuelle, entete, message, type_message, id_joueur, competition.Id, 0, 0, 0, 0, 0, 0, recompense.Id);
                }
                Achievements_SVC.AjouterAchievment(achievment);
            }
            catch (Exception ex)
            {
                LibTRANSVERSE.Helper.Monitoring.Exception(ex, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod("EnvoyerEmailMeilleur5"), Partie_Memoire.DateActuelle);
            }
        }

        /// <summary>
        /// Posts one league news item for a batch of awards. Periodicities 0 to 3 select the title
        /// resource and message ids 15 to 18, and the month follows the same rule as
        /// PersistRecompenseIndivJoueur: previous month for 2, 255 for 3. Other periodicities keep
        /// idMessage 0, an empty title and the current month.
        /// </summary>
        public static void EnvoyerInfosLigue(byte periodicite, int id_competition, int id_phase, byte journee, string complement = "")
        {
            int idMessage = 0;
            try
            {
                // The year comes from the competition id through the same classification lookup
                // that PersistRecompenseIndivJoueur uses.
                short annee = Classements_SVC.GetLatestYearFromCompetitionOrYearStart(id_competition);
                int mois = LibMEMOIRE.Partie.Partie_Memoire.DateActuelle.Month;
                string titre_message = string.Empty;
                switch (periodicite)
                {
                    case 0 :
                    titre_message = LibLOCA.Localisation.GetStringFromResources("SUJET_MESSAGE_75_0");
                    idMessage = 15;
                    break;
                    case 1 :
                        idMessage = 16;
                        titre_message = Localisation.GetStringFromResources("INFO_LIGUE_TITRE_16");
                    break;
                    case 2 :
                        idMessage = 17;
                        titre_message = Localisation.GetStringFromResources("INFO_LIGUE_TITRE_17");
                        // Previous month, for example 12 when the current date is in January.
                        mois = LibMEMOIRE.Partie.Partie_Memoire.DateActuelle.AddMonths(-1).Month;
                        break;
                    case 3 :
                        idMessage = 18;
                        titre_message = Localisation.GetStringFromResources("INFO_LIGUE_TITRE_18");
                        mois = 255;
                    break;
                }
                // The competition id is passed twice, once as the target and once in the
                // competition slot. complement carries the matchday summary only for periodicity
                // 0; the other callers in this class pass an empty string.
                LibSVC.Competitions.InformationsChampionnat_SVC.envoyerInformationLigue(Partie_Memoire.DateActuelle, id_competition, titre_message, idMessage, 
                    id_competition, //competition
                    id_phase, // phase
                    journee, //journee
                    annee, //annee
                    periodicite, //periode
                    mois, //mois
                    0, //idMatch
                    0, //idEquipe
                    0, //idJoueur
                    complement);
            }
            catch (Exception ex)
            {
                LibTRANSVERSE.Helper.Monitoring.Exception(ex, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod("EnvoyerInfosLigue"), LibMEMOIRE.Partie.Partie_Memoire.DateActuelle);
            }
        }

        /// <summary>
        /// This and the query methods below forward straight to Recompense_Indiv_DAO with no try
        /// block, so DAO exceptions reach the caller, unlike the methods above.
        /// </summary>
        public static List<RecompenseIndividuelleJoueur> RecherchePalmaresParIdJoueur(int id_joueur)
        {
            return Recompense_Indiv_DAO.RecherchePalmaresParIdJoueur(id_joueur);
        }
        /// <summary>
        /// Forwards the player id and date_max unchanged to the DAO query of the same name.
        /// </summary>
        public static List<RecompenseIndividuelleJoueur> RecherchePalmaresParIdJoueurHorsJournees(int id_joueur, DateTime date_max)
        {
            return Recompense_Indiv_DAO.RecherchePalmaresParIdJoueurHorsJournees(id_joueur, date_max);
        }

        public static bool EstCeQueLeJoueurADejaEuUneRecompenseIndividuelle(int id_joueur)
        {
            return Recompense_Indiv_DAO.EstCeQueLeJoueurADejaEuUneRecompenseIndividuelle(id_joueur);
        }

        public static RecompenseIndividuelleJoueur RechercherRecompenseParId(int id_recompense)
        {
            return Recompense_Indiv_DAO.RechercherRecompenseParId(id_recompense);
        }

        /// <summary>
        /// Overload that filters by year, matchday, month and periodicity; the shorter overload
        /// below filters only by competition and periodicity.
        /// </summary>
        public static List<RecompenseIndividuelleJoueur> RechercherToutesLesRecompenses(int id_championnat, short annee, int journee, int mois, byte periodicite)
        {
            return Recompense_Indiv_DAO.RechercherToutesLesRecompenses(id_championnat, annee, journee, mois, periodicite);
        }

        public static List<RecompenseIndividuelleJoueur> RechercherToutesLesRecompenses(int id_competition, byte periodicite)
        {
            return Recompense_Indiv_DAO.RechercherToutesLesRecompenses(id_competition, periodicite);
        }

        /// <summary>
        /// Forwards to the DAO method with the Joueur suffix, which is the player-specific variant
        /// of this query.
        /// </summary>
        public static List<RecompenseIndividuelleJoueur> RechercherToutesLesRecompensesDesPhasesDeLaCompetition(int id_competition, int id_phase)
        {
            return Recompense_Indiv_DAO.RechercherToutesLesRecompensesDesPhasesDeLaCompetitionJoueur(id_competition, id_phase);
        }

        /// <summary>
        /// Asks the DAO for the player holding award type 76 for this competition, phase, matchday,
        /// month and start year; the award type is fixed here and cannot be chosen by the caller.
        /// </summary>
        public static int RechercherMVPJournee(int id_competition, int id_phase, int journee, int mois, int annee_debut)
        {
            return Recompense_Indiv_DAO.RechercherJoueurParRecompense(id_competition, id_phase, journee, mois, annee_debut, 76);
        }
       
        /// <summary>
        /// Counts of awards per player for the given team compositions, computed entirely by the
        /// DAO.
        /// </summary>
        public static List<TuplePlayerAwardsCount> RechercherLesPalmaresAPartirDeLaComposition(List<CompositionEquipe> list)
        {
            return Recompense_Indiv_DAO.RechercherLesPalmaresAPartirDeLaComposition(list);
        }

        /// <summary>
        /// Builds a GererRecompensesJoueurs_SVC over the matches returned by
        /// Calendrier_SVC.RechercherMatchPasses for the competition's id, type and country. Returns
        /// null if the lookup or the construction throws, so callers must check the result before
        /// using it.
        /// </summary>
        public static GererRecompensesJoueurs_SVC InitialiserCalculDesRecompenses(Competition _competition)
        {
            GererRecompensesJoueurs_SVC gererRecompensesJoueurs_svc = null;
            try
            {
                gererRecompensesJoueurs_svc =
                    new GererRecompensesJoueurs_SVC(Calendrier_SVC.RechercherMatchPasses(_competition.Id, _competition.TypeCompetition, _competition.ChampionnatPays));
            }
            catch (Exception ex)
            {
                LibTRANSVERSE.Helper.Monitoring.Exception(ex, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod("InitialiserCalculDesRecompenses"), LibMEMOIRE.Partie.Partie_Memoire.DateActuelle);
            }
            return gererRecompensesJoueurs_svc;
        }

    }
}
