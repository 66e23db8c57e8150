/*
 * Builds and ranks an elimination phase whose field is chosen from conference results. Conference
 * winners qualify first, and the places left up to 68 go to the best remaining RPI. The eight
 * lowest-RPI qualifiers, four winners and four others, are split out for the opening round's
 * brackets. CreerCalendrierPhase starts the chain by passing the TOUR_FIN_DE_POULE sentinel, which
 * makes CreerCalendrierTourSuivant build that opening round; later calls with a finished round
 * build either the first main round or a following round. Each round builder reads brackets from
 * _listeBrackets, generating defaults when none exist, resolves the two teams of each bracket
 * pair, persists every series game with its playoff correspondence row, and queues verification
 * and end-of-round events. RetournerLeClassementFinalDeLaPhase replays the stored results back
 * from the final to rank the teams, and each scheduling and lookup method catches and logs its own
 * exceptions instead of throwing.
 */
using System.Linq;
using LibCONSTANTES.Calendriers;
using LibMEMOIRE.Partie;
using LibMETIER.Calendrier;
using LibMETIER.Classements;
using LibMETIER.Competitions;
using LibMETIER.Competitions.Clubs;
using LibMETIER.Competitions.Phases;
using LibMETIER.Equipes;
using LibMETIER.Equipes.Clubs;
using LibSVC.Calendriers;
using LibSVC.Classements;
using LibSVC.Competitions.Clubs;
using LibSVC.Equipes;
using LibTRANSVERSE.Helper;
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using LibSVC.Evenements;


namespace LibSVC.Competitions.Phases.PhasesEliminations
{
    /// <summary>
    /// Fields such as _listeBrackets, _nombreMatchs, _nombreMatchsFinale, _nombreEquipesTotal,
    /// _ordre and _id are inherited, not declared here; this class keeps no state beyond its
    /// constants.
    /// </summary>
    public class PhaseFinaleNCAA : PhasePlayoffs
    {
        #region Constantes

        /// <summary>
        /// Sentinel passed by CreerCalendrierPhase as the finished round;
        /// CreerCalendrierTourSuivant maps it straight to CreerFirstFour instead of asking for a
        /// following round.
        /// </summary>
        private const byte TOUR_FIN_DE_POULE = 150;
        /// <summary>
        /// When the successor of a finished round equals this code, CreerPremierTourTournoiFinal
        /// runs; it is also the tour used to filter that method's brackets.
        /// </summary>
        private const byte TOUR_PREMIER_TOUR_FINALE = 20;
        /// <summary>
        /// Successor value meaning no round follows: CreerCalendrierTourSuivant then schedules
        /// nothing, and CreerTourSuivantTournoiFinal closes with FinPhase instead of FinTourPhase.
        /// </summary>
        private const byte TOUR_INCONNU = 200;
        /// <summary>
        /// Round where RetournerLeClassementFinalDeLaPhase starts its backward walk, and the round
        /// searched for a conference final in RechercherVainqueurConferenceNCAA.
        /// </summary>
        private const byte TOUR_FINALE = 80;
        /// <summary>
        /// Lowest round the ranking walk still reads, included because the posteriority check is
        /// called with true.
        /// </summary>
        private const byte TOUR_TOURNOI_FINAL_ENTREZ = 10;
        /// <summary>
        /// Total field size; the non-winner places are this minus the winners, so 32 conference
        /// winners leave 36 places.
        /// </summary>
        private const int TAILLE_PHASE_FINAL_NCAA = 68;

        #endregion
        #region Constructeur        

        /// <summary>
        /// Loads the phase from the current database row through the PhasePlayoffs constructor.
        /// </summary>
        public PhaseFinaleNCAA(SQLiteDataReader r) : base(r)
        {
        }

        #endregion
        #region Méthodes génériques

        public override void CreerCalendrierPhase(Competition competition)
        {
            // Round 150 is not a scheduled round; it only tells CreerCalendrierTourSuivant that
            // scheduling starts from nothing, so the opening round is built first.
            CreerCalendrierTourSuivant(competition, TOUR_FIN_DE_POULE, 0);
        }

        /// <summary>
        /// On Crée les matchs au tour suivant en fonction du tour actuel 
        /// le tour actuel dans le cas de la création du calendrier est le tour fin de poule qui n'existe pas
        /// </summary>
        public override void CreerCalendrierTourSuivant(Competition competition, byte tour_termine, int id_conference)
        {
            // Errors raised here, such as in the successor lookup, are logged with the current
            // game date and not rethrown; the round builders also catch their own errors.
            try
            {
                if (tour_termine == TOUR_FIN_DE_POULE)
                {
                    CreerFirstFour(competition);
                }
                else
                {
                    byte tour;
                    tour = Calendrier_CONSTANTES.RechercherTourSuivant(tour_termine);
                    // The first main round is built from rankings and opening-round winners, any
                    // other known successor only from winners of the finished round, and
                    // TOUR_INCONNU ends scheduling with nothing added.
                    if (tour == TOUR_PREMIER_TOUR_FINALE)
                    {
                        CreerPremierTourTournoiFinal(competition);
                    }
                    else if (tour != TOUR_INCONNU)
                    {
                        // The finished round is passed along so default brackets for the new round
                        // can be generated from it when none are loaded.
                        CreerTourSuivantTournoiFinal(competition, tour, tour_termine);
                    }
                }
            }
            catch (Exception e)
            {
                Monitoring.Exception(e, GetType().ToString() + " > " + MethodInfoHelper.GetCurrentMethod(nameof(CreerCalendrierTourSuivant)), Partie_Memoire.DateActuelle);
            }
        }

        /// <summary>
        /// Appends teams to the caller's list, best first, by replaying stored series results:
        /// starting at TOUR_FINALE it adds the champion, then each round's losers in bracket-index
        /// order, stepping back one round at a time down to TOUR_TOURNOI_FINAL_ENTREZ. The same
        /// list instance is returned, also when an error stops the walk midway.
        /// </summary>
        public override List<int> RetournerLeClassementFinalDeLaPhase(List<int> classement)
        {
            try
            {
                // Item1 is the connection queried below; Item2 says whether the connection must be
                // reset after the loop.
                var l_databaseInfos = LibBDD.Connexion_Bdd.getCurrentSQLiteConnection();

                int id_competition = _idCompetition;
                // The latest season year restricts the query to this season's playoff
                // correspondence rows.
                short annee = Classements_SVC.GetLatestYearFromCompetitionOrYearStart(IdCompetition);
                byte tour = TOUR_FINALE;
                while (Calendrier_CONSTANTES.EstCeQueLeTourEstPosterieur(tour, TOUR_TOURNOI_FINAL_ENTREZ, true))
                {
                    // The round's series count sizes the winner and loser arrays; slots never
                    // filled stay 0 and are skipped when appending.
                    int nombre_matchs = Calendrier_CONSTANTES.RechercherNombreDeMatchsDepuisLeTour(tour);

                    // i is the bracket index of the series being read, from 0 up to the series
                    // count minus one.
                    int i = 0;
                    int[] vainqueur = new int[nombre_matchs];
                    int[] perdant = new int[nombre_matchs];

                    while (i < nombre_matchs)
                    {
                        // Returns one row per played game of the series at this bracket index; the
                        // join on DYN_resultat and the IN clause keep only games that already have
                        // a result.
                        string requete = "SELECT DYN_calendrier.equipe_home, DYN_calendrier.equipe_away,DYN_playoff_correspondance.id_match,DYN_resultat.home_score, DYN_resultat.away_score  FROM DYN_playoff_correspondance, DYN_resultat, DYN_calendrier "
                                         + "WHERE DYN_calendrier.match_id=DYN_playoff_correspondance.id_match "
                                         + "AND DYN_playoff_correspondance.id_match IN (SELECT id_match FROM DYN_resultat) "
                                         + "AND DYN_resultat.id_match = DYN_playoff_correspondance.id_match "
                                         + "AND DYN_playoff_correspondance.id_competition=@id_competition "
                                         + "AND DYN_playoff_correspondance.tour=@tour "
                                         + "AND DYN_playoff_correspondance.annee=@annee "
                                         + "AND DYN_playoff_correspondance.id_phase=@id_phase "
                                         + "AND DYN_playoff_correspondance.index_match=@index_match";

                        // One command and one reader per bracket index, both disposed before the
                        // next index is queried.
                        using (var commande = new SQLiteCommand(requete, l_databaseInfos.Item1))
                        {
                            commande.Parameters.AddWithValue("@id_competition", id_competition);
                            commande.Parameters.AddWithValue("@tour", tour);
                            commande.Parameters.AddWithValue("@annee", annee);
                            commande.Parameters.AddWithValue("@id_phase", Id);
                            commande.Parameters.AddWithValue("@index_match", i);

                            using (var reader = commande.ExecuteReader())
                            {
                                // victoire_home counts wins of the team that was home in the first
                                // row read, victoire_away those of its opponent, whatever the
                                // venue of later games.
                                int victoire_home = 0;
                                int victoire_away = 0;
                                int[] id_equipes = new int[2];
                                int j = 0;

                                while (reader.Read())
                                {
                                    // The first row fixes which team is index 0 and which is index
                                    // 1; the query sets no row order, but the tallies do not
                                    // depend on it.
                                    if (j == 0)
                                    {
                                        id_equipes[0] = Convert.ToInt32(reader["equipe_home"]);
                                        id_equipes[1] = Convert.ToInt32(reader["equipe_away"]);
                                    }

                                    int score_home = Convert.ToInt32(reader["home_score"]);
                                    int score_away = Convert.ToInt32(reader["away_score"]);

                                    // Example, three games with A home in the first row: A wins at
                                    // home so the home tally is 1; B wins at home 75-70, its home
                                    // id differs from A, so the away tally is 1; A then loses at
                                    // home 60-65, the else branch finds B still away, and the away
                                    // tally reaches 2, so B wins.
                                    if (score_home > score_away)
                                    {
                                        if (id_equipes[0] == Convert.ToInt32(reader["equipe_home"]))
                                        {
                                            victoire_home++;
                                        }
                                        else
                                        {
                                            victoire_away++;
                                        }
                                    }
                                    else
                                    {
                                        // Reached when the home side did not score more, so a tie
                                        // counts as an away win; an away id different from team 1
                                        // means team 0 played away and won.
                                        if (id_equipes[1] != Convert.ToInt32(reader["equipe_away"]))
                                        {
                                            victoire_home++;
                                        }
                                        else
                                        {
                                            victoire_away++;
                                        }
                                    }

                                    j++;
                                }

                                reader.Close();

                                // An even tally, including 0-0 when no game was read, sends team 1
                                // through as the winner.
                                if (victoire_home > victoire_away)
                                {
                                    vainqueur[i] = id_equipes[0];
                                    perdant[i] = id_equipes[1];
                                }
                                else
                                {
                                    vainqueur[i] = id_equipes[1];
                                    perdant[i] = id_equipes[0];
                                }

                                i++;

                                // No row at all leaves both ids at 0; the round is then treated as
                                // finished and the remaining bracket indexes of this round are not
                                // queried.
                                if (id_equipes[0] == 0 && id_equipes[1] == 0)
                                {
                                    i = nombre_matchs;
                                }
                            }
                        }
                    }


                    // Only a single-series round can add a winner, which places the champion ahead
                    // of the final's loser.
                    if (nombre_matchs == 1 && vainqueur[0] != 0)
                    {
                        classement.Add(vainqueur[0]);
                    }
                    // Losers of one round are appended in bracket-index order, and zero ids from
                    // empty slots are dropped.
                    for (int j = 0; j < perdant.Length; j++)
                    {
                        if (perdant[j] > 0)
                        {
                            classement.Add(perdant[j]);
                        }
                    }

                    // When there is no earlier round the lookup hands back the same round, and
                    // tour becomes 0 so that round is not read again.
                    byte tour_precedent = Calendrier_CONSTANTES.RechercherTourPrecedent(tour, true);
                    if (tour_precedent != tour)
                    {
                        tour = tour_precedent;
                    }
                    else
                    {
                        tour = 0;
                    }
                }

                // The connection is reset only when Item2 is set; otherwise it is left as it was.
                if (l_databaseInfos.Item2)
                {
                    LibBDD.Connexion_Bdd.resetCurrentSQLiteConnection();
                }
            }
            catch (Exception e)
            {
                Monitoring.Exception(e, GetType().ToString() + " > " + MethodInfoHelper.GetCurrentMethod(nameof(RetournerLeClassementFinalDeLaPhase)), Partie_Memoire.DateActuelle);
            }

            return classement;
        }

        #endregion
        #region Méthodes privées

        /// <summary>
        /// Schedules the first main round: the bracket pairs of TOUR_PREMIER_TOUR_FINALE take their
        /// teams either by position from the qualifiers outside the opening round or from the
        /// previous round, and each pair plays _nombreMatchs games with alternating hosts. Each
        /// game is persisted with its correspondence row, the later games of each series get a
        /// VerifierPlayoff event the next day, and one FinTourPhase event is queued the day after
        /// the latest game. On error the exception is logged and games already persisted stay.
        /// </summary>
        public void CreerPremierTourTournoiFinal(Competition competition)
        {
            try
            {
                // Starts at DateTime.MinValue so the first scheduled game becomes the latest date;
                // if no pair is scheduled it stays there and FinTourPhase is dated one day after
                // it.
                DateTime date_derniere_partie = new DateTime();

                int id_competition = competition.Id;
                // Season year used for every correspondence row and event lookup of this round.
                short annee = Classements_SVC.GetLatestYearFromCompetitionOrYearStart(competition);

                // On cherche la phase précédant les playoffs
                PhaseCompetition PhaseReguliere = competition.Regles.RechercherPhaseDepuisIndex((byte)(_ordre - 1));
                // Games per series, not the number of series, which is derived from the brackets
                // below.
                int NombreMatchs = _nombreMatchs;

                // On récupère la première date possible pour le tour, qui sera soit le jeudi soit le samedi ou le mardi.
                DateTime date = RechercherDateDebutPhase(competition, annee);
                // Moves the start to the first Tuesday, Thursday or Saturday at or after the phase
                // start, so a Wednesday start becomes Thursday; every series of the round begins
                // from this date.
                while (date.DayOfWeek != DayOfWeek.Saturday && date.DayOfWeek != DayOfWeek.Tuesday && date.DayOfWeek != DayOfWeek.Thursday)
                {
                    date = date.AddDays(1);
                }

                int i = 0;
                byte tour = TOUR_PREMIER_TOUR_FINALE;
                // Brackets already loaded for the phase are reused as they are; only an empty
                // result for this round triggers default generation with the phase's total team
                // count.
                var listeCompetitionBrackets = _listeBrackets.Where(u => u.Tour == tour).ToList();

                // S'il n'y a pas encore de bracket pour la phase et le tour donné, on en génère
                if (listeCompetitionBrackets == null || listeCompetitionBrackets.Count == 0)
                {
                    listeCompetitionBrackets = CompetitionBrackets_SVC.GenererDesBracketsPremierTourParDefaut(competition.Id, tour, this, PhaseReguliere, NombreEquipesTotal, 0, 0);
                }

                // The series count is the highest bracket index plus one, so indexes 0 to 15 give
                // 16 series; at least one bracket is required here.
                int nombreMatchs = listeCompetitionBrackets.OrderByDescending(u => u.IndexMatch).FirstOrDefault().IndexMatch + 1;
                // Persisted matches and events use the round code stored on the brackets.
                tour = listeCompetitionBrackets[0].Tour;
                // Index 2 holds the qualifiers not sent to the opening round, sorted by RPI
                // descending; position-based brackets look their team up in it.
                List<ClassementConferenceNCAA>[] _equipes = RechercherLesEquipesQualifieesPourleTournoiFinal(competition);
                // All games of the round share this helper; its last argument is true here and in
                // CreerFirstFour but false in CreerTourSuivantTournoiFinal.
                DeterminerDateMatch c_date = new DeterminerDateMatch(new List<int>(), -3, 7, true);

                // Series are scheduled in index order, but each restarts from the same start date,
                // so all series of the round share one set of game days.
                while (i < nombreMatchs)
                {
                    // Pour chaque match, on récupère les deux équipes qui doivent jouer ensemble
                    List<CompetitionBracket> couple_de_brackets = (from u in listeCompetitionBrackets where u.IndexMatch == i orderby u.Id select u).ToList();

                    // A bracket index without exactly two brackets is skipped, leaving that series
                    // unscheduled.
                    if (couple_de_brackets != null && couple_de_brackets.Count == 2)
                    {
                        DateTime _date = date;
                        // Bracket 0 gives the nominal home team and bracket 1 the nominal away
                        // team, as ordered by bracket Id; the actual host of each game is decided
                        // below.
                        int id_equipe_home = RechercherIdEquipeQualifieeTournoiFinal(couple_de_brackets[0], PhaseReguliere, annee, _equipes[2]);
                        int id_equipe_away = RechercherIdEquipeQualifieeTournoiFinal(couple_de_brackets[1], PhaseReguliere, annee, _equipes[2]);
                        // The team records serve only to choose the venue of each game.
                        Equipe c_home = Equipes_SVC.RechercherEquipeParId(id_equipe_home);
                        Equipe c_away = Equipes_SVC.RechercherEquipeParId(id_equipe_away);
                        
                        // Envoi d'un email au human manager correspondant pour annoncer la qualification de son équipe
                        Phases_SVC.EnvoyerUnEmailPourLaQualificationLEquipe(competition, this, id_equipe_home);
                        // Each team of a scheduled pair triggers one qualification email, sent
                        // before any of its games is persisted.
                        Phases_SVC.EnvoyerUnEmailPourLaQualificationLEquipe(competition, this, id_equipe_away);
                        
                        // These positions are read from the current pair of brackets, and they
                        // decide which team hosts odd-numbered
                        // games.
                        short positionHome = couple_de_brackets[0].PositionEquipePhasePrecedente;
                        int positionAway = couple_de_brackets[1].PositionEquipePhasePrecedente;

                        // vérification des places afin de savoir quelle équipe reçoit selon le numéro du match
                        int Id_place1 = 0;
                        int Id_place2 = 0;
                        int Id_place1_home = 0;
                        int Id_place1_away = 0;

                        // Example: bracket 0 at position 3 and bracket 1 at position 14 with three
                        // games give hosts bracket-0 team, bracket-1 team, bracket-0 team; equal
                        // positions fall into the else branch, where the bracket-1 team hosts
                        // first.
                        if (positionHome < positionAway)
                        {
                            Id_place1_home = id_equipe_home;
                            Id_place1_away = id_equipe_away;

                            Id_place1 = id_equipe_away;
                            Id_place2 = id_equipe_home;
                        }
                        else
                        {
                            Id_place1_home = id_equipe_away;
                            Id_place1_away = id_equipe_home;

                            Id_place1 = id_equipe_home;
                            Id_place2 = id_equipe_away;
                        }

                        // n is the game number within the series. From a Thursday start, game 1 is
                        // Thursday, game 2 moves from Friday to Saturday and game 3 from Sunday to
                        // Tuesday, before DeterminerDateDuMatch is applied.
                        for (int n = 1; n <= NombreMatchs; n++)
                        {
                            var home = Id_place1_home;
                            var away = Id_place1_away;

                            if (n % 2 == 0)
                            {
                                home = Id_place1;
                                away = Id_place2;
                            }

                            // Par défaut, la salle est celle de l'équipe 2
                            Equipe stadeEquipe = c_away;

                            // L'équipe 1 reçoit
                            if (home == c_home.IdEquipe)
                            {
                                stadeEquipe = c_home;
                            }

                            // On recherche une des trois dates possibles
                            while (_date.DayOfWeek != DayOfWeek.Tuesday && _date.DayOfWeek != DayOfWeek.Thursday && _date.DayOfWeek != DayOfWeek.Saturday)
                            {
                                _date = _date.AddDays(1);
                            }

                            DateTime dateDuMatch = _date;
                            // The venue is the host's IdSalle when the host is an EquipeClub,
                            // otherwise 0.
                            CalendrierMatch match = new CalendrierMatch(id_competition, home, away, 
                                stadeEquipe is EquipeClub ? ((EquipeClub)stadeEquipe).IdSalle : 0, dateDuMatch, 
                                competition.ChampionnatPays, 0, 0, competition.TypeCompetition, tour, 0, _id, 0);

                            // The latest-date tracking and the events below read match.DateDuMatch
                            // after this call, not the local dateDuMatch.
                            c_date.DeterminerDateDuMatch(match);

                            // on cherche la date la plus tardive (car ces matchs sont joués en semaine)
                            if (date_derniere_partie.CompareTo(match.DateDuMatch) < 0)
                            {
                                date_derniere_partie = match.DateDuMatch;
                            }

                            // On enregistre le match et sa position dans la table des matchs de playoff pour un tour
                            Calendrier_SVC.PersisterUnMatch(match);
                            // The id is read only after PersisterUnMatch; the correspondence row
                            // links it to game n of series i in this round.
                            int id_match = match.IdMatch;
                            // Game number and series index are cast to byte, so both must stay
                            // below 256.
                            Calendrier_SVC.AjouterPlayoffsCorrespondance(id_competition, id_match, (byte)n, (byte)i, tour, annee, 0, 0, _id);

                            // On met un évènement de vérification le lendemain des derniers matchs de la série
                            double avantDernierEvenement = (double)(NombreMatchs / 2.0);
                            // With five games the threshold is 2.5, so games 3, 4 and 5 each get a
                            // check the day after; with two games only game 2 does, and a single
                            // game always does.
                            if ((n > avantDernierEvenement && NombreMatchs > 1) || NombreMatchs == 1)
                            {
                                DateTime dateEvenementVerification = match.DateDuMatch.AddDays(1);
                                Evenements_SVC.AjouterEvenement(0, dateEvenementVerification.Day, dateEvenementVerification.Month, dateEvenementVerification.Year,
                                    new Evenements.VerifierPlayoff(), id_competition, i, tour, id_match, 0, Id);
                            }

                            // on passe au lendemain
                            _date = _date.AddDays(1);
                        }
                    }

                    // i advances even when a pair was skipped, so it always matches the bracket
                    // IndexMatch.
                    i++;
                }

                // on met l'événement de fin de tour le lendemain de la dernière partie
                date_derniere_partie = date_derniere_partie.AddDays(1);

                // A single end-of-round event covers the whole round, carrying the round code read
                // from the brackets.
                Evenements_SVC.AjouterEvenement(0, date_derniere_partie.Day, date_derniere_partie.Month, date_derniere_partie.Year,
                    new Evenements.FinTourPhase(), id_competition, tour, Id);

                // On met à jour l'avancement du championnat
                Competitions_SVC.UpdateAvancementChampionnat(id_competition, Ordre);
            }
            catch(Exception e)
            {
                Monitoring.Exception(e, GetType().ToString() + " > " + MethodInfoHelper.GetCurrentMethod(nameof(CreerPremierTourTournoiFinal)), Partie_Memoire.DateActuelle);
            }
        }

        /// <summary>
        /// Schedules a round after the first main round: teams come from the previous round through
        /// the brackets of tour, the better regular-season standing hosts game 1, and the round
        /// with one series switches to _nombreMatchsFinale games with bonus 1 on its events. Games
        /// start from the current game date rather than the phase start date, and the round closes
        /// with FinPhase when no round follows, otherwise with FinTourPhase.
        /// </summary>
        public void CreerTourSuivantTournoiFinal(Competition competition, byte tour, byte ancien_tour)
        {
            try
            {
                short annee = Classements_SVC.GetLatestYearFromCompetitionOrYearStart(competition);

                // On cherche la phase précédant les playoffs
                PhaseCompetition PhaseReguliere = competition.Regles.RechercherPhaseDepuisIndex((byte)(_ordre - 1));

                // Starts at DateTime.MinValue so the first scheduled game becomes the latest date.
                DateTime date_derniere_partie = new DateTime();
                int id_competition = competition.Id;
                // Despite its name this holds the number of series in the round, from the round
                // code; a value of 1 marks the final.
                int NombreEquipes = Calendrier_CONSTANTES.RechercherNombreDeMatchsDepuisLeTour(tour);
                // Games per series, replaced below when this round is the final.
                int NombreMatchs = _nombreMatchs;

                // On récupère la première date possible pour le tour, qui sera soit le jeudi soit le samedi ou le mardi.
                DateTime date = Partie_Memoire.DateActuelle;
                // Starts from the current in-game date, moved to the first Tuesday, Thursday or
                // Saturday at or after it.
                while (date.DayOfWeek != DayOfWeek.Saturday && date.DayOfWeek != DayOfWeek.Tuesday && date.DayOfWeek != DayOfWeek.Thursday)
                {
                    date = date.AddDays(1);
                }

                int i = 0;

                // Brackets already loaded for this round are reused; otherwise defaults are
                // generated from ancien_tour and the series count.
                var listeCompetitionBrackets = _listeBrackets.Where(u => u.Tour == tour).ToList();

                // S'il n'y a pas encore de bracket pour la phase et le tour donné, on en génère
                if (listeCompetitionBrackets == null || listeCompetitionBrackets.Count == 0)
                {
                    listeCompetitionBrackets = CompetitionBrackets_SVC.GenererDesBracketsTourSuivantParDefaut(competition.Id, tour, this, PhaseReguliere, NombreEquipes, ancien_tour,0,0);
                }

                // bonus is forwarded to the VerifierPlayoff, FinPhase and FinTourPhase events; it
                // is 1 only when the round has a single series.
                var bonus = 0;

                // si c'est le dernier tour on met le nombre de matchs de la finale
                // et on considère le match comme décisif
                if (NombreEquipes == 1)
                {
                    // Example: with a finale setting of 7 games, the final plays 7 games even if
                    // other rounds use _nombreMatchs of 3.
                    NombreMatchs = _nombreMatchsFinale;
                    bonus = 1;
                }

                // Matches and events again take the round code stored on the brackets.
                tour = listeCompetitionBrackets[0].Tour;
                // Here the date helper gets false as its last argument, unlike the two earlier
                // round builders.
                DeterminerDateMatch c_date = new DeterminerDateMatch(new List<int>(), -3, 7, false);

                // Loops over series indexes 0 to NombreEquipes minus one, so brackets with a
                // higher IndexMatch are not scheduled.
                while (i < NombreEquipes)
                {
                    // Pour chaque match, on récupère les deux équipes qui doivent jouer ensemble
                    List<CompetitionBracket> couple_de_brackets = (from u in listeCompetitionBrackets where u.IndexMatch == i orderby u.Id select u).ToList();

                    if (couple_de_brackets != null && couple_de_brackets.Count == 2)
                    {
                        // No ranking list is passed, so only brackets that draw from the previous
                        // round resolve to a team; a position-based bracket yields 0.
                        int id_equipe_home = RechercherIdEquipeQualifieeTournoiFinal(couple_de_brackets[0], PhaseReguliere, annee, null);
                        int id_equipe_away = RechercherIdEquipeQualifieeTournoiFinal(couple_de_brackets[1], PhaseReguliere, annee, null);

                        // Each series restarts from the round's start date.
                        DateTime _date = date;
                        // Host order here uses each team's regular-season standing, not its
                        // bracket position: the smaller standing hosts games 1, 3 and so on, and
                        // equal standings let the bracket-1 team host first.
                        short stadeHomeClassement = Classements_SVC.RechercherClassementEquipe(PhaseReguliere, id_equipe_home, annee);
                        short stadeAwayClassement = Classements_SVC.RechercherClassementEquipe(PhaseReguliere, id_equipe_away, annee);

                        int positionHome = 0;
                        int positionAway = 0;
                        int order_n_away = 0;
                        int order_n_home = 0;

                        // on vérifie le classement pour savoir qui reçoit en fonction des positions
                        // si les matchs sont joués plusieurs fois, on alterne l'équipe qui reçoit
                        if (stadeHomeClassement < stadeAwayClassement)
                        {
                            // Example: standings 2 and 9 with a three-game series give hosts
                            // bracket-0 team, bracket-1 team, bracket-0 team.
                            order_n_home = id_equipe_home;
                            order_n_away = id_equipe_away;

                            positionHome = id_equipe_away;
                            positionAway = id_equipe_home;
                        }
                        else
                        {
                            order_n_home = id_equipe_away;
                            order_n_away = id_equipe_home;

                            positionHome = id_equipe_home;
                            positionAway = id_equipe_away;
                        }




                        // Each game finds the next Tuesday, Thursday or Saturday, runs the date
                        // helper, is persisted and linked, may queue a check, then the date steps
                        // one day.
                        for (int n = 1; n <= NombreMatchs; n++)
                        {
                            var home = order_n_home;
                            var away = order_n_away;

                            if (n % 2 == 0)
                            {
                                home = positionHome;
                                away = positionAway;
                            }

                            while (_date.DayOfWeek != DayOfWeek.Tuesday && _date.DayOfWeek != DayOfWeek.Thursday && _date.DayOfWeek != DayOfWeek.Saturday)
                            {
                                _date = _date.AddDays(1);
                            }

                            DateTime dateDuMatch = _date;
                            // The host is always looked up as a club team here, and its IdSalle
                            // becomes the venue.
                            EquipeClub equipe = EquipesClubs_SVC.RechercherEquipeParId(home);
                            CalendrierMatch match = new CalendrierMatch(id_competition, home, away, equipe.IdSalle, dateDuMatch, competition.ChampionnatPays, 0, 0, competition.TypeCompetition, tour, 0, this._id, 0);

                            c_date.DeterminerDateDuMatch(match);

                            // on cherche la date la plus tardive (car ces matchs sont joués en semaine)
                            if (date_derniere_partie.CompareTo(match.DateDuMatch) < 0)
                            {
                                date_derniere_partie = match.DateDuMatch;
                            }

                            // On enregistre le match et sa position dans la table des matchs de playoff pour un tour
                            Calendrier_SVC.PersisterUnMatch(match);
                            int id_match = match.IdMatch;
                            // The correspondence row records game n of series i, both cast to
                            // byte.
                            Calendrier_SVC.AjouterPlayoffsCorrespondance(id_competition, id_match, (byte)n, (byte)i, tour, annee, 0, 0, _id);

                            // On met un évènement de vérification le lendemain des derniers matchs de la série
                            double avantDernierEvenement = (double)(NombreMatchs / 2.0);
                            // Same check rule as the first main round; these events also carry _id
                            // and bonus, so the final's checks get bonus 1.
                            if ((n > avantDernierEvenement && NombreMatchs > 1) || NombreMatchs == 1)
                            {
                                DateTime dateEvenementVerification = match.DateDuMatch.AddDays(1);
                                Evenements_SVC.AjouterEvenement(0, dateEvenementVerification.Day, dateEvenementVerification.Month, dateEvenementVerification.Year,
                                    new Evenements.VerifierPlayoff(), id_competition, i, tour, id_match, 0, _id, 0, 0,bonus);
                            }

                            // on passe au lendemain
                            _date = _date.AddDays(1);
                        }
                    }

                    i++;
                }


                // on met l'événement de fin le lendemain de la dernière partie
                date_derniere_partie = date_derniere_partie.AddDays(1);
                // No successor round means this was the last one: FinPhase closes the phase
                // instead of FinTourPhase, both dated one day after the latest game and both
                // carrying bonus.
                if (Calendrier_CONSTANTES.RechercherTourSuivant(tour) == TOUR_INCONNU)
                {
                    Evenements_SVC.AjouterEvenement(0, date_derniere_partie.Day, date_derniere_partie.Month, date_derniere_partie.Year,
                        new Evenements.FinPhase(), id_competition, Id,0,0,0,0,0,0,bonus);
                }
                else
                {
                    Evenements_SVC.AjouterEvenement(0, date_derniere_partie.Day, date_derniere_partie.Month, date_derniere_partie.Year,
                        new Evenements.FinTourPhase(), id_competition, tour, Id,0,0,0,0,0,bonus);
                }

                // On met à jour l'avancement du championnat
                Competitions_SVC.UpdateAvancementChampionnat(id_competition, Ordre);
            }
            catch(Exception e)
            {
                Monitoring.Exception(e, GetType().ToString() + " > " + MethodInfoHelper.GetCurrentMethod(nameof(CreerTourSuivantTournoiFinal)), Partie_Memoire.DateActuelle);
            }
        }

        /// <summary>
        /// Fonction spéciale pour la phase des playoffs de la NCAA
        /// Recherche les équipes qualifiées pour le tournoi final à partir des vainqueurs des conférences et du RPI
        /// </summary>
        private List<ClassementConferenceNCAA>[] RechercherLesEquipesQualifieesPourleTournoiFinal(Competition competition)
        {
            // Three lists are always returned, even on error; after the opening-round split, [0]
            // holds the four weakest automatic qualifiers, [1] the four weakest others and [2]
            // everyone else.
            var _equipes = new List<ClassementConferenceNCAA>[] { new List<ClassementConferenceNCAA>(), new List<ClassementConferenceNCAA>(), new List<ClassementConferenceNCAA>() };

            try
            {
                // Same season year as the scheduling methods, so RPI and winners come from the
                // current season.
                short annee = Classements_SVC.GetLatestYearFromCompetitionOrYearStart(competition);
                // Standings come from the phase two places before this one, while the phase just
                // before is passed as the conference playoffs phase when finding winners.
                PhaseCompetition phaseReguliere = competition.Regles.RechercherPhaseDepuisIndex((byte)(Ordre - 2));

                // On récupère les classements de conférence triés par RPI décroissant
                List<ClassementConferenceNCAA> classements = Ncaa_SVC.CalculerLesRPI(Classements_SVC.RechercherLesClassementsConferencesOrderByPositionConfAsc(competition.Id, annee, -1, phaseReguliere.Id)).OrderByDescending(u => u.Rpi).ToList();

                // On récupère une liste des ID des équipes vainqueurs des conférences -> Autobids
                List<int> _equipesAutoBids = RechercherLesAutosBidsPourLeTournoiFinal(competition.Id, competition.Regles.RechercherPhaseDepuisIndex((byte)(Ordre - 1)), phaseReguliere, annee);

                // On sépare les équipes Autobids des autres équipes, qui complètent le tableau
                _equipes[0] = (from u in classements where _equipesAutoBids.Contains(u.IdEquipe) orderby u.Rpi descending select u).ToList();
                // Example: 32 conference winners leave 36 places, filled by the highest-RPI
                // non-winners in the loop below; with fewer teams available the field is smaller.
                int total = TAILLE_PHASE_FINAL_NCAA - _equipes[0].Count;
                // Stops as soon as total is reached; classements is already sorted by RPI
                // descending, so the first non-winners met are the best.
                for (int i = 0; i < classements.Count && _equipes[1].Count < total; i++)
                {
                    // Pour cette deuxième liste, on ne prend que les équipes qui ne sont pas Autobids (la collection est déjà ordonnée)
                    if (!_equipesAutoBids.Contains(classements[i].IdEquipe))
                    {
                        _equipes[1].Add(classements[i]);
                    }
                }

                // on remplit la liste _equipes[2] avec _equipes[0] puis _equipes[1], ce qui donne l'ensemble des équipes qualifiées
                for (int i = 0; i < _equipes[0].Count; i++)
                {
                    _equipes[2].Add(_equipes[0][i]);
                }
                for (int i = 0; i < _equipes[1].Count; i++)
                {
                    _equipes[2].Add(_equipes[1][i]);
                }

                // On recherche les équipes qui joueront le first four
                _equipes = RechercherlesEquipesQualifieesPourLeFirstFour(competition, _equipes);
            }
            catch (Exception e)
            {
                // On error the lists filled before the failure are returned.
                Monitoring.Exception(e, GetType().ToString() + " > " + MethodInfoHelper.GetCurrentMethod(nameof(RechercherLesEquipesQualifieesPourleTournoiFinal)), Partie_Memoire.DateActuelle);
            }

            return _equipes;
        }

        /// <summary>
        /// Fonction spécialement utilisée pour le first four de la NCAA
        /// </summary>
        private List<ClassementConferenceNCAA>[] RechercherlesEquipesQualifieesPourLeFirstFour(Competition competition, List<ClassementConferenceNCAA>[] _equipes)
        {
            // Input lists are [0] winners, [1] others and [2] both combined; the returned groups
            // keep that order for the opening-round brackets.
            var retour = new List<ClassementConferenceNCAA>[] { new List<ClassementConferenceNCAA>(), new List<ClassementConferenceNCAA>(), new List<ClassementConferenceNCAA>() };

            // Take(4) on an ascending sort selects the four lowest RPIs, which are then re-sorted
            // descending so position 1 of each group is the strongest of the four; with fewer than
            // four teams a group is shorter. Items in [0] and [1] are the same instances as in the
            // input [2], so Contains removes them, and 68 qualifiers leave 60 in [2].
            try
            {

                // On prend les 4 équipes Autobids ayant le moins bon RPI, triées par RPI décroissant
                retour[0] = _equipes[0].OrderBy(u => u.Rpi).Take(4).OrderByDescending(u => u.Rpi).ToList();
                // On prend les 4 autres équipes ayant le moins bon RPI, triées par RPI décroissant
                retour[1] = _equipes[1].OrderBy(u => u.Rpi).Take(4).OrderByDescending(u => u.Rpi).ToList();
                // La troisième liste contient les équipes qualifiées qui ne jouent pas le first four, triées par RPI décroissant
                retour[2] = (from u in _equipes[2] where (!retour[0].Contains(u) && !retour[1].Contains(u)) orderby u.Rpi descending select u).ToList();

            }
            catch (Exception e)
            {
                Monitoring.Exception(e, GetType().ToString() + " > " + MethodInfoHelper.GetCurrentMethod(nameof(RechercherlesEquipesQualifieesPourLeFirstFour)), Partie_Memoire.DateActuelle);
            }

            return retour;
        }

        /// <summary>
        /// Collects one team id per conference with a decided winner; a conference whose lookup
        /// returns 0 adds none, which leaves one more place for non-winners.
        /// </summary>
        private List<int> RechercherLesAutosBidsPourLeTournoiFinal(int id_competition, PhaseCompetition phasePlayoffs, PhaseCompetition phaseReguliere, short annee)
        {
            List<int> _equipesAutoBids = new List<int>();
            try
            {
                List<ConferenceChampionnat> conferences = CompetitionsClubs_SVC.RechercherLesConferencesDuChampionnat(id_competition);
                for (int i = 0; i < conferences.Count; i++)
                {
                    int idEquipeVainqueur = RechercherVainqueurConferenceNCAA(id_competition, conferences[i], phaseReguliere, phasePlayoffs);
                    if (idEquipeVainqueur > 0)
                    {
                        _equipesAutoBids.Add(idEquipeVainqueur);
                    }
                }
            }
            catch (Exception e)
            {
                Monitoring.Exception(e, GetType().ToString() + " > " + MethodInfoHelper.GetCurrentMethod(nameof(RechercherLesAutosBidsPourLeTournoiFinal)), Partie_Memoire.DateActuelle);
            }

            return _equipesAutoBids;
        }

        /// <summary>
        /// Resolves a bracket slot to a team id: type 0 reads the 1-based position from the given
        /// ranking list, so position 1 is the highest-RPI team of that list; type 1 asks Phases_SVC
        /// to resolve it from the previous round. Any other type, or a failed lookup, gives 0.
        /// </summary>
        private int RechercherIdEquipeQualifieeTournoiFinal(CompetitionBracket competitionBracket, PhaseCompetition phase_precedente, short annee, List<ClassementConferenceNCAA> classements)
        {
            int equipe = 0;
            try
            {
                switch (competitionBracket.TypeProvenanceEquipes)
                {
                    case 0:
                        // Position 1 is index 0; position 0 or a position past the end throws, is
                        // logged and leaves 0.
                        equipe = classements[competitionBracket.PositionEquipePhasePrecedente - 1].IdEquipe;
                        break;
                    case 1:
                        equipe = Phases_SVC.RechercherIdEquipeQualifieeDepuisBracketDepuisTourPrecedent(this, competitionBracket, annee, 0, 0);
                        break;
                }
            }
            catch (Exception e)
            {
                Monitoring.Exception(e, GetType().ToString() + " > " + MethodInfoHelper.GetCurrentMethod(nameof(RechercherIdEquipeQualifieeTournoiFinal)), Partie_Memoire.DateActuelle);
            }

            return equipe;
        }

        /// <summary>
        /// Schedules the opening round: the initial round code comes from the brackets for the
        /// phase's total team count, each bracket names a 1-based group among the qualifier lists
        /// and a 1-based position inside it, and each pair plays _nombreMatchs games from the phase
        /// start date. Unlike the first main round it sends no qualification email, and a
        /// VerifierPlayoff event is queued only when a series has more than one game.
        /// </summary>
        private void CreerFirstFour(Competition competition)
        {
            DateTime date_derniere_partie = new DateTime();
            try
            {
                int id_competition = competition.Id;
                short annee = Classements_SVC.GetLatestYearFromCompetitionOrYearStart(competition);
                // Phase just before this one, handed to default bracket generation.
                PhaseCompetition phase = competition.Regles.RechercherPhaseDepuisIndex((byte)(_ordre - 1));
                int NombreEquipes = _nombreEquipesTotal;
                int NombreMatchs = _nombreMatchs;

                // On récupère la première date possible pour le tour, qui sera soit le jeudi soit le samedi ou le mardi.
                DateTime date = RechercherDateDebutPhase(competition, annee);
                while (date.DayOfWeek != DayOfWeek.Saturday && date.DayOfWeek != DayOfWeek.Tuesday && date.DayOfWeek != DayOfWeek.Thursday)
                {
                    date = date.AddDays(1);
                }

                int i = 0;
                // The initial round is looked up among the loaded brackets for NombreEquipes
                // teams; NombreEquipesTotal is also passed when defaults are generated.
                byte tour = CompetitionBrackets_SVC.RechercherTourInitialDeLaPhase(_listeBrackets, 0, NombreEquipes);
                var listeCompetitionBrackets = _listeBrackets.Where(u => u.Tour == tour).ToList();

                // S'il n'y a pas encore de bracket pour la phase et le tour donné, on en génère
                if (listeCompetitionBrackets == null || listeCompetitionBrackets.Count == 0)
                {
                    listeCompetitionBrackets = CompetitionBrackets_SVC.GenererDesBracketsPremierTourParDefaut(competition.Id, tour, this, phase, NombreEquipesTotal, 0, 0);
                }

                // The series count is again the highest IndexMatch plus one, which requires at
                // least one bracket.
                int nombreMatchs = listeCompetitionBrackets.OrderByDescending(u => u.IndexMatch).FirstOrDefault().IndexMatch + 1;
                tour = listeCompetitionBrackets[0].Tour;
                // All three qualifier lists are passed on, because opening-round brackets choose a
                // list by group number.
                List<ClassementConferenceNCAA>[] _equipes = RechercherLesEquipesQualifieesPourleTournoiFinal(competition);
                DeterminerDateMatch c_date = new DeterminerDateMatch(new List<int>(), -3, 7, true);

                while (i < nombreMatchs)
                {
                    // Pour chaque match, on récupère les deux équipes qui doivent jouer ensemble
                    List<CompetitionBracket> couple_de_brackets = (from u in listeCompetitionBrackets where u.IndexMatch == i orderby u.Id select u).ToList();

                    // Pairs without exactly two brackets are skipped.
                    if (couple_de_brackets != null && couple_de_brackets.Count == 2)
                    {
                        DateTime _date = date;
                        // Bracket 0 team and bracket 1 team, as ordered by bracket Id; host order
                        // is set below from their positions inside their groups.
                        int id_equipe_home = RechercherIdEquipeQualifieeFirstFour(couple_de_brackets[0], phase, annee, _equipes);
                        int id_equipe_away = RechercherIdEquipeQualifieeFirstFour(couple_de_brackets[1], phase, annee, _equipes);

                        short positionHome = couple_de_brackets[0].PositionEquipePhasePrecedente;

                        int positionAway = couple_de_brackets[1].PositionEquipePhasePrecedente;

                        int order_n_away = 0;
                        int order_n_home = 0;

                        int positionHomeDefinitive = 0;
                        int positionAwayDefinitive = 0;
                        
                        // The smaller position hosts games 1, 3 and so on, its opponent games 2, 4
                        // and so on; positions 1 and 2 with two games give hosts bracket-0 team
                        // then bracket-1 team. Equal positions make the bracket-1 team host first.
                        if (positionHome < positionAway)
                        {
                            positionHomeDefinitive = id_equipe_home;
                            positionAwayDefinitive = id_equipe_away;
                            order_n_away = id_equipe_home;
                            order_n_home = id_equipe_away;


                        }
                        else
                        {
                            positionHomeDefinitive = id_equipe_away;
                            positionAwayDefinitive = id_equipe_home;
                            order_n_away = id_equipe_away;
                            order_n_home = id_equipe_home;
                        }

                        for (int n = 1; n <= NombreMatchs; n++)
                        {
                            var home = positionHomeDefinitive;
                            var away = positionAwayDefinitive;

                            if (n % 2 == 0)
                            {
                                home = order_n_home;
                                away = order_n_away;
                            }

                            // On recherche une des trois dates possibles
                            while (_date.DayOfWeek != DayOfWeek.Tuesday && _date.DayOfWeek != DayOfWeek.Thursday && _date.DayOfWeek != DayOfWeek.Saturday)
                            {
                                _date = _date.AddDays(1);
                            }


                            DateTime dateDuMatch = _date;

                            // The host is looked up as a club team and its IdSalle becomes the
                            // venue.
                            EquipeClub equipe = EquipesClubs_SVC.RechercherEquipeParId(home);
                            CalendrierMatch match = new CalendrierMatch(id_competition, home, away, equipe.IdSalle, dateDuMatch, competition.ChampionnatPays, 0, 0, competition.TypeCompetition, tour, 0, _id, 0);
                            c_date.DeterminerDateDuMatch(match);

                            // on cherche la date la plus tardive (car ces matchs sont joués en semaine)
                            if (date_derniere_partie.CompareTo(match.DateDuMatch) < 0)
                            {
                                date_derniere_partie = match.DateDuMatch;
                            }

                            // On enregistre le match et sa position dans la table des matchs de playoff pour un tour
                            Calendrier_SVC.PersisterUnMatch(match);
                            int id_match = match.IdMatch;
                            Calendrier_SVC.AjouterPlayoffsCorrespondance(id_competition, id_match, (byte)n, (byte)i, tour, annee, 0, 0, _id);

                            // On met un évènement de vérification le lendemain des derniers matchs de la série
                            double avantDernierEvenement = (double)(NombreMatchs / 2.0);
                            // With one game per series no VerifierPlayoff is queued here, unlike
                            // the two later round builders; with three games the threshold 1.5
                            // gives checks after games 2 and 3.
                            if ((n > avantDernierEvenement && NombreMatchs > 1))
                            {
                                DateTime dateEvenementVerification = match.DateDuMatch.AddDays(1);
                                Evenements_SVC.AjouterEvenement(0, dateEvenementVerification.Day, dateEvenementVerification.Month, dateEvenementVerification.Year,
                                    new Evenements.VerifierPlayoff(), id_competition, i, tour, id_match, 0, Id);
                            }

                            // on passe au lendemain
                            _date = _date.AddDays(1);
                        }
                    }

                    i++;
                }

                // on met l'événement de fin de tour le lendemain de la dernière partie
                date_derniere_partie = date_derniere_partie.AddDays(1);

                // One FinTourPhase event for the round, the day after the latest game as set by
                // the date helper.
                Evenements_SVC.AjouterEvenement(0, date_derniere_partie.Day, date_derniere_partie.Month, date_derniere_partie.Year,
                        new Evenements.FinTourPhase(), id_competition, tour, Id);

                // On met à jour l'avancement du championnat
                Competitions_SVC.UpdateAvancementChampionnat(id_competition, Ordre);
            }
            catch (Exception e)
            {
                Monitoring.Exception(e, GetType().ToString() + " > " + MethodInfoHelper.GetCurrentMethod(nameof(CreerFirstFour)), Partie_Memoire.DateActuelle);
            }
        }

        /// <summary>
        /// Picks the team at a 1-based group and position: group 2, position 3 gives
        /// _equipes[1][2], the second-weakest of the four lowest-RPI non-winners, since groups are
        /// sorted by RPI descending. An index out of range is logged and gives 0.
        /// </summary>
        private int RechercherIdEquipeQualifieeFirstFour(CompetitionBracket competitionBracket, PhaseCompetition phase_precedente, short annee, List<ClassementConferenceNCAA>[] _equipes)
        {
            int equipe = 0;
            try
            {
                equipe = _equipes[competitionBracket.GroupeEquipePhasePrecedente - 1][competitionBracket.PositionEquipePhasePrecedente - 1].IdEquipe;
            }
            catch (Exception e)
            {
                Monitoring.Exception(e, GetType().ToString() + " > " + MethodInfoHelper.GetCurrentMethod(nameof(RechercherIdEquipeQualifieeFirstFour)), Partie_Memoire.DateActuelle);
            }

            return equipe;
        }

        /// <summary>
        /// Si la conference possède des matchs de playoffs on récupère le vainqueur du final.
        /// sinon on récupère le premier classé de la conférence, 
        /// </summary>        
        public int RechercherVainqueurConferenceNCAA(int id_competition, ConferenceChampionnat conference, PhaseCompetition phaseReguliere, PhaseCompetition phasePlayoffs)
        {
            int id_equipe = 0;
            try
            {
                // Both branches use the latest season year of the competition; with playoffs the
                // first correspondence row of the conference's TOUR_FINALE round in phasePlayoffs
                // is taken and its match winner returned, so a final not yet stored gives 0.
                if (conference.HasPlayoffs)
                {
                    PlayoffsCorrespondance match = (from s in Calendrier_SVC.RechercherMatchsPlayoffsEnFonctionDuTour(id_competition, TOUR_FINALE, Classements_SVC.GetLatestYearFromCompetitionOrYearStart(id_competition), phasePlayoffs.Id, conference.Id) select s).FirstOrDefault();
                    if (match != null)
                    {
                        id_equipe = LibDAO.Calendriers.Calendrier_DAO.RechercherVainqueurMatchFromId(match.IdMatch);
                    }
                }
                else
                {
                    // Position 1 of the conference standing in the regular phase.
                    id_equipe = Classements_SVC.RechercherEquipeAPartirDeLaPositionConference(id_competition, 1, Classements_SVC.GetLatestYearFromCompetitionOrYearStart(id_competition), phaseReguliere.Id, conference.Id);
                }
            }
            catch (Exception e)
            {
                Monitoring.Exception(e, GetType().ToString() + " > " + MethodInfoHelper.GetCurrentMethod(nameof(RechercherVainqueurConferenceNCAA)), Partie_Memoire.DateActuelle);
            }

            return id_equipe;
        }

        #endregion

        #region Propriétés

        /// <summary>
        /// Text properties read localized resources by key; DescriptionQualificationFin reads no
        /// resource and returns an empty string.
        /// </summary>
        public override string NomPhase
        {
            get
            {
                return LibLOCA.Localisation.GetStringFromResources("PHASE_NCAA_FINAL_NOM");
            }
        }

        public override string DescriptionPhase
        {
            get
            {
                return LibLOCA.Localisation.GetStringFromResources("PHASE_NCAA_FINAL_DESCRIPTION");
            }
        }

        public override string DescriptionQualificationDebut
        {
            get
            {
                return LibLOCA.Localisation.GetStringFromResources("PHASE_NCAA_FINAL_QUALIFICATION_DEBUT");
            }
        }

        public override string DescriptionQualificationFin
        {
            get
            {
                return "";
            }
        }

        public override string DescriptionFormat
        {
            get
            {
                return LibLOCA.Localisation.GetStringFromResources("PHASE_NCAA_FINAL_FORMAT");
            }
        }

        #endregion
    }
}
