/*
 * Application service for the match calendar. Most methods pass straight through to Calendrier_DAO
 * or Matchs_DAO, and supply the current game date from Partie_Memoire.DateActuelle when the caller
 * gives none. The rest of the logic moves a match along with the later games of its playoff series
 * and the events tied to them, adds end-of-phase events, splits teams into groups for a draw, and
 * computes and formats betting odds for upcoming matches. The methods that write data catch every
 * exception, log it through Monitoring.Exception and return normally, so callers get no error
 * back. The shared state is read from Partie_Memoire (current date, the player's club and national
 * team ids) and Options_Memoire (how odds are displayed).
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LibBDD;
using LibDAO.Calendriers;
using LibDAO.Matchs;
using LibLOCA;
using LibMEMOIRE.Options;
using LibMEMOIRE.Partie;
using LibMETIER.Calendrier;
using LibMETIER.Championnat;
using LibMETIER.Classements;
using LibMETIER.Dates;
using LibMETIER.Equipes;
using LibMETIER.Equipes.Clubs;
using LibMETIER.Equipes.Nationales;
using LibMETIER.Evenements;
using LibMETIER.Journal;
using LibMETIER.Joueurs;
using LibMETIER.Matchs;
using LibSVC.Classements;
using LibSVC.Comparaisons;
using LibSVC.Competitions.Clubs;
using LibSVC.Competitions.Nationales;
using LibSVC.Equipes;
using LibSVC.Evenements;
using LibSVC.Joueurs;
using LibSVC.Messageries;
using LibTRANSVERSE.Helper;

using System.Data.SQLite;
using LibDAO.Competitions;
using LibDAO.Competitions.Nationales;
using LibMETIER.Competitions;

using LibDAO.Competitions.Clubs;
using LibMETIER.Competitions.Clubs;
using LibMETIER.Competitions.Nationales;
using LibSVC.Competitions;
using LibMETIER.Competitions.Phases;

namespace LibSVC.Calendriers
{
    /// <summary>
    /// Every member is static, so callers use the class without an instance. Results come from the
    /// DAO layer or from Partie_Memoire.
    /// </summary>
    public class Calendrier_SVC
    {
        private const string nomClasse = "Calendrier_SVC";

        /// <summary>
        /// Recherche d'un match en fonction d'un id match
        /// </summary>
        public static CalendrierMatch RechercherMatchParId(int id_match)
        {
            // This lookup goes through a Calendrier_DAO instance, unlike most methods here, which
            // call static DAO members.
            Calendrier_DAO dao = new Calendrier_DAO();
            return dao.RechercherMatchFromId(id_match);
        }

        /// <summary>
        /// Batch version of the single-id lookup above, so a list of ids costs one DAO call instead
        /// of one call per id.
        /// </summary>
        public static List<CalendrierMatch> RechercherMatchsParId(List<int> ids_matchs)
        {
            Calendrier_DAO dao = new Calendrier_DAO();
            return dao.RechercherMatchsFromId(ids_matchs);
        }

        /// <summary>
        /// Whether a match counts as unplayed depends on the current game date, so the same call
        /// returns fewer matches as the game clock moves on.
        /// </summary>
        public static List<CalendrierMatch> RechercherTousLesMatchsNonJouesDesEquipes(List<int> id_equipes)
        {
            return Calendrier_DAO.RechercherTousLesMatchsNonJouesDesEquipes(id_equipes, Partie_Memoire.DateActuelle);
        }


        /// <summary>
        /// Overload keyed on a CalendrierMatch; the DAO decides which of its fields select the
        /// championship.
        /// </summary>
        public static List<CalendrierMatch> RechercherMatchParChampionnat(CalendrierMatch cm)
        {
            return Calendrier_DAO.RechercherMatchParChampionnat(cm);
        }

        /// <summary>
        /// The archive byte goes to the DAO unchanged, so callers can ask for archived or live
        /// matches of one competition.
        /// </summary>
        public static List<CalendrierMatch> RechercherMatchParChampionnat(int competitionID, byte archive)
        {
            return Calendrier_DAO.RechercherMatchParChampionnat(competitionID, archive);
        }

        /// <summary>
        /// The current matchday is computed for one phase of the competition, relative to the date
        /// the caller gives.
        /// </summary>
        public static int RechercherJourneeActuelleDUnChampionnat(int id_competition, DateTime dateActuelle, int id_phase)
        {
            return Calendrier_DAO.RechercherJourneeActuelleDUnChampionnat(id_competition, dateActuelle, id_phase);
        }

        /// <summary>
        /// Only finished matches of the team are returned; the DAO decides what finished means.
        /// </summary>
        public static List<CalendrierMatch> RechercherTousLesMatchsFinisDUneEquipe(int id_equipe)
        {
            return Calendrier_DAO.RechercherTousLesMatchsFinisDUneEquipe(id_equipe);
        }

        /// <summary>
        /// includeFriendlyGames goes to the DAO unchanged. The result type holds games together
        /// with their results.
        /// </summary>
        public static ListOfGameAndResult RechercherTousLesMatchsFinisDUneCompetition(int id_competition, bool includeFriendlyGames)
        {
            return Calendrier_DAO.RechercherTousLesMatchsFinisDUneCompetition(id_competition, includeFriendlyGames);
        }

        /// <summary>
        /// Matches of team _idt that are in the past relative to the current game date.
        /// </summary>
        public static List<CalendrierMatch> RechercherMatchPasses(int _idt)
        {
            return Calendrier_DAO.RechercherMatchPasses(_idt, Partie_Memoire.DateActuelle);
        }

        /// <summary>
        /// The result is keyed by int, one entry per requested team, holding that team's matches
        /// between dateMin and dateMax.
        /// </summary>
        public static Dictionary<int, List<CalendrierMatch>> RechercherMatchSelonPlagePourLesEquipes(List<int> teams, DateTime dateMin, DateTime dateMax)
        {
            return Calendrier_DAO.RechercherMatchSelonPlagePourLesEquipes(teams, dateMin, dateMax);
        }
        /// <summary>
        /// Past matches of a competition, told apart by id, type and country, measured against the
        /// current game date.
        /// </summary>
        public static List<CalendrierMatch> RechercherMatchPasses(int id_competition, byte type_competition, int pays_id)
        {
            return Calendrier_DAO.RechercherMatchPasses(id_competition, type_competition, pays_id, Partie_Memoire.DateActuelle);
        }

        /// <summary>
        /// Same query as the single-argument overload, but the cut-off date comes from the caller
        /// instead of the game clock.
        /// </summary>
        public static List<CalendrierMatch> RechercherMatchPasses(int _idt, DateTime d)
        {
            return Calendrier_DAO.RechercherMatchPasses(_idt, d);
        }

        /// <summary>
        /// Past matches of player _idj relative to the current game date.
        /// </summary>
        public static List<CalendrierMatch> RechercherMatchPassesJoueur(int _idj)
        {
            return Calendrier_DAO.RechercherMatchPassesJoueur(_idj, Partie_Memoire.DateActuelle);
        }

        /// <summary>
        /// Overload with an explicit cut-off date instead of the game clock.
        /// </summary>
        public static List<CalendrierMatch> RechercherMatchPassesJoueur(int _idj, DateTime d)
        {
            return Calendrier_DAO.RechercherMatchPassesJoueur(_idj, d);
        }

        /// <summary>
        /// The int array comes from Matchs_DAO as is; its layout is decided there.
        /// </summary>
        public static int[] RechercherResultatMatch(int _id_match)
        {
            return Matchs_DAO.RechercherResultatMatch(_id_match);
        }

        /// <summary>
        /// Pour rechercher de résultat complet d'un match de qualif
        /// </summary>
        public static ResultatMatch RechercherResultatCompletMatch(int _id_match)
        {
            // Returns the full ResultatMatch object, unlike RechercherResultatMatch above, which
            // returns only an int array.
            return Matchs_DAO.RechercherResultatCompletMatch(_id_match);
        }

        /// <summary>
        /// One DAO call for a whole list of matches instead of one query per match.
        /// </summary>
        public static List<ResultatMatch> RechercherResultatsDesMatchs(List<CalendrierMatch> matchs)
        {
            return Matchs_DAO.RechercherResultatCompletMatchs(matchs);
        }

        /// <summary>
        /// Number of result rows the DAO counts for this match.
        /// </summary>
        public static int RechercherCountResultat(int id_match)
        {
            return Matchs_DAO.RechercherCountResultat(id_match);
        }

        /// <summary>
        /// A match counts as a playoff game only when the DAO counts exactly one playoff
        /// correspondence row for it; zero rows, or more than one, gives false.
        /// </summary>
        public static Boolean RechercherMatchIsPlayoff(int id_match)
        {
            return Calendrier_DAO.RechercherCountMatchPlayoffs(id_match) == 1;
        }

        /// <summary>
        /// Same DAO call as RechercherMatchParDateSimulation below, but with 0 in the team
        /// argument.
        /// </summary>
        public static List<CalendrierMatch> RechercherMatchParDate(DateTime date)
        {
            return Calendrier_DAO.RechercherMatchParDate(date, 0);
        }

        /// <summary>
        /// Matches on a date for one team, through a DAO method separate from the simulation
        /// variant below.
        /// </summary>
        public static List<CalendrierMatch> RechercherMatchParDateEtEquipe(DateTime date, int id_equipe)
        {
            return Calendrier_DAO.RechercherMatchParDateEtEquipe(date, id_equipe);
        }

        /// <summary>
        /// Uses the generic by-date DAO query with a team id, where RechercherMatchParDate passes
        /// 0.
        /// </summary>
        public static List<CalendrierMatch> RechercherMatchParDateSimulation(DateTime date, int id_equipe)
        {
            return Calendrier_DAO.RechercherMatchParDate(date, id_equipe);
        }

        /// <summary>
        /// Matches of one competition on a given date.
        /// </summary>
        public static List<CalendrierMatch> RechercherMatchParDateEtCompetition(DateTime date, int id_competition)
        {
            return Calendrier_DAO.RechercherMatchParDateEtCompetition(date, id_competition);
        }

        /// <summary>
        /// The current game date goes to the DAO together with the matchday and phase.
        /// </summary>
        public static List<CalendrierMatch> RechercherMatchParChampionnat(int idl, int journee, int id_phase)
        {
            return Calendrier_DAO.RechercherMatchParChampionnat(idl, journee, Partie_Memoire.DateActuelle, id_phase);
        }

        /// <summary>
        /// Builds the same DAO call as the three-argument overload just above, using the current
        /// game date.
        /// </summary>
        public static List<CalendrierMatch> RechercherMatchParChampionnat(int idl, int journee, int annee_debut, int id_phase)
        {
            return Calendrier_DAO.RechercherMatchParChampionnat(idl, journee, Partie_Memoire.DateActuelle, id_phase);
        }

        /// <summary>
        /// Latest played match of the team within the given competition.
        /// </summary>
        public static CalendrierMatch RechercherLeDernierMatchJoueParLEquipeDansLaCompetition(Equipe equipe, Competition competition)
        {
            return Calendrier_DAO.RechercherLeDernierMatchJoueParLEquipeDansLaCompetition(equipe, competition);
        }

        /// <summary>
        /// Next scheduled match of the team within the given competition.
        /// </summary>
        public static CalendrierMatch RechercherLeProchainMatchDeLEquipeDansLaCompetition(Equipe equipe, Competition competition)
        {
            return Calendrier_DAO.RechercherLeProchainMatchDeLEquipeDansLaCompetition(equipe, competition);
        }

        /// <summary>
        /// Latest played match of the team in any competition.
        /// </summary>
        public static CalendrierMatch RechercherLeDernierMatchJoueParLEquipe(Equipe _equipe)
        {
            return Calendrier_DAO.RechercherLeDernierMatchJoueParLEquipe(_equipe);
        }

        /// <summary>
        /// This overload forwards annee_debut, the current game date and the group byte, so a group
        /// stage can be read one group at a time.
        /// </summary>
        public static List<CalendrierMatch> RechercherMatchParChampionnat(int idl, int journee, int annee_debut, int id_phase, byte groupe)
        {
            return Calendrier_DAO.RechercherMatchParChampionnat(idl, journee, annee_debut, Partie_Memoire.DateActuelle, id_phase, groupe);
        }

        /// <summary>
        /// Ici on renvoie tous les matchs sans aucunes conditions
        /// </summary>
        public static List<CalendrierMatch> RechercherMatchParChampionnat(int idl)
        {
            // GetAvancement and GetAvancementFini scan this list in the order the DAO returns it
            // and read dates from it.
            return Calendrier_DAO.RechercherMatchParChampionnat(idl);
        }

        /// <summary>
        /// All games of one phase of a competition.
        /// </summary>
        public static List<CalendrierMatch> GetGamesForPhase(int idCompetition, int idPhase)
        {
            return Calendrier_DAO.GetGamesForPhase(idCompetition, idPhase);
        }

        /// <summary>
        /// Championship matches tied to the given date; the DAO decides how the date filters them.
        /// </summary>
        public static List<CalendrierMatch> RechercherMatchParChampionnatDate(int idl, DateTime d)
        {
            return Calendrier_DAO.RechercherMatchParChampionnatDate(idl, d);
        }

        /// <summary>
        /// Matches of a competition whose dates fall between d1 and d2.
        /// </summary>
        public static List<CalendrierMatch> RechercherMatchSelonPlage(int id_competition, DateTime d1, DateTime d2)
        {
            return Calendrier_DAO.RechercherMatchSelonPlage(id_competition, d1, d2);
        }

        /// <summary>
        /// Same range search, limited to one team.
        /// </summary>
        public static List<CalendrierMatch> RechercherMatchSelonPlageEquipe(DateTime d1, DateTime d2, int id_equipe)
        {
            return Calendrier_DAO.RechercherMatchSelonPlageEquipe(d1, d2, id_equipe);
        }

        /// <summary>
        /// archive defaults to 0, so callers that leave it out get the DAO's behaviour for that
        /// value.
        /// </summary>
        public static ListOfGameAndResult RechercherMatchSelonCompetitionEquipe(int id_equipe, int id_competition, int id_phase, byte archive = 0)
        {
            return Calendrier_DAO.RechercherMatchSelonCompetitionEquipe(id_equipe, id_competition, id_phase, archive);
        }

        /// <summary>
        /// Same as above without a team filter, returning every game of the phase together with its
        /// result.
        /// </summary>
        public static ListOfGameAndResult RechercherMatchSelonCompetition(int id_competition, int id_phase, byte archive = 0)
        {
            return Calendrier_DAO.RechercherMatchSelonCompetition(id_competition, id_phase, archive);
        }

        /// <summary>
        /// Recherche du match le plus vieux d'une équipe
        /// </summary>
        /// <param name="date">date de la partie , pour faire des calculs avec qql jours en avance eventusellement</param>
        /// <param name="idt">equipe id</param>
        /// <returns></returns>
        public static List<CalendrierMatch> RechercherMatchPlusVieuxEquipe(DateTime date, int idt)
        {
            // Instance DAO, as in RechercherMatchParId.
            Calendrier_DAO dao = new Calendrier_DAO();

            //recherche de tous les matches d'une équipe
            List<CalendrierMatch> liste_match = dao.RechercherMatchAVenirEquipe(date, idt);

            //tri des matches par date
            liste_match.Sort((u, v) => ComparaisonCalendriers.TrierMatchsParDateAsc(u, v));

            // The list is sorted ascending by date before it is returned, so the earliest upcoming
            // match comes first.
            return liste_match;
        }

        /// <summary>
        /// Next match of the team after the current game date.
        /// </summary>
        public static CalendrierMatch RechercherProchainMatchEquipe(int id_equipe)
        {
            return Calendrier_DAO.RechercherProchainMatchEquipe(id_equipe, Partie_Memoire.DateActuelle);
        }


        /// <summary>
        /// Results shaped as journal entries for one championship between two dates.
        /// </summary>
        public static List<JournalResultat> RechercherResultatsMatchs(int id_championnat, DateTime dateDebut, DateTime dateFin)
        {
            return Calendrier_DAO.RechercherResultatsMatchs(id_championnat, dateDebut, dateFin);
        }

        /// <summary>
        /// Asks the DAO for matches not yet archived, relative to the current game date;
        /// ArchiverMatch is the step that marks a match archived.
        /// </summary>
        public static List<CalendrierMatch> RechercherMatchAArchiver()
        {
            return Calendrier_DAO.RechercherMatchNonArchives(Partie_Memoire.DateActuelle);
        }

        /// <summary>
        /// Returns the match the team plays on the given date. IsMatchEnFctDuJour is the yes/no
        /// version of the same question.
        /// </summary>
        public static CalendrierMatch MatchEnFctDuJour(DateTime date, int idt)
        {
            Calendrier_DAO dao = new Calendrier_DAO();
            return dao.MatchEnFctDuJour(date, idt);
        }

        /// <summary>
        /// Highest matchday number of a phase for the season year given.
        /// </summary>
        public static int RechercherJourneeMaxDUnChampionnat(int id_competition, int id_phase, short annee)
        {
            return Calendrier_DAO.RechercherJourneeMaxDUnChampionnat(id_competition, id_phase, annee);
        }

        /// <summary>
        /// Pourcentage de victoire défaite et nul d'une équipe à domicile
        /// </summary>
        /// <param name="id_competition">id de la compétition</param>
        /// <param name="id_equipe">id de l'équipe</param>
        /// <param name="id_phase">id de la phase</param>
        /// <returns>int[] => { victoire, nul, défaite}</returns>
        public static int[] RechercherResultatsMatchsADomicile(int id_competition, int id_equipe, int id_phase)
        {
            return Calendrier_DAO.RechercherResultatsMatchsADomicile(id_competition, id_equipe, id_phase);
        }

        /// <summary>
        /// Away counterpart of RechercherResultatsMatchsADomicile.
        /// </summary>
        public static int[] RechercherResultatsMatchsALExterieur(int id_competition, int id_equipe, int id_phase)
        {
            return Calendrier_DAO.RechercherResultatsMatchsALExterieur(id_competition, id_equipe, id_phase);
        }

        /// <summary>
        /// Results against teams of one conference within a phase.
        /// </summary>
        public static int[] RechercherResultatsMatchsConference(int id_competition, int id_equipe, int id_phase, int conference)
        {
            return Calendrier_DAO.RechercherResultatsMatchsConference(id_competition, id_equipe, id_phase, conference);
        }

        /// <summary>
        /// Results against teams of one division; the division is a short, not an int like the
        /// conference.
        /// </summary>
        public static int[] RechercherResultatsMatchsDivision(int id_competition, int id_equipe, int id_phase, short division)
        {
            return Calendrier_DAO.RechercherResultatsMatchsDivision(id_competition, id_equipe, id_phase, division);
        }

        /// <summary>
        /// Record over the team's ten latest matches, filtered by competition, country, competition
        /// type and phase.
        /// </summary>
        public static int[] RechercherLesResultatsSurLes10DerniersMatchs(int id_equipe, int id_competition, int id_pays, byte type_competition, int id_phase)
        {
            return Calendrier_DAO.RechercherLesResultatsSurLes10DerniersMatchs(id_equipe, id_competition, id_pays, type_competition, id_phase);
        }

        /// <summary>
        /// Record of the team over the whole season.
        /// </summary>
        public static int[] RechercherResultatsMatchsSurLaSaison(int id_equipe)
        {
            return Calendrier_DAO.RechercherResultatsMatchsSurLaSaison(id_equipe);
        }

        /// <summary>
        /// Pourcentage de victoires/défaites/nuls d'un equipe
        /// </summary>
        /// <param name="id_equipe">id de l'equipe</param>
        /// <param name="_matchs">liste des matchs</param>
        /// <returns>[0] : victoires | [1] : défaites | [2] : nuls</returns>
        public static int[] RechercherLesResultatsSurLesMatchs(int id_equipe, List<CalendrierMatch> _matchs)
        {
            return Calendrier_DAO.RechercherLesResultatsSurLesMatchs(id_equipe, _matchs);
        }

        public static List<int> RechercherToutesLesEquipesDUnePhaseAElimination(PhaseCompetition phase)
        {
            // The season year is taken from the phase's competition before the query, so the DAO
            // only sees teams of that season's elimination phase.
            short year = Classements_SVC.GetLatestYearFromCompetitionOrYearStart(phase.IdCompetition);
            return Calendrier_DAO.RechercherToutesLesEquipesDUnePhaseAElimination(phase, year);
            
        }




        /// <param name="id_competition">Id compétition</param>
        /// <param name="pays_id">Pays id</param>
        /// <param name="type_competition">Type de la compétition, 0 Coupe, 1 Championnat, 2 Compétition internationale, 3 Matchs Amicaux</param>
        /// <param name="id_equipe">Id de l'équipe à tester</param>
        public static CalendrierMatch RechercherLeProchainMatchDeLaCompetition(int id_competition, int pays_id, byte type_competition, int id_equipe)
        {
            // Lookup of the next match in a competition, identified by id, country and type, with
            // the team id as the extra filter.
            return Calendrier_DAO.RechercherLeProchainMatchDeLaCompetition(id_competition, pays_id, type_competition, id_equipe);
        }

        /// <summary>
        /// Rechercher les prochains matchs de plusieurs équipes
        /// </summary>
        /// <param name="_equipes">Liste des ids des équipes</param>
        /// <returns>Liste des matchs</returns>
        public static List<CalendrierMatch> RechercherLesProchainsMatchsDesEquipes(List<int> _equipes)
        {
            // One DAO call covers all the given team ids.
            return Calendrier_DAO.RechercherLesProchainsMatchsDesEquipes(_equipes);
        }

        /// <summary>
        /// On recherche L'équipe jouant à domicile lors d'un match
        /// Cela permet de décider qui est le favori en cas de match nul
        /// dans les matchs de play offs internationaux
        /// </summary>
        /// <param name="cm">Le match à tester</param>
        /// <param name="competition">la compétition du match</param>
        /// <returns>
        /// L'id de l'équipe qui joue à domicile, 0 sinon
        /// </returns>
        public static int RechercherLEquipeQuiJoueADomicile(CalendrierMatch cm, Competition competition)
        {
            // Club competitions, and any home id at or below 50000, return the home team directly.
            // Higher ids take the host-country path below, where they are cast to EquipeNationale.
            if (competition is CompetitionClub || cm.EquipeHome <= 50000)
            {
                return cm.EquipeHome;
            }
            else if (competition is CompetitionInternationale)
            {
                // The host country is looked up for the competition's latest season year. A result
                // of 0 means no host is known, and the listed home team is kept.
                int pays_id = CompetitionsNationales_SVC.RechercherLeLieuDeLaCompetition(cm.IdCompetition, Classements_SVC.GetLatestYearFromCompetitionOrYearStart(competition));
                if (pays_id == 0) return cm.EquipeHome;
                

                // Both casts require the two ids to resolve to national teams; any other Equipe
                // type throws InvalidCastException here.
                EquipeNationale equipe_home = (EquipeNationale)Equipes_SVC.RechercherEquipeParId(cm.EquipeHome);
                EquipeNationale equipe_away = (EquipeNationale)Equipes_SVC.RechercherEquipeParId(cm.EquipeAway);

                // The home side is checked first, so if both nationalities contain the host
                // country the home team wins. Example: host country 33 contained in the away
                // team's country only gives cm.EquipeAway. Neither contains it gives 0, meaning no
                // favourite.
                if (equipe_home.PaysAssocie.EstCeQueLaNationaliteEstContenue(pays_id)) return cm.EquipeHome;
                else if (equipe_away.PaysAssocie.EstCeQueLaNationaliteEstContenue(pays_id)) return cm.EquipeAway;
                else return 0;
            }
            else return 0;
        }

        /// <summary>
        /// Maps a round code to a localized label through resource keys.
        /// </summary>
        public static string GetNameRound(byte round)
        {
            // Codes are matched one by one, not by range, so any value not listed here, such as
            // 70, yields an empty string.
            switch (round)
            {
                case 10:
                    return Localisation.GetStringFromResources("PLAYOFFS_64");
                case 20:
                    return Localisation.GetStringFromResources("TOUR_COMPETITION_ROUND_OF_64");
                case 30:
                    return Localisation.GetStringFromResources("PLAYOFFS_SEIZIEMES");
                case 40:
                    return Localisation.GetStringFromResources("LAST_16");
                case 50:
                    return Localisation.GetStringFromResources("PLAYOFF_QUART");
                case 60:
                    return Localisation.GetStringFromResources("PLAYOFF_DEMI");
                case 80:
                    return Localisation.GetStringFromResources("PLAYOFF_FINALE");
                case 75:
                    return Localisation.GetStringFromResources("PETITE_FINALE");
                default:
                    return string.Empty;

            }
        }

        public static List<PlayoffsCorrespondance> RechercherMatchsPlayoffsEnFonctionDuTour(int id_competition, byte tour, short annee, int id_phase, int id_conference = 0)
        {
            // The DAO takes the conference before the phase, the reverse of this method's
            // parameters; keep that order when editing the call.
            return Calendrier_DAO.RechercherMatchsPlayoffsEnFonctionDuTour(id_competition, tour, annee, id_conference, id_phase);
        }
        /// <summary>
        /// All playoff rows of a phase and season, ordered by round.
        /// </summary>
        public static List<PlayoffsCorrespondance> RechercherMatchsPlayoffsTriesParTour(int id_competition, int id_phase, short annee)
        {
            return Calendrier_DAO.RechercherMatchsPlayoffsTriesParTour(id_competition, id_phase, annee);
        }

        /// <summary>
        /// Overload that narrows the rows to one conference and group.
        /// </summary>
        public static List<PlayoffsCorrespondance> RechercherMatchsPlayoffsTriesParTour(int id_competition, int id_phase, short annee, int conference, int id_groupe)
        {
            return Calendrier_DAO.RechercherMatchsPlayoffsTriesParTour(id_competition, id_phase, annee, conference, id_groupe);
        }

        public static PlayoffsCorrespondance RechercherPlayoffsCorrespondance(int id_match)
        {
            // Returns the playoff row of one match, the row that RechercherMatchIsPlayoff counts.
            return Calendrier_DAO.RechercherMatchPlayoffsParId(id_match);
        }


        public static int RechercherCountMatchsPlayoffsParTour(int id_competition, int id_phase, byte tour, short annee, int id_conference = 0)
        {
            // id_conference defaults to 0 when the caller leaves it out.
            return Calendrier_DAO.RechercherCountMatchPlayoffsParTour(id_competition, id_phase, tour, annee, id_conference);
        }

        public static int RechercherCountMatchsPlayoffs(int id_competition, int id_phase, short annee, int id_conference = 0)
        {
            // Count over every round of the phase for the season.
            return Calendrier_DAO.RechercherCountMatchPlayoffs(id_competition, id_phase, annee, id_conference);
        }

        /// <summary>
        /// Recherche les matches antérieurs d'une serie de play offs
        /// </summary>
        private static List<CalendrierMatch> RechercherMatchsPlayoffsDeLaSerieAnterieurACeMatch(CalendrierMatch cm)
        {
            // The method returns this list, still empty or partly filled, if any lookup below
            // throws; the exception is logged first.
            List<CalendrierMatch> list = new List<CalendrierMatch>();
            try
            {
                // The match's own row gives the round, series index, competition, season,
                // conference and phase used to fetch the rest of its series.
                PlayoffsCorrespondance play = RechercherPlayoffsCorrespondance(cm.IdMatch);

                // A series is the set of rows sharing Tour and IndexMatch. Sorting by MatchNb puts
                // its games in playing order.
                List<PlayoffsCorrespondance> lpc = RechercherMatchsPlayoffsEnFonctionDuTourEtDeLaSerie(play.Tour, play.IndexMatch, play.IdCompetition, play.Annee, play.Conference, play.IdPhase).OrderBy(u => u.MatchNb).ToList();
                // Only games with a higher MatchNb than this one are kept, so the result holds the
                // later games of the series. Example: for game 2 of a five-game series it returns
                // games 3, 4 and 5.
                for (int l = 0; l < lpc.Count; l++)
                    if (lpc[l].MatchNb > play.MatchNb)
                        list.Add(RechercherMatchParId(lpc[l].IdMatch));
            }
            catch (Exception e) { Monitoring.Exception(e, "Calendrier_SVC > " + MethodInfoHelper.GetCurrentMethod("RechercherMatchsPlayoffsDeLaSerieAnterieurACeMatch"), Partie_Memoire.DateActuelle); }
            return list;
        }

        public static List<PlayoffsCorrespondance> RechercherMatchsPlayoffsEnFonctionDuTourEtDeLaSerie(byte tour, byte index_match, int id_competition, short annee, int id_conference, int id_phase)
        {
            // The DAO expects id_phase second, right after the round, while this method takes it
            // last.
            return Calendrier_DAO.RechercherMatchsPlayoffsEnFonctionDuTourEtDeLaSerie(tour, id_phase,index_match, id_competition, annee, id_conference);
        }

        /// <summary>
        /// Reports how far a championship has progressed at date d.
        /// </summary>
        public static int[] GetAvancement(int idl, DateTime d)
        {
            List<CalendrierMatch> listeMatchs = RechercherMatchParChampionnat(idl);
            // Returns matchday and phase of the first match dated on or after d. Example: matches
            // on days 1, 2 and 3 with d between the dates of days 1 and 2 gives day 2.
            for (var llmi = 0; llmi < listeMatchs.Count; llmi++)
                if (listeMatchs[llmi].DateDuMatch >= d)
                    return new[] { listeMatchs[llmi].Journee, listeMatchs[llmi].IdPhase };

            // No match on or after d gives {0, 0}.
            return new int[2];
        }

        /// <summary>
        /// Returns the last matchday reached before d, plus a third flag.
        /// </summary>
        public static int[] GetAvancementFini(int idl, DateTime d)
        {
            List<CalendrierMatch> listeMatchs = RechercherMatchParChampionnat(idl);
            if (listeMatchs.Count > 0)
            {
                // Starts from the first match, so if even that one is dated on or after d the
                // result points to it with flag 0.
                int[] res = new[] { listeMatchs[0].Journee, listeMatchs[0].IdPhase, 0 };
                for (var llmi = 0; llmi < listeMatchs.Count; llmi++)
                {
                    // Example: matchdays 1, 2 and 3 on 1, 8 and 15 January with d on 10 January
                    // gives {2, phase, 0}, because day 3 is the first match not before d.
                    if (listeMatchs[llmi].DateDuMatch >= d)
                        return res;
                    else
                    {
                        res = new[] { listeMatchs[llmi].Journee, listeMatchs[llmi].IdPhase, 0 };
                    }
                }
                // Every match lies before d, so the last one read is kept and the flag becomes -1
                // to mark the calendar as done. An empty calendar returns {0, 0, -1} below.
                res[2] = -1;
                return res;
            }
            else
                return new[] { 0, 0, -1 };
        }

        public static DateTime RechercherDateDebutSaison(int id_equipe)
        {
            int annee = 0;
            // Ids below 50000 are read as clubs and take their championship's latest year. Any
            // other id uses Calculs.GetAnneeDebut.
            if (id_equipe < 50000)
            {
                annee = Classements_SVC.GetLatestYearFromCompetitionOrYearStart(EquipesClubs_SVC.RechercherEquipeParId(id_equipe).ChampionnatId);
            }
            else
            {
                annee = Calculs.GetAnneeDebut();
            }
            // The season is taken to start on 1 July of the year found.
            return new DateTime(annee, 07, 01);
        }

        /// le but va être d'ajouté un evenement de actu 3 jr après un match final
        /// si on a deja l evenement on ne l'ajoute pas
        public static void GenererFinDePhase()
        {
            // Adds at most one end-of-phase event per competition and phase pair; pairs that
            // already have one are skipped, so repeated calls add nothing new.
            try
            {
                // All matches returned by the DAO for argument 0 are grouped by the competition
                // and phase pair.
                var groupedData = LibDAO.Calendriers.Calendrier_DAO.RechercherTousLesMatchs(0).GroupBy(u => new { u.IdCompetition, u.IdPhase }).Select(u => new { u.Key, List = u.ToList() });
                var matchsParCompetition = groupedData.ToList();

                // On boucle sur chaque compétition
                foreach (var match in matchsParCompetition)
                {
                    // The event lookup is keyed on function name "fin_phase" plus competition and
                    // phase ids. This check is what prevents duplicates.
                    List<IEvenement> le = LibSVC.Evenements.Evenement.rechercherEvenementsParArgId12EtFonction("fin_phase", match.Key.IdCompetition, match.Key.IdPhase);
                    if (le == null || le.Count == 0)
                    {
                        // Groups built by GroupBy are never empty, so a last match date always
                        // exists. The event goes three days after it. Example: last match on 10
                        // May gives 13 May.
                        DateTime dd = match.List.OrderByDescending(u => u.DateDuMatch).Select(u=>u.DateDuMatch).FirstOrDefault().AddDays(3);
                        // The date is passed as separate day, month and year. The competition and
                        // phase ids are the event's first two arguments, the same ones searched
                        // for above.
                        Evenements_SVC.AjouterEvenement(0, dd.Day, dd.Month, dd.Year, new FinPhase(), match.Key.IdCompetition, match.Key.IdPhase, 0, 0, 0, 0, 0, 0, 0, "");
                    }
                }
            }
            catch (Exception e) { Monitoring.Exception(e, "Calendrier_SVC > " + MethodInfoHelper.GetCurrentMethod("GenererFinDePhase"), Partie_Memoire.DateActuelle); }
        }

        

        /// <summary>
        /// Moves a match to a new date. A playoff match also moves the later games of its series
        /// and their check events, and the phase and round events stay after every moved game.
        /// </summary>
        public static void DecalerUnMatch(CalendrierMatch match, DateTime nouvelle_date, CalendrierMatch match_fautif)
        {
            try
            {
                // The shift is the whole number of days between old and new date. Example: 3 March
                // to 5 March gives 2, and moving earlier gives a negative number.
                int differenceOfDays = Convert.ToInt32((nouvelle_date - match.DateDuMatch).TotalDays);
                // The new date is set on the object here but saved only at the end, after the
                // series and the events.
                match.DateDuMatch = nouvelle_date;


                // Tracks the latest date among the moved match and every later series game, which
                // sets where the phase events land.
                DateTime nouvelle_date_suivant_ce_match = match.DateDuMatch;
                if (RechercherMatchIsPlayoff(match.IdMatch))
                {
                    // The later games of the same series, in MatchNb order.
                    List<CalendrierMatch> list = RechercherMatchsPlayoffsDeLaSerieAnterieurACeMatch(match);
                    for (var cmi = 0; cmi < list.Count; cmi++)
                    {
                        DateTime d = nouvelle_date;
                        // A postponement shifts each later game by the same number of days. A move
                        // earlier, or a shift of zero, puts them on the days following the new
                        // date, one per game. Example: new date 10 April with shift -2 gives 11,
                        // 12 and 13 April before the clash check.
                        if (differenceOfDays > 0)
                        {
                            d = list[cmi].DateDuMatch.AddDays(differenceOfDays);
                        } 
                        else
                        {
                            d = nouvelle_date.AddDays(cmi + 1);
                        }


                        // The candidate day moves forward one day at a time while either team
                        // already has a match that day.
                        while (IsMatchEnFctDuJour(d, list[cmi].EquipeHome) || IsMatchEnFctDuJour(d, list[cmi].EquipeAway))
                            d = d.AddDays(1);

                        list[cmi].DateDuMatch = d;
                        // Each series game is saved as soon as its date is settled, inside the
                        // loop.
                        PersisterUnMatch(list[cmi]);

                        // The "verifyplayoff" event of that game follows its new date. Only the
                        // first event returned is updated.
                        List<IEvenement> le = LibSVC.Evenements.Evenement.rechercherEvenementsParArgId4EtFonction("verifyplayoff", list[cmi].IdMatch);
                        if (le != null && le.Count > 0)
                        {
                            le[0].Date = list[cmi].DateDuMatch;
                            Evenements_SVC.UpdateDateEvenement(le[0]);
                        }
                        // Keeps the maximum so the phase events below land after the whole
                        // rescheduled series.
                        if (list[cmi].DateDuMatch > nouvelle_date_suivant_ce_match)
                            nouvelle_date_suivant_ce_match = list[cmi].DateDuMatch;
                    }


                    //on affiche l'actu que sur le premier match de la confrontation 
                    List<IEvenement> levs = LibSVC.Evenements.Evenement.rechercherEvenementsParArgId4EtFonction("verifyplayoff", match.IdMatch);
                    // Events of the moved match dated on or before its new date are set to that
                    // date. Events already later are left alone.
                    for (var evs = 0; evs < levs.Count; evs++)
                    {
                        if (levs[evs].Date <= match.DateDuMatch)
                        {
                            levs[evs].Date = nouvelle_date;
                            Evenements_SVC.UpdateDateEvenement(levs[evs]);
                        }
                    }
                }

                // End-of-phase and end-of-round events are put one day after the latest date among
                // the moved match and its rescheduled series games, so they always follow them.
                List<IEvenement> le1 = Evenements.Evenement.rechercherEvenementsParArgId12EtFonction("fin_phase", match.IdCompetition, match.IdPhase);
                // Only events not already after the latest date are moved. Example: latest date 20
                // April moves an event on 18 April to 21 April and leaves one on 25 April
                // unchanged.
                for (int evs = 0; evs < le1.Count; evs++)
                {
                    if (le1[evs].Date <= nouvelle_date_suivant_ce_match)
                    {
                        le1[evs].Date = nouvelle_date_suivant_ce_match.AddDays(1);
                        Evenements_SVC.UpdateDateEvenement(le1[evs]);
                    }
                }

                // Round events are found through the moved match's matchday, so only the round
                // containing this match is adjusted.
                List<IEvenement> le2 = Evenements.Evenement.rechercherEvenementsParArgId123EtFonction("fin_tour_phase", match.IdCompetition, match.Journee, match.IdPhase);
                for (int evs = 0; evs < le2.Count; evs++)
                {
                    if (le2[evs].Date <= nouvelle_date_suivant_ce_match)
                    {
                        le2[evs].Date = nouvelle_date_suivant_ce_match.AddDays(1);
                        Evenements_SVC.UpdateDateEvenement(le2[evs]);
                    }
                }

                // The moved match is saved last. If an earlier step throws, its new date is not
                // saved, though series games and events already updated stay changed.
                PersisterUnMatch(match);
            }
            catch (Exception e) { Monitoring.Exception(e, "Calendrier_SVC > " + MethodInfoHelper.GetCurrentMethod("DecalerUnMatch"), Partie_Memoire.DateActuelle); }
        }




        /// <summary>
        /// Enregistre un match du calendrier
        /// </summary>
        /// <param name="game">le match à enregistrer</param>
        public static void PersisterUnMatch(CalendrierMatch game)
        {
            // Saves the match through the DAO, with every field currently set on the object.
            Calendrier_DAO.PersisterUnMatch(game);
        }

        public static void AjouterPlayoffsCorrespondance(int id_competition, int id_match, byte match_nb, byte index_match, byte tour, short annee, int conference, byte groupe, int id_phase)
        {
            // Tour and IndexMatch identify a series within a round, and MatchNb orders the games
            // inside it; the series lookups above rely on these three fields.
            PlayoffsCorrespondance pc = new PlayoffsCorrespondance()
            {
                Annee = annee,
                IdCompetition = id_competition,
                IdMatch = id_match,
                MatchNb = match_nb,
                IndexMatch = index_match,
                Tour = tour,
                Conference = conference,
                Groupe = groupe,
                IdPhase = id_phase
            };

            // Stored through the DAO; the row is what RechercherMatchIsPlayoff and
            // RechercherPlayoffsCorrespondance later read.
            Calendrier_DAO.PersisterCorrespondancePlayoffs(pc);
        }

        /// <summary>
        /// on aura le match a supprimer et le match qui a causé la suppression pour envoyer un email
        /// </summary>
        /// <param name="match"> match a supprimer</param>
        /// <param name="matchQuiCauseLaSuppression"> match qui a causé la suppression</param>
        public static void SupprimerUnMatch(CalendrierMatch match, CalendrierMatch matchQuiCauseLaSuppression)
        {
            try
            {
                // The row is deleted first; the message below only reads fields of the in-memory
                // match object.
                Calendrier_DAO.SupprimerUnMatch(match.IdMatch);

                /*
                 * <on envoi un email pour prevenir le mec qui joue ce match que son match n'a plus lieu>
                 */
            
                if ((match.EquipeHome > 0 && (match.EquipeHome == Partie_Memoire.Equipe_id || match.EquipeHome == Partie_Memoire.EquipeNationaleId)) || (match.EquipeAway > 0 && (match.EquipeAway == Partie_Memoire.Equipe_id || match.EquipeAway == Partie_Memoire.EquipeNationaleId)))
                {
                    if (match.EquipeHome != Partie_Memoire.Equipe_id && match.EquipeHome != Partie_Memoire.EquipeNationaleId)
                    {
                        Equipes_SVC.RechercherEquipeParId(match.EquipeHome);
                    }
                    else
                    {
                        Equipes_SVC.RechercherEquipeParId(match.EquipeAway);
                    }
                    // The message is sent only when one side is the player's club or national
                    // team, ignoring ids of 0. It carries message id 5030, the match date as
                    // seconds, both team ids, and the id of the causing match, or 0 when that is
                    // null.
                    Messagerie_SVC.envoyerEmail(Partie_Memoire.DateActuelle, Localisation.GetStringFromResources("TITRE_DIRIGEANT"), Localisation.GetStringFromResources("MESSAGE_5030_SUJET"), 5030, DateMetier.RechercherNombreSecondesDansLaDate(match.DateDuMatch), match.EquipeHome, match.EquipeAway, matchQuiCauseLaSuppression != null ? matchQuiCauseLaSuppression.IdMatch : 0, 0, 0, 0, 0, 0);
                }

                match = null;
            }
            catch (Exception e) { Monitoring.Exception(e, "Calendrier_SVC > " + MethodInfoHelper.GetCurrentMethod("SupprimerUnMatch"), Partie_Memoire.DateActuelle); }
        }



        /// <summary>
        /// Une journée est.elle terminée ?
        /// </summary>
        /// <param name="listMatch">Liste des matchs de la jounrnée en cours</param>
        /// <returns>true si tous les matchs sont joués</returns>
        public static bool isMatchsTermines(List<CalendrierMatch> listMatch)
        {
            // Compares the DAO's count of finished matches in the list with the list length; a
            // single unfinished match makes the result false.
            return LibDAO.Calendriers.Calendrier_DAO.RechercherLeNombreDeMatchsTermines(listMatch) == listMatch.Count;
        }

        public static int RechercherLeNombreDeMatchsTermines(List<CalendrierMatch> listMatch)
        {
            // Raw count behind isMatchsTermines, for callers that need to know how many matches
            // are done.
            return LibDAO.Calendriers.Calendrier_DAO.RechercherLeNombreDeMatchsTermines(listMatch);
        }

        public static Boolean IsMatchEnFctDuJour(DateTime date, int idt)
        {
            Calendrier_DAO dao = new Calendrier_DAO();
            // DecalerUnMatch uses this to skip days on which a team already has a match.
            return dao.IsMatchEnFctDuJour(date, idt);
        }

        /// <summary>
        /// Counts the team's away matches between d1 and d2.
        /// </summary>
        public static int[] nbMatchExterieurMensuel(int id_eq, int idChamp, DateTime d1, DateTime d2)
        {
            int[] matches = new int[2];

            List<CalendrierMatch> lcm = Calendrier_DAO.RechercherMatchExterieurSelonPlage(id_eq, d1, d2);
            for (int lcmi = 0; lcmi < lcm.Count; lcmi++)
            {
                // Index 0 counts matches of competition idChamp and index 1 counts every other
                // competition. Example: three away games, two of them in idChamp, gives {2, 1}.
                if (lcm[lcmi].IdCompetition == idChamp)
                {
                    matches[0]++; //championnat
                }
                else
                {
                    matches[1]++; //Coupe
                }
            }

            return matches;

        }

        /// <summary>
        /// Pour archiver un match
        /// </summary>
        /// <param name="id_match"></param>
        public static void ArchiverMatch(int id_match, Boolean save_changes)
        {
            try
            {
                // The match is reloaded by id so that only Archives changes against the stored
                // row. A missing match, or a failed save, is logged rather than thrown.
                CalendrierMatch cm = RechercherMatchParId(id_match);
                cm.Archives = 1;

                PersisterUnMatch(cm);
            }
            catch (Exception e) { Monitoring.Exception(e, "Calendrier_SVC > " + MethodInfoHelper.GetCurrentMethod("ArchiverMatch"), Partie_Memoire.DateActuelle); }
        }

        /// <summary>
        /// Splits team ids into groups of roughly nb_equipes_par_groupe. With typeRepartition 3 in
        /// a national-team competition, teams are first seeded from pots; in other cases they are
        /// shuffled.
        /// </summary>
        public static List<List<int>> CreerLesGroupes(Competition competition, List<int> equipes, byte nb_equipes_par_groupe, byte typeRepartition)
        {
            List<List<int>> equipesGroupes = new List<List<int>>();

            try
            {
                switch (typeRepartition)
                {
                    case 3:
                        // The group count starts from the team count divided by
                        // nb_equipes_par_groupe. It is lowered until it divides the team count
                        // exactly. Example: 18 teams with 4 gives 3, so taille_groupe is 6 and
                        // nbEquipesParPart is 3.
                        int nbGroupes = Math.Max(1, equipes.Count / nb_equipes_par_groupe);

                        // Decrements until the group count divides the team count exactly.
                        while (nbGroupes > 0 && equipes.Count % nbGroupes != 0)
                            nbGroupes--;

                        // The count starts at 1 at least and the loop stops at 1, so this never
                        // fires. A zero nb_equipes_par_groupe makes the division above throw,
                        // which is caught and gives an empty result.
                        if (nbGroupes < 0) nbGroupes = 1;

                        // taille_groupe is the number of teams per group. It is also the number of
                        // pots, and nbEquipesParPart is the number of teams in each pot.
                        int taille_groupe = equipes.Count / nbGroupes;
                        int nbEquipesParPart = (int)Math.Ceiling((double)equipes.Count / (double)taille_groupe);
                        int nbInitialEquipes = equipes.Count;

                        //On recrée une liste d'équipes pour répartir les meilleures équipes dans les groupes
                        if (competition is CompetitionInternationale)
                        {
                            // Teams are put in national-ranking order, so the first pot holds the
                            // strongest teams. For club competitions, case 3 leaves the caller's
                            // order as it is, without shuffling.
                            List<int> equipesOrdonnees = EquipesNationales_SVC.OrderByNationalTeamRankings(equipes);
                            List<List<int>> listOfList = new List<List<int>>();

                            for (int part = 0; part < taille_groupe; part++)
                            {
                                listOfList.Add(new List<int>());
                                // Pot p takes the ranked teams starting at p times
                                // nbEquipesParPart. Every pot but the last is cut to
                                // nbEquipesParPart teams, so the last pot also takes any
                                // remainder.
                                IEnumerable<int> idsEquipes = part == 0 ? equipesOrdonnees : equipesOrdonnees.Skip(part * nbEquipesParPart);

                                if (part != taille_groupe - 1)
                                {
                                    idsEquipes = idsEquipes.Take(nbEquipesParPart);
                                }
                                listOfList[part].AddRange(idsEquipes);
                            }

                            equipes = new List<int>();

                            // Each pot is shuffled on its own, so the draw is random inside a pot
                            // but pot membership follows the ranking.
                            for (int j = 0; j < taille_groupe; j++)
                                Listes_SVC.Shuffle(listOfList[j]);

                            // Teams are drawn round-robin, one from each non-empty pot in turn.
                            // Each run of taille_groupe teams therefore takes one team from each
                            // pot while the pots last.
                            while (equipes.Count < nbInitialEquipes)
                                for (int j = 0; j < taille_groupe; j++)
                                    if (listOfList[j].Count > 0)
                                    {
                                        equipes.Add(listOfList[j][0]);
                                        listOfList[j].RemoveAt(0);
                                    }
                        }
                        break;

                    default:
                        // Pas de rangement spécial

                        Listes_SVC.Shuffle(equipes);
                        break;
                }

                // Groups are filled in list order. A new list opens each time the current one
                // reaches nb_equipes_par_groupe, so when the count divides exactly a trailing
                // empty list is left over.
                List<List<int>> equipesOrdonneesGroupes = new List<List<int>>();

                equipesOrdonneesGroupes.Add(new List<int>());
                int currentGroupNb2 = 0;

                for (int equipeIndex = 0; equipeIndex < equipes.Count; equipeIndex++)
                {
                    equipesOrdonneesGroupes[currentGroupNb2].Add(equipes[equipeIndex]);

                    if (equipesOrdonneesGroupes[currentGroupNb2].Count == nb_equipes_par_groupe)
                    {
                        equipesOrdonneesGroupes.Add(new List<int>());
                        currentGroupNb2++;
                    }
                }

                //Si le dernier groupe est trop petit, on redistribue ses équipes dans les autres groupes
                if (equipesOrdonneesGroupes[equipesOrdonneesGroupes.Count - 1].Count < (nb_equipes_par_groupe / 2.0)
                    && (equipesOrdonneesGroupes.Count > 1 || equipesOrdonneesGroupes[equipesOrdonneesGroupes.Count - 1].Count == 0))
                {
                    // The last group is redistributed when it holds fewer than half of
                    // nb_equipes_par_groupe teams and either other groups exist or it is empty.
                    // Its teams are dealt one by one to the earlier groups, starting at group 0.
                    // Example with groups of 4: 17 teams give 4, 4, 4, 4, 1, and the single team
                    // joins group 0 to give 5, 4, 4, 4. 16 teams leave an empty fifth list, which
                    // is simply removed.
                    int index = 0;
                    while (equipesOrdonneesGroupes[equipesOrdonneesGroupes.Count - 1].Count > 0)
                    {
                        equipesOrdonneesGroupes[index].Add(equipesOrdonneesGroupes[equipesOrdonneesGroupes.Count - 1][0]);
                        equipesOrdonneesGroupes[equipesOrdonneesGroupes.Count - 1].RemoveAt(0);

                        index++;
                        // Wraps before the last group itself, so teams only go to the groups that
                        // are kept.
                        if (index > equipesOrdonneesGroupes.Count - 2)
                        {
                            index = 0;
                        }
                    }
                    // Drops the emptied last group.
                    equipesOrdonneesGroupes.RemoveAt(equipesOrdonneesGroupes.Count - 1);
                }

                // The result is built only here, so an exception in any earlier step returns the
                // empty list created at the start.
                equipesGroupes = new List<List<int>>();
                for (int groupIndex = 0; groupIndex < equipesOrdonneesGroupes.Count; groupIndex++)
                {
                    equipesGroupes.Add(new List<int>());

                    for (int teamIndex = 0; teamIndex < equipesOrdonneesGroupes[groupIndex].Count; teamIndex++)
                    {
                        equipesGroupes[groupIndex].Add(equipesOrdonneesGroupes[groupIndex][teamIndex]);
                    }
                }
            }
            catch (Exception e) { Monitoring.Exception(e, "Calendrier_SVC > " + MethodInfoHelper.GetCurrentMethod("CreerLesGroupes"), Partie_Memoire.DateActuelle); }

            return equipesGroupes;
        }

        /// <summary>
        /// Recuperes les cotes du matches, pour l'instant on a une formule simple
        /// on recupere la force de chaque equipe et on realise un calcul
        /// pour modifier la cote.
        /// </summary>
        public static void calculerLesCotesDuMatch(CalendrierMatch calendrierMatch, Equipe equipeHome, Equipe equipeAway, Competition competition)
        {
            // Odds are computed from team strength, current streak and home advantage, then stored
            // as reciprocals.
            try
            {
                // Only uninjured players (Blesse == 0) count, and only when the team has a
                // non-empty player list.
                IEnumerable<Joueur> joueursHome = equipeHome.ListeJoueurs.Count > 0 ? Joueurs_SVC.RechercherJoueursEquipe(equipeHome).Where(u => u.Blesse == 0) : new List<Joueur>();
                IEnumerable<Joueur> joueursAway = equipeAway.ListeJoueurs.Count > 0 ? Joueurs_SVC.RechercherJoueursEquipe(equipeAway).Where(u => u.Blesse == 0): new List<Joueur>();
                // Strength is the average Moyenne of the seven best available players, or of all
                // of them if fewer than seven.
                double overallhome = joueursHome.Count() > 0 ? joueursHome.OrderByDescending(u => u.Moyenne).Take(7).Average(u => u.Moyenne) : 0;
                double overalaway = joueursAway.Count() > 0 ? joueursAway.OrderByDescending(u => u.Moyenne).Take(7).Average(u => u.Moyenne) : 0;

                //Cela arrive au premier tour de coupes quand toutes les équipes sont connus mais n'ont pas leurs effectifs encore remplis
                if (overallhome == 0 || overalaway == 0)
                {
                    // The match is left unsaved and its odds unchanged.
                    return;
                }
                // Each side's strength gap is clamped to the range -5 to 5; diffAway is always the
                // negation of diff.
                double diff = overallhome - overalaway;
                double diffAway = overalaway - overallhome;

                if (diff > 5) diff = 5;
                else if (diff < -5) diff = -5;
                if (diffAway > 5) diffAway = 5;
                else if (diffAway < -5) diffAway = -5;

                // The current streak of each team in this competition lowers its raw value by 0.01
                // per unit.
                int serieHome = Equipes_SVC.RechercherSerieEnCours(equipeHome, competition.Id);
                int serieAway = Equipes_SVC.RechercherSerieEnCours(equipeAway, competition.Id);

                // The team picked by RechercherLEquipeQuiJoueADomicile gets 0.2 off its raw value;
                // a 0 result favours neither side.
                int idEquipeLaPlusFavorise = RechercherLEquipeQuiJoueADomicile(calendrierMatch, competition);

                // A quartic in the clamped gap gives the raw value. Example: a gap of 0 gives
                // 1.9444755, a gap of 5 about 1.037, and a gap of -5 about 5.964, so a stronger
                // side gets a smaller raw value.
                calendrierMatch.CoteHome = Convert.ToSingle(-0.00091491841 * diff * diff * diff * diff + 0.0011460761 * diff * diff * diff + 0.085110723 * diff * diff - 0.52130925 * diff + 1.9444755 - (idEquipeLaPlusFavorise == equipeHome.IdEquipe ? 0.2 : 0) - (0.01 * serieHome));
                // Same polynomial applied to the away gap, with the away team's streak and home
                // bonus.
                calendrierMatch.CoteAway = Convert.ToSingle(-0.00091491841 * diffAway * diffAway * diffAway * diffAway + 0.0011460761 * diffAway * diffAway * diffAway + 0.085110723 * diffAway * diffAway - 0.52130925 * diffAway + 1.9444755 - (idEquipeLaPlusFavorise == equipeAway.IdEquipe ? 0.2 : 0) - (0.01 * serieAway));


                // The stored odds are reciprocals of the raw values, which is what
                // RechercherAffichageCote expects. Example: gap 0 with the home bonus gives 1 /
                // 1.7444755, about 0.573, and without the bonus about 0.514. The zero check avoids
                // dividing by zero.
                if (calendrierMatch.CoteHome != 0)
                    calendrierMatch.CoteHome = 1 / calendrierMatch.CoteHome;
                if (calendrierMatch.CoteAway != 0)
                    calendrierMatch.CoteAway = 1 / calendrierMatch.CoteAway;


                // Saving happens inside the try, so a failure for one match is logged and does not
                // reach the caller's loop.
                PersisterUnMatch(calendrierMatch);
            } catch (Exception e) { Monitoring.Exception(e, "Calendrier_SVC > " + MethodInfoHelper.GetCurrentMethod("calculerLesCotesDuMatch"), Partie_Memoire.DateActuelle); }
        }


        /// <summary>
        /// Calcule les cotes des matchs de la semaine suivante
        /// </summary>
        public static void CalculerLesCotesDeTousLesMatchs()
        {
            // All odds updates run in one transaction, committed in finally, so updates made
            // before an exception are committed as well.
            SQLiteTransaction trans = Connexion_Bdd.CommencerTransaction();
            try
            {
                List<Competition> competitions = Competitions_SVC.RechercherToutesLesCompetitions(true);

                // Matches are those the DAO selects for the date seven days after the current game
                // date, over the competitions loaded above.
                List<CalendrierMatch> listeDeMatchsAVenir = Calendrier_DAO.RechercherMatchParDate(Partie_Memoire.DateActuelle.AddDays(7), competitions, false);

                for (var i = 0; i < listeDeMatchsAVenir.Count; i++)
                {
                    // Teams and competition are loaded by id for each match. Errors inside
                    // calculerLesCotesDuMatch are caught there, so one failing match does not stop
                    // the loop.
                    calculerLesCotesDuMatch(listeDeMatchsAVenir[i], Equipes_SVC.RechercherEquipeParId(listeDeMatchsAVenir[i].EquipeHome), Equipes_SVC.RechercherEquipeParId(listeDeMatchsAVenir[i].EquipeAway), Competitions_SVC.RechercherCompetitionParId(listeDeMatchsAVenir[i].IdCompetition));
                }
            } catch (Exception e) { Monitoring.Exception(e, "Calendrier_SVC > " + MethodInfoHelper.GetCurrentMethod("CalculerLesCotesDeTousLesMatchs"), Partie_Memoire.DateActuelle); }
            finally {
                Connexion_Bdd.CommiterTransaction(trans);
            }
        }

        /// <summary>
        /// defini par rapport a l'option quel type d'affichage de cote choisir
        /// </summary>
        /// <param name="cote_implicite"></param>
        /// <returns></returns>
        public static string RechercherAffichageCote(double cote_implicite)
        {
            string type = string.Empty;
            // The stored value is a fraction and is scaled to a percentage here. Example: 0.573
            // becomes 57.3.
            cote_implicite = cote_implicite * 100.0;
            // A value of 0 shows "-".
            if (cote_implicite != 0)
                switch (Options_Memoire.Params.TYPE_AFFICHAGE_COTE)
                {
                    default:
                        // Decimal odds, 100 divided by the percentage and rounded to two places.
                        // Example: 57.3 gives 1.75.
                        type = (Math.Round(100 / cote_implicite, 2)).ToString(Localisation.CurrentCulture);
                        break;
                    case 2:
                        // Fractional odds: the decimal odds minus one, scaled to hundredths over
                        // 100. Example: 1.75 gives 75/100 before Conversions_Utils.Simplify is
                        // applied.
                        int[] cote_fract = { Convert.ToInt32(((Math.Round(100 / cote_implicite, 2)) - 1.0) * 100.0), 100 };
                        cote_fract = Conversions_Utils.Simplify(cote_fract);
                        type = cote_fract[0] + "/" + cote_fract[1];
                        break;
                    case 1:
                        // Moneyline odds. Above 50 the value is negative: 57.3 gives 57.3 / 42.7 *
                        // 100, rounded to 134, shown as "-134". Below 50 it is positive: 40 gives
                        // 60 / 40 * 100, shown as "+150". Exactly 50 shows "+100".
                        if (cote_implicite > 50) //paire
                        {
                            type = "-" + (Math.Round(cote_implicite / (100.0 - cote_implicite) * 100.0)).ToString(Localisation.CurrentCulture);
                        }
                        else if (cote_implicite < 50) //underdog
                        {
                            type = "+" + (Math.Round((100.0 - cote_implicite) / cote_implicite * 100.0)).ToString(Localisation.CurrentCulture);
                        }
                        else
                        {
                            type = "+100";
                        }
                        break;
                }
            else type = "-";
            // Empty only if no case sets a value; every branch above assigns one.
            return type;
        }

    }
}
