/*
 * Builds and reads the calendar of an NBA-style playoff phase, where each pairing is a
 * best-of-seven series played inside each conference of the championship. Scheduling enters
 * through CreerCalendrierTourSuivant. The sentinel 150 builds the first round from the phase
 * brackets and the previous phase's standings, and any other finished round builds the next one
 * from series results read in DYN_playoff_correspondance, DYN_resultat and DYN_calendrier. Each
 * game is persisted with a playoff correspondence row and, from game four, a series-check event,
 * and each round ends with an end-of-round or end-of-phase event.
 * RetournerLeClassementFinalDeLaPhase reads the same tables backward from round 80 to rank teams.
 * The scheduling and ranking methods report exceptions to Monitoring rather than rethrow them.
 */
using LibBDD;
using LibCONSTANTES.Calendriers;
using LibDAO.Classements;
using LibLOCA;
using LibMEMOIRE.Partie;
using LibMETIER.Calendrier;
using LibMETIER.Competitions;
using LibMETIER.Competitions.Clubs;
using LibMETIER.Competitions.Phases;
using LibMETIER.Evenements;
using LibMETIER.Equipes;
using LibMETIER.Equipes.Clubs;
using LibSVC.Calendriers;
using LibSVC.Classements;
using LibSVC.Competitions.Clubs;
using LibSVC.Equipes;
using LibSVC.Evenements;
using LibTRANSVERSE.Helper;
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Linq;

namespace LibSVC.Competitions.Phases.PhasesEliminations
{
    /// <summary>
    /// Playoffs NBA.
    /// </summary>
    public class PhasePlayoffsNBA : PhasePlayoffs
    {
        /// <summary>
        /// Builds the phase from a database row by handing the reader to the base class; this type
        /// adds no state of its own, so everything it uses (_id, _idCompetition, _ordre,
        /// _listeBrackets, _ecartMatchs, _tourMax) comes from there.
        /// </summary>
        public PhasePlayoffsNBA(SQLiteDataReader r) : base(r)
        {
        }

        // METHODES
        #region Methodes

        /// <summary>
        /// Créer le calendrier de la phase.
        /// </summary>
        /// <param name="competition"></param>
        public override void CreerCalendrierPhase(Competition competition)
        {
            // On crée le calendrier du premier tour (150 = NBA)
            CreerCalendrierTourSuivant(competition, 150, 0);
        }

        /// <summary>
        /// Créer le calendrier du tour suivant.
        /// </summary>
        /// <param name="competition"></param>
        public override void CreerCalendrierTourSuivant(Competition competition, byte tour_termine, int id_conference)
        {
            // The value 150 is not a real round number here but a marker meaning "nothing played
            // yet", which CreerCalendrierPhase passes to request the first round; every other
            // value is a finished round whose successor must be built.
            try
            {
                // Cas spécial du premier tour
                if (tour_termine == 150) // NBA = 150
                {
                    // The first round reads brackets and the previous phase's standings instead of
                    // series results, which is why it takes a separate path from later rounds.
                    CreerPremierTourNBA(competition);
                }

                // Sinon on génère le tour suivant
                else
                {
                    // On récupère le prochain tour
                    byte tour_suivant = Calendrier_CONSTANTES.RechercherTourSuivant(tour_termine);

                    // No new round is built when the next round is 200 or past _tourMax (0 means
                    // no cap). Both mean the phase has no further round.
                    if (tour_suivant != 200 && (_tourMax == 0 || tour_suivant <= _tourMax))
                    {
                        // The finished round is passed along with the new one because the next
                        // round's pairings are found by reading the results stored under the
                        // finished round number.
                        CreerTourSuivantNBA(competition, tour_suivant, tour_termine);
                    }
                }
            }
            catch (Exception e)
            {
                // Errors are logged with the class, method and current game date and then
                // swallowed, so a caller gets no signal that the round was not created, and
                // anything persisted before the failure stays in the database.
                Monitoring.Exception(e, GetType() + " > " + MethodInfoHelper.GetCurrentMethod(), Partie_Memoire.DateActuelle);
            }
        }

        /// <summary>
        /// Retourner le classement final de la phase.
        /// </summary>
        public override List<int> RetournerLeClassementFinalDeLaPhase(List<int> classement)
        {
            // Walks the rounds from the final backward, appending to the given list the teams
            // eliminated in each round, so later-round teams end up ahead of earlier-round teams.
            // The list passed in is modified in place and also returned, and entries already in it
            // stay at the front.
            try
            {
                // On recherche notre connexion à la BDD SQLite
                var val_bdd = Connexion_Bdd.getCurrentSQLiteConnection();

                // ---------------------------

                // Tour par défaut
                byte tour = 80;
                // The competition id and year are fixed before the loop so every round's query
                // filters on the same season; annee is the latest year known for the competition,
                // or its starting year.
                int idt_competition = _idCompetition;
                short annee = Classements_SVC.GetLatestYearFromCompetitionOrYearStart(IdCompetition);

                // On recupere leurs ids
                List<ConferenceChampionnat> list_conferences = CompetitionsClubs_SVC.RechercherLesConferencesDuChampionnat(_idCompetition);

                // The loop stops once tour falls below 50, or when tour is forced to 0 because no
                // earlier round exists; rounds under 50 are therefore never ranked.
                while (tour >= 50)
                {

                    // On recherche le nombre de matchs depuis ce tour
                    int nb_matchs = Calendrier_CONSTANTES.RechercherNombreDeMatchsDepuisLeTour(tour);

                    // Each array holds two halves of nb_matchs slots each: conference index 0
                    // fills slots 0 to nb_matchs - 1 and conference index 1 fills nb_matchs to 2 ×
                    // nb_matchs - 1. Slots with no series keep the value 0, which the filters
                    // below skip.
                    int[] gagnants = new int[nb_matchs * 2];
                    int[] perdants = new int[nb_matchs * 2];
                    for (int con = 0; con < list_conferences.Count; con++)
                    {
                        for (int i = 0; i < nb_matchs; i++)
                        {
                            // On récupère l'équipe qui a gagné
                            int idt_conference = list_conferences[con].Id;
                            // Fetches every played game of one series: a game counts only once a
                            // DYN_resultat row exists for it, and the series is identified by
                            // competition, phase, round, year, conference and series index.
                            using (var command = new SQLiteCommand("SELECT" +
                                                            " DYN_calendrier.equipe_home," +
                                                            " DYN_calendrier.equipe_away," +
                                                            " DYN_playoff_correspondance.id_match," +
                                                            " DYN_resultat.home_score," +
                                                            " DYN_resultat.away_score" +
                                                             " FROM DYN_playoff_correspondance," +
                                                            " DYN_resultat," +
                                                            " DYN_calendrier" +
                                                            " WHERE DYN_calendrier.match_id=DYN_playoff_correspondance.id_match" +
                                                            " AND DYN_playoff_correspondance.conference=@conference" +
                                                            " AND DYN_playoff_correspondance.id_match IN (SELECT id_match FROM DYN_resultat) " +
                                                            " AND DYN_resultat.id_match = DYN_playoff_correspondance.id_match " +
                                                            " AND DYN_playoff_correspondance.id_competition = @id_competition" +
                                                            " AND DYN_playoff_correspondance.id_phase = @id_phase" +
                                                            " AND DYN_playoff_correspondance.tour = @tour" +
                                                            " AND DYN_playoff_correspondance.annee = @annee" +
                                                            " AND DYN_playoff_correspondance.index_match = @index_match", val_bdd.Item1))
                            {
                                command.Parameters.AddWithValue("@conference", idt_conference);
                                command.Parameters.AddWithValue("@id_competition", idt_competition);
                                command.Parameters.AddWithValue("@id_phase", _id);
                                command.Parameters.AddWithValue("@tour", tour);
                                command.Parameters.AddWithValue("@annee", annee);
                                command.Parameters.AddWithValue("@index_match", i);

                                // The two counters are per-team win tallies, not winner and loser
                                // scores: gagneur_score counts wins for the home team of the first
                                // row read and perdant_score counts wins for the away team of that
                                // row.
                                using (var r = command.ExecuteReader())
                                {
                                    //On utilise le nombre de victoires
                                    int gagneur_score = 0;
                                    int perdant_score = 0;
                                    int[] ids_equipes = new int[2];

                                    // Only the first row fixes which team is ids_equipes[0] and
                                    // which is ids_equipes[1]. Later rows may have home and away
                                    // swapped, which is why each win is checked against the
                                    // current row's teams instead of assumed.
                                    int j = 0;
                                    while (r.Read())
                                    {
                                        // If the series has no played games yet, no row is read
                                        // and both ids stay 0, so the winner and loser written
                                        // below are 0.
                                        if (j == 0)
                                        {
                                            ids_equipes[0] = Convert.ToInt32(r["equipe_home"]);
                                            ids_equipes[1] = Convert.ToInt32(r["equipe_away"]);
                                        }
                                        int home_score = Convert.ToInt32(r["home_score"]);
                                        int away_score = Convert.ToInt32(r["away_score"]);

                                        // Home win: if this row's home team is ids_equipes[0] it
                                        // is a win for that team, otherwise the home team is
                                        // ids_equipes[1]. For example, with first row home 12 and
                                        // away 7, a later row with home 7 winning adds to
                                        // perdant_score.
                                        if (home_score > away_score)
                                        {
                                            if (ids_equipes[0] == Convert.ToInt32(r["equipe_home"]))
                                                gagneur_score += 1;
                                            else
                                                perdant_score += 1;
                                        }
                                        else
                                        {
                                            // Any row where the home score is not greater is
                                            // counted as an away win: if the away team is
                                            // ids_equipes[1] the win goes to it (perdant_score),
                                            // otherwise the away team is ids_equipes[0]
                                            // (gagneur_score).
                                            if (ids_equipes[1] == Convert.ToInt32(r["equipe_away"]))
                                                perdant_score += 1;
                                            else
                                                gagneur_score += 1;
                                        }
                                        j++;
                                    }

                                    r.Close();

                                    // Offsets the second conference into the upper half of the
                                    // arrays. With nb_matchs = 2, conference 1's series 0 and 1
                                    // land in slots 2 and 3.
                                    int index_tour = i;
                                    if (con == 1)
                                    {
                                        index_tour = index_tour + gagnants.Length/2;
                                    }
                                    // A tied tally, including 0 to 0 for an unplayed series, sends
                                    // ids_equipes[1] to the winners and ids_equipes[0] to the
                                    // losers.
                                    if (gagneur_score > perdant_score)
                                    {
                                        gagnants[index_tour] = ids_equipes[0];
                                        perdants[index_tour] = ids_equipes[1];
                                    }
                                    else
                                    {
                                        gagnants[index_tour] = ids_equipes[1];
                                        perdants[index_tour] = ids_equipes[0];
                                    }

                                }
                            }
                        }


                    }
                    //S'il reste que le dernier match et qu'il y a deux conferences, il faut aller chercher dans l'autre
                    if (nb_matchs == 1)
                    {
                        // Winners are ranked only in a round with one series per conference,
                        // placing them ahead of that round's losers. A winner already in the list
                        // is not added twice, and empty slots (0) are skipped.
                        for (int i = 0; i < gagnants.Length; i++)
                        {
                            if (gagnants[i] != 0)
                            {
                                // Losers are appended without a duplicate check, and only positive
                                // ids are kept, so the empty slots of a conference that had no
                                // series add nothing.
                                if (classement.Where(u => u == gagnants[i]).Count() == 0)
                                    classement.Add(gagnants[i]);
                            }
                        }
                    }

                    // Every round adds its losers after the teams of the later rounds already
                    // added, so the list ends up ordered from the deepest run to the earliest
                    // exit.
                    for (int i = 0; i < perdants.Length; i++)
                    {
                        if (perdants[i] > 0)
                        {
                            classement.Add(perdants[i]);
                        }
                    }

                    // On recupere le tour suivant
                    byte tour_suivant = Calendrier_CONSTANTES.RechercherTourPrecedent(tour, true);

                    // RechercherTourPrecedent returning the same round means there is no earlier
                    // one; setting tour to 0 then ends the loop, since 0 fails the tour >= 50
                    // test.
                    if (tour_suivant != tour)
                    {
                        tour = tour_suivant;
                    }
                    else
                    {
                        tour = 0;
                    }
                }

                // Important
                if (val_bdd.Item2)
                    Connexion_Bdd.resetCurrentSQLiteConnection();

            }
            catch (Exception e)
            {
                Monitoring.Exception(e, GetType() + " > " + MethodInfoHelper.GetCurrentMethod(), Partie_Memoire.DateActuelle);
            }

            // On an exception the list is returned with whatever rounds had been appended before
            // the failure.
            return classement;
        }

        /// <summary>
        /// Créer le premier tour.
        /// </summary>
        /// <param name="competition"></param>
        private void CreerPremierTourNBA(Competition competition)
        {
            // Creates the first round for each conference: resolves the qualified teams from the
            // brackets, fixes home advantage from their previous-phase positions, then persists
            // seven games per series with their correspondence rows and events, and ends with one
            // end-of-round event for the whole round.
            try
            {
                // The year is taken from the competition, and every correspondence row, standings
                // lookup and bracket resolution below uses it.
                short annee = Classements_SVC.GetLatestYearFromCompetitionOrYearStart(competition);
                // The phase before this one is found by order index, so this method expects _ordre
                // to be at least 1; the previous phase supplies the teams and positions for the
                // brackets.
                PhaseCompetition phase_precedente = competition.Regles.RechercherPhaseDepuisIndex((byte)(_ordre - 1));

                // Variables
                DateTime derniere_date_de_match = new DateTime();

                // On reporte cette date à dans 1 jour, au cas où.
                DateTime date_premier_match = Partie_Memoire.DateActuelle.AddDays(1);

                // Vérifications de l'existence de l'avancement de la compétition
                Competitions_SVC.RechercherAvancementDeLaCompetition(competition.Id); // Non placé dans un if pour préserver appel en bdd

                // nb_equipes_tour_initial (8) picks the starting round from the brackets,
                // nb_matchs_par_serie (7) is the series length, and ecart_match (7) is passed to
                // the date manager as the game spacing.
                int nb_equipes_tour_initial = 8, nb_matchs_par_serie = 7, ecart_match = 7;


                #region ON CRÉE UN CALENDRIER UNIQUE POUR LES PLAYOFFS

                // On determine le tour initial de la phase
                byte tour_initial = CompetitionBrackets_SVC.RechercherTourInitialDeLaPhase(_listeBrackets, 0, nb_equipes_tour_initial);
                // On tente d'approximer la date de fin de la compet
                DateTime date_fin_competition_necessaire = RechercherDateDeFinDeLaCompetitionEstimee(
                    competition, date_premier_match, tour_initial, annee);
                // The target end date is four days before the season end date of the year after
                // annee. For example, if the season end falls on 30 June and annee is 2030, the
                // target is 26 June 2031.
                DateTime date_necessaire_fin_competition = new DateTime(
                    annee + 1, LibCONSTANTES.Parties.Partie_CONSTANTES.DATE_FIN_SAISON.Month,
                    LibCONSTANTES.Parties.Partie_CONSTANTES.DATE_FIN_SAISON.Day)
                    .AddDays(-4);

                // When the estimated end reaches the target and the first game is more than three
                // days away, the start is pulled back to three days from today and the estimate
                // moves by the same amount. A five-day gap gives round(5) − 3 = 2 days.
                if (date_fin_competition_necessaire >= date_necessaire_fin_competition &&
                    date_premier_match - Partie_Memoire.DateActuelle > TimeSpan.FromDays(3))
                {
                    // Rounding keeps the shift to whole days even if the current date carries a
                    // time of day.
                    int jours_a_reculer = Convert.ToInt32(Math.Round((date_premier_match - Partie_Memoire.DateActuelle).TotalDays)) - 3;
                    date_premier_match = date_premier_match.AddDays(-jours_a_reculer);
                    date_fin_competition_necessaire = date_fin_competition_necessaire.AddDays(-jours_a_reculer);
                }
                // When the schedule still overruns, the phase's shared _ecartMatchs field is
                // shrunk. Because the field lives on the instance, each round that overruns
                // reduces it again and the reductions add up across rounds.
                if (_ecartMatchs >= 2 && date_fin_competition_necessaire >= date_necessaire_fin_competition)
                {
                    if (date_fin_competition_necessaire - date_necessaire_fin_competition > TimeSpan.FromDays(10)
                        && _ecartMatchs > 2)
                    {
                        // Over ten days late and above 2, two steps are removed: 5 becomes 3.
                        // Between four and ten days late, the next branch also removes two, but
                        // only when the value is above 3, so 3 falls through to the one-step case
                        // and becomes 2.
                        _ecartMatchs -= 2;
                    }
                    else if (date_fin_competition_necessaire - date_necessaire_fin_competition > TimeSpan.FromDays(4)
                        && _ecartMatchs > 3)
                    {
                        _ecartMatchs -= 2;
                    }
                    else if (_ecartMatchs > 1)
                    {
                        _ecartMatchs--;
                    }
                }

                // Variables pour le calendrier
                DeterminerDateMatch gestionnaire = new DeterminerDateMatch(new List<int>(), -3, ecart_match, true);

                // On recupere leurs ids
                List<ConferenceChampionnat> list_conferences = CompetitionsClubs_SVC.RechercherLesConferencesDuChampionnat(_idCompetition);

                // On crée les matchs de chaque série
                for (int num_conf = 0; num_conf < list_conferences.Count; num_conf++)
                {
                    // Each conference gets its own series; its id filters the brackets and is
                    // written on every correspondence row and event, so later rounds can read the
                    // results back per conference.
                    int idt_conference = list_conferences[num_conf].Id;
                    int index_bracket = 0;

                    // On crée d'abord les brackets correspondants au premier tour
                    List<CompetitionBracket> brackets = _listeBrackets.Where(u => u.Tour == tour_initial && u.IdConference == idt_conference).ToList();

                    // Si notre liste est nulle, on fabrique les brackets nous même
                    if (brackets == null || brackets.Count == 0)
                    {
                        // With no stored brackets for this round and conference, default ones are
                        // generated from the previous phase for the conference's number of playoff
                        // teams. The result must not be empty, because the next line reads its
                        // highest IndexMatch.
                        brackets = CompetitionBrackets_SVC.GenererDesBracketsPremierTourParDefaut(
                            competition.Id, tour_initial, this, phase_precedente, list_conferences[num_conf].NombreEquipesPlayoffs,
                            idt_conference, 0);
                    }

                    // On récupère le nombre de match
                    int nb_matchs = brackets.OrderByDescending(u => u.IndexMatch).FirstOrDefault().IndexMatch + 1;

                    // On récupère le premier tour
                    tour_initial = brackets[0].Tour;

                    // Et ensuite on crée les matchs de ces brackets
                    while (index_bracket < nb_matchs)
                    {
                        // On récupère les brackets du match
                        List<CompetitionBracket> brackets_du_match = brackets.Where(u => u.IndexMatch == index_bracket && u.IdConference == idt_conference).OrderBy(u => u.Id).ToList();

                        // A series is created only when exactly two brackets share the index; any
                        // other count skips that index and still advances index_bracket. Ordering
                        // by Id keeps the two sides in a stable order.
                        if (brackets_du_match != null && brackets_du_match.Count == 2)
                        {
                            // On recherche les dates 
                            DateTime date_correspondante = date_premier_match;

                            // On récupère les équipes qualifiées
                            int id_eq1 =
                                Phases_SVC.RechercherIdEquipeQualifieeDepuisBracket(
                                    this, brackets_du_match[0], phase_precedente, annee, new List<int>());
                            // Both sides are resolved from the previous phase for the same year;
                            // the empty list passed each time means no teams are excluded from the
                            // lookup.
                            int id_eq2 =
                                Phases_SVC.RechercherIdEquipeQualifieeDepuisBracket(
                                    this, brackets_du_match[1], phase_precedente, annee, new List<int>());


                            Equipe eq_joueur1 = Equipes_SVC.RechercherEquipeParId(id_eq1);
                            Equipe eq_joueur2 = Equipes_SVC.RechercherEquipeParId(id_eq2);

                            // A qualification email is sent for each team as soon as its series is
                            // created.
                            Phases_SVC.EnvoyerUnEmailPourLaQualificationLEquipe(competition, this, id_eq1);
                            Phases_SVC.EnvoyerUnEmailPourLaQualificationLEquipe(competition, this, id_eq2);


                            // On détermine l'avantage du terrain
                            int position1 = brackets_du_match[0].PositionEquipePhasePrecedente;
                            int position2 = brackets_du_match[1].PositionEquipePhasePrecedente;

                            // The team with the smaller previous-phase position gets home
                            // advantage; equal positions give it to the second team. The _x pair
                            // is the reverse pairing, used for the games played at the other
                            // team's arena.
                            int avantage = 0;
                            int loser = 0;
                            int avantage_x = 0;
                            int loser_x = 0;
                            // For example, positions 1 and 8 make the first team the advantaged
                            // side: it hosts games 1, 2, 5 and 7 and travels for games 3, 4 and 6.
                            if (position1 < position2)
                            {
                                avantage = id_eq1;
                                loser = id_eq2;
                                avantage_x = id_eq2;
                                loser_x = id_eq1;
                            }
                            else
                            {
                                avantage = id_eq2;
                                loser = id_eq1;
                                avantage_x = id_eq1;
                                loser_x = id_eq2;
                            }


                            // On crée le match de chaque autre face
                            // Et ensuite les matchs suivants
                            for (int nb_rencontres_ajoutees = 1; nb_rencontres_ajoutees <= nb_matchs_par_serie; nb_rencontres_ajoutees++)
                            {
                                // On créée la date comme il faut
                                int eq1 = avantage;
                                // Games 3, 4 and 6 swap to the reversed pair, giving the 2-2-1-1-1
                                // home pattern over seven games.
                                int eq2 = loser;
                                // Il faut placer 1 entre les traditionnels V O V O V
                                int date_space = 2;
                                // Every game is two days after the previous one, and
                                // date_correspondante is reset to the first-match date for each
                                // series, so all series of the round share the same nominal dates:
                                // game 1 on day +2 through game 7 on day +14.
                                if (nb_rencontres_ajoutees == 3 || nb_rencontres_ajoutees == 4 || nb_rencontres_ajoutees == 6)
                                {
                                    eq1 = avantage_x;
                                    eq2 = loser_x;
                                }
                                // The nominal date is advanced before the game is created, so the
                                // first game already falls two days after date_premier_match.
                                date_correspondante = date_correspondante.AddDays(date_space);

                                // On crée le match
                                DateTime date_du_match = date_correspondante;

                                // The home team object is picked by matching eq1 against the first
                                // team's id, and supplies the arena id when it is a club team; any
                                // other team type gives arena 0.
                                Equipe equipe_domicile = eq_joueur2;
                                if (eq1 == eq_joueur1.IdEquipe)
                                {
                                    equipe_domicile = eq_joueur1;
                                }

                                // The game records the competition, home and away ids, arena,
                                // date, the country championship, competition type, the round and
                                // this phase's id.
                                CalendrierMatch match_playoffs = new CalendrierMatch(
                                    competition.Id,
                                    eq1,
                                    eq2,
                                    equipe_domicile is EquipeClub ? ((EquipeClub)equipe_domicile).IdSalle : 0,
                                    date_du_match,
                                    competition.ChampionnatPays,
                                    0,
                                    0,
                                    competition.TypeCompetition,
                                    tour_initial,
                                    0,
                                    _id,
                                    0
                                    );

                                // The date manager may adjust the game's date, so the date read
                                // back afterwards, not date_du_match, is what the round's
                                // last-game date tracks.
                                gestionnaire.DeterminerDateDuMatch(match_playoffs);

                                // On recherche la derniere date pour mettre l'evenement de fin après
                                if (derniere_date_de_match.CompareTo(match_playoffs.DateDuMatch) < 0)
                                {
                                    derniere_date_de_match = match_playoffs.DateDuMatch;
                                }

                                // On persiste le match en Base
                                Calendrier_SVC.PersisterUnMatch(match_playoffs);

                                // On récupère sa dernière id pour persister le fait que c'est un match de playoffs
                                int id_rencontre_persistee = match_playoffs.IdMatch;

                                // After PersisterUnMatch the game's IdMatch is used to link it to
                                // this phase, round, year, conference, series index and game
                                // number. Those are the same filters that the result queries of
                                // the other two methods apply.
                                Calendrier_SVC.AjouterPlayoffsCorrespondance(
                                    competition.Id,
                                    id_rencontre_persistee,
                                    (byte)nb_rencontres_ajoutees,
                                    (byte)(index_bracket),
                                    tour_initial,
                                    annee,
                                    idt_conference,
                                    0,
                                    _id);

                                // On ajoute l'evenement si on est supérieur au nombre du milieu
                                double mid = (double)nb_matchs_par_serie / 2.0;

                                // mid is 3.5 for a seven-game series, so games 4 to 7 each get a
                                // VerifierPlayoff event, the earliest games where a series can be
                                // decided. The equality test covers a one-game series, which would
                                // otherwise get no event.
                                if (nb_rencontres_ajoutees > mid || (nb_matchs_par_serie == 1))
                                {
                                    // The event is set one day after the game's nominal date,
                                    // which can differ from the date the manager assigned.
                                    DateTime date_evenement = date_correspondante.AddDays(1);
                                    Evenements_SVC.AjouterEvenement(
                                        0,
                                        date_evenement.Day,
                                        date_evenement.Month,
                                        date_evenement.Year,
                                        new VerifierPlayoff(),
                                        competition.Id,
                                        (int)index_bracket,
                                        (int)tour_initial,
                                        id_rencontre_persistee,
                                        idt_conference,
                                        Id);
                                }

                            }
                        }
                        // The index advances even when a series was skipped, so every index up to
                        // the highest bracket index is visited once.
                        index_bracket++;
                    }
                }

                // On ajoute l'evenement de fin de tour
                derniere_date_de_match = derniere_date_de_match.AddDays(2);
                // The end-of-round event falls two days after the latest game date found. If no
                // series was created, that date is still the default DateTime value and the event
                // lands two days after it.
                Evenements_SVC.AjouterEvenement(
                     0,
                     derniere_date_de_match.Day,
                     derniere_date_de_match.Month,
                     derniere_date_de_match.Year,
                     new FinTourPhase(),
                     competition.Id,
                     (int)tour_initial,
                    Id);

                // Advancement is updated with this phase's order only after all games and events
                // of the first round exist.
                Competitions_SVC.UpdateAvancementChampionnat(competition.Id, Ordre);
                #endregion

            }
            catch (Exception e)
            {
                // Logged and swallowed like the other entry points, so series created before an
                // exception remain persisted.
                Monitoring.Exception(e, GetType() + " > " + MethodInfoHelper.GetCurrentMethod(), Partie_Memoire.DateActuelle);
            }
        }

        /// <summary>
        /// Creer un tour suivant.
        /// </summary>
        /// <param name="competition"></param>
        /// 
        private void CreerTourSuivantNBA(Competition competition, byte tour, byte ancien_tour)
        {
            // Builds a later round: for each conference, series i of the new round pairs the
            // winners of series 2i and 2i+1 of the finished round, sets home advantage from
            // conference standings, and persists seven games per series, then schedules either an
            // end-of-round or an end-of-phase event.
            try
            {
                // annee must match the year stored on the finished round's correspondence rows,
                // because the winner queries filter on it.
                short annee = Classements_SVC.GetLatestYearFromCompetitionOrYearStart(competition);
                // Variables
                DateTime derniere_date_de_match = new DateTime();

                // On reporte cette date à dans 1 jour, au cas où.
                DateTime date_premier_match = Partie_Memoire.DateActuelle.AddDays(1);

                // ecartMatchs is a local spacing of 7 passed to the date manager; the adjustments
                // further down change only the phase's _ecartMatchs field.
                int nb_matchs_par_serie = 7, ecartMatchs = 7;


                #region ON CRÉE UN CALENDRIER UNIQUE POUR LES PLAYOFFS

                // On determine le nombre de matchs du tour
                int nb_matchs = Calendrier_CONSTANTES.RechercherNombreDeMatchsDepuisLeTour(tour);
                // The connection is taken from Connexion_Bdd; Item1 runs both queries and Item2
                // decides whether the connection is reset at the end.
                LibBDD.DatabaseInfos val_bdd = Connexion_Bdd.getCurrentSQLiteConnection();

                // On tente d'approximer la date de fin de la compet
                DateTime date_fin_competition_necessaire = RechercherDateDeFinDeLaCompetitionEstimee(
                    competition, date_premier_match, tour, annee);
                DateTime date_necessaire_fin_competition = new DateTime(
                                                               annee + 1, LibCONSTANTES.Parties.Partie_CONSTANTES.DATE_FIN_SAISON.Month,
                                                                   LibCONSTANTES.Parties.Partie_CONSTANTES.DATE_FIN_SAISON.Day)
                                                               .AddDays(-4);

                // Same start-date shift as for the first round: if the estimated end reaches the
                // target and the first game is more than three days out, the start is pulled back
                // to three days from today.
                if (date_fin_competition_necessaire >= date_necessaire_fin_competition &&
                    date_premier_match - Partie_Memoire.DateActuelle > TimeSpan.FromDays(3))
                {
                    int jours_a_reculer = Convert.ToInt32(Math.Round((date_premier_match - Partie_Memoire.DateActuelle).TotalDays)) - 3;
                    date_premier_match = date_premier_match.AddDays(-jours_a_reculer);
                    date_fin_competition_necessaire = date_fin_competition_necessaire.AddDays(-jours_a_reculer);
                }
                // Same stepped reduction of the shared _ecartMatchs field as in the first round,
                // applied again for this round if the schedule still overruns.
                if (_ecartMatchs >= 2 && date_fin_competition_necessaire >= date_necessaire_fin_competition)
                {
                    if (date_fin_competition_necessaire - date_necessaire_fin_competition > TimeSpan.FromDays(10)
                        && _ecartMatchs > 2)
                    {
                        _ecartMatchs -= 2;
                    }
                    else if (date_fin_competition_necessaire - date_necessaire_fin_competition > TimeSpan.FromDays(4)
                        && _ecartMatchs > 3)
                    {
                        _ecartMatchs -= 2;
                    }
                    else if (_ecartMatchs > 1)
                    {
                        _ecartMatchs--;
                    }
                }

                // Variables pour le calendrier
                DeterminerDateMatch gestionnaire = new DeterminerDateMatch(new List<int>(), -3, ecartMatchs, true);

                // On recupere toutes les divisions
                List<ConferenceChampionnat> list_conferences = CompetitionsClubs_SVC.RechercherLesConferencesDuChampionnat(_idCompetition);
                // Rounds after the first are built inside each conference separately, so pairings
                // never mix teams from two conferences.
                for (int con = 0; con < list_conferences.Count; con++)
                {
                    int idt_conference = list_conferences[con].Id;
                    // On ajoute la (les) première(s) rencontre(s)
                    for (int i = 0; i < nb_matchs; i++)
                    {
                        // On récupère les deux ids du match
                        DateTime date_correspondante = date_premier_match;
                        // (Ici, C'est la même logique que pour les deux cartes précédentes, c'est en rapport avec les brackets)
                        int index_debut = i * 2;
                        // Worked example: for new series i = 1, the winners of finished series 2
                        // and 3 meet; for i = 0, those of series 0 and 1.
                        int index_fin = (i * 2) + 1;

                        // The winner ids start at 0 and stay 0 if a feeding series has no played
                        // games, because then no row is read.
                        int eq_gagnante1 = 0, eq_gagnante2 = 0;
                        int gagneur_score = 0;
                        int perdant_score = 0;
                        int[] ids_equipes = new int[2];

                        // Reads the games of the first feeding series, filtered by this phase's id
                        // and the finished round, not the new round.
                        using (var command = new SQLiteCommand("SELECT" +
                                                                       " DYN_calendrier.equipe_home," +
                                                                       " DYN_calendrier.equipe_away," +
                                                                       " DYN_playoff_correspondance.id_match," +
                                                                       " DYN_resultat.home_score," +
                                                                       " DYN_resultat.away_score" +
                                                                       " FROM DYN_playoff_correspondance," +
                                                                       " DYN_resultat," +
                                                                       " DYN_calendrier" +
                                                                       " WHERE DYN_calendrier.match_id=DYN_playoff_correspondance.id_match" +
                                                                       " AND DYN_playoff_correspondance.conference=@conference" +
                                                                       " AND DYN_playoff_correspondance.id_match IN (SELECT id_match FROM DYN_resultat) " +
                                                                       " AND DYN_resultat.id_match = DYN_playoff_correspondance.id_match " +
                                                                       " AND DYN_playoff_correspondance.id_competition=@id_competition" +
                                                                       " AND DYN_playoff_correspondance.id_phase=@id_phase" +
                                                                       " AND DYN_playoff_correspondance.tour=@tour" +
                                                                      " AND DYN_playoff_correspondance.annee = @annee" +
                                                                      " AND DYN_playoff_correspondance.index_match=@index_match"
                                                                  , val_bdd.Item1))
                        {
                            command.Parameters.AddWithValue("@conference", idt_conference);
                            command.Parameters.AddWithValue("@id_competition", competition.Id);
                            command.Parameters.AddWithValue("@id_phase", Id);
                            // ancien_tour, the finished round, is used here because the new
                            // round's games do not exist yet.
                            command.Parameters.AddWithValue("@tour", ancien_tour);
                            command.Parameters.AddWithValue("@annee", annee);
                            // index_debut selects the even-numbered feeding series; the second
                            // query uses index_fin for the odd one.
                            command.Parameters.AddWithValue("@index_match", index_debut);

                            using (var r = command.ExecuteReader())
                            {
                                //On utilise le nombre de victoires
                                gagneur_score = 0;
                                perdant_score = 0;
                                // The tallies and team ids are reset inside each query, so the two
                                // feeding series are counted independently even though they share
                                // these variables.
                                ids_equipes = new int[2];

                                int j = 0;
                                while (r.Read())
                                {
                                    if (j == 0)
                                    {
                                        ids_equipes[0] = Convert.ToInt32(r["equipe_home"]);
                                        ids_equipes[1] = Convert.ToInt32(r["equipe_away"]);
                                    }
                                    int home_score = Convert.ToInt32(r["home_score"]);
                                    int away_score = Convert.ToInt32(r["away_score"]);

                                    // Same win counting as in the ranking method: gagneur_score
                                    // tracks the first row's home team and perdant_score its away
                                    // team, whichever side they play in later rows.
                                    if (home_score > away_score)
                                    {
                                        if (ids_equipes[0] == Convert.ToInt32(r["equipe_home"]))
                                            gagneur_score += 1;
                                        else
                                            perdant_score += 1;
                                    }
                                    else
                                    {
                                        if (ids_equipes[1] == Convert.ToInt32(r["equipe_away"]))
                                            perdant_score += 1;
                                        else
                                            gagneur_score += 1;
                                    }
                                    j++;
                                }

                                r.Close();

                                // A tie, including 0 to 0 for a series with no results, makes
                                // ids_equipes[1] the winner.
                                if (gagneur_score > perdant_score)
                                {
                                    eq_gagnante1 = ids_equipes[0];
                                }
                                else
                                {
                                    eq_gagnante1 = ids_equipes[1];
                                }
                            }
                        }


                        // Like the first query, this one filters on id_phase, so rows from another
                        // phase with the same competition, round, year, conference and index are
                        // not counted.
                        using (var command = new SQLiteCommand("SELECT" +
                                                               " DYN_calendrier.equipe_home," +
                                                               " DYN_calendrier.equipe_away," +
                                                               " DYN_playoff_correspondance.id_match," +
                                                               " DYN_resultat.home_score," +
                                                               " DYN_resultat.away_score" +
                                                               " FROM DYN_playoff_correspondance," +
                                                               " DYN_resultat," +
                                                               " DYN_calendrier" +
                                                                " WHERE DYN_calendrier.match_id=DYN_playoff_correspondance.id_match" +
                                                                " AND DYN_playoff_correspondance.conference=@conference" +
                                                               " AND DYN_playoff_correspondance.id_match IN (SELECT id_match FROM DYN_resultat) " +
                                                                " AND DYN_resultat.id_match = DYN_playoff_correspondance.id_match " +
                                                                " AND DYN_playoff_correspondance.id_competition=@id_competition" +
                                                               " AND DYN_playoff_correspondance.id_phase=@id_phase" +
                                                               " AND DYN_playoff_correspondance.tour=@tour" +
                                                               " AND DYN_playoff_correspondance.annee = @annee" +
                                                               " AND DYN_playoff_correspondance.index_match = @index_match"
                                                               , val_bdd.Item1))
                        {
                            command.Parameters.AddWithValue("@conference", idt_conference);
                            command.Parameters.AddWithValue("@id_competition", competition.Id);
                            command.Parameters.AddWithValue("@id_phase", Id);
                            command.Parameters.AddWithValue("@tour", ancien_tour);
                            command.Parameters.AddWithValue("@annee", annee);
                            // Second feeding series, counted the same way.
                            command.Parameters.AddWithValue("@index_match", index_fin);

                            using (var r = command.ExecuteReader())
                            {
                                //On utilise le nombre de victoires
                                gagneur_score = 0;
                                perdant_score = 0;
                                ids_equipes = new int[2];

                                int j = 0;
                                while (r.Read())
                                {
                                    if (j == 0)
                                    {
                                        ids_equipes[0] = Convert.ToInt32(r["equipe_home"]);
                                        ids_equipes[1] = Convert.ToInt32(r["equipe_away"]);
                                    }
                                    int home_score = Convert.ToInt32(r["home_score"]);
                                    int away_score = Convert.ToInt32(r["away_score"]);

                                    if (home_score > away_score)
                                    {
                                        if (ids_equipes[0] == Convert.ToInt32(r["equipe_home"]))
                                            gagneur_score += 1;
                                        else
                                            perdant_score += 1;
                                    }
                                    else
                                    {
                                        if (ids_equipes[1] == Convert.ToInt32(r["equipe_away"]))
                                            perdant_score += 1;
                                        else
                                            gagneur_score += 1;
                                    }
                                    j++;
                                }

                                r.Close();

                                // The winner of the odd feeding series becomes the second team of
                                // the new series.
                                if (gagneur_score > perdant_score)
                                {
                                    eq_gagnante2 = ids_equipes[0];
                                }
                                else
                                {
                                    eq_gagnante2 = ids_equipes[1];
                                }
                            }
                        }


                        // On récupère l'équipe en avantage du terrain
                        int position1 = Classements_DAO.RechercherPositionConference(eq_gagnante1, competition.Id, annee, Id);
                        // Home advantage comes from each winner's conference position for this
                        // phase, competition and year; the smaller position wins it, and equal
                        // positions favour the second winner.
                        int position2 = Classements_DAO.RechercherPositionConference(eq_gagnante2, competition.Id, annee, Id);

                        int avantage = 0;
                        int loser = 0;
                        int avantage_x = 0;
                        int loser_x = 0;
                        // The _x pair reverses home and away for games 3, 4 and 6, keeping the
                        // 2-2-1-1-1 pattern.
                        if (position1 < position2)
                        {
                            avantage = eq_gagnante1;
                            loser = eq_gagnante2;
                            avantage_x = eq_gagnante2;
                            loser_x = eq_gagnante1;
                        }
                        else
                        {
                            avantage = eq_gagnante2;
                            loser = eq_gagnante1;
                            avantage_x = eq_gagnante1;
                            loser_x = eq_gagnante2;
                        }


                        // On crée le match de chaque autre face
                        // Et ensuite les matchs suivants
                        for (int nb_rencontres_ajoutees = 1; nb_rencontres_ajoutees <= nb_matchs_par_serie; nb_rencontres_ajoutees++)
                        {
                            // On créée la date comme il faut
                            int eq1 = avantage;
                            int eq2 = loser;
                            // Il faut placer 1 entre les traditionnels V O V O V
                            int date_space = 2;
                            // Same schedule as the first round: two days between games, restarting
                            // from date_premier_match for every series so they run in parallel.
                            if (nb_rencontres_ajoutees == 3 || nb_rencontres_ajoutees == 4 || nb_rencontres_ajoutees == 6)
                            {
                                eq1 = avantage_x;
                                eq2 = loser_x;
                            }
                            date_correspondante = date_correspondante.AddDays(date_space);

                            // On crée le match
                            DateTime date_du_match = date_correspondante;

                            // The home arena is read from eq1 looked up as a club team, whose
                            // IdSalle is taken with no other type check.
                            EquipeClub eqd = EquipesClubs_SVC.RechercherEquipeParId(eq1);
                            CalendrierMatch match_playoffs = new CalendrierMatch(
                                competition.Id,
                                eq1,
                                eq2,
                                eqd.IdSalle,
                                date_du_match,
                                competition.ChampionnatPays,
                                0,
                                0,
                                competition.TypeCompetition,
                                tour,
                                0,
                                _id,
                                0
                                );

                            // The date read after the manager runs feeds the last-game date used
                            // for the closing event.
                            gestionnaire.DeterminerDateDuMatch(match_playoffs);

                            // On recherche la derniere date pour mettre l'evenement de fin après
                            if (derniere_date_de_match.CompareTo(match_playoffs.DateDuMatch) < 0)
                            {
                                derniere_date_de_match = match_playoffs.DateDuMatch;
                            }

                            // On persiste le match en Base
                            Calendrier_SVC.PersisterUnMatch(match_playoffs);

                            // On récupère sa dernière id pour persister le fait que c'est un match de playoffs
                            int id_rencontre_persistee = match_playoffs.IdMatch;

                            // The correspondence row stores the new round and series index i, so
                            // the next call can read this series back as 2i or 2i+1 of its own
                            // finished round.
                            Calendrier_SVC.AjouterPlayoffsCorrespondance(
                                competition.Id,
                                id_rencontre_persistee,
                                (byte)nb_rencontres_ajoutees,
                                (byte)(i),
                                tour,
                                annee,
                                idt_conference,
                                0,
                                _id);

                            double mid = (double)nb_matchs_par_serie / 2.0;

                            // From game four of a seven-game series, each game gets a
                            // VerifierPlayoff event the day after its nominal date, carrying
                            // series index, round, match id, conference and phase.
                            if (nb_rencontres_ajoutees > mid || (nb_matchs_par_serie == 1))
                            {
                                DateTime date_evenement = date_correspondante.AddDays(1);
                                Evenements_SVC.AjouterEvenement(
                                    0,
                                    date_evenement.Day,
                                    date_evenement.Month,
                                    date_evenement.Year,
                                    new VerifierPlayoff(),
                                    competition.Id,
                                    (int)i,
                                    (int)tour,
                                    id_rencontre_persistee,
                                    idt_conference,
                                    _id);
                            }
                        }
                    }
                }


                // On ajoute l'evenement de fin de tour

                derniere_date_de_match = derniere_date_de_match.AddDays(1);

                // Si on n'est pas en grande finale, on crée l'événement de fin de tour
                if (tour != 80 && (_tourMax == 0 || Calendrier_CONSTANTES.RechercherTourSuivant(tour) <= _tourMax))
                {
                    // An end-of-round event is scheduled only when this round is not 80 and the
                    // round after it stays within _tourMax (0 meaning no cap), mirroring the check
                    // that decides whether CreerCalendrierTourSuivant builds another round. It
                    // falls one day after the last game, against two days for the first round.
                    Evenements_SVC.AjouterEvenement(
                         0,
                         derniere_date_de_match.Day,
                         derniere_date_de_match.Month,
                         derniere_date_de_match.Year,
                         new FinTourPhase(),
                         competition.Id,
                         (int)tour,
                        Id);
                }
                // Sinon on crée l'événement de fin de phase
                else
                {
                    // Otherwise this is the last round of the phase, so a FinPhase event closes
                    // the phase on the day after the latest game instead of asking for another
                    // round.
                    Evenements_SVC.AjouterEvenement(
                        0,
                        derniere_date_de_match.Day,
                        derniere_date_de_match.Month,
                        derniere_date_de_match.Year,
                        new FinPhase(),
                        _idCompetition,
                        Id);
                }


                // DISPOSE
                if (val_bdd.Item2)
                    Connexion_Bdd.resetCurrentSQLiteConnection();
                #endregion
            }
            catch (Exception e)
            {
                // On an exception the connection reset above is not reached; the error is logged
                // with the current game date and not rethrown.
                Monitoring.Exception(e, GetType() + " > " + MethodInfoHelper.GetCurrentMethod(), Partie_Memoire.DateActuelle);
            }
        }

        #endregion



        // ATTRIBUTS STATIQUES
        #region Attributs Statiques

        /// <summary>
        /// Le nom de la phase.
        /// </summary>
        public override string NomPhase { get { return Localisation.GetStringFromResources("PLAYOFFS"); } }

        /// <summary>
        /// Le format de la phase.
        /// </summary>
        public override string DescriptionFormat { get { return Localisation.GetStringFromResources("PHASE_NBA_PLAYOFFS_FORMAT"); } }

        /// <summary>
        /// La description de la phase.
        /// </summary>
        public override string DescriptionPhase { get { return Localisation.GetStringFromResources("PHASE_NBA_PLAYOFFS_DESCRIPTION"); } }

        /// <summary>
        /// La description de la qualification pour la phase.
        /// </summary>
        public override string DescriptionQualificationDebut { get { return Localisation.GetStringFromResources("PHASE_NBA_PLAYOFFS_QUALIFICATION_DEBUT"); } }

        /// <summary>
        /// La description de la redélégation pour la phase.
        /// </summary>
        public override string DescriptionQualificationFin { get { return Localisation.GetStringFromResources("PHASE_NBA_PLAYOFFS_QUALIFICATION_FIN"); } }

        #endregion
    }
}
