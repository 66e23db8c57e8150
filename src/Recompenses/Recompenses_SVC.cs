/*
 * Builds the display names of individual awards and runs the lookup and generation of player and
 * coach awards. A name lookup loads the competition and picks a localisation key: the
 * competition's own override key when one is set, otherwise a default key. It then adds a sex
 * string to that key and, when asked, a bracketed conference or group name. Lookup methods merge
 * player awards and then coach awards into one list. Generation methods read the current game date
 * and each competition's progress, check that the competition is playable where they test it, and
 * pass the work to the player service and, for yearly awards, the coach service. Many methods
 * catch exceptions, log them with the method name and the current game date, and return an empty
 * or partial result instead of throwing.
 */
namespace LibSVC.Recompenses

{
    #region

    using System;
    using System.Collections.Generic;
    using System.Linq;
    using LibCONSTANTES.Recompenses;
    using LibDAO.Recompenses;
    using LibLOCA;
    using LibMEMOIRE.Championnats;
    using LibMEMOIRE.Partie;
    using LibMETIER.Calendrier;
    using LibMETIER.Competitions;
    using LibMETIER.Competitions.Clubs;
    using LibMETIER.Competitions.Nationales;
    using LibMETIER.Competitions.Phases;
    using LibMETIER.Competitions.Regles;
    using LibMETIER.Recompenses;
    using LibSVC.Calendriers;
    using LibSVC.Classements;
    using LibSVC.Competitions;
    using LibSVC.Competitions.Clubs;
    using LibSVC.Competitions.Phases;
    using LibSVC.Design;
    using LibSVC.Joueurs;
    using LibSVC.Persons;
    using LibTRANSVERSE.Helper;

    #endregion

    /// <summary>
    /// Stateless service: every member is static and the only field is a constant, so methods can
    /// be called in any order without setup.
    /// </summary>
    public class Recompenses_SVC
    {
        private const string nomClasse = "Recompenses_SVC";

        #region Methodes

        /// <summary>
        /// Recherche le nom de la récompense qui doit s'afficher en vue
        /// </summary>
        /// <param name="recompense"></param>
        /// <returns></returns>
        public static string RechercherLeNomDeLaRecompense(
            RecompenseIndividuelle recompense, bool afficher_groupes = true)
        {
            // Stays empty when the award is neither a player award nor a coach award. This
            // includes a null award, because the is test returns false for null.
            string retour = string.Empty;
            if (recompense is RecompenseIndividuelleJoueur)
            {
                // The sex comes from a lookup on the player id, not from the award itself. The
                // award's IdConference and Groupe are passed positionally into the private
                // builder, which decides whether to show them.
                retour = RechercherLeNomDeLaRecompenseJoueur(
                    recompense.Id_competition,
                    recompense.Type_recompense,
                    Joueurs_SVC.RechercherSexeJoueur(((RecompenseIndividuelleJoueur)recompense).Id_joueur),
                    recompense.IdPhase,
                    recompense.IdConference,
                    recompense.Groupe,
                    afficher_groupes);
            }
            else if (recompense is RecompenseIndividuelleCoach)
            {
                // Follows the same path as the player branch, but the sex comes from the coach
                // record found through Id_Coach.
                retour = RechercherLeNomDeLaRecompenseCoach(
                    recompense.Id_competition,
                    recompense.Type_recompense,
                    Persons_SVC.RechercherSexeCoach(((RecompenseIndividuelleCoach)recompense).Id_Coach),
                    recompense.IdPhase,
                    recompense.IdConference,
                    recompense.Groupe,
                    afficher_groupes);
            }

            return retour;
        }

        /// <summary>
        /// Recherche le nom de la récompense qui doit s'afficher en vue
        /// </summary>
        /// <param name="id_competition"></param>
        /// <param name="type_recompense"></param>
        /// <returns></returns>
        public static string RechercherLeNomDeLaRecompense(
            int id_competition,
            byte type_recompense,
            byte sexe,
            int id_phase,
            bool afficher_groupes = true, int id_conference = 0, int groupe = 0)
        {
            // This overload sorts by the numeric award code through the constants helper instead
            // of by object type, and it uses the sex the caller supplies. A code that passes
            // neither test returns the empty string.
            string retour = string.Empty;
            if (Recompense_Indiv_CONSTANTES.IsRecompenseJoueur(type_recompense))
            {
                // The argument order differs from this method's own signature: conference and
                // group move ahead of afficher_groupes to match the private builder's parameter
                // order.
                retour = RechercherLeNomDeLaRecompenseJoueur(
                    id_competition, type_recompense, sexe, id_phase, id_conference, groupe, afficher_groupes);
            }
            else if (Recompense_Indiv_CONSTANTES.IsRecompenseCoach(type_recompense))
            {
                retour = RechercherLeNomDeLaRecompenseCoach(
                    id_competition, type_recompense, sexe, id_phase, id_conference, groupe, afficher_groupes);
            }

            return retour;
        }

        /// <summary>
        /// Recherche le nom de la récompense Joueur qui doit s'afficher en vue
        /// </summary>
        /// <param name="id_competition"></param>
        /// <param name="type_recompense"></param>
        /// <returns></returns>
        private static string RechercherLeNomDeLaRecompenseJoueur(
            int id_competition,
            byte type_recompense,
            byte sexe,
            int id_phase,
            int id_conference,
            int groupe,
            bool afficher_groupes = true)
        {
            // Stays empty when the type code matches no case, or when a lookup throws before a
            // case assigns it; the catch below logs the exception and swallows it.
            string retour = string.Empty;
            try
            {
                // The competition supplies the rule set that holds the override keys and the
                // phases. If this lookup returns null, the first Regles access throws and control
                // goes to the catch.
                Competition competition = Competitions_SVC.RechercherCompetitionParId(id_competition);
                // This sex string is added to the end of every resource key, so each award name
                // needs one resource entry per sex value, for example RECOMPENSE_NAME_SCOREUR
                // followed by this string.
                string stringSexe = Design_SVC.RechercherStringSexe(sexe);
                string nomGroupe = string.Empty;

                // The bracketed suffix is built once, before the switch, and each matching case
                // appends it. When afficher_groupes is false the suffix stays empty and names
                // carry no group.
                if (afficher_groupes)
                {
                    // A conference id takes precedence, and the group number is checked only when
                    // the conference id is not positive. Example: id_conference 4 with groupe 2
                    // shows the conference's name and never the group.
                    if (id_conference > 0)
                    {
                        ConferenceChampionnat conf = CompetitionsClubs_SVC.RechercherConferenceParId(id_conference);
                        // If no conference is found, the name carries no suffix and the lookup
                        // does not fail.
                        if (conf != null)
                        {
                            nomGroupe = " (" + conf.Nom + ")";
                        }
                    }
                    else if (groupe > 0)
                    {
                        // Group names are resolved through the phase they belong to, so the phase
                        // is found from id_phase before the group name is asked for.
                        PhaseCompetition phase = competition.Regles.RechercherPhaseDepuisId(id_phase, true);
                        string nomGoupe = Phases_SVC.RechercherLeNomDuGroupe(groupe, phase);
                        // An empty group name leaves the suffix empty, so the output never ends in
                        // empty brackets.
                        if (nomGoupe.Length > 0)
                        {
                            nomGroupe = " (" + nomGoupe + ")";
                        }
                    }
                }



                // Holds the competition's override keys. In the cases that check them, a non-empty
                // override replaces the default key, and the sex string is still added.
                CompetitionInformationsRecompenses infosRecompense = competition.Regles.InformationsRecompenses;

                // Each case resolves one resource key and then appends the suffix. A code with no
                // case leaves retour empty and also skips the suffix, because the append is
                // written inside each case.
                switch (type_recompense)
                {
                    case 0:
                        // Worked trace: with CleLocaMVPAnnee empty and a conference named Est, the
                        // key is RECOMPENSE_NAME_MVP_COMPETITION plus the sex string, and " (Est)"
                        // is added to the localised text.
                        retour = infosRecompense.CleLocaMVPAnnee.Length > 0
                                     ? Localisation.GetStringFromResources(infosRecompense.CleLocaMVPAnnee + stringSexe)
                                     : Localisation.GetStringFromResources(
                                         "RECOMPENSE_NAME_MVP_COMPETITION" + stringSexe);
                        retour += nomGroupe;
                        break;
                    case 1:
                        retour = infosRecompense.CleLocaJeuneAnnee.Length > 0
                                     ? Localisation.GetStringFromResources(infosRecompense.CleLocaJeuneAnnee + stringSexe)
                                     : Localisation.GetStringFromResources("RECOMPENSE_J_1" + stringSexe);
                        retour += nomGroupe;
                        break;
                    case 2:
                        retour = infosRecompense.CleLocaJeuneAnnee.Length > 0
                                     ? Localisation.GetStringFromResources(infosRecompense.CleLocaJeuneAnnee + stringSexe)
                                     : Localisation.GetStringFromResources(
                                         "RECOMPENSES_NAME_JEUNE_COMPETITION" + stringSexe);
                        retour += nomGroupe;
                        break;
                    case 3:
                        // Codes 3 and 4, like most of the cases that follow, have no override
                        // property and always use a fixed resource key.
                        retour = Localisation.GetStringFromResources("RECOMPENSE_J_3" + stringSexe);
                        retour += nomGroupe;
                        break;
                    case 4:
                        retour = Localisation.GetStringFromResources("RECOMPENSE_J_4" + stringSexe);
                        retour += nomGroupe;
                        break;
                    case 5:
                        // This case has its own override property on the competition, separate
                        // from the one used for the yearly MVP.
                        retour = infosRecompense.CleLoca6emeHommeAnnee.Length > 0
                                     ? Localisation.GetStringFromResources(infosRecompense.CleLoca6emeHommeAnnee + stringSexe)
                                     : Localisation.GetStringFromResources("RECOMPENSES_NAME_6HOMME" + stringSexe);
                        retour += nomGroupe;
                        break;
                    case 6:
                        retour = infosRecompense.CleLocaDefenseurAnnee.Length > 0
                                     ? Localisation.GetStringFromResources(infosRecompense.CleLocaDefenseurAnnee + stringSexe)
                                     : Localisation.GetStringFromResources("RECOMPENSE_NAME_DEFENSEUR" + stringSexe);
                        retour += nomGroupe;
                        break;
                    // Case labels can appear in any order without changing which case matches, so
                    // code 13 works the same here as it would after 12.
                    case 13:
                        retour = infosRecompense.CleLocaMeilleureProgression.Length > 0
                                     ? Localisation.GetStringFromResources(infosRecompense.CleLocaMeilleureProgression + stringSexe)
                                     : Localisation.GetStringFromResources(
                                         "RECOMPENSES_NAME_MEILLEURE_PROGRESSION" + stringSexe);
                        retour += nomGroupe;
                        break;
                    case 7:
                        // Codes 7 to 12 and the fixed cases after them cannot be renamed per
                        // competition. Their text changes only through the resource files.
                        retour = Localisation.GetStringFromResources("RECOMPENSE_NAME_EVALUATION" + stringSexe);
                        retour += nomGroupe;
                        break;
                    case 8:
                        retour = Localisation.GetStringFromResources("RECOMPENSE_NAME_SCOREUR" + stringSexe);
                        retour += nomGroupe;
                        break;
                    case 9:
                        retour = Localisation.GetStringFromResources("RECOMPENSE_NAME_PASSEUR" + stringSexe);
                        retour += nomGroupe;
                        break;
                    case 10:
                        retour = Localisation.GetStringFromResources("RECOMPENSE_NAME_REBONDEUR" + stringSexe);
                        retour += nomGroupe;
                        break;
                    case 11:
                        retour = Localisation.GetStringFromResources("RECOMPENSE_NAME_INTERCEPTION" + stringSexe);
                        retour += nomGroupe;
                        break;
                    case 12:
                        retour = Localisation.GetStringFromResources("RECOMPENSE_NAME_CONTREUR" + stringSexe);
                        retour += nomGroupe;
                        break;
                    case 30:
                        retour = Localisation.GetStringFromResources("RECOMPENSE_NAME_5_1_COMPETITION" + stringSexe);
                        retour += nomGroupe;
                        break;
                    case 31:
                        retour = Localisation.GetStringFromResources("RECOMPENSE_NAME_5_2_COMPETITION" + stringSexe);
                        retour += nomGroupe;
                        break;
                    case 32:
                        retour = Localisation.GetStringFromResources("RECOMPENSE_NAME_5_3_COMPETITION" + stringSexe);
                        retour += nomGroupe;
                        break;
                    case 33:
                        retour = Localisation.GetStringFromResources("RECOMPENSE_J_33" + stringSexe);
                        retour += nomGroupe;
                        break;
                    case 34:
                        retour = Localisation.GetStringFromResources("RECOMPENSE_J_34" + stringSexe);
                        retour += nomGroupe;
                        break;
                    case 53:
                        retour = Localisation.GetStringFromResources("RECOMPENSES_MVP_MOIS" + stringSexe);
                        retour += nomGroupe;
                        break;
                    case 54:
                        retour = Localisation.GetStringFromResources("RECOMPENSE_J_54" + stringSexe);
                        retour += nomGroupe;
                        break;
                    case 57:
                        retour = Localisation.GetStringFromResources("RECOMPENSE_NAME_ROOKIE_MOIS" + stringSexe);
                        retour += nomGroupe;
                        break;
                    case 58:
                        retour = Localisation.GetStringFromResources("RECOMPENSE_NAME_JEUNE_MOIS" + stringSexe);
                        retour += nomGroupe;
                        break;
                    case 76:
                        retour = Localisation.GetStringFromResources("RECOMPENSES_MVP_JOURNEE" + stringSexe);
                        retour += nomGroupe;
                        break;
                    case 77:
                        retour = Localisation.GetStringFromResources("RECOMPENSES_CINQ1_JOURNEE" + stringSexe);
                        retour += nomGroupe;
                        break;
                    case 88:
                        retour = Localisation.GetStringFromResources("RECOMPENSES_MVP_SEMAINE" + stringSexe);
                        retour += nomGroupe;
                        break;
                    case 90:
                        retour = Localisation.GetStringFromResources("RECOMPENSES_CINQ1_SEMAINE" + stringSexe);
                        retour += nomGroupe;
                        break;
                    case 100:
                        // The localised text contains a #c1 placeholder that is replaced with the
                        // phase's name. If the resource lacks #c1, the text comes back unchanged.
                        // The phase is looked up again here, independently of the group lookup.
                        // Should that lookup return null, reading NomPhase throws and the catch
                        // leaves the name empty.
                        retour = Localisation.GetStringFromResources("RECOMPENSE_NAME_MVP_PHASE" + stringSexe)
                            .Replace("#c1", competition.Regles.RechercherPhaseDepuisId(id_phase, true).NomPhase);
                        retour += nomGroupe;
                        break;
                    case 125:
                        retour = Localisation.GetStringFromResources("RECOMPENSE_J_125" + stringSexe);
                        retour += nomGroupe;
                        break;
                    case 126:
                        retour = Localisation.GetStringFromResources("RECOMPENSE_J_126" + stringSexe);
                        retour += nomGroupe;
                        break;
                }
            }
            catch (Exception e)
            {
                // The log entry carries the class-qualified method name and the current in-game
                // date. The method then returns whatever retour holds, which is normally empty.
                Monitoring.Exception(
                                     e,
                                     "Recompenses_SVC > " +
                                     MethodInfoHelper.GetCurrentMethod("RechercherLeNomDeLaRecompenseJoueur"),
                                     Partie_Memoire.DateActuelle);
            }

            return retour;
        }

        /// <summary>
        /// Recherche le nom de la récompense Coach qui doit s'afficher en vue
        /// </summary>
        /// <param name="id_competition"></param>
        /// <param name="type_recompense"></param>
        /// <returns></returns>
        private static string RechercherLeNomDeLaRecompenseCoach(
            int id_competition, byte type_recompense, byte sexe, int id_phase, int id_conference, int groupe, bool afficher_groupes = true)
        {
            // Only type code 150 produces a name in this builder; any other code returns the empty
            // string.
            string retour = string.Empty;
            try
            {
                string stringSexe = Design_SVC.RechercherStringSexe(sexe);
                string nomGroupe = string.Empty;

                Competition competition = Competitions_SVC.RechercherCompetitionParId(id_competition);
                // As in the player builder, the competition's coach override key wins over the
                // default key when it is non-empty.
                CompetitionInformationsRecompenses infosRecompense = competition.Regles.InformationsRecompenses;

                if (type_recompense == 150)
                {
                    retour = infosRecompense.CleLocaCoachAnnee.Length > 0
                                 ? Localisation.GetStringFromResources(infosRecompense.CleLocaCoachAnnee + stringSexe)
                                 : Localisation.GetStringFromResources("RECOMPENSES_NAME_ENTRAINEUR_COMPETITION" + stringSexe);
                    retour += nomGroupe;
                }
            }
            catch (Exception e)
            {
                Monitoring.Exception(
                                     e,
                                     "Recompenses_SVC > " +
                                     MethodInfoHelper.GetCurrentMethod("RechercherLeNomDeLaRecompenseCoach"),
                                     Partie_Memoire.DateActuelle);
            }

            return retour;
        }

        /// <summary>
        /// Recherche toutes les récompenses
        /// </summary>
        /// <param name="id_competition"></param>
        /// <returns></returns>
        public static List<RecompenseIndividuelle> RechercherToutesLesRecompensesDeLaCompetition(
            int id_competition, short annee)
        {
            // Player awards are added first, then coach awards. If the coach lookup throws, the
            // returned list still holds the player awards already added.
            List<RecompenseIndividuelle> retour = new List<RecompenseIndividuelle>();

            try
            {
                retour.AddRange(RecompensesJoueur_SVC.RechercherToutesLesRecompenses(id_competition, annee, 255, 255, 3));
                // The coach service gets exactly the same arguments as the player service, so both
                // halves of the list use the same filter.
                retour.AddRange(RecompensesCoachs_SVC.RechercherToutesLesRecompenses(id_competition, annee, 255, 255, 3));
            }
            catch (Exception e)
            {
                Monitoring.Exception(
                                    e,
                                    "Recompenses_SVC > " +
                                    MethodInfoHelper.GetCurrentMethod("RechercherToutesLesRecompensesDeLaCompetition"),
                                    Partie_Memoire.DateActuelle);
            }

            return retour;
        }


        /// <summary>
        /// Recherche toutes les récompenses
        /// </summary>
        /// <param name="id_competition"></param>
        /// <returns></returns>
        public static List<RecompenseIndividuelle> RechercherToutesLesRecompensesDeLaCompetition(
            int id_competition, byte periodicite)
        {
            // Merges the same way as the year overload but filters by periodicite. One overload
            // takes a short and this one a byte, so the static type of the second argument decides
            // which overload a call binds to.
            List<RecompenseIndividuelle> retour = new List<RecompenseIndividuelle>();

            try
            {
                retour.AddRange(RecompensesJoueur_SVC.RechercherToutesLesRecompenses(id_competition, periodicite));
                retour.AddRange(RecompensesCoachs_SVC.RechercherToutesLesRecompenses(id_competition, periodicite));
            }
            catch (Exception e)
            {
                Monitoring.Exception(
                                    e,
                                    "Recompenses_SVC > " +
                                    MethodInfoHelper.GetCurrentMethod("RechercherToutesLesRecompensesDeLaCompetition"),
                                    Partie_Memoire.DateActuelle);
            }

            return retour;
        }

        /// <summary>
        /// Recherche toutes les récompenses
        /// </summary>
        /// <param name="id_competition"></param>
        /// <returns></returns>
        public static List<RecompenseIndividuelle> RechercherToutesLesRecompensesDesPhasesDeLaCompetition(
            int id_competition, int id_phase)
        {
            List<RecompenseIndividuelle> retour = new List<RecompenseIndividuelle>();

            try
            {
                // Player phase awards come before coach phase awards; a failure in the coach
                // lookup keeps the player part.
                retour.AddRange(RecompensesJoueur_SVC.RechercherToutesLesRecompensesDesPhasesDeLaCompetition(id_competition, id_phase));
                retour.AddRange(RecompensesCoachs_SVC.RechercherToutesLesRecompensesDesPhasesDeLaCompetition(id_competition, id_phase));
            }
            catch (Exception e)
            {
                Monitoring.Exception(
                                    e,
                                    "Recompenses_SVC > " +
                                    MethodInfoHelper.GetCurrentMethod("RechercherToutesLesRecompensesDesPhasesDeLaCompetition"),
                                    Partie_Memoire.DateActuelle);
            }

            return retour;
        }

        /// <summary>
        /// Recherche le record de matchs pour cette récompense
        /// </summary>
        /// <param name="id_competition"></param>
        /// <param name="type_recompense"></param>
        /// <returns></returns>
        public static int[] RechercherLeRecordManPourCeTypeDeRecompense(int id_competition, byte type_recompense, DateTime date_max)
        {
            // Passes straight through to the data layer with no catch, so unlike the lookups
            // above, a failure here reaches the caller. The layout of the int array is defined by
            // the DAO.
            return Recompense_Indiv_DAO.RechercherLeRecordManPourCeTypeDeRecompense(
                id_competition, type_recompense, date_max);
        }

        /// <summary>
        /// Recherche l'année à afficher pour une récompense mensuelle
        /// </summary>
        /// <param name="annee"></param>
        /// <param name="mois"></param>
        /// <returns></returns>
        public static int RechercherAnneeAAfficherPourLaRecompenseMensuelle(int annee, int mois)
        {
            // Months numbered below 7 are shown with the following year, and months 7 and above
            // keep the given year. Example: annee 10 with mois 3 returns 11, and annee 10 with
            // mois 9 returns 10.
            if (mois < 7)
            {
                annee += 1;
            }

            return annee;
        }

        /// <summary>
        /// Recherche du string de la saison à afficher pour le texte de la récompense
        /// </summary>
        /// <param name="competition"></param>
        /// <param name="recompense"></param>
        /// <returns></returns>
        public static string RechercherSaisonAAfficher(Competition competition, RecompenseIndividuelle recompense)
        {
            // International competitions show a single year. Every other competition shows a span
            // of two years, for example Annee 10 gives "10 / 11".
            if (competition is CompetitionInternationale)
            {
                return recompense.Annee.ToString();
            }
            else
            {
                // The parentheses make the addition happen before the string concatenation.
                // Without them, the digit 1 would be appended as text after the year.
                return recompense.Annee + " / " + (recompense.Annee + 1);
            }
        }

        /// <summary>
        /// Génère les récompenses des journées pour cette compétition
        /// </summary>
        /// <param name="id_competition"></param>
        public static void GenererRecompensesJourneesPourLaCompetition(int id_competition)
        {
            // Si c'est une compétition jouable
            if (Competitions_SVC.EstCeQueLeChampionnatEstJouable(id_competition))
            {
                // Variables
                List<CompetitionJourneeARecompenser> liste_journees_phases = new List<CompetitionJourneeARecompenser>();

                // Méthode
                List<CompetitionJourneeARecompenser> liste_memoire = Competitions_Memoire.RechercherLesJourneesPhaseChampionnat(id_competition);

                // This is the same list instance that Competitions_Memoire returned, not a copy,
                // so any change the memory layer makes to that list is seen by the loop below.
                liste_journees_phases = liste_memoire;

                // A null result means nothing is generated. The null test runs first, so Count is
                // only read on a real list.
                if (liste_memoire != null && liste_journees_phases.Count > 0)
                {
                    // Count is read again before each pass, so the loop bound follows the list if
                    // its size changes during the loop.
                    for (int i = 0; i < liste_journees_phases.Count; i++)
                    {
                        Competition competition = Competitions_SVC.RechercherCompetitionParId(id_competition);
                        // The cast to byte keeps only the low eight bits, so a day number above
                        // 255 would wrap around before it reaches the player service.
                        byte journee = (byte)liste_journees_phases[i].Journee;
                        int id_phase = liste_journees_phases[i].IdPhase;

                        // A day and phase are marked done only when generation reports success. A
                        // false result leaves the entry pending, and the loop moves to the next
                        // index.
                        if (RecompensesJoueur_SVC.GenererRecompensesJournees(competition, journee, id_phase))
                        {
                            Competitions_Memoire.SetRecompensesFaites(id_competition, journee, id_phase);

                            // Stepping i back makes the next pass look at the same index again.
                            // This fits the case where the marked entry has left the shared list
                            // and the next entry has moved into its place.
                            i--;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Génère les récompenses des semaines
        /// </summary>
        public static void GenererToutesRecompensesSemaines()
        {
            try
            {
                // Week and year are read once from the game date, so every competition in this run
                // is rewarded for the same week.
                int[] semaine = GetSemaineAnnee();
                byte i_semaine = (byte)semaine[0];
                short annee = (short)semaine[1];

                // Variables
                List<Competition> listeCompetitions = Competitions_SVC.RechercherToutesLesCompetitionsQuiOntDesRecompensesSemaines();

                // One try block wraps the whole loop, so an exception for one competition is
                // logged and ends the run for the competitions after it.
                for (int i = 0; i < listeCompetitions.Count; i++)
                {
                    // Competitions returned by the lookup that are not playable are skipped
                    // without generating anything.
                    if (Competitions_SVC.EstCeQueLeChampionnatEstJouable(listeCompetitions[i]))
                    {
                        // on regarde l'avancement de la compétition
                        byte index_avancement = Competitions_SVC.RechercherAvancementDeLaCompetition(listeCompetitions[i].Id);
                        // The current phase is found from the competition's progress index. When
                        // no phase matches that index, 255 is passed as the phase id.
                        PhaseCompetition phase = listeCompetitions[i].Regles.RechercherPhaseDepuisIndex(index_avancement);

                        RecompensesJoueur_SVC.GenererRecompensesSemaines(listeCompetitions[i], i_semaine, annee, phase != null ? phase.Id : 255);
                    }
                }
            }
            catch (Exception e)
            {
                Monitoring.Exception(
                                    e,
                                    "Recompenses_SVC > " +
                                    MethodInfoHelper.GetCurrentMethod("GenererToutesRecompensesSemaines"),
                                    Partie_Memoire.DateActuelle);
            }
        }

        private static int[] GetSemaineAnnee()
        {
            // Index 0 holds the week number and index 1 the calendar year of the current game
            // date, and callers read them in that order.
            return new int[] { Date_Utils.GetWeekNumber(Partie_Memoire.DateActuelle), Partie_Memoire.DateActuelle.Year };
        }

        /// <summary>
        /// Génère les récompenses des mois
        /// </summary>
        public static void GenererToutesRecompensesMois()
        {
            try
            {
                // Variables
                List<Competition> listeCompetitions = Competitions_SVC.RechercherToutesLesCompetitions(true);

                for (int i = 0; i < listeCompetitions.Count; i++)
                {
                    // The year is worked out separately for each competition, unlike the single
                    // year shared by the weekly run.
                    short annee = Classements_SVC.GetLatestYearFromCompetitionOrYearStart(listeCompetitions[i]);

                    // on regarde l'avancement de la compétition
                    byte index_avancement = Competitions_SVC.RechercherAvancementDeLaCompetition(listeCompetitions[i].Id);
                    PhaseCompetition phase = listeCompetitions[i].Regles.RechercherPhaseDepuisIndex(index_avancement);

                    // The phase fallback works as in the weekly run: 255 is passed when the
                    // progress index matches no phase.
                    RecompensesJoueur_SVC.GenererRecompensesMois(listeCompetitions[i], annee, phase != null ? phase.Id : 255);
                }
            }
            catch (Exception e)
            {
                Monitoring.Exception(
                                    e,
                                    "Recompenses_SVC > " +
                                    MethodInfoHelper.GetCurrentMethod("GenererToutesRecompensesMois"),
                                    Partie_Memoire.DateActuelle);
            }
        }

        /// <summary>
        /// Génère les récompenses de la compétition annuelle
        /// </summary>
        /// <param name="id_competition"></param>
        public static void GenererRecompensesAnnee(int id_competition)
        {
            try
            {
                Competition competition = Competitions_SVC.RechercherCompetitionParId(id_competition);

                // Nothing is generated for a competition that is not playable. A null competition
                // would throw inside this check or the calls below and be logged by the catch.
                if (Competitions_SVC.EstCeQueLeChampionnatEstJouable(competition))
                {
                    // All of the competition's matches are loaded once and shared by both
                    // generators. Players are handled before coaches, so if the player step
                    // throws, the coach step never runs.
                    List<CalendrierMatch> tousLesMatchs = Calendrier_SVC.RechercherMatchParChampionnat(competition.Id);

                    RecompensesJoueur_SVC.GenererRecompensesAnnee(competition, tousLesMatchs);
                    RecompensesCoachs_SVC.GenererRecompensesAnnee(competition, tousLesMatchs);
                }
            }
            catch (Exception e)
            {
                Monitoring.Exception(
                                    e,
                                    "Recompenses_SVC > " +
                                    MethodInfoHelper.GetCurrentMethod("GenererRecompensesAnnee"),
                                    Partie_Memoire.DateActuelle);
            }
        }

        /// <summary>
        /// Génère les récompenses de la phase en paramètre
        /// </summary>
        /// <param name="phase"></param>
        public static void GenererLesRecompensesDeLaPhase(PhaseCompetition phase)
        {
            try
            {
                // Reading IdCompetition on a null phase throws, and the catch logs it, so nothing
                // is generated in that case.
                Competition competition = Competitions_SVC.RechercherCompetitionParId(phase.IdCompetition);

                // Si il y a bien des récompenses de phases
                if (phase.AuMoinsUneRecompenseAGenerer && Competitions_SVC.EstCeQueLeChampionnatEstJouable(competition))
                {
                    // Only the matches of this phase are passed on. Phase awards are generated for
                    // players only, and no coach generator is called here.
                    List<CalendrierMatch> tousLesMatchs = Calendrier_SVC.RechercherMatchParChampionnat(competition.Id).Where(u => u.IdPhase == phase.Id).ToList();

                    RecompensesJoueur_SVC.GenererLesRecompensesDeLaPhase(competition, phase, tousLesMatchs);
                }
            }
            catch (Exception e)
            {
                Monitoring.Exception(
                                    e,
                                    "Recompenses_SVC > " +
                                    MethodInfoHelper.GetCurrentMethod("GenererLesRecompensesDeLaPhase"),
                                    Partie_Memoire.DateActuelle);
            }
        }

        #endregion
    }
}
