/*
 * Schedules and ranks a national cup as knockout rounds of two-club ties, as a
 * PhaseEliminationServices subclass. CreerCalendrierPhase enters through
 * CreerCalendrierTourSuivant with round code 150, which builds the first round from the country's
 * active clubs. Later calls pass a finished round and build the next round from brackets and the
 * previous phase's standings. Each tie is stored as one CalendrierMatch per leg with a playoff
 * correspondance row and a VerifierPlayoff event after its deciding legs, and each round adds one
 * FinTourPhase or FinPhase event the day after its last match. RetournerLeClassementFinalDeLaPhase
 * reads the stored results back round by round, from the latest round to earlier ones, and fills
 * the ranking in that order. Exceptions are logged through Monitoring and not rethrown.
 */
namespace LibSVC.Competitions.Phases.PhasesEliminations
{
    using LibSVC;
    using LibBDD;
    using LibCONSTANTES.Calendriers;
    using LibDAO.Calendriers;
    using LibLOCA;
	using LibMEMOIRE.Partie;
	using LibMETIER.Calendrier;
    using LibMETIER.Competitions;
    using LibMETIER.Competitions.Phases;
    using LibMETIER.Equipes;
    using LibMETIER.Equipes.Clubs;
    using LibSVC.Calendriers;
    using LibSVC.Competitions;
    using LibSVC.Classements;
    using LibSVC.Equipes;
    using LibSVC.Evenements;
    using LibTRANSVERSE.Helper;
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SQLite;
    using System.Linq;
    /*
     * Coupe nationale
     * ---------------------
     * - Tours éliminatoires
     * - 2 Teams / match
     */ 
    public class PhaseCoupeNationale : PhaseEliminationServices
    {
        /// <summary>
        /// For Database Fetching
        /// </summary>
        /// <param name="r"></param>
        public PhaseCoupeNationale(SQLiteDataReader r) : base(r)
        {
        }
        /// <summary>
        /// For New PhaseCoupeNationales
        /// </summary>
        public PhaseCoupeNationale(int id, int id_competition, byte ordre, byte provenance_equipes, byte ecart_matchs, int date_debut, byte type_date_debut, byte type_repartition, byte type, byte nombre_matchs, byte nombre_equipe_total, byte type_classement, byte nombre_equipes_qualifiees, byte nombre_matchs_finale, byte tour_max) : base(id, id_competition, ordre, provenance_equipes, ecart_matchs, date_debut, type_date_debut, type_repartition, type, nombre_matchs, nombre_equipe_total, type_classement, nombre_equipes_qualifiees, nombre_matchs_finale, tour_max)
        {
        }

        /// <summary>
        /// Cette méthode sert à créer le calendrier du premier tour
        /// </summary>
        /// <returns></returns>
        private void CreerPremierTour(Competition competition)
        {
            // Latest match date across all ties, after any date adjustment. It starts at the
            // default DateTime, so the first match always replaces it, and it dates the
            // end-of-round event below.
            DateTime date_dernier_match = new DateTime();
            try
            {
                int id_competition = competition.Id;
                // Season year written into every correspondance row and passed to the date
                // lookups.
                short annee = Classements_SVC.GetLatestYearFromCompetitionOrYearStart(competition);
                if (_ordre > 0)
                {
                    competition.Regles.RechercherPhaseDepuisIndex((byte)(_ordre - 1));
                }
                // Each pairing restarts its leg dates from this date, so all ties share the same
                // leg days until DeterminerDateDuMatch moves them.
                DateTime date_debut = RechercherDateDebutPhase(competition, annee);
                // Active clubs of the competition's country, sex and age category, highest budget
                // first, so the cut below keeps the richest clubs.
                List<EquipeClub> liste_equipes = EquipesClubs_SVC.RechercherToutesLesEquipesDuPaysParCategorieAge(competition.ChampionnatPays, competition.Sexe, competition.CategorieAgeCalendrier).Where(una => una.IsEquipeActive == true).OrderByDescending(una => una.Budget).ToList();
                // The field is half of what ProchainePuissanceDe2 returns for the club count,
                // capped at 128. For example, if the helper gives 128 for 100 clubs, the 64
                // richest enter.
                int nombre_max_equipe_participantes = Convert.ToInt32(Number_Utils.ProchainePuissanceDe2(liste_equipes.Count) / 2);
                if (nombre_max_equipe_participantes > 128)
                    nombre_max_equipe_participantes = 128;
                liste_equipes = liste_equipes.Take(nombre_max_equipe_participantes).ToList();
                /// Shuffling
                Listes_SVC.Shuffle(liste_equipes);
                // Round code derived from the field size. It selects the weekday and date rules
                // and is stored on every match, correspondance row and event of this round.
                byte tour = Calendrier_CONSTANTES.RechercherTourEnFonctionDuNombreDEquipe(nombre_max_equipe_participantes);
                // Built with the entrants' ids and the values -3 and 14. Each match passes through
                // it after its weekday is chosen, and the date it leaves on the match is the one
                // that is stored and tracked.
                DeterminerDateMatch determinateur = new DeterminerDateMatch(liste_equipes.Select(u => u.IdEquipe).ToList(), -3, 14, false);
                int nombre_match_round = nombre_max_equipe_participantes;
                Calendrier_DAO dao = new Calendrier_DAO();

                // Legs per tie default to _nombreMatchs. A final overrides this just below.
                int nombre_match_paire = _nombreMatchs;
                int tir_en_x = 0;
                List<CompetitionBracket> brackets_premier_tour = CompetitionBrackets_SVC.GenererBracketsPremierTourSansProvenance(competition.Id, tour, this, nombre_match_round);
                // The pairing count is the highest IndexMatch plus one, so indexes are expected to
                // run from 0 upwards. An empty bracket list makes FirstOrDefault return null, and
                // the dereference throws into the catch.
                int nombre_index_match = Convert.ToInt32(brackets_premier_tour.OrderByDescending(u => u.IndexMatch).FirstOrDefault().IndexMatch + 1);
                // A single pairing means this first round is already the final. It then uses the
                // final's leg count and passes tir_en_x = 1 to every event it queues.
                if (nombre_index_match == 1)
                {
                    nombre_match_paire = _nombreMatchsFinale;
                    tir_en_x = 1;
                }
                for (int m = 0; m < nombre_index_match; m++)
                {
                    // A pairing is scheduled only when exactly two brackets share the index.
                    // Ordering by Id fixes which bracket gives the host club, and any other count
                    // skips the pairing.
                    List<CompetitionBracket> brackets_pair = brackets_premier_tour.Where(u => u.IndexMatch == m).OrderBy(u => u.Id).ToList();
                    if (brackets_pair != null && brackets_pair.Count == 2)
                    {
                        DateTime date_du_match = date_debut;
                        // PositionEquipePhasePrecedente is a 1-based index into the shuffled list.
                        // For example, position 1 maps to liste_equipes[0]. A position beyond the
                        // list size throws.
                        EquipeClub team_host = liste_equipes[brackets_pair[0].PositionEquipePhasePrecedente - 1];
                        EquipeClub team_away = liste_equipes[brackets_pair[1].PositionEquipePhasePrecedente - 1];
                        int id_conference = brackets_pair[0].IdConference;
                        // Both clubs get their qualification email before any of their legs is
                        // created.
                        Phases_SVC.EnvoyerUnEmailPourLaQualificationLEquipe(competition, this, team_host.IdEquipe);
                        Phases_SVC.EnvoyerUnEmailPourLaQualificationLEquipe(competition, this, team_away.IdEquipe);
                        int current_id_home_team = 0;
                        int current_id_away_team = 0;

                        int match_id_home_team = 0;
                        int match_id_away_team = 0;

                        // Odd legs use this order (host at home). Even legs use the swapped pair
                        // below. For example, three legs give host, away, host.
                        current_id_home_team = team_host.IdEquipe;
                        current_id_away_team = team_away.IdEquipe;

                        match_id_home_team = team_away.IdEquipe;
                        match_id_away_team = team_host.IdEquipe;

                        for (int i = 1; i <= nombre_match_paire; i++)
                        {
                            int currentHotIdEquipe = current_id_home_team;
                            int currentAwayIdEquipe = current_id_away_team;
                            if ((i % 2) == 0)
                            {
                                currentHotIdEquipe = match_id_home_team;
                                currentAwayIdEquipe = match_id_away_team;
                            }
                            // The club playing at home in this leg provides the venue, through its
                            // IdSalle.
                            EquipeClub team_home = team_away;
                            if (currentHotIdEquipe == team_host.IdEquipe)
                                team_home = team_host;

                            // Moves forward one day at a time until the weekday matches the one
                            // RechercherLeJourAuquelSeDisputeLeMatch gives for this leg and round.
                            // The target is computed once, so at most six days are added.
                            for (DayOfWeek day = RechercherLeJourAuquelSeDisputeLeMatch(i, 0, 0, tour, date_du_match.DayOfWeek); date_du_match.DayOfWeek != day; date_du_match = date_du_match.AddDays(1)) { };
                            CalendrierMatch match = new CalendrierMatch(id_competition, currentHotIdEquipe, currentAwayIdEquipe, team_home.IdSalle, date_du_match, competition.ChampionnatPays, 0, 0, competition.TypeCompetition, tour, 0, this.Id, 0);
                            // May move the match date. The running maximum below therefore uses
                            // the adjusted date.
                            determinateur.DeterminerDateDuMatch(match);
                            if (date_dernier_match.CompareTo(match.DateDuMatch) < 0)
                                date_dernier_match = match.DateDuMatch;
                            /// Ajout dans la db
                            Calendrier_SVC.PersisterUnMatch(match);
                            // The id is read only after PersisterUnMatch, so the correspondance
                            // row and the check event both reference the stored match.
                            int idMatch = match.IdMatch;
                            // Links the match to leg i of pairing m in this round and year.
                            // RetournerLeClassementFinalDeLaPhase later finds the legs through
                            // these rows by index_match.
                            Calendrier_SVC.AjouterPlayoffsCorrespondance(id_competition, idMatch, (byte)i, (byte)m, tour, annee, id_conference, 0, this.Id);
                            // The check event is queued only after legs past the midpoint. With 3
                            // legs, that is legs 2 and 3 (2 > 1.5). With 2 legs, only leg 2. A
                            // single-leg tie gets a check event the day after its only match.
                            if (((i > (double)nombre_match_paire / 2) && (nombre_match_paire > 1)) || nombre_match_paire == 1)
                            {
                                DateTime vdate_verification_playoffs = match.DateDuMatch.AddDays(1);
                                Evenements_SVC.AjouterEvenement(0, vdate_verification_playoffs.Day, vdate_verification_playoffs.Month, vdate_verification_playoffs.Year, new VerifierPlayoff(), id_competition, m, tour, idMatch, id_conference, this.Id, 0, 0, tir_en_x);
                            }
                            // The next leg's search starts 1 day later when the phase has fixed
                            // match days, and _ecartMatchs days later when it has none.
                            int ecart_matchs_temp = 1;

                            /// On ne joue pas tous les jours le playoffs / depend du championnat 
                            if (_listeJoursDeMatch.Count == 0)
                            {
                                ecart_matchs_temp = _ecartMatchs;
                            }

                            date_du_match = RechercherLaProchaineDate(date_du_match, i, annee, tour, ecart_matchs_temp);
                        }
                    }
                }
                // Every entrant, not only those in complete pairings, is passed with the phase
                // start date.
                FaireRevenirLesEquipesClubsDeVacances(competition, liste_equipes.Select(una => una.IdEquipe).ToList(), date_debut);
                // The end-of-round event falls one day after the latest leg of any tie.
                date_dernier_match = date_dernier_match.AddDays(1);

                byte nextTour = Calendrier_CONSTANTES.RechercherTourSuivant(tour);
                // A next-round code of 200 means no round follows, the same test
                // CreerCalendrierTourSuivant uses. A nonzero TourMax also ends the phase once the
                // next code exceeds it. Otherwise FinTourPhase is queued with the current round
                // code.
                if (nextTour == 200 || ((this.TourMax != 0) && (nextTour > this.TourMax)))
                {
                    Evenements_SVC.AjouterEvenement(0, date_dernier_match.Day, date_dernier_match.Month, date_dernier_match.Year, new FinPhase(), id_competition, this.Id, 0, 0, 0, 0, 0, 0, tir_en_x);
                }
                else
                {
                    Evenements_SVC.AjouterEvenement(0, date_dernier_match.Day, date_dernier_match.Month, date_dernier_match.Year, new LibSVC.Evenements.FinTourPhase(), id_competition, (int)tour, this.Id, 0, 0, 0, 0, 0, tir_en_x);
                }

                // Records this phase's order as the competition's progress.
                Competitions_SVC.UpdateAvancementChampionnat(id_competition, this.Ordre);

            }catch(Exception ex){
                // The error is logged with the current game date and swallowed. Matches already
                // persisted before the failure stay stored.
                Monitoring.Exception(ex, this.GetType()?.ToString() + " > " + MethodInfoHelper.GetCurrentMethod("CreerPremierTour"), Partie_Memoire.DateActuelle);
            }
        }

        /// <summary>
        /// This methods is for all rounds except the first one
        /// - for each group, it gets the brackets of the round
        /// - We do a for loop for each match of the quantity of match played and create a new match with the 2 identical teams
        /// - Once created, store it into the database
        /// </summary>
        /// <param name="competition"></param>
        /// <param name="tour"></param>
        /// <param name="ancien_tour"></param>
        private void CreerTourSuivant(Competition competition, byte tour, byte ancien_tour)
        {
            try
            {
                // Season year used for the standings lookups, correspondance rows and date
                // searches.
                short annee = Classements_SVC.GetLatestYearFromCompetitionOrYearStart(competition);
                /// On recherche la phase précédente
                PhaseCompetition this_phase = competition.Regles.RechercherPhaseDepuisIndex((byte)(_ordre - 1));
                DateTime date_dernier_match = new DateTime();
                int id_competition = competition.Id;
                // on ajoute les matchs du tour
                int nombre_match_round = Calendrier_CONSTANTES.RechercherNombreDeMatchsDepuisLeTour(tour);

                int nombre_match_paire = _nombreMatchs;

                int tir_en_x = 0;

                // Faire en sorte que la date de début soit le lundi suivant le premier jour théorique de déroulé de l'épreuve
                DateTime date_du_match;
                // Start from the first Monday strictly after the current game date, so on a Monday
                // the search starts a week later. The date is then passed through
                // RechercherLaProchaineDate with leg 0, the finished round and no gap.
                date_du_match = Partie_Memoire.DateActuelle.AddDays(1);
                while (date_du_match.DayOfWeek != DayOfWeek.Monday)
                {
                    date_du_match = date_du_match.AddDays(1);
                }
                date_du_match = RechercherLaProchaineDate(date_du_match, 0, annee, ancien_tour, 0);

                // Stored brackets for this round, grouped by IdGroupe. When none exist, default
                // brackets are generated from the previous phase and grouped the same way.
                List<BracketsDuGroupe<byte, List<CompetitionBracket>>> clubs_par_groupe = _listeBrackets.Where(u => u.Tour == tour).GroupBy(u => u.IdGroupe).Select(u => new BracketsDuGroupe<byte, List<CompetitionBracket>>(u.Key, u.ToList())).ToList();
                if (clubs_par_groupe == null || clubs_par_groupe.Count == 0)
                {
                    clubs_par_groupe = CompetitionBrackets_SVC.GenererDesBracketsTourSuivantParDefaut(competition.Id, tour, this, this_phase, nombre_match_round, ancien_tour).GroupBy(u => u.IdGroupe).Select(u => new BracketsDuGroupe<byte, List<CompetitionBracket>>(u.Key, u.ToList())).ToList();
                }
                // Built with an empty team list and the values -3 and 15. Each match is adjusted
                // through it as in the first round.
                LibSVC.Calendriers.DeterminerDateMatch determinateur = new LibSVC.Calendriers.DeterminerDateMatch(new List<int>(), -3, 15, false);
                for (int i = 0; i < clubs_par_groupe.Count; i++)
                {
                    List<CompetitionBracket> tour_bracket = clubs_par_groupe[i].Liste;

                    byte idgroupe = clubs_par_groupe[i].Groupe;
                    // One pairing per group means the final, with the final's leg count and
                    // tir_en_x = 1 for every event.
                    if (nombre_match_round == 1)
                    {
                        nombre_match_paire = _nombreMatchsFinale;
                        tir_en_x = 1;
                    }
                    int j = 0;
                    // The round code is taken from the group's first bracket. The value left by
                    // the last group is the one the end-of-round event uses below.
                    tour = tour_bracket[0].Tour;
                    // j scans IndexMatch from 0 up to the pairing count. Pairings that are missing
                    // or do not have exactly two brackets are skipped, but j still advances.
                    while (j < nombre_match_round)
                    {

                        var brackets_pair = tour_bracket.Where(u => u.IndexMatch == j).OrderBy(u => u.Id).ToList();
                        if (brackets_pair != null && brackets_pair.Count == 2)
                        {


                            // Each bracket is resolved to the club it qualifies from the previous
                            // phase.
                            int id_home_team = Phases_SVC.RechercherIdEquipeQualifieeDepuisBracket(this, brackets_pair[0], this_phase, annee, new List<int>());
                            int idAway_team = Phases_SVC.RechercherIdEquipeQualifieeDepuisBracket(this, brackets_pair[1], this_phase, annee, new List<int>());

                            Equipe vteam_home = Equipes_SVC.RechercherEquipeParId(id_home_team);
                            Equipe vteamAway = Equipes_SVC.RechercherEquipeParId(idAway_team);

                            int id_conference = brackets_pair[0].IdConference;
                            DateTime date_match = date_du_match;
                            // Ranks of both clubs in the previous phase decide hosting order, not
                            // bracket order.
                            int rang_team_host = Classements_SVC.RechercherClassementEquipe(this_phase, id_home_team, annee);
                            int rang_teamAway = Classements_SVC.RechercherClassementEquipe(this_phase, idAway_team, annee);
                            int current_id_home_team = 0;
                            int current_id_away_team = 0;
                            int matchIdhome_team = 0;
                            int matchIdaway_team = 0;
                            // When the first club's rank value is strictly lower, it hosts the odd
                            // legs and the other club hosts the even legs. Otherwise, including
                            // equal ranks, the second club hosts the odd legs. For example, ranks
                            // 2 and 5 over two legs: the first club hosts leg 1 and the second
                            // hosts leg 2.
                            if (rang_team_host < rang_teamAway)
                            {
                                matchIdhome_team = id_home_team;
                                matchIdaway_team = idAway_team;
                                current_id_home_team = idAway_team;
                                current_id_away_team = id_home_team;
                            }
                            else
                            {
                                matchIdhome_team = idAway_team;
                                matchIdaway_team = id_home_team;
                                current_id_home_team = id_home_team;
                                current_id_away_team = idAway_team;
                            }
                            for (int i2 = 1; i2 <= nombre_match_paire; i2++)
                            {

                                int currentHotIdEquipe = matchIdhome_team;
                                int currentAwayIdEquipe = matchIdaway_team;
                                if ((i2 % 2) == 0)
                                {
                                    currentHotIdEquipe = current_id_home_team;
                                    currentAwayIdEquipe = current_id_away_team;
                                }
                                // The venue is the home club's IdSalle only when that Equipe is an
                                // EquipeClub. Otherwise 0 is stored.
                                Equipe team_home = vteamAway;
                                if (currentHotIdEquipe == vteam_home.IdEquipe)
                                    team_home = vteam_home;

                                // Same weekday walk as the first round. It moves forward at most
                                // six days to reach the weekday set for this leg and round.
                                for (DayOfWeek day = RechercherLeJourAuquelSeDisputeLeMatch(i2, 0, 0, tour, date_match.DayOfWeek); date_match.DayOfWeek != day; date_match = date_match.AddDays(1)) { };
                                CalendrierMatch match = new CalendrierMatch(id_competition, currentHotIdEquipe, currentAwayIdEquipe, team_home is EquipeClub ? ((EquipeClub)team_home).IdSalle : 0, date_match, competition.ChampionnatPays, 0, 0, competition.TypeCompetition, tour, 0, this.Id, idgroupe);
                                determinateur.DeterminerDateDuMatch(match);
                                if (date_dernier_match.CompareTo(match.DateDuMatch) < 0)
                                    date_dernier_match = match.DateDuMatch;
                                /// Ajout dans la db
                                Calendrier_SVC.PersisterUnMatch(match);
                                int idMatch = match.IdMatch;

                                // Links the match to leg i2 of pairing j, now also keyed by group.
                                Calendrier_SVC.AjouterPlayoffsCorrespondance(id_competition, idMatch, (byte)i2, (byte)j, tour, annee, id_conference, idgroupe, this.Id);
                                // As in the first round, a single-leg tie here also gets a check
                                // event the day after its only match.
                                if ((i2 > (double)nombre_match_paire / 2 && nombre_match_paire > 1) || nombre_match_paire == 1)
                                {
                                    DateTime vdate_verification_playoffs = match.DateDuMatch.AddDays(1);
                                    Evenements_SVC.AjouterEvenement(0, vdate_verification_playoffs.Day, vdate_verification_playoffs.Month, vdate_verification_playoffs.Year, new VerifierPlayoff(), id_competition, j, tour, idMatch, id_conference, this.Id, idgroupe, 0, tir_en_x);
                                }
                                int ecart_matchs_temp = 1;

                                /// On ne joue pas tous les jours le playoffs / depend du championnat 
                                if (_listeJoursDeMatch.Count == 0)
                                {
                                    ecart_matchs_temp = _ecartMatchs;
                                }

                                // Next leg date. The gap is 1 day with fixed match days, otherwise
                                // _ecartMatchs.
                                date_match = RechercherLaProchaineDate(date_match, i2, annee, tour, ecart_matchs_temp);
                            }

                        }
                        j++;
                    }
                }
                // The end-of-round event falls one day after the latest leg across all groups.
                date_dernier_match = date_dernier_match.AddDays(1);


                // Same end rule as the first round, applied to the round code left by the last
                // group.
                byte nextTour = Calendrier_CONSTANTES.RechercherTourSuivant(tour);
                if (nextTour == 200 || ((this.TourMax != 0) && (nextTour > TourMax)))
                {
                    Evenements_SVC.AjouterEvenement(0, date_dernier_match.Day, date_dernier_match.Month, date_dernier_match.Year, new FinPhase(), id_competition, this.Id, 0, 0, 0, 0, 0, 0, tir_en_x);
                }
                else
                {
                    Evenements_SVC.AjouterEvenement(0, date_dernier_match.Day, date_dernier_match.Month, date_dernier_match.Year, new LibSVC.Evenements.FinTourPhase(), id_competition, (int)tour, this.Id, 0, 0, 0, 0, 0, tir_en_x);
                }
                // Records this phase's order as the competition's progress.
                Competitions_SVC.UpdateAvancementChampionnat(id_competition, this.Ordre);
            }catch(Exception ex){
                // The error is logged and swallowed. Legs persisted before the failure remain.
                Monitoring.Exception(ex, this.GetType()?.ToString() + " > " + MethodInfoHelper.GetCurrentMethod("CreerTourSuivant"), Partie_Memoire.DateActuelle);
            }
        }

        /// <summary>
        /// Crée le calendrier de la phase en commençant par le premier tour
        /// </summary>
        /// <param name="competition"></param>
        public override void CreerCalendrierPhase(Competition competition)
        {
            // Code 150 is the value CreerCalendrierTourSuivant treats as a request to build the
            // first round.
            CreerCalendrierTourSuivant(competition, (byte)150, 0);
        }

        /// <summary>
        /// Crée le calendrier du tour suivant le tour terminé
        /// </summary>
        /// <param name="competition"></param>
        /// <param name="tour_termine"></param>
        /// <param name="id_conference"></param>
        public override void CreerCalendrierTourSuivant(Competition competition, byte tour_termine, int id_conference)
        {
            try
            {

                /// 1er tour entier
                if (tour_termine == 150)
                {
                    // Builds the whole first round from the country's clubs instead of from a
                    // finished round.
                    CreerPremierTour(competition);
                }
                else
                {
                    // A next-round code of 200 means no round follows, so nothing is scheduled.
                    byte nextTour = Calendrier_CONSTANTES.RechercherTourSuivant(tour_termine);
                    if (nextTour != 200)
                    {
                        /// Si il s'agit du dernier tour, on ne regénère pas de calendrier puisque c'est la finale !
                        if ((this.TourMax == 0) || (nextTour <= _tourMax))
                        {
                            // A TourMax of 0 means no cap. Otherwise the next round is built only
                            // while its code is at most _tourMax.
                            CreerTourSuivant(competition, nextTour, tour_termine);
                        }

                    }
                }
            }catch(Exception ex){
                // The error is logged and swallowed, so callers see no failure.
                Monitoring.Exception(ex, this.GetType()?.ToString() + " > " + MethodInfoHelper.GetCurrentMethod("CreerCalendrierTourSuivant"), Partie_Memoire.DateActuelle);
            }
        }

        /// <summary>
        /// Retourne le classement de la phase.
        /// Remplit la liste passée en argument : l'ordre est conservé. 
        /// </summary>
        /// <param name="classement"></param>
        public override List<int> RetournerLeClassementFinalDeLaPhase(List<int> classement)
        {
            try
            {
                
                // Item1 is the connection used by every query. Item2 says whether the connection
                // is reset once all rounds are read.
                var conbine_bdd_infos = Connexion_Bdd.getCurrentSQLiteConnection();

                int idCompetition = _idCompetition;

                short annee = Classements_SVC.GetLatestYearFromCompetitionOrYearStart(this.IdCompetition);
                // Walks from round code 80 back through RechercherTourPrecedent while the code is
                // above 10. Later rounds are read first, so the list becomes winner, finalist,
                // then losers of each earlier round.
                byte tour = 80;
                while (tour > 10)
                {
                    // Despite their names, homeTeams receives each pairing's winner and awayTeams
                    // its loser, both indexed by pairing.
                    int nombre_match_tour = Calendrier_CONSTANTES.RechercherNombreDeMatchsDepuisLeTour(tour);

                    int i = 0;

                    int[] homeTeams = new int[nombre_match_tour];
                    int[] awayTeams = new int[nombre_match_tour];

                    while (i < nombre_match_tour)
                    {
                        // Fetches every leg of one pairing that has a stored result, for this
                        // competition, phase, round and year. With no ORDER BY, the first row
                        // returned fixes the two clubs.
                        String query = "SELECT DYN_calendrier.equipe_home, DYN_calendrier.equipe_away,DYN_playoff_correspondance.id_match,DYN_resultat.home_score, DYN_resultat.away_score " +
                            " FROM DYN_playoff_correspondance, DYN_resultat, DYN_calendrier" +
                            " WHERE DYN_calendrier.match_id=DYN_playoff_correspondance.id_match" +
                            " AND DYN_playoff_correspondance.id_match IN (SELECT id_match FROM DYN_resultat)" +
                            " AND DYN_resultat.id_match = DYN_playoff_correspondance.id_match" +
                            " AND DYN_playoff_correspondance.id_competition=@id_competition" +
                            " AND DYN_playoff_correspondance.id_phase=@id_phase" +
                            "  AND DYN_playoff_correspondance.tour=@tour" +
                            " AND DYN_playoff_correspondance.annee=@annee" +
                            " AND DYN_playoff_correspondance.index_match=@index_match";
                        using (var command = new SQLiteCommand(query, conbine_bdd_infos.Item1))
                        {
                            command.Parameters.AddWithValue("@id_competition", idCompetition);
                            command.Parameters.AddWithValue("@id_phase", Id);
                            command.Parameters.AddWithValue("@tour", tour);
                            command.Parameters.AddWithValue("@annee", annee);
                            command.Parameters.AddWithValue("@index_match", i);
                            using (var reader = command.ExecuteReader())
                            {
                                // Leg wins are counted for clubs A and B, which are the home and
                                // away clubs of the first row. nbresultgoalfor accumulates A's
                                // goals and nbresultgoalagainst accumulates B's goals, whichever
                                // side each club played on.
                                int NbVictoiresHomeTeam = 0;
                                int NbVictoiresawayTeam = 0;
                                int[] homeTeamInMatchGame = new int[2];
                                int id_match_to_test = 0;
                                int nbresultgoalfor = 0;
                                int nbresultgoalagainst = 0;
                                while (reader.Read())
                                {
                                    // A and B are set from the first row only. Later rows may have
                                    // them on swapped sides.
                                    if (id_match_to_test == 0)
                                    {
                                        homeTeamInMatchGame[0] = Convert.ToInt32(reader["equipe_home"]);
                                        homeTeamInMatchGame[1] = Convert.ToInt32(reader["equipe_away"]);
                                    }

                                    int homeScoreresult = Convert.ToInt32(reader["home_score"]);
                                    int awayScoreresult = Convert.ToInt32(reader["away_score"]);

                                    // A home win counts for A when the row's home club is A, and
                                    // otherwise for B. In both cases the goals are added from A's
                                    // side.
                                    if (homeScoreresult > awayScoreresult)
                                    {
                                        if (homeTeamInMatchGame[0] == Convert.ToInt32(reader["equipe_home"]))
                                        {
                                            NbVictoiresHomeTeam++;
                                            nbresultgoalfor += homeScoreresult;
                                            nbresultgoalagainst += awayScoreresult;
                                        }
                                        else
                                        {
                                            NbVictoiresawayTeam++;
                                            nbresultgoalfor += awayScoreresult;
                                            nbresultgoalagainst += homeScoreresult;
                                        }
                                    }
                                    else
                                    {
                                        // A level leg counts as a win for the row's away club, as
                                        // does an away win. For example, A drawing 2-2 at home
                                        // gives B a leg win and adds 2 to each aggregate.
                                        if (homeTeamInMatchGame[1] == Convert.ToInt32(reader["equipe_away"]))
                                        {
                                            NbVictoiresawayTeam++;
                                            nbresultgoalfor += homeScoreresult;
                                            nbresultgoalagainst += awayScoreresult;
                                        }
                                        else
                                        {
                                            NbVictoiresHomeTeam++;
                                            nbresultgoalfor += awayScoreresult;
                                            nbresultgoalagainst += homeScoreresult;
                                        }
                                    }
                                    id_match_to_test++;
                                }

                                reader.Close();
                                // The winner is decided by the leg count of this round. An even
                                // number of legs uses aggregate goals; an odd number uses legs
                                // won. Ties on either measure go to the second club.
                                if (((nombre_match_tour == 1 ? _nombreMatchsFinale : _nombreMatchs) % 2) == 0)
                                {
                                    // Aggregate decides even leg counts. For example, A wins 1-0
                                    // and then draws 2-2 away: A has 3 goals against 2, so A goes
                                    // through.
                                    if (nbresultgoalfor > nbresultgoalagainst)
                                    {
                                        homeTeams[i] = homeTeamInMatchGame[0];
                                        awayTeams[i] = homeTeamInMatchGame[1];
                                    }
                                    else
                                    {
                                        homeTeams[i] = homeTeamInMatchGame[1];
                                        awayTeams[i] = homeTeamInMatchGame[0];
                                    }
                                }
                                else
                                {
                                    // Legs won decide odd leg counts. For example, over three
                                    // legs, A winning two puts A through.
                                    if (NbVictoiresHomeTeam > NbVictoiresawayTeam)
                                    {
                                        homeTeams[i] = homeTeamInMatchGame[0];
                                        awayTeams[i] = homeTeamInMatchGame[1];
                                    }
                                    else
                                    {
                                        homeTeams[i] = homeTeamInMatchGame[1];
                                        awayTeams[i] = homeTeamInMatchGame[0];
                                    }
                                }
                                i++;
                                // When no row came back, both ids stay 0 and i jumps to the end,
                                // so the first pairing without results stops this round's scan.
                                // Its 0 entries are skipped below.
                                if (homeTeamInMatchGame[0] == 0 && homeTeamInMatchGame[1] == 0)
                                    i = nombre_match_tour;
                            }
                        }
                    }

                    // Only a single-pairing round adds its winner. The winner is added only if
                    // nonzero and not already listed.
                    if (nombre_match_tour == 1 && homeTeams[0] != 0 && !classement.Contains(homeTeams[0]))
                    {
                        classement.Add(homeTeams[0]);
                    }
                    // Losers are appended in pairing order. The Contains check keeps a club from
                    // being added twice, and entries already in the list stay where they are.
                    for (int x = 0; x < awayTeams.Length; x++)
                    {
                        if (awayTeams[x] > 0 && !classement.Contains(awayTeams[x]))
                        {
                            classement.Add(awayTeams[x]);
                        }
                    }

                    // When RechercherTourPrecedent returns the same code, tour becomes 0, which
                    // ends the loop.
                    byte previousTour = Calendrier_CONSTANTES.RechercherTourPrecedent(tour, true);
                    if (previousTour != tour)
                        tour = previousTour;
                    else
                        tour = 0;
                }
                if (conbine_bdd_infos.Item2)
                {
                    // The shared connection is reset only when Item2 asked for it.
                    Connexion_Bdd.resetCurrentSQLiteConnection();
                }
            }catch(Exception ex){
                // The error is logged, and the list is returned as filled so far.
                Monitoring.Exception(ex, this.GetType()?.ToString() + " > " + MethodInfoHelper.GetCurrentMethod("RetournerLeClassementFinalDeLaPhase"), Partie_Memoire.DateActuelle);
            }
            return classement;
        }

        /// <summary>
        /// Retourne le nom de la phase
        /// </summary>
        public override String NomPhase
        {
            get
            {

                // A non-empty forced name replaces the localized default.
                if (NomPhaseForce.Length > 0)
                {
                    return NomPhaseForce;
                }
                return Localisation.GetStringFromResources("TOUR_ELIMINATOIRE");
            }
        }

        /// <summary>
        /// Cette méthode va être utilisée par le textbox info de la slide 3 phase
        /// </summary>
        public override String DescriptionFormat
        {
            get
            {
                String DescriptionFormat = String.Empty;
                // The leg count picks the format text. Values other than 1 and 2 use the X text
                // with #nb replaced, so 3 legs read as "3".
                if (_nombreMatchs == 1)
                {
                    DescriptionFormat = Localisation.GetStringFromResources("PHASE_PLAYOFFS_FORMAT_1");
                }
                else if (_nombreMatchs == 2)
                {
                    DescriptionFormat = Localisation.GetStringFromResources("PHASE_PLAYOFFS_FORMAT_2");
                }
                else
                {
                    DescriptionFormat = Localisation.GetStringFromResources("PHASE_PLAYOFFS_FORMAT_X").Replace("#nb", _nombreMatchs.ToString());
                }
                // A separate final line, after "<BR> ", appears only when the final's leg count
                // differs and _tourMax is 0 or 80.
                if (_nombreMatchs != _nombreMatchsFinale)
                {
                    if (_tourMax == 0 || _tourMax == 80)
                    {
                        DescriptionFormat += "<BR> ";
                        if (_nombreMatchsFinale == 1)
                        {
                            DescriptionFormat += Localisation.GetStringFromResources("PHASE_PLAYOFFS_FORMAT_1_FINALE");
                        }
                        else if (_nombreMatchsFinale == 2)
                        {
                            DescriptionFormat += Localisation.GetStringFromResources("PHASE_PLAYOFFS_FORMAT_2_FINALE");
                        }
                        else
                        {
                            DescriptionFormat += Localisation.GetStringFromResources("PHASE_PLAYOFFS_FORMAT_X_FINALE").Replace("#nb", _nombreMatchsFinale.ToString());
                        }
                    }
                }

                return DescriptionFormat;
            }
        }
    }
}
