/*
 * Schedules the playoff phase one conference at a time, with a first round for every conference at
 * the phase start and each later round built when a conference's round ends. Teams are seeded by a
 * ratio of their previous-phase conference results, and each pairing comes from bracket records in
 * _listeBrackets, or from default brackets when none exist. Every game is persisted and linked to
 * its series slot. Games from which a series can be decided queue a VerifierPlayoff event for the
 * next day. The first round queues a FinTourPhase event after its last game, as do later rounds
 * when a further round exists, and the phase start also queues a FinPhase event.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.SQLite;
using LibMETIER.Competitions.Phases;
using LibMEMOIRE.Partie;
using LibCONSTANTES.Calendriers;
using LibMETIER.Evenements;
using System.Runtime.Remoting.Messaging;

using LibMETIER.Classements;
using LibMETIER.Equipes;
using LibMETIER.Equipes.Clubs;
using LibMETIER.Competitions;
using LibMETIER.Competitions.Clubs;
using LibTRANSVERSE.Helper;
using LibMETIER.Calendrier;
using LibLOCA;
using LibSVC.Calendriers;
using LibSVC.Competitions.Clubs;
using LibSVC.Equipes;
using LibSVC.Evenements;

namespace LibSVC.Competitions.Phases.PhasesEliminations
{
    /// <summary>
    /// Cette classe représente le fonctionnement de la phase des playoffs de la NCAA.
    /// </summary>
    public class PhasePlayoffsNCAA: PhasePlayoffs
    {
		#region Constructeurs

		/// <summary>
		/// The body is empty, so all loading from the row is done by PhasePlayoffs.
		/// </summary>
		public PhasePlayoffsNCAA(SQLiteDataReader r)
			: base(r)
		{
    }

		#endregion

		#region Méthodes publiques

        /// <summary>
        /// Créer le calendrier de la phase
        /// </summary>
        /// <param name="competition">Competition</param>
        public override void CreerCalendrierPhase(Competition competition)
        {
            // Passing 150 as the finished round is what CreerCalendrierTourSuivant treats as the
            // phase start, so this call builds the first round of every conference.
            CreerCalendrierTourSuivant(competition, 150, 0);
        }

        /// <summary>
        /// Créer le calendrier du tour suivant du tour en paramètre
        /// </summary>
        /// <param name="competition"></param>
        /// <param name="tour_termine"></param>
        public override void CreerCalendrierTourSuivant(Competition competition, byte tour_termine, int id_conference)
        {
            try
            {
                // id_conference is not used on this branch, because the first round is created for
                // all conferences in one pass.
                if (tour_termine == 150)
                    CreerLePremierTourDeChaqueConference(competition);
                else
                {
                    // The constant table maps the finished round to the next one.
                    byte tour_suivant = Calendrier_CONSTANTES.RechercherTourSuivant(tour_termine);

                    // A next round of 200 means none follows, so nothing is scheduled. Otherwise
                    // the conference is reloaded by id so that only the conference whose round
                    // ended gets its next round.
                    if (tour_suivant != 200)
                        CreerTourSuivantNCAA(competition, tour_suivant, tour_termine, CompetitionsClubs_SVC.RechercherConferenceParId(id_conference));
                }

            }
            catch (Exception currentEx)
            {
                // The exception is logged with the current game date and not rethrown, so the
                // event that triggered this call is not told about the failure.
                Monitoring.Exception(currentEx, base.GetType() + " > " + MethodInfoHelper.GetCurrentMethod("CreerCalendrierTourSuivant"), Partie_Memoire.DateActuelle);
            }
        }

        /// <summary>
        /// Retourter le classement final de la phase.
        /// </summary>
        /// <param name="classement">Classement en cours de jeu</param>
        /// <returns></returns>
        public override List<int> RetournerLeClassementFinalDeLaPhase(List<int> classement)
        {
            // The running ranking is returned as is, because this phase applies no reordering of
            // its own.
            return classement;
        }

        #endregion

        #region Méthodes privées
        /// <summary>
        /// Créer le premier tour de chaque conférence
        /// </summary>
        /// <param name="competition">Compétition</param>
        private void CreerLePremierTourDeChaqueConference(Competition competition)
        {
            try
            {
                // The year is resolved once and passed to every conference, so all standings
                // lookups and playoff correspondences use the same year.
                Int16 annee = LibSVC.Classements.Classements_SVC.GetLatestYearFromCompetitionOrYearStart(competition);
                //Récupérer la phase précedente
                PhaseCompetition phase_precedente = competition.Regles.RechercherPhaseDepuisIndex((byte)(Ordre - 1));
                //On récupère les conférences NCAA du championnat NCAA dont les playoffs sont activés
                List<ConferenceChampionnat> conferences = CompetitionsClubs_SVC.RechercherLesConferencesDuChampionnat(_idCompetition);
               
                // Conferences without HasPlayoffs are skipped and get no round and no events.
                for (int iConference = 0; iConference < conferences.Count; iConference++)
                {
                    //Pour chaque conférence, on recherche les réglés de Playoffs et on créer le premier tour
                    if (conferences[iConference].HasPlayoffs)
                        CreerPremierTour(competition, conferences[iConference], phase_precedente, annee);
                }
                // Championship progress moves to this phase's Ordre only after every conference's
                // first round has been created.
                Competitions_SVC.UpdateAvancementChampionnat(competition.Id, Ordre);
                // FinPhase is set 30 days after the current game date.
                DateTime Date = Partie_Memoire.DateActuelle.AddDays(30);
                // The floor is 10 March of the shifted date's year. A shifted date that falls
                // earlier in that year is moved up to the floor, and a later one is kept.
                var limit = new DateTime(Date.Year, 3, 10);
                if (Date < limit) Date = limit;

                // This is queued once for the whole phase, unlike the per-conference FinTourPhase
                // events.
                Evenements_SVC.AjouterEvenement(0, Date.Day, Date.Month, Date.Year, new FinPhase(), _idCompetition, Id);
            }
            catch (Exception currentEx)
            {
                Monitoring.Exception(currentEx, base.GetType() + " > " + MethodInfoHelper.GetCurrentMethod("CreerLePremierTourDeChaqueConference"), Partie_Memoire.DateActuelle);
            }
        }

        /// <summary>
        /// Créer le premier tour de la phase d'une conférence pour les playoffs NCAA
        /// </summary>
        /// <param name="competition"></param>
        /// <param name="conference"></param>
        private DateTime CreerPremierTour(Competition competition, ConferenceChampionnat conference, PhaseCompetition phase_precedente, Int16 annee)
        {
            // This keeps DateTime's default value if no series has two brackets. Otherwise it
            // holds the latest game date after date adjustment, and it is both the return value
            // and the base of the FinTourPhase event.
            DateTime datedernierematch = new DateTime();
            try
            {
                //Infos sur la compétition
                int idCompetition = competition.Id;
                // The conference id filters the brackets and tags every correspondence and event,
                // so each conference's playoffs stay separate.
                int id_conference = conference.Id;
                // The playoff team count picks the initial round from the bracket list.
                int nombre_equipes = conference.NombreEquipesPlayoffs;


                //Créer le classement de la conférence 
                List<Tuple<ClassementConference, double>> _classements = ChercherClassementsDelaConference(conference, phase_precedente, annee);

                // Every first-round series is played over _nombreMatchs games.
                int nombre_matchs = _nombreMatchs; ;
                //Calendrier
                DateTime date = RechercherDateDebutPhase(competition, annee);

                //récupérer Samedi,Mardi ou jeudi
                while (date.DayOfWeek != DayOfWeek.Saturday && date.DayOfWeek != DayOfWeek.Tuesday && date.DayOfWeek != DayOfWeek.Thursday)
                    date = date.AddDays(1);
                // match holds the series index, which is stored as the series slot and passed to
                // VerifierPlayoff.
                int match;
                

                //Initialiser les brackets
                byte tour = CompetitionBrackets_SVC.RechercherTourInitialDeLaPhase(_listeBrackets, id_conference, nombre_equipes);
                // Only this conference's brackets for the initial round are used.
                List<CompetitionBracket> brackets = _listeBrackets.Where(u => u.Tour == tour && u.IdConference == id_conference).ToList();
                // When no stored brackets match, default first-round brackets are generated from
                // the previous phase and the playoff team count.
                if (brackets == null || brackets.Count == 0)
                    //Pour l'instant, on fait appel à un bracket créer par défaut
                    brackets = CompetitionBrackets_SVC.GenererDesBracketsPremierTourParDefaut(competition.Id, tour, this, phase_precedente, conference.NombreEquipesPlayoffs, id_conference);


                // The series count is the highest IndexMatch plus one, so indexes are taken as
                // zero-based. For example, indexes 0 to 3 give 4 series.
                int nombre_matchs_de_series = brackets.OrderByDescending(u => u.IndexMatch).FirstOrDefault().IndexMatch+1;


                // The round is reread from the brackets actually in use, which may be generated
                // ones, so the matches and events carry the round those brackets have.
                tour = brackets[0].Tour;

                // One instance handles every game of this round across all series.
                DeterminerDateMatch determinerDateMatch = new DeterminerDateMatch(new List<int>(), -3, 7, (_ecartMatchs <= 1));
                //Lancement des 2 boucles :
                // - Pour chaque série de match
                // - Pour le nombre de match armée (2,3,5 ou 7) on passe pour chaque match de la série
                for (match = 0; match < nombre_matchs_de_series; match++)
                {
                    //Recherche de Bracket du match
                    List<CompetitionBracket> bracketDuMatch = brackets.Where(u => u.IndexMatch == match && u.IdConference == id_conference).OrderBy(u=>u.Id).ToList();
                    // A series is built only when exactly two bracket slots exist, one per team.
                    // Any other count skips that index silently.
                    if (bracketDuMatch != null && bracketDuMatch.Count == 2)
                    {
                        // Each series restarts from the round's start date, so all series of a
                        // round run in parallel.
                        DateTime DateEnCoursDeSysteme = date;


                        // Slots are ordered by Id, so the lower-Id slot supplies IdEquipe1.
                        int IdEquipe1 = RechercherIdEquipeQualifiee(bracketDuMatch[0], phase_precedente, annee, _classements, conference.Id);
                        int IdEquipe2 = RechercherIdEquipeQualifiee(bracketDuMatch[1], phase_precedente, annee, _classements, conference.Id);
                        // The two teams are loaded to pick the venue of each game.
                        Equipe e1 = Equipes_SVC.RechercherEquipeParId(IdEquipe1);
                        Equipe e2 = Equipes_SVC.RechercherEquipeParId(IdEquipe2);


                        // A qualification email is sent for both teams of each series, and this
                        // happens only in the first round.
                        Phases_SVC.EnvoyerUnEmailPourLaQualificationLEquipe(competition, this, IdEquipe1);
                        Phases_SVC.EnvoyerUnEmailPourLaQualificationLEquipe(competition, this, IdEquipe2);

                        // Ratios come from the seeding list built by
                        // ChercherClassementsDelaConference.
                        double classement_domicile = _classements.Where(u => u.Item1.IdEquipe == IdEquipe1).FirstOrDefault().Item2;
                        double classement_exterieur = _classements.Where(u => u.Item1.IdEquipe == IdEquipe2).FirstOrDefault().Item2;

                        int EquipeDomicile = 0, equipeExterieur=0, _tempEquipeDomicile=0, _tempEquipeExterieur=0;
                        // The team with the strictly higher ratio hosts the odd-numbered games. On
                        // a tie IdEquipe2 hosts them. For example, ratios 1.5 against 1.5 make
                        // IdEquipe2 host game 1.
                        if(classement_domicile > classement_exterieur)
                        {
                            EquipeDomicile = IdEquipe1;
                            equipeExterieur = IdEquipe2;
                            _tempEquipeDomicile = IdEquipe2;
                            _tempEquipeExterieur = IdEquipe1;
                        }
                        else
                        {
                            EquipeDomicile = IdEquipe2;
                            equipeExterieur = IdEquipe1;
                            _tempEquipeDomicile = IdEquipe1;
                            _tempEquipeExterieur = IdEquipe2;
                        }

                        // Home court alternates with each game. With 3 games, games 1 and 3 are at
                        // the seeded host and game 2 is at the other team.
                        for (int i = 1; i <= nombre_matchs; i++)
                        {
                            int Domicile = EquipeDomicile;
                            int Exterieur = equipeExterieur;
                            if (i % 2 == 0)
                            {
                                Domicile = _tempEquipeDomicile;
                                Exterieur = _tempEquipeExterieur;
                            }
                            // The venue is the hall of whichever loaded team is home. A team that
                            // is not an EquipeClub gives hall 0.
                            Equipe salle = e2;
                            if(Domicile == e1.IdEquipe)
                                salle = e1;



                            // Games are played only on Tuesday, Thursday or Saturday. A date on
                            // any other day moves forward to the next of these.
                            while (DateEnCoursDeSysteme.DayOfWeek != DayOfWeek.Tuesday && DateEnCoursDeSysteme.DayOfWeek != DayOfWeek.Thursday && DateEnCoursDeSysteme.DayOfWeek != DayOfWeek.Saturday)
                                DateEnCoursDeSysteme = DateEnCoursDeSysteme.AddDays(1);
                            // This is only the proposed date, which DeterminerDateDuMatch may
                            // still change.
                            DateTime DateDuMatch = DateEnCoursDeSysteme;

                            CalendrierMatch match1 = new CalendrierMatch(idCompetition, Domicile, Exterieur, (salle is EquipeClub) ? ((EquipeClub)salle).IdSalle : 0, DateDuMatch, competition.ChampionnatPays, 0, 0, competition.TypeCompetition, tour, 0, _id);

                            // The date is read back from match1 after this call, so the tracked
                            // last date and the persisted match use the value left by this call.
                            determinerDateMatch.DeterminerDateDuMatch(match1);

                            // This keeps the latest game date of the whole round across all
                            // series.
                            if (datedernierematch.CompareTo(match1.DateDuMatch) < 0)
                                datedernierematch = match1.DateDuMatch;

                            // The match id is read only after persisting, and it links the
                            // correspondence and the check event to this game.
                            Calendrier_SVC.PersisterUnMatch(match1);
                            int id_match = match1.IdMatch;
                            // This records the game number i, the series index and the round,
                            // which is how a game maps back to its bracket slot.
                            Calendrier_SVC.AjouterPlayoffsCorrespondance(idCompetition, id_match, (byte)i, (byte)match, tour, annee, conference.Id, 0, _id);

                            //Vérification si le match se déclenche le lendemain
                            double i_milieu = nombre_matchs / 2d;
                            // Checks start from the first game at which a team could hold a
                            // majority. With 5 games the half is 2.5, so games 3, 4 and 5 get a
                            // check. With 2 games only game 2 does, and a single game always does.
                            if ((i > i_milieu && nombre_matchs > 1) || nombre_matchs == 1)
                            {
                                // The check runs the day after the game date, which is the date
                                // after adjustment.
                                DateTime XMinuteLaterDate = match1.DateDuMatch.AddDays(1);
                                Evenements_SVC.AjouterEvenement(0, XMinuteLaterDate.Day, XMinuteLaterDate.Month, XMinuteLaterDate.Year, new VerifierPlayoff(),
                                    idCompetition, match, (int)tour, id_match, conference.Id, Id);
                            }
                            // Moving one day forward keeps two games of a series off the same day.
                            // For example, a Tuesday game pushes the next one to Thursday.
                            DateEnCoursDeSysteme = DateEnCoursDeSysteme.AddDays(1);
                        }
                    }
                }
                //Au dernier jour du dernier match on créer un événement fin de tour
                datedernierematch = datedernierematch.AddDays(1);
                // The round ends one day after its latest game, so the last results are in before
                // the round closes.
                Evenements_SVC.AjouterEvenement(0, datedernierematch.Day, datedernierematch.Month, datedernierematch.Year, new FinTourPhase(), idCompetition, tour, Id, conference.Id);
            }
            catch (Exception currentEx)
            {
                // The exception is logged and whatever date was reached so far is returned. Games
                // persisted before the failure are left as they are.
                Monitoring.Exception(currentEx, base.GetType() + " > " + MethodInfoHelper.GetCurrentMethod("CreerPremierTour"), Partie_Memoire.DateActuelle);
            }
            // The caller CreerLePremierTourDeChaqueConference does not read this value.
            return datedernierematch;
        }

        /// <summary>
        /// Créer une série de match d'un tour standard des playoffs NCAA à partir d'une conférence donnée.
        /// </summary>
        /// <param name="tour">Tour</param>
        /// <param name="ancien_tour">Tour Précédent</param>
        /// <param name="competition">Compétition</param>
        /// <param name="conference">Conférence</param>
        private void CreerTourSuivantNCAA(Competition competition, byte tour, byte ancien_tour, ConferenceChampionnat conference)
        {
            try
            {
                // The year and previous phase are resolved again, so seeding and bracket lookups
                // match the first round.
                Int16 annee = LibSVC.Classements.Classements_SVC.GetLatestYearFromCompetitionOrYearStart(competition);
                // The previous phase is the one whose Ordre is one less than this phase's.
                PhaseCompetition phasePrecedente = competition.Regles.RechercherPhaseDepuisIndex((byte)(Ordre - 1));
                // This starts at DateTime's default and rises to the latest adjusted game date of
                // this round.
                DateTime datedernierematch = new DateTime();

                //Infos sur la compétition
                int idCompetition = competition.Id;

                //Nombre de match par série
                int nb_matches = Calendrier_CONSTANTES.RechercherNombreDeMatchsDepuisLeTour(tour);
                // nb_matches is the number of series in the round, while nombre_matchs is the
                // number of games in each series.
                int nombre_matchs = _nombreMatchs;

                //Boolean Finale
                int FinaleRegSeason = 0;

                // Seeding is recomputed from the previous phase, so home court in later rounds
                // still follows regular-season ratios.
                List<Tuple<ClassementConference, double>> _classements = ChercherClassementsDelaConference(conference, phasePrecedente, annee);
                //Calendrier
                DateTime date = Partie_Memoire.DateActuelle.AddDays(1);

                //Le match
                int match = 0;

                //Initialiser les brackets
                List<CompetitionBracket> brackets = _listeBrackets.Where(u => u.Tour == tour && u.IdConference == conference.Id).ToList();
                // When no stored brackets exist, defaults are generated from the finished round
                // for nb_matches series.
                if (brackets == null || brackets.Count == 0)
                    brackets = CompetitionBrackets_SVC.GenererDesBracketsTourSuivantParDefaut(competition.Id, tour, this, phasePrecedente, nb_matches, ancien_tour, conference.Id);
                // As in the first round, the round value is taken from the brackets in use.
                tour = brackets[0].Tour;

                // A round with a single series is the last one. It uses _nombreMatchsFinale games,
                // and FinaleRegSeason = 1 is passed to its events.
                if (nb_matches == 1)
                {
                    nombre_matchs = _nombreMatchsFinale;
                    FinaleRegSeason = 1;
                }

                // One instance is shared by every game of this round.
                DeterminerDateMatch determinerDateMatch = new DeterminerDateMatch(new List<int>(), -3, 7, (_ecartMatchs <= 1));

                //Lancement des 2 boucles :
                // - Pour chaque série de match
                // - Pour le nombre de match armée (2,3 ou 5) on passe pour chaque match de la série
                for (match = 0; match < nb_matches; match++)
                {
                    //Recherche de Bracket du match
                    List<CompetitionBracket> bracketDuMatch = brackets.Where(u => u.IndexMatch == match && u.IdConference == conference.Id).OrderBy(u => u.Id).ToList();
                    // Only series indexes with exactly two slots produce games.
                    if (bracketDuMatch != null && bracketDuMatch.Count == 2)
                    {
                        //Recherche des équipes gagnante du tour précédent
                        int IdEquipe1 = RechercherIdEquipeQualifiee(bracketDuMatch[0], phasePrecedente, annee, _classements, conference.Id);
                        // Slots resolve to the previous round's winners through
                        // RechercherIdEquipeQualifiee.
                        int IdEquipe2 = RechercherIdEquipeQualifiee(bracketDuMatch[1], phasePrecedente, annee, _classements, conference.Id);

                        // Every series starts from the day after the current game date.
                        DateTime DateEnCoursDeSysteme = date;

                        // Home court again goes to the higher ratio, and IdEquipe2 gets it on a
                        // tie.
                        double classement_domicile = _classements.Where(u => u.Item1.IdEquipe == IdEquipe1).FirstOrDefault().Item2;
                        double classement_exterieur = _classements.Where(u => u.Item1.IdEquipe == IdEquipe2).FirstOrDefault().Item2;

                        int EquipeDomicile = 0, equipeExterieur = 0, _tempEquipeDomicile = 0, _tempEquipeExterieur = 0;
                        // These are the same alternation rules as in the first round: the seeded
                        // host plays the odd games and the other team the even ones.
                        if (classement_domicile > classement_exterieur)
                        {
                            EquipeDomicile = IdEquipe1;
                            equipeExterieur = IdEquipe2;
                            _tempEquipeDomicile = IdEquipe2;
                            _tempEquipeExterieur = IdEquipe1;
                        }
                        else
                        {
                            EquipeDomicile = IdEquipe2;
                            equipeExterieur = IdEquipe1;
                            _tempEquipeDomicile = IdEquipe1;
                            _tempEquipeExterieur = IdEquipe2;
                        }

                        // The series length here may be the final's length set above.
                        for (int i = 1; i <= nombre_matchs; i++)
                        {
                            int Domicile = EquipeDomicile;
                            int Exterieur = equipeExterieur;
                            // Even-numbered games swap the home and away teams.
                            if (i % 2 == 0)
                            {
                                Domicile = _tempEquipeDomicile;
                                Exterieur = _tempEquipeExterieur;
                            }
                            // Game days are again limited to Tuesday, Thursday and Saturday.
                            while (DateEnCoursDeSysteme.DayOfWeek != DayOfWeek.Tuesday && DateEnCoursDeSysteme.DayOfWeek != DayOfWeek.Thursday && DateEnCoursDeSysteme.DayOfWeek != DayOfWeek.Saturday)
                                DateEnCoursDeSysteme = DateEnCoursDeSysteme.AddDays(1);
                            DateTime DateDuMatch = DateEnCoursDeSysteme;
                            // The venue is taken from the home team loaded as a club.
                            EquipeClub Equipe = EquipesClubs_SVC.RechercherEquipeParId(Domicile);
                            CalendrierMatch match1 = new CalendrierMatch(idCompetition, Domicile, Exterieur, Equipe.IdSalle, DateDuMatch, competition.ChampionnatPays, 0, 0, competition.TypeCompetition, tour, 0, _id);

                            // The adjusted date is the one tracked and persisted.
                            determinerDateMatch.DeterminerDateDuMatch(match1);

                            if (datedernierematch.CompareTo(match1.DateDuMatch) < 0)
                                datedernierematch = match1.DateDuMatch;

                            // The match is persisted before its id is read.
                            Calendrier_SVC.PersisterUnMatch(match1);
                            int id_match = match1.IdMatch;
                            // This correspondence ties the game to its series slot and round for
                            // the same year as the seeding.
                            Calendrier_SVC.AjouterPlayoffsCorrespondance(idCompetition, id_match, (byte)i, (byte)match, tour, annee, conference.Id, 0, _id);

                            //Si ce match est une finale de série on vérifie :
                            double i_milieu = nombre_matchs / 2d;
                            // This uses the same majority threshold as the first round.
                            // FinaleRegSeason is also passed, so the check knows whether the
                            // series is the final.
                            if ((i > i_milieu && nombre_matchs > 1) || nombre_matchs == 1)
                            {
                                DateTime XMinuteLaterDate = match1.DateDuMatch.AddDays(1);
                                Evenements_SVC.AjouterEvenement(0, XMinuteLaterDate.Day, XMinuteLaterDate.Month, XMinuteLaterDate.Year, new VerifierPlayoff(),
                                    idCompetition, match, (int)tour, id_match, conference.Id, Id,0,0,FinaleRegSeason);
                            }
                            // The next game of the series moves to at least the following day.
                            DateEnCoursDeSysteme = DateEnCoursDeSysteme.AddDays(1);

                        }
                    }
                }
                //On ajoute 1 J pour ne pas passer le tour imédiatement.
                datedernierematch = datedernierematch.AddDays(1);
                //Si on n'est pas à la dernière série on créer su même moment l'évenement du futur tour
                if (Calendrier_CONSTANTES.RechercherTourSuivant(tour) != 200)
                {
                    // The last round queues no FinTourPhase, because no round would follow it.
                    Evenements_SVC.AjouterEvenement(0, datedernierematch.Day, datedernierematch.Month, datedernierematch.Year, new FinTourPhase(), idCompetition, tour, Id, conference.Id,0,0,0,0,FinaleRegSeason);
                }
            }
            catch (Exception currentEx)
            {
                // The exception is logged and not rethrown, so no FinTourPhase is queued for this
                // round.
                Monitoring.Exception(currentEx, base.GetType() + " > " + MethodInfoHelper.GetCurrentMethod("CreerTourSuivantNCAA"), Partie_Memoire.DateActuelle);
            }
        }

        /// <summary>
        /// Créer et interclasser les équipes d'une conférence en vue de la Phase de Playoffs
        /// </summary>
        /// <param name="conference"></param>
        /// <param name="phase_precedente"></param>
        /// <param name="annee"></param>
        /// <returns></returns>
        private List<Tuple<ClassementConference, double>> ChercherClassementsDelaConference(ConferenceChampionnat conference, PhaseCompetition phase_precedente, Int16 annee)
        {
            // Conference standings from the previous phase are taken in conference-position order.
            List<ClassementConference> classement_brut = LibSVC.Classements.Classements_SVC.RechercherLesClassementsConferencesOrderByPositionConfAsc(conference.IdCompetition, annee, conference.Id, phase_precedente.Id).OrderBy(u => u.PositionConference).ToList();
            List<Tuple<ClassementConference, double>> classement = new List<Tuple<ClassementConference, double>>();

            // Each team gets a ratio from its conference results, and a team with no results keeps
            // 0.
            for (int i = 0; i < classement_brut.Count; i++)
            {
                double ratio = 0;
                // The first and second values of info are used as numerator and denominator.
                int[] info = Calendrier_SVC.RechercherResultatsMatchsConference(conference.IdCompetition, classement_brut[i].IdEquipe, phase_precedente.Id, conference.Id);
                // The test is on the sum, so with a zero second value and a positive first the
                // double division gives positive infinity, which sorts first.
                if (info[0] + info[1] > 0)
                    ratio = (double)((double)info[0] / (double)info[1]);
                classement.Add(new Tuple<ClassementConference, double>(classement_brut[i], ratio));
            }

            // Teams are ordered by ratio descending, then by conference position, then by team id,
            // and only NombreEquipesPlayoffs are kept. For example, ratios 2.0, 1.5 and 1.5 at
            // positions 3, 1 and 2 give the order 3, 1, 2.
            var n_classement_paysage = classement.OrderByDescending(u => u.Item2).ThenBy(u => u.Item1.PositionConference).ThenBy(u => u.Item1.IdEquipe).Take(conference.NombreEquipesPlayoffs).ToList();
            return n_classement_paysage;
        }

        /// <summary>
        /// Rechercher l'id de l'équipe en écoulant l'arbre des brackets avant et surtout les équipes éliminées par d'autres brackets.
        /// </summary>
        /// <param name="competitionBracket"></param>
        /// <param name="phase_precedente"></param>
        /// <param name="annee"></param>
        /// <param name="_classements"></param>
        /// <returns></returns>
        private int RechercherIdEquipeQualifiee(CompetitionBracket competitionBracket, PhaseCompetition phase_precedente, Int16 annee, List<Tuple<ClassementConference, double>> _classements, int id_conference)
        {
            // 0 is returned for any unknown provenance type or when the lookup throws.
            int IdEquipe = 0;
            try
            {
                // The provenance type decides whether a slot is filled from seeding or from an
                // earlier bracket.
                switch (competitionBracket.TypeProvenanceEquipes)
                {
                    //Le bracket en cours demande une équipe qui vient du classement d'une phase précédente
                    case 0:
                        // The position indexes the ratio-sorted list, not the raw standings, so
                        // position 1 is the best ratio. Nothing is filled when the previous phase
                        // is not a PhaseClassement.
                        if (phase_precedente is PhaseClassement)
                            IdEquipe = _classements[competitionBracket.PositionEquipePhasePrecedente - 1].Item1.IdEquipe;
                        break;
                    //Le bracket en cours demande une équipe qui vient d'un bracket de la phase en cours. On remonte l'arbre pour considèrer uniquement les bracket qui ne sont pas éliminé de la course aux playoffs
                    case 1:
                        // The team is resolved by walking back through the previous round's
                        // brackets of this conference.
                        IdEquipe = Phases_SVC.RechercherIdEquipeQualifieeDepuisBracketDepuisTourPrecedent(this, competitionBracket, annee, id_conference, 0);
                        break;
                }
            }
            catch (Exception currentEx)
            {
                // An out-of-range position throws here, and 0 is returned for that slot.
                Monitoring.Exception(currentEx, base.GetType() + " > " + MethodInfoHelper.GetCurrentMethod("RechercherIdEquipeQualifiee"), Partie_Memoire.DateActuelle);
            }
            return IdEquipe;
        }
		#endregion

        #region Override
        /// <summary>
        /// Both this and the descriptions below are localized resource strings looked up on each
        /// read.
        /// </summary>
        public override string NomPhase
        {
            get { return Localisation.GetStringFromResources("PLAYOFFS"); }
        }

        public override string DescriptionPhase
        {
            get { return Localisation.GetStringFromResources("PHASE_NCAA_PLAYOFFS_DESCRIPTION"); }
        }

        public override string DescriptionQualificationDebut
        {
            get { return Localisation.GetStringFromResources("PHASE_NCAA_PLAYOFFS_QUALIFICATION_DEBUT"); }
        }

        public override string DescriptionQualificationFin
        {
            get { return Localisation.GetStringFromResources("PHASE_NCAA_PLAYOFFS_QUALIFICATION_FIN"); }
        }

        public override string DescriptionFormat
        {
            // This phase provides no format text.
            get { return ""; }
        }
        #endregion
    }
}
