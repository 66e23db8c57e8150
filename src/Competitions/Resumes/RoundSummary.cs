/*
 * Builds the short news sentences that sum up one round of a league phase, either for a single
 * table, for each group, or for each conference, and returns the whole object serialized as a
 * string. Each public entry point loads the round's games, results, phase length and rankings,
 * works out every team's ranking one round earlier, then runs a fixed series of detectors:
 * clinches, relegation, the leader, eliminations, big games, ranking moves, rivalries and a final
 * per-game pass. The detectors share state through fields. _teamsDone stops a team from being used
 * twice, so earlier detectors win, and some detectors read lists that an earlier one filled.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LibLOCA;
using LibMEMOIRE.Partie;
using LibMETIER;
using LibMETIER.Calendrier;
using LibMETIER.Classements;
using LibMETIER.Competitions;
using LibMETIER.Competitions.Clubs;
using LibMETIER.Competitions.Phases;
using LibMETIER.Competitions.Regles;
using LibMETIER.Equipes;
using LibMETIER.Equipes.Clubs;
using LibMETIER.IHM;
using LibMETIER.Joueurs;
using LibMETIER.Matchs;
using LibMETIER.Statistiques;
using LibSVC.Calendriers;
using LibSVC.Classements;
using LibSVC.Competitions;
using LibSVC.Competitions.Clubs;
using LibSVC.Competitions.Phases;
using LibSVC.Design;
using LibSVC.Equipes;
using LibSVC.Joueurs;
using LibTRANSVERSE.Helper;

namespace LibSVC.Competitions.Resumes
{
    /// <summary>
    /// Only _sentences lacks the NonSerialized mark, so a serializer that honours that attribute
    /// keeps just the sentence list and leaves out the working state the detectors share.
    /// </summary>
    [Serializable()]
    public class RoundSummary
    {
        #region Attributs
        /// <summary>
        /// Ids of teams already named in a sentence. Each detector skips a game if either of its
        /// teams is in this list, and adds both teams once it writes a sentence, so earlier
        /// detectors win. The Determine methods never clear it, so it also spans every group or
        /// conference of one call.
        /// </summary>
        [NonSerialized()]
        private List<int> _teamsDone;
        /// <summary>
        /// Rankings one round earlier, rebuilt by CalculateLastRoundRankings for each table. The
        /// clinch checks use them to tell a result first reached this round from one already true
        /// before, and RankingEvolutions uses them to measure moves.
        /// </summary>
        [NonSerialized()]
        private List<Classement> _rankingsLastRound;
        /// <summary>
        /// The current round's fixtures for the whole competition phase, loaded once per call.
        /// Detectors find a team's game here with FirstOrDefault, so only the first fixture found
        /// for a team is used.
        /// </summary>
        [NonSerialized()]
        private List<CalendrierMatch> _roundGames;
        /// <summary>
        /// Results of the fixtures in _roundGames, matched on IdMatch. A fixture with no result
        /// makes most detectors skip that game.
        /// </summary>
        [NonSerialized()]
        private List<ResultatMatch> _results;
        /// <summary>
        /// Sentences added since the last reset, raised only by AddSentence. The entry points
        /// compare it with _nbSentencesMax before most steps, and the group and conference versions
        /// reset it for each table.
        /// </summary>
        [NonSerialized()]
        private int _nbSentences;
        /// <summary>
        /// Sentence cap per table, set by DetermineNumberOfSentencesToGenerate from the teams per
        /// group. It is checked before a step starts, so one step can still add several sentences
        /// and take the count past it.
        /// </summary>
        [NonSerialized()]
        private int _nbSentencesMax;
        /// <summary>
        /// Teams that can no longer reach a qualifying place, each paired with the next phase.
        /// TeamsSureToBeQualifiedForNextPhase fills it and TeamsNotQualified reads it later in the
        /// same pipeline. If the qualifying step is skipped, the field keeps what an earlier run
        /// stored, or stays null.
        /// </summary>
        [NonSerialized()]
        private List<Tuple<Equipe, PhaseCompetition>> teamsSureNotToBeQualifiedForNextPhase;
        /// <summary>
        /// Teams that sat on a relegation place last round and are now in the five places just
        /// above the zone. SentencesAboutRelegation rebuilds it and RankingEvolutions reads it, so
        /// relegation must run first for the list to match the current table.
        /// </summary>
        [NonSerialized()]
        private List<Equipe> _teamsOutOfRelegationZone;
        /// <summary>
        /// Number of rounds in the phase. Remaining games are computed as this minus a team's wins
        /// and losses, so the clinch maths takes each round as one game and counts no draws.
        /// </summary>
        [NonSerialized()]
        private int nombre_matchs_a_jouer_dans_la_phase;
        /// <summary>
        /// Per-player stat lines used by BigPerformance, the derby branch of Rivalry and most of
        /// LastCheck. Only the second constructor sets it.
        /// </summary>
        [NonSerialized()]
        private List<StatistiquesMoyennes> _listeStats;
        /// <summary>
        /// The sentences produced, in the order the detectors add them, and the only data exposed
        /// through ListSentences.
        /// </summary>
        private List<Sentence> _sentences;
        #endregion

        #region Constructeur
        /// <summary>
        /// Leaves _listeStats unset. The stat-based detectors then fail inside their own try
        /// blocks, so only stat-free sentences are produced.
        /// </summary>
        public RoundSummary()
        {
            _sentences = new List<Sentence>();
            _teamsDone = new List<int>();
        }
        /// <summary>
        /// Takes the players' stat lines for the round, which the stat-based detectors need. The
        /// list is kept as given and is not filtered here.
        /// </summary>
        public RoundSummary(List<StatistiquesMoyennes> listeStats)
        {
            _sentences = new List<Sentence>();
            _teamsDone = new List<int>();

            _listeStats = listeStats;
        }
        #endregion

        #region Methods
        #region Classic
        /// <summary>
        /// Single-table version. It runs every detector once over the whole phase ranking, with tag
        /// 0 on each sentence. It returns the serialized object, or an empty string if a failure
        /// escapes the steps. The sentences are added to any that this instance already holds.
        /// </summary>
        public string DetermineSentencesClassic(Competition competition, PhaseCompetition phase, short year, int round)
        {
            try
            {
                // Loads the classic rankings of the phase for the year. The round games and
                // results come next, and both are shared by every detector.
                List<ClassementClassique> _classements = Classements_SVC.RechercherLesClassementsClassiques(competition.Id, year,phase.Id);
                _roundGames = Calendrier_SVC.RechercherMatchParChampionnat(competition.Id, round, phase.Id);
                _results = Calendrier_SVC.RechercherResultatsDesMatchs(_roundGames);
                // Loads the number of rounds in the phase. Every remaining-games figure is derived
                // from it.
                nombre_matchs_a_jouer_dans_la_phase = Phases_SVC.RechercherLeNombreDeJourneesTotalesDansLaPhase(phase);

                // The cap is set only once here, because a classic phase has one table.
                _nbSentences = 0;

                // Uses the teams per group even for a single table. For example, 12 teams give a
                // cap of 4.
                DetermineNumberOfSentencesToGenerate(phase.NombreEquipesParGroupe);

                // Turns each classic ranking into the common Classement type, so the detectors can
                // serve all three formats.
                List<Classement> list_classements = new List<Classement>();
                for (int i = 0; i < _classements.Count; i++)
                {
                    list_classements.Add(new Classement(_classements[i]));
                }

                // Must run before any detector, because they all read _rankingsLastRound.
                CalculateLastRoundRankings(_classements);
                 
                #region Teams sure to be promoted
                
                // Runs with no cap check, so promotion clinches always get a chance to speak first
                // and to claim their teams in _teamsDone.
                TeamsSureToBePromotedClassic(competition, phase, year, round, list_classements);

                #endregion

                #region Teams sure to be qualified for the next round

                // Besides writing qualification sentences, this step fills
                // teamsSureNotToBeQualifiedForNextPhase, which TeamsNotQualified reads further
                // down.
                if (_nbSentences < _nbSentencesMax)
                    TeamsSureToBeQualifiedForNextPhase(competition, phase, year, round, list_classements, 0);

                #endregion
                
                #region Sentences about relegation risks

                // Also rebuilds _teamsOutOfRelegationZone for RankingEvolutions.
                if (_nbSentences < _nbSentencesMax)
                    SentencesAboutRelegationClassic(competition, phase, year, round, list_classements);

                #endregion

                #region Teams first of their regular season
                
                if (_nbSentences < _nbSentencesMax)
                    TeamsFirstPosition(competition, phase, year, round, list_classements, 0);
                
                #endregion

                #region Team not qualified for the next phase

                // Reads the list left by the qualification step. If that step was skipped because
                // the cap was reached, this one is skipped too, by the same check.
                if (_nbSentences < _nbSentencesMax)
                    TeamsNotQualified(competition, phase, 0);

                #endregion

                #region Big Performances

                // No cap check here. The triple-double part runs anyway, and only the 35-point
                // part checks the cap inside.
                BigPerformance(competition, phase, list_classements, 0);

                #endregion

                #region Ranking Evolution

                // Checks the cap inside, before each of its parts.
                RankingEvolutions(competition, phase, list_classements, 0);

                #endregion

                #region Rivalry

                if (_nbSentences < _nbSentencesMax)
                    Rivalry(competition, phase, list_classements, 0);

                #endregion

                #region Last Check

                // Checks the cap game by game inside its own loop.
                LastCheck(competition, phase, list_classements, 0);

                #endregion

                // Serializes the whole object, so the result holds every sentence this instance
                // has gathered so far.
                return String_Utils.SerializeObject(this);
            }
            catch (Exception ex)
            {
                // Each step catches its own exceptions, so only failures in the loading code or
                // the serialization reach this handler.
                Monitoring.Exception(ex, this.GetType() + " > " + MethodInfoHelper.GetCurrentMethod(), Partie_Memoire.DateActuelle);

                return string.Empty;
            }
        }
        #endregion

        #region Group
        /// <summary>
        /// Group version. It runs the detector pipeline once per group of the phase. The group
        /// number is the sentence tag, and the cap and _nbSentences apply per group. It returns the
        /// serialized object, or an empty string if a failure escapes, such as a phase that is not
        /// a PhaseClassement.
        /// </summary>
        public string DetermineSentencesGroups(Competition competition, PhaseCompetition phase, short year, int round)
        {
            try
            {
               // Games, results and phase length are loaded once for all groups. Each detector
               // finds a team's game by team id, so groups do not mix.
               _roundGames = Calendrier_SVC.RechercherMatchParChampionnat(competition.Id, round, phase.Id);
               _results = Calendrier_SVC.RechercherResultatsDesMatchs(_roundGames);
               nombre_matchs_a_jouer_dans_la_phase = Phases_SVC.RechercherLeNombreDeJourneesTotalesDansLaPhase(phase);
               
               // One cap for all groups, because every group has the same NombreEquipesParGroupe.
               DetermineNumberOfSentencesToGenerate(phase.NombreEquipesParGroupe);

                // A phase of another type throws here. The catch below then returns an empty
                // string with no sentences.
                PhaseClassement phase_classement = (PhaseClassement)phase;

                // Groups are numbered from NumeroDepartGroupes onward. For example, start 1 with 3
                // groups gives groups 1, 2 and 3.
                for (int group = phase_classement.NumeroDepartGroupes; group < phase_classement.NumeroDepartGroupes+phase.NombreGroupes; group++)
                {
                    // Each group gets its own full quota. _teamsDone is not reset, which has no
                    // effect because groups hold different teams.
                    _nbSentences = 0;

                    // The group number goes to the ranking lookup as a byte, so group numbers must
                    // fit in 0 to 255.
                    List<ClassementPoule> _classements = Classements_SVC.RechercherLesClassementsPoules(competition.Id, year, (byte)group, phase.Id);
                    List<Classement> list_classements = new List<Classement>();
                    for (int i = 0; i < _classements.Count; i++)
                    {
                        list_classements.Add(new Classement(_classements[i]));
                    }

                    // Rebuilds _rankingsLastRound for this group only, replacing the previous
                    // group's list.
                    CalculateLastRoundRankings(_classements);

                    #region Teams sure to be promoted

                    TeamsSureToBePromotedGroups(competition, phase, year, round, (byte)group, list_classements);

                    #endregion

                    #region Teams sure to be qualified for the next round

                    // Here the tag is the int group, while the other steps get (byte)group. The
                    // tags on these sentences are therefore boxed ints rather than boxed bytes.
                    if (_nbSentences < _nbSentencesMax)
                        TeamsSureToBeQualifiedForNextPhase(competition, phase, year, round, list_classements, group);

                    #endregion

                    #region Sentences about relegation risks

                    if (_nbSentences < _nbSentencesMax)
                        SentencesAboutRelegationGroups(competition, phase, year, round, (byte)group, list_classements);

                    #endregion

                    #region Teams first of their regular season

                    if (_nbSentences < _nbSentencesMax)
                        TeamsFirstPosition(competition, phase, year, round, list_classements, (byte)group);

                    #endregion

                    #region Team not qualified for the next phase

                    // Reads teamsSureNotToBeQualifiedForNextPhase, which holds this group's teams
                    // only if the qualification step above ran for this group.
                    if (_nbSentences < _nbSentencesMax)
                        TeamsNotQualified(competition, phase, (byte)group);

                    #endregion

                    #region Big Performances

                    BigPerformance(competition, phase, list_classements, (byte)group);

                    #endregion

                    #region Ranking Evolution

                    RankingEvolutions(competition, phase, list_classements, (byte)group);

                    #endregion

                    #region Rivalry

                    if (_nbSentences < _nbSentencesMax)
                        Rivalry(competition, phase, list_classements, (byte)group);

                    #endregion

                    #region Last Check

                    LastCheck(competition, phase, list_classements, (byte)group);

                    #endregion
                }

                // The serialized result holds the sentences of every group in loop order.
                return String_Utils.SerializeObject(this);
            }
            catch (Exception ex)
            {
                Monitoring.Exception(ex, this.GetType() + " > " + MethodInfoHelper.GetCurrentMethod(), Partie_Memoire.DateActuelle);
                return string.Empty;
            }
        }
        #endregion

        #region Conference
        /// <summary>
        /// Conference version. The pipeline runs once per conference of the championship, and the
        /// conference id is the sentence tag. As in the group version, the cap is computed once and
        /// _nbSentences is reset per conference.
        /// </summary>
        public string DetermineSentencesConference(Competition competition, PhaseCompetition phase, short year, int round)
        {
            try
            {
                // Shared loading, as in the group version. Each conference's teams are then
                // matched to their games by team id.
                _roundGames = Calendrier_SVC.RechercherMatchParChampionnat(competition.Id, round, phase.Id);
                _results = Calendrier_SVC.RechercherResultatsDesMatchs(_roundGames);
                nombre_matchs_a_jouer_dans_la_phase = Phases_SVC.RechercherLeNombreDeJourneesTotalesDansLaPhase(phase);
                DetermineNumberOfSentencesToGenerate(phase.NombreEquipesParGroupe);

                PhaseClassement phaseClassement = (PhaseClassement)phase;

                // Every conference of the championship is processed, in the order the service
                // returns them.
                List<ConferenceChampionnat> _conferences = CompetitionsClubs_SVC.RechercherLesConferencesDuChampionnat(competition.Id);

                for (int i = 0; i < _conferences.Count; i++)
                {
                    _nbSentences = 0;
                    // Rankings come sorted by conference position, and the conference id is passed
                    // through as the filter and as the sentence tag.
                    List<ClassementConference> _classements = Classements_SVC.RechercherLesClassementsConferencesOrderByPositionConfAsc(competition.Id, year, _conferences[i].Id, phase.Id);
                    
                    List<Classement> list_classements = new List<Classement>();
                    for (int j = 0; j < _classements.Count; j++)
                    {
                        list_classements.Add(new Classement(_classements[j]));
                    }

                    // Rebuilds _rankingsLastRound for this conference before its detectors run.
                    CalculateLastRoundRankings(_classements);

                    #region Teams sure to be promoted

                    // Promotion rules are filtered by this conference id inside the wrapper.
                    TeamsSureToBePromotedConferences(competition, phase, year, round, _conferences[i].Id, list_classements);

                    #endregion

                    #region Teams sure to be qualified for the next round

                    if (_nbSentences < _nbSentencesMax)
                        TeamsSureToBeQualifiedForNextPhase(competition, phase, year, round, list_classements, _conferences[i].Id);

                    #endregion

                    #region Sentences about relegation risks

                    if (_nbSentences < _nbSentencesMax)
                        SentencesAboutRelegationConferences(competition, phase, year, round, _conferences[i].Id, list_classements);

                    #endregion

                    #region Teams first of their regular season

                    if (_nbSentences < _nbSentencesMax)
                        TeamsFirstPosition(competition, phase, year, round, list_classements, _conferences[i].Id);

                    #endregion

                    #region Team not qualified for the next phase

                    if (_nbSentences < _nbSentencesMax)
                        TeamsNotQualified(competition, phase, _conferences[i].Id);

                    #endregion

                    #region Big Performances

                    BigPerformance(competition, phase, list_classements, _conferences[i].Id);

                    #endregion

                    #region Ranking Evolution

                    RankingEvolutions(competition, phase, list_classements, _conferences[i].Id);

                    #endregion

                    #region Rivalry

                    if (_nbSentences < _nbSentencesMax)
                        Rivalry(competition, phase, list_classements, _conferences[i].Id);

                    #endregion

                    #region Last Check

                    LastCheck(competition, phase, list_classements, _conferences[i].Id);

                    #endregion
                }

                return String_Utils.SerializeObject(this);
            }
            catch (Exception ex)
            {
                Monitoring.Exception(ex, this.GetType() + " > " + MethodInfoHelper.GetCurrentMethod(), Partie_Memoire.DateActuelle);
                return string.Empty;
            }
        }
        #endregion
        #endregion

        #region Private Methods

        #region Calculate RankingLastRound
        /// <summary>
        /// Load all existing ranking before generating sentences
        /// </summary>
        private void CalculateLastRoundRankings(List<ClassementClassique> _classements)
        {
            try
            {
                // A fresh list each call, so a team with no usable history simply has no
                // last-round entry. Detectors treat a missing entry as "no earlier state" and skip
                // their comparisons.
                _rankingsLastRound = new List<Classement>();
                for (int i = 0; i < _classements.Count; i++)
                {

                    // Teams with an empty history get no last-round entry at all.
                    if (_classements[i].EtatsHistorique.Count > 0)
                    {
                        // Takes the newest history entry, by round number. FirstOrDefault cannot
                        // return null here, because the history has at least one entry.
                        EtatClassementClassique last_round = _classements[i].EtatsHistorique.OrderByDescending(u => u.Journee).FirstOrDefault();

                        // If the newest entry's round equals wins plus losses, it already
                        // describes the current round, so the one before is needed. For example,
                        // with 10 wins and 5 losses, history rounds 13, 14 and 15 give 15, which
                        // equals 15, so round 14 is used.
                        if (last_round.Journee == _classements[i].Victoires + _classements[i].Defaites)
                        {
                            // With only the current round in history, there is no earlier state
                            // and the team is left out.
                            if (_classements[i].EtatsHistorique.Count > 1)
                            {
                                last_round = _classements[i].EtatsHistorique.OrderByDescending(u => u.Journee).ToList()[1];
                                _rankingsLastRound.Add(new Classement(_classements[i].IdEquipe, last_round));
                            }
                        }
                        else
                        {
                            // The newest entry is older than the games played, so it already is
                            // the previous round. For example, with 15 games and history ending at
                            // round 14, round 14 is used.
                            _rankingsLastRound.Add(new Classement(_classements[i].IdEquipe, last_round));
                        }
                    }
                }

                // Sorted by last-round position, though every lookup in the detectors matches on
                // Position or IdEquipe.
                _rankingsLastRound = _rankingsLastRound.OrderBy(u => u.Position).ToList();
            }
            catch (Exception ex)
            {
                Monitoring.Exception(ex, this.GetType() + " > " + MethodInfoHelper.GetCurrentMethod(), Partie_Memoire.DateActuelle);
            }
        }

        /// <summary>
        /// Load all existing ranking before generating sentences
        /// </summary>
        private void CalculateLastRoundRankings(List<ClassementPoule> _classements)
        {
            try
            {
                // Same rules as the classic overload, applied to group rankings and their
                // EtatClassementPoule history.
                _rankingsLastRound = new List<Classement>();
                for (int i = 0; i < _classements.Count; i++)
                {

                    if (_classements[i].EtatsHistorique.Count > 0)
                    {
                        EtatClassementPoule last_round = _classements[i].EtatsHistorique.OrderByDescending(u => u.Journee).FirstOrDefault();

                        // Current round already recorded, so it steps back one entry, as in the
                        // classic overload.
                        if (last_round.Journee == _classements[i].Victoires + _classements[i].Defaites)
                        {
                            if (_classements[i].EtatsHistorique.Count > 1)
                            {
                                last_round = _classements[i].EtatsHistorique.OrderByDescending(u => u.Journee).ToList()[1];
                                _rankingsLastRound.Add(new Classement(_classements[i].IdEquipe, last_round));
                            }
                        }
                        else
                        {
                            _rankingsLastRound.Add(new Classement(_classements[i].IdEquipe, last_round));
                        }
                    }
                }

                _rankingsLastRound = _rankingsLastRound.OrderBy(u => u.Position).ToList();

            }
            catch (Exception ex)
            {
                Monitoring.Exception(ex, this.GetType() + " > " + MethodInfoHelper.GetCurrentMethod(), Partie_Memoire.DateActuelle);
            }
        }

        /// <summary>
        /// Load all existing ranking before generating sentences
        /// </summary>
        private void CalculateLastRoundRankings(List<ClassementConference> _classements)
        {
            try
            {
                // Same rules again, for conference rankings and their EtatClassementConference
                // history.
                _rankingsLastRound = new List<Classement>();
                for (int i = 0; i < _classements.Count; i++)
                {

                    if (_classements[i].EtatsHistorique.Count > 0)
                    {
                        EtatClassementConference last_round = _classements[i].EtatsHistorique.OrderByDescending(u => u.Journee).FirstOrDefault();

                        // Current round already recorded, so it steps back one entry, as in the
                        // other overloads.
                        if (last_round.Journee == _classements[i].Victoires + _classements[i].Defaites)
                        {
                            if (_classements[i].EtatsHistorique.Count > 1)
                            {
                                last_round = _classements[i].EtatsHistorique.OrderByDescending(u => u.Journee).ToList()[1];
                                _rankingsLastRound.Add(new Classement(_classements[i].IdEquipe, last_round));
                            }
                        }
                        else
                        {
                            _rankingsLastRound.Add(new Classement(_classements[i].IdEquipe, last_round));
                        }
                    }
                }

                _rankingsLastRound = _rankingsLastRound.OrderBy(u => u.Position).ToList();
            }
            catch (Exception ex)
            {
                Monitoring.Exception(ex, this.GetType() + " > " + MethodInfoHelper.GetCurrentMethod(), Partie_Memoire.DateActuelle);

            }
        }
        #endregion

        #region Team Sure To be promoted
        /// <summary>
        /// Takes the competition's promotion rules for this phase and makes one SureToBePromoted
        /// call per target competition. Each target then gets its own set of positions and its own
        /// sentence.
        /// </summary>
        private void TeamsSureToBePromotedClassic(Competition competition, PhaseCompetition phase, short year, int round, List<Classement> _classements)
        {
            try
            {
                // Rules match on phase order alone, with no group or conference filter, as befits
                // a single table.
                List<CompetitionRelegationPromotion> _promotions = competition.Regles.RechercherPromotions().Where(u => u.OrdrePhase == phase.Ordre).ToList();

                if (_promotions.Count > 0)
                {
                    // Groups the rules by destination. For example, rules for places 1 and 2 to
                    // one competition and place 3 to another give two calls.
                    List<IGrouping<int, CompetitionRelegationPromotion>> promotionsList = _promotions.GroupBy(u => u.IdCompetitionFuture).ToList();

                    for (int i = 0; i < promotionsList.Count; i++)
                    {
                        // Tag 0 marks the single table.
                        SureToBePromoted(promotionsList[i].ToList(),  competition, phase, year, round, _classements, 0);
                    }
                }
            }
            catch (Exception ex)
            {
                Monitoring.Exception(ex, this.GetType() + " > " + MethodInfoHelper.GetCurrentMethod(), Partie_Memoire.DateActuelle);
            }
        }
        #endregion

        #region Sentences about relegation
        /// <summary>
        /// Relegation counterpart of the promotion wrapper. It makes one SentencesAboutRelegation
        /// call per destination competition, with tag 0.
        /// </summary>
        private void SentencesAboutRelegationClassic(Competition competition, PhaseCompetition phase, short year, int round, List<Classement> _classements)
        {
            try
            {
                List<CompetitionRelegationPromotion> _relegations = competition.Regles.RechercherRelegations().Where(u => u.OrdrePhase == phase.Ordre).ToList();

                if (_relegations.Count > 0)
                {
                    // Each destination is handled on its own. Every call rebuilds
                    // _teamsOutOfRelegationZone, so the last destination processed decides what
                    // RankingEvolutions sees.
                    List<IGrouping<int, CompetitionRelegationPromotion>> relegationsList = _relegations.GroupBy(u => u.IdCompetitionFuture).ToList();

                    for (int i = 0; i < relegationsList.Count; i++)
                    {
                        SentencesAboutRelegation(relegationsList[i].ToList(), competition, phase, year, round, _classements, 0);
                    }
                }
            }
            catch (Exception ex)
            {
                Monitoring.Exception(ex, this.GetType() + " > " + MethodInfoHelper.GetCurrentMethod(), Partie_Memoire.DateActuelle);

            }
        }
        #endregion
        #region Group
        /// <summary>
        /// Group form of the promotion wrapper. Only the rules for this phase order and this group
        /// count.
        /// </summary>
        private void TeamsSureToBePromotedGroups(Competition competition, PhaseCompetition phase, short year, int round, byte group, List<Classement> _classements)
        {
            try
            {
                // The group number is compared with the rule's Groupe, so the rules must carry the
                // same numbering as NumeroDepartGroupes.
                List<CompetitionRelegationPromotion> _promotions = competition.Regles.RechercherPromotions().Where(u => u.OrdrePhase == phase.Ordre && u.Groupe == group).ToList();

                if (_promotions.Count > 0)
                {
                    List<IGrouping<int, CompetitionRelegationPromotion>> promotionsList = _promotions.GroupBy(u => u.IdCompetitionFuture).ToList();

                    for (int i = 0; i < promotionsList.Count; i++)
                    {
                        SureToBePromoted(promotionsList[i].ToList(), competition, phase, year, round, _classements, group);
                    }
                }
            }
            catch (Exception ex)
            {
                Monitoring.Exception(ex, this.GetType() + " > " + MethodInfoHelper.GetCurrentMethod(), Partie_Memoire.DateActuelle);

            }
        }

        /// <summary>
        /// Group form of the relegation wrapper, limited to rules for this phase order and group.
        /// </summary>
        private void SentencesAboutRelegationGroups(Competition competition, PhaseCompetition phase, short year, int round, byte group, List<Classement> _classements)
        {
            try
            {
                List<CompetitionRelegationPromotion> _relegations = competition.Regles.RechercherRelegations().Where(u => u.OrdrePhase == phase.Ordre && u.Groupe == group).ToList();

                if (_relegations.Count > 0)
                {
                    List<IGrouping<int, CompetitionRelegationPromotion>> relegationsList = _relegations.GroupBy(u => u.IdCompetitionFuture).ToList();

                    for (int i = 0; i < relegationsList.Count; i++)
                    {
                        SentencesAboutRelegation(relegationsList[i].ToList(), competition, phase, year, round, _classements, group);
                    }
                }
            }
            catch (Exception ex)
            {
                Monitoring.Exception(ex, this.GetType() + " > " + MethodInfoHelper.GetCurrentMethod(), Partie_Memoire.DateActuelle);

            }
        }
        #endregion

        #region Conference
        /// <summary>
        /// Conference form of the promotion wrapper. It keeps the rules whose IdConference matches,
        /// and the conference id is the tag.
        /// </summary>
        private void TeamsSureToBePromotedConferences(Competition competition, PhaseCompetition phase, short year, int round, int id_conference, List<Classement> _classements)
        {
            try
            {
                List<CompetitionRelegationPromotion> _promotions = competition.Regles.RechercherPromotions().Where(u => u.OrdrePhase == phase.Ordre && u.IdConference == id_conference).ToList();

                if (_promotions.Count > 0)
                {
                    List<IGrouping<int, CompetitionRelegationPromotion>> promotionsList = _promotions.GroupBy(u => u.IdCompetitionFuture).ToList();

                    for (int i = 0; i < promotionsList.Count; i++)
                    {
                        SureToBePromoted(promotionsList[i].ToList(), competition, phase, year, round, _classements, id_conference);
                    }
                }
            }
            catch (Exception ex)
            {
                Monitoring.Exception(ex, this.GetType() + " > " + MethodInfoHelper.GetCurrentMethod(), Partie_Memoire.DateActuelle);

            }
        }

        /// <summary>
        /// Conference form of the relegation wrapper, limited to rules for this phase order and
        /// conference.
        /// </summary>
        private void SentencesAboutRelegationConferences(Competition competition, PhaseCompetition phase, short year, int round, int id_conference, List<Classement> _classements)
        {
            try
            {
                List<CompetitionRelegationPromotion> _relegations = competition.Regles.RechercherRelegations().Where(u => u.OrdrePhase == phase.Ordre && u.IdConference == id_conference).ToList();


                if (_relegations.Count > 0)
                {
                    List<IGrouping<int, CompetitionRelegationPromotion>> relegationsList = _relegations.GroupBy(u => u.IdCompetitionFuture).ToList();

                    for (int i = 0; i < relegationsList.Count; i++)
                    {
                        SentencesAboutRelegation(relegationsList[i].ToList(), competition, phase, year, round, _classements, id_conference);
                    }
                }
            }
            catch (Exception ex)
            {
                Monitoring.Exception(ex, this.GetType() + " > " + MethodInfoHelper.GetCurrentMethod(), Partie_Memoire.DateActuelle);
            }
        }
        #endregion
        /// <summary>
        /// Finds teams that have mathematically clinched a promotion place this round, for one
        /// destination competition. It writes one list sentence when several teams clinch, or one
        /// sentence about a single team's game. Every team it names goes into _teamsDone. Points
        /// come from NombrePointsVictoire and NombrePointsDefaite, and remaining games come from
        /// the phase length.
        /// </summary>
        private void SureToBePromoted(List<CompetitionRelegationPromotion> promotionItem, Competition competition, PhaseCompetition phase, short year, int round, List<Classement> _classements, object tag)
        {
            try
            {
                // Tracks the worst-placed promotion spot, as the largest number, and the
                // best-placed one, as the smallest. 5000 is only a starting value above any real
                // position.
                int position_promotion_la_plus_basse = 0;
                int position_promotion_la_plus_haute = 5000;
                List<int> listPositionPromotion = new List<int>();

                for (int i = 0; i < promotionItem.Count; i++)
                {
                    // Turns each rule into a table position for a table of this size.
                    int position = promotionItem[i].RechercherPosition(_classements.Count, 0);

                    if (position > position_promotion_la_plus_basse)
                        position_promotion_la_plus_basse = position;

                    if (position < position_promotion_la_plus_haute)
                        position_promotion_la_plus_haute = position;

                    listPositionPromotion.Add(position);
                }

                // The positions are sorted, then checked for a gapless run. For example, 1, 2, 3
                // is consecutive, while 1 and 3 is not.
                listPositionPromotion = listPositionPromotion.OrderBy(u => u).ToList();

                // With no rules the list is empty, and the loop below leaves consecutive set to
                // true.
                int old_position = listPositionPromotion.Count > 0 ? listPositionPromotion[0] : 0;
                bool consecutive = true;

                for (int i = 1; i < listPositionPromotion.Count && consecutive; i++)
                {
                    if (listPositionPromotion[i] != old_position + 1)
                        consecutive = false;

                    old_position = listPositionPromotion[i];
                }

                List<Equipe> teamsSureToBePromoted = new List<Equipe>();

                #region Equipes certaines d'être promues
                // Block case: the places form one run, so each team in it is tested against the
                // first team below the block and, if the block does not start at 1, against the
                // team just above it.
                if (consecutive)
                {
                    // The first team outside the block, which is the chaser every block member
                    // must stay clear of. Without it, for example when the block reaches the
                    // bottom of the table, nobody is reported.
                    Classement rankingTeamToPromote = _classements.Where(u => u.Position == position_promotion_la_plus_basse + 1).FirstOrDefault();
                    // The team in that same place last round, used to tell a new clinch from an
                    // old one.
                    Classement rankingTeamToPromoteLastRound = _rankingsLastRound.Where(u => u.Position == position_promotion_la_plus_basse + 1).FirstOrDefault();


                    if (rankingTeamToPromote != null)
                    {
                        for (int i = 0; i < _classements.Count; i++)
                        {
                            // Only teams currently inside the promotion block are tested.
                            if (position_promotion_la_plus_basse >= _classements[i].Position
                            && position_promotion_la_plus_haute <= _classements[i].Position)
                            {
                                // A team listed as unable to go up or down, per the competition
                                // rules, is skipped unless that entry allows movement for argument
                                // 1.
                                CompetitionEquipeNonRelegable evitement = competition.Regles.RechercherEquipeQuiNePeutPasDescendreOuMonter(_classements[i].IdEquipe);

                                if ((evitement == null || evitement.EstCeQueLEquipePeutMonterOuDescendre(1)) && rankingTeamToPromote.IdEquipe != _classements[i].IdEquipe)
                                {
                                    // Remaining games are based on this team's own record, and the
                                    // chaser is given the same number.
                                    int matchs_restants = nombre_matchs_a_jouer_dans_la_phase - _classements[i].Victoires - _classements[i].Defaites;

                                    if (matchs_restants > 0)
                                    {
                                        // on is true when the chaser winning every remaining game
                                        // still ends strictly below this team losing all of them.
                                        // With 2 points a win, 1 a loss and 4 games left, a team
                                        // on 50 is clear of a chaser on 41, because 41+8=49 is
                                        // less than 50+4=54.
                                        bool on = rankingTeamToPromote.Points + matchs_restants * competition.Regles.NombrePointsVictoire < _classements[i].Points + matchs_restants * competition.Regles.NombrePointsDefaite;

                                        bool to = true;

                                        // Position 1 has no team above it, so to stays true.
                                        if (position_promotion_la_plus_haute > 1)
                                        {
                                            Classement current_team = _classements.Where(u => u.Position == position_promotion_la_plus_haute - 1).FirstOrDefault();

                                            if (current_team != null)
                                            {
                                                // to is true when the team above the block, losing
                                                // every game, still ends strictly above this team
                                                // winning every game, so this team cannot leave the
                                                // block upward. For example, 60+4=64 is more than
                                                // 50+8=58.
                                                to = current_team.Points + matchs_restants * competition.Regles.NombrePointsDefaite > _classements[i].Points + matchs_restants * competition.Regles.NombrePointsVictoire;
                                            }
                                        }

                                        if (on && to)
                                        {
                                            // Last-round records of this team and of the chaser.
                                            // If either is missing, oui stays true and the clinch
                                            // counts as new.
                                            Classement rankingTeamLastRound = _rankingsLastRound.Where(u => u.IdEquipe == _classements[i].IdEquipe).FirstOrDefault();
                                            bool oui = true;

                                            if (rankingTeamLastRound != null && rankingTeamToPromoteLastRound != null)
                                            {
                                                // oui is true if the chaser could still have caught
                                                // the team a round earlier, with one more game left.
                                                // For example, team 48 and chaser 43 with 4 games
                                                // now: 43+5*2=53 is at least 48+5*1=53, so the
                                                // clinch is new this round and worth a sentence.
                                                oui = rankingTeamToPromoteLastRound.Points + (1 + matchs_restants) * competition.Regles.NombrePointsVictoire >= rankingTeamLastRound.Points + (1 + matchs_restants) * competition.Regles.NombrePointsDefaite;
                                            }

                                            if (oui)
                                            {
                                                // A team already named elsewhere is left out. Its
                                                // clinch is then not reported at all.
                                                if (!_teamsDone.Contains(_classements[i].IdEquipe))
                                                    teamsSureToBePromoted.Add(Equipes_SVC.RechercherEquipeParId(_classements[i].IdEquipe));
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                else
                {
                    // Scattered case: each promotion place is tested only against the team
                    // directly below it.
                    for (int i = 0; i < _classements.Count; i++)
                    {
                        if (listPositionPromotion.Contains(_classements[i].Position))
                        {
                            CompetitionEquipeNonRelegable evitement = competition.Regles.RechercherEquipeQuiNePeutPasDescendreOuMonter(_classements[i].IdEquipe);

                            if (evitement == null || evitement.EstCeQueLEquipePeutMonterOuDescendre(1))
                            {
                                // The team one place lower is the only chaser checked for this
                                // place.
                                Classement next_team = _classements.Where(u => u.Position == _classements[i].Position + 1).FirstOrDefault();

                                if (next_team != null && next_team.IdEquipe != _classements[i].IdEquipe)
                                {
                                    int matchs_restants = nombre_matchs_a_jouer_dans_la_phase - _classements[i].Victoires - _classements[i].Defaites;

                                    // Same clinch test as the block case, with the next team as
                                    // the chaser and no check against the team above.
                                    if (matchs_restants > 0 && next_team.Points + matchs_restants * competition.Regles.NombrePointsVictoire < _classements[i].Points + matchs_restants * competition.Regles.NombrePointsDefaite)
                                    {
                                        Classement rankingTeamLastRound = _rankingsLastRound.Where(u => u.IdEquipe == _classements[i].IdEquipe).FirstOrDefault();
                                        // The team one place lower last round is compared with
                                        // this team's last-round record.
                                        Classement rankingTeamToPromoteLastRound = _rankingsLastRound.Where(u => u.Position == _classements[i].Position + 1).FirstOrDefault();

                                        bool oui = true;

                                        if (rankingTeamLastRound != null && rankingTeamToPromoteLastRound != null)
                                        {
                                            // The clinch only counts if it was still open a round
                                            // earlier, as in the block case.
                                            oui = rankingTeamToPromoteLastRound.Points + (1 + matchs_restants) * competition.Regles.NombrePointsVictoire >= rankingTeamLastRound.Points + (1 + matchs_restants) * competition.Regles.NombrePointsDefaite;
                                        }

                                        if (oui)
                                        {
                                            if (!_teamsDone.Contains(_classements[i].IdEquipe))
                                                teamsSureToBePromoted.Add(Equipes_SVC.RechercherEquipeParId(_classements[i].IdEquipe));
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                #endregion

                // Several teams clinched, so one list sentence names all of them, sorted by short
                // name.
                if (teamsSureToBePromoted.Count > 1)
                {
                    teamsSureToBePromoted = teamsSureToBePromoted.OrderBy(u => u.NomCourtEquipe).ToList();
                    Sentence tmpSentence = new Sentence();

                    string list = string.Empty;
                    // Placeholders are numbered down from 999. Each has three digits, so none is a
                    // prefix of another when the text is replaced.
                    int index_keyword = 999;

                    // Builds a list such as " #t999, #t998 and #t997", with commas between the
                    // names and the localized LIST_AND before the last one. Two teams give " #t999
                    // and #t998".
                    for (int j = 0; j < teamsSureToBePromoted.Count; j++)
                    {
                        if (j == teamsSureToBePromoted.Count - 1)
                        {
                            list += " " + Localisation.GetStringFromResources("LIST_AND");
                        }
                        else if (j > 0)
                        {
                            list += ",";
                        }

                        list += " #t" + index_keyword;
                        // Each placeholder is linked to its team, so the display can swap in the
                        // name and link it.
                        tmpSentence.Links.Add(new LinkSentence("#t" + index_keyword, teamsSureToBePromoted[j].NomCourtEquipe, teamsSureToBePromoted[j], false));
                        index_keyword--;
                        _teamsDone.Add(teamsSureToBePromoted[j].IdEquipe);
                    }

                    // Every rule in this batch shares IdCompetitionFuture because of the grouping,
                    // so the first rule gives the destination.
                    Competition competition_promotion = Competitions_SVC.RechercherCompetitionParId(promotionItem[0].IdCompetitionFuture);

                    tmpSentence.Links.Add(new LinkSentence("#c1", competition_promotion.NomCompetition, competition_promotion, false));
                    tmpSentence.Tag = tag;

                    string text = string.Empty;

                    // Multi-team sentences store resolved text, with #nb as the count and #list as
                    // the placeholders, unlike single-team sentences, which store a resource key.
                    text = Localisation.GetStringFromResources("SUMMARY_LEAGUE_1_1").Replace("#nb", teamsSureToBePromoted.Count.ToString()).Replace("#list", list);
                    tmpSentence.Text = text;

                    AddSentence(tmpSentence);
                }
                else if (teamsSureToBePromoted.Count == 1)
                {
                    // A lone clinch is told through that team's game this round.
                    Equipe team = teamsSureToBePromoted[0];

                    CalendrierMatch game = _roundGames.Where(u => u.EquipeAway == team.IdEquipe || u.EquipeHome == team.IdEquipe).FirstOrDefault();

                    // The sentence is dropped if the team has no game this round or if either side
                    // is already named.
                    if (game != null && !_teamsDone.Contains(game.EquipeHome) && !_teamsDone.Contains(game.EquipeAway))
                    {
                        ResultatMatch result = _results.Where(u => u.IdMatch == game.IdMatch).FirstOrDefault();

                        if (result != null)
                        {
                            string keyword = string.Empty;

                            // A home or away win picks SUMMARY_LEAGUE_1_2 and a loss picks
                            // SUMMARY_LEAGUE_1_3. An equal score leaves the key empty, and the
                            // sentence is still added.
                            if (game.EquipeHome == team.IdEquipe && result.ScoreHome > result.ScoreAway || game.EquipeAway == team.IdEquipe && result.ScoreAway > result.ScoreHome)
                            {
                                keyword = "SUMMARY_LEAGUE_1_2";
                            }

                            else if (game.EquipeHome == team.IdEquipe && result.ScoreHome < result.ScoreAway || game.EquipeAway == team.IdEquipe && result.ScoreAway < result.ScoreHome)
                            {
                                keyword = "SUMMARY_LEAGUE_1_3";
                            }

                            // The opponent is whichever side of the fixture is not the clinching
                            // team.
                            Equipe team2 = game.EquipeHome == team.IdEquipe ? Equipes_SVC.RechercherEquipeParId(game.EquipeAway) : Equipes_SVC.RechercherEquipeParId(game.EquipeHome);

                            Sentence tmpSentence = new Sentence();
                            // Single-team sentences keep the resource key in Key and let the links
                            // fill the placeholders later.
                            tmpSentence.Key = keyword;

                            tmpSentence.Links.Add(new LinkSentence("#t1", team.NomCourtEquipe, team, false));
                            tmpSentence.Links.Add(new LinkSentence("#t2", team2.NomCourtEquipe, team2, false));
                            // #score1 links to the match by its id, so the display can show the
                            // result.
                            tmpSentence.Links.Add(new LinkSentence("#score1", string.Empty, game.IdMatch, 5, false));

                            Competition competition_promotion = Competitions_SVC.RechercherCompetitionParId(promotionItem[0].IdCompetitionFuture);

                            tmpSentence.Links.Add(new LinkSentence("#c1", competition_promotion.NomCompetition, competition_promotion, false));
                            tmpSentence.Tag = tag;

                            AddSentence(tmpSentence);
                            // Both the clinching team and its opponent are marked, so neither
                            // appears again this round.
                            _teamsDone.Add(team.IdEquipe);
                            _teamsDone.Add(team2.IdEquipe);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Monitoring.Exception(ex, this.GetType() + " > " + MethodInfoHelper.GetCurrentMethod(), Partie_Memoire.DateActuelle);

            }
        }

        #region Teams Sure to Be Qualified for the Next phase

        /// <summary>
        /// For a PhaseClassement that is not the last phase, finds teams sure to reach the next
        /// phase, writes sentences about them, and stores the teams sure to miss it for
        /// TeamsNotQualified. The cutoff is NombreEquipesQualifieesParGroupe: that place qualifies
        /// and the place below it does not.
        /// </summary>
        private void TeamsSureToBeQualifiedForNextPhase(Competition competition, PhaseCompetition phase, short year, int round, List<Classement> _classementsParent, object tag)
        {
            try
            {
                // Other phase types produce nothing here and leave
                // teamsSureNotToBeQualifiedForNextPhase as it was.
                if (phase is PhaseClassement)
                {
                    PhaseClassement phaseClassement = (PhaseClassement)phase;

                    // Phase orders are zero-based, so Count - 1 is the last phase, which has no
                    // next phase to qualify for.
                    if (phaseClassement.Ordre != competition.Regles.ListePhases.Count - 1)
                    {
                        //Teams sure to be qualified for the next phase
                        List<Equipe> teamsSureToQualifiedForNextPhase = new List<Equipe>();
                        // Replaced on every qualifying run, so TeamsNotQualified sees only this
                        // table's teams.
                        teamsSureNotToBeQualifiedForNextPhase = new List<Tuple<Equipe, PhaseCompetition>>();

                        // For example, 4 qualifiers per group: 4th place is the last qualifying
                        // place and 5th is the first place out.
                        int positionToBeQualified = phaseClassement.NombreEquipesQualifieesParGroupe;
                        int positionNotToBeQualified = phaseClassement.NombreEquipesQualifieesParGroupe + 1;

                        // The first team out, which is the chaser for the qualification test.
                        Classement classementNotQualified = _classementsParent.Where(u => u.Position == positionNotToBeQualified).FirstOrDefault();
                        Classement lastRoundClassementNotQualified = _rankingsLastRound.Where(u => u.Position == positionNotToBeQualified).FirstOrDefault();

                        // The last qualifier, which is the bar teams below must be able to reach.
                        Classement classementFirst = _classementsParent.Where(u => u.Position == positionToBeQualified).FirstOrDefault();
                        Classement lastRoundClassementFirst = _rankingsLastRound.Where(u => u.Position == positionToBeQualified).FirstOrDefault();

                        // Both places must be filled, so a table with no more teams than
                        // qualifiers produces nothing.
                        if (classementNotQualified != null && classementFirst != null)
                        {
                            for (int i = 0; i < _classementsParent.Count; i++)
                            {
                                // The first team out is skipped, so it never appears as sure to
                                // qualify or sure to miss out.
                                if (_classementsParent[i].IdEquipe != classementNotQualified.IdEquipe)
                                {
                                    // Remaining games for this team. The chaser or the bar is
                                    // given the same number in the tests below.
                                    int matchs_restants = nombre_matchs_a_jouer_dans_la_phase - _classementsParent[i].Victoires - _classementsParent[i].Defaites;

                                    if (_classementsParent[i].IdEquipe != classementNotQualified.IdEquipe && _classementsParent[i].Position < classementNotQualified.Position)
                                    {
                                        // Teams above the cutoff qualify if the first team out,
                                        // winning every game, still ends strictly below them
                                        // losing every game.
                                        if (classementNotQualified.Points + matchs_restants * competition.Regles.NombrePointsVictoire < _classementsParent[i].Points + matchs_restants * competition.Regles.NombrePointsDefaite)
                                        {
                                            Classement rankingTeamLastRound = _rankingsLastRound.Where(u => u.IdEquipe == _classementsParent[i].IdEquipe).FirstOrDefault();
                                            bool oui = true;

                                            if (rankingTeamLastRound != null && lastRoundClassementNotQualified != null)
                                            {
                                                // The qualification counts only if it was still open
                                                // a round earlier, with one more game left. A
                                                // missing last-round record makes it count.
                                                oui = lastRoundClassementNotQualified.Points + (1 + matchs_restants) * competition.Regles.NombrePointsVictoire >= rankingTeamLastRound.Points + (1 + matchs_restants) * competition.Regles.NombrePointsDefaite;
                                            }

                                            if (oui)
                                            {
                                                if (!_teamsDone.Contains(_classementsParent[i].IdEquipe))
                                                    teamsSureToQualifiedForNextPhase.Add(Equipes_SVC.RechercherEquipeParId(_classementsParent[i].IdEquipe));
                                            }
                                        }
                                    }
                                    else if (_classementsParent[i].IdEquipe != classementFirst.IdEquipe && _classementsParent[i].Position > classementFirst.Position)
                                    {
                                        // Teams below the cutoff are out if the last qualifier,
                                        // losing every game, still ends strictly above them
                                        // winning every game. For example, 50+4=54 is more than
                                        // 40+8=48.
                                        if (classementFirst.Points + matchs_restants * competition.Regles.NombrePointsDefaite > _classementsParent[i].Points + matchs_restants * competition.Regles.NombrePointsVictoire)
                                        {
                                            Classement rankingTeamLastRound = _rankingsLastRound.Where(u => u.IdEquipe == _classementsParent[i].IdEquipe).FirstOrDefault();
                                            bool oui = true;

                                            if (rankingTeamLastRound != null && lastRoundClassementFirst != null)
                                            {
                                                // Elimination counts only if a round earlier this
                                                // team could still have reached the last qualifier,
                                                // with one more game each.
                                                oui = lastRoundClassementFirst.Points + (1 + matchs_restants) * competition.Regles.NombrePointsDefaite <= rankingTeamLastRound.Points + (1 + matchs_restants) * competition.Regles.NombrePointsVictoire;
                                            }

                                            if (oui)
                                            {
                                                // Not named here. The team is paired with the next
                                                // phase so TeamsNotQualified can group and write it
                                                // later.
                                                if (!_teamsDone.Contains(_classementsParent[i].IdEquipe))
                                                    teamsSureNotToBeQualifiedForNextPhase.Add(new Tuple<Equipe, PhaseCompetition>(Equipes_SVC.RechercherEquipeParId(_classementsParent[i].IdEquipe), competition.Regles.RechercherPhaseDepuisIndex((byte)(phase.Ordre + 1))));
                                            }
                                        }
                                    }
                                }
                            }
                        }

                        // Several qualifiers give one list sentence built like the promotion one
                        // and keyed SUMMARY_LEAGUE_1_7.
                        if (teamsSureToQualifiedForNextPhase.Count > 1)
                        {
                            teamsSureToQualifiedForNextPhase = teamsSureToQualifiedForNextPhase.OrderBy(u => u.NomCourtEquipe).ToList();
                            Sentence tmpSentence = new Sentence();

                            string list = string.Empty;
                            int index_keyword = 999;

                            for (int j = 0; j < teamsSureToQualifiedForNextPhase.Count; j++)
                            {
                                if (j == teamsSureToQualifiedForNextPhase.Count - 1)
                                {
                                    list += " " + Localisation.GetStringFromResources("LIST_AND");
                                }
                                else if (j > 0)
                                {
                                    list += ",";
                                }

                                list += " #t" + index_keyword;
                                tmpSentence.Links.Add(new LinkSentence("#t" + index_keyword, teamsSureToQualifiedForNextPhase[j].NomCourtEquipe, teamsSureToQualifiedForNextPhase[j], false));
                                index_keyword--;
                                _teamsDone.Add(teamsSureToQualifiedForNextPhase[j].IdEquipe);
                            }

                            // The next phase is looked up by order plus one. It goes into the #c1
                            // link together with the current competition.
                            PhaseCompetition phase_suivante = competition.Regles.RechercherPhaseDepuisIndex((byte)(phase.Ordre + 1));

                            tmpSentence.Links.Add(new LinkSentence("#c1", competition.NomCompetition, competition, phase_suivante, false));

                            string text = string.Empty;

                            text = Localisation.GetStringFromResources("SUMMARY_LEAGUE_1_7").Replace("#list", list);
                            tmpSentence.Text = text;
                            tmpSentence.Tag = tag;

                            AddSentence(tmpSentence);
                        }
                        else if (teamsSureToQualifiedForNextPhase.Count == 1)
                        {
                            // A lone qualifier is told through its game this round, keyed
                            // SUMMARY_LEAGUE_1_8 on a win and SUMMARY_LEAGUE_1_9 on a loss. A draw
                            // leaves the key empty.
                            Equipe team = teamsSureToQualifiedForNextPhase[0];

                            CalendrierMatch game = _roundGames.Where(u => u.EquipeAway == team.IdEquipe || u.EquipeHome == team.IdEquipe).FirstOrDefault();

                            if (game != null && !_teamsDone.Contains(game.EquipeHome) && !_teamsDone.Contains(game.EquipeAway))
                            {
                                ResultatMatch result = _results.Where(u => u.IdMatch == game.IdMatch).FirstOrDefault();

                                if (result != null)
                                {
                                    string keyword = string.Empty;

                                    if (game.EquipeHome == team.IdEquipe && result.ScoreHome > result.ScoreAway || game.EquipeAway == team.IdEquipe && result.ScoreAway > result.ScoreHome)
                                    {
                                        keyword = "SUMMARY_LEAGUE_1_8";
                                    }

                                    else if (game.EquipeHome == team.IdEquipe && result.ScoreHome < result.ScoreAway || game.EquipeAway == team.IdEquipe && result.ScoreAway < result.ScoreHome)
                                    {
                                        keyword = "SUMMARY_LEAGUE_1_9";
                                    }

                                    PhaseCompetition phase_suivante = competition.Regles.RechercherPhaseDepuisIndex((byte)(phase.Ordre + 1));

                                    Equipe team2 = game.EquipeHome == team.IdEquipe ? Equipes_SVC.RechercherEquipeParId(game.EquipeAway) : Equipes_SVC.RechercherEquipeParId(game.EquipeHome);

                                    Sentence tmpSentence = new Sentence();
                                    tmpSentence.Key = keyword;
                                    tmpSentence.Links.Add(new LinkSentence("#t1", team.NomCourtEquipe, team, false));
                                    tmpSentence.Links.Add(new LinkSentence("#t2", team2.NomCourtEquipe, team2, false));
                                    tmpSentence.Links.Add(new LinkSentence("#score1", string.Empty, game.IdMatch, 5, false));
                                    tmpSentence.Links.Add(new LinkSentence("#c1", competition.NomCompetition, competition, phase_suivante, false));
                                    tmpSentence.Tag = tag;

                                    AddSentence(tmpSentence);
                                    // Both sides of the game are marked as used.
                                    _teamsDone.Add(team.IdEquipe);
                                    _teamsDone.Add(team2.IdEquipe);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Monitoring.Exception(ex, this.GetType() + " > " + MethodInfoHelper.GetCurrentMethod(), Partie_Memoire.DateActuelle);

            }
        }
        #endregion

        #region Teams first of their regular season
        /// <summary>
        /// Writes at most one sentence about the table leader and its game. Which key is used
        /// depends on whether the leader just took first place, kept it despite a loss, or kept it
        /// with a win, and then on how last round's second-placed team did.
        /// </summary>
        private void TeamsFirstPosition(Competition competition, PhaseCompetition phase, short year, int roung, List<Classement> _classementsParent, object tag)
        {
            try
            {
                // The leader is whoever holds position 1 now. Nothing is written if that team is
                // already named.
                Classement classementFirst = _classementsParent.Where(u => u.Position == 1).FirstOrDefault();
                CalendrierMatch game = null;

                if (classementFirst != null && !_teamsDone.Contains(classementFirst.IdEquipe))
                {
                    // The leader's first fixture this round.
                    game = _roundGames.Where(u => u.EquipeAway == classementFirst.IdEquipe || u.EquipeHome == classementFirst.IdEquipe).FirstOrDefault();

                    if (game != null)
                    {
                        // The opponent is the other side of that fixture.
                        int idTeam2 = game.EquipeHome == classementFirst.IdEquipe ? game.EquipeAway : game.EquipeHome;

                        if (!_teamsDone.Contains(idTeam2))
                        {
                            ResultatMatch result = _results.Where(u => u.IdMatch == game.IdMatch).FirstOrDefault();
                            Classement lastRoundClassement = _rankingsLastRound.Where(u => u.IdEquipe == classementFirst.IdEquipe).FirstOrDefault();
                            string keyword = string.Empty;

                            List<Equipe> teamsFirstPosition = new List<Equipe>();
                            List<CalendrierMatch> gamesFirstPosition = new List<CalendrierMatch>();

                            // Needs a result and a last-round record with points above zero, so
                            // the first round of a phase gives no leader sentence.
                            if (result != null && lastRoundClassement != null && lastRoundClassement.Points > 0)
                            {
                                // true when the leader won at home or away. An equal score counts
                                // as not a win.
                                bool victoire = game.EquipeHome == classementFirst.IdEquipe && result.ScoreHome > result.ScoreAway
                                    || game.EquipeAway == classementFirst.IdEquipe && result.ScoreHome < result.ScoreAway;

                                // The leader was not first last round.
                                if (lastRoundClassement.Position > 1)
                                {
                                    if (victoire)
                                    {
                                        // The leader moved to first with a win, so the sentence
                                        // names the leader as #t1, the opponent as #t2 and the
                                        // game as #score1.
                                        keyword = "SUMMARY_LEAGUE_1_10";
                                        teamsFirstPosition.Add(Equipes_SVC.RechercherEquipeParId(classementFirst.IdEquipe));
                                        teamsFirstPosition.Add(Equipes_SVC.RechercherEquipeParId(idTeam2));
                                        gamesFirstPosition.Add(game);
                                    }
                                }
                                else
                                {
                                    // The leader was already first and did not win, yet stays
                                    // first: SUMMARY_LEAGUE_1_12.
                                    if (victoire == false)
                                    {
                                        keyword = "SUMMARY_LEAGUE_1_12";
                                        teamsFirstPosition.Add(Equipes_SVC.RechercherEquipeParId(classementFirst.IdEquipe));
                                        teamsFirstPosition.Add(Equipes_SVC.RechercherEquipeParId(idTeam2));
                                        gamesFirstPosition.Add(game);
                                    }
                                    else
                                    {
                                        // The leader was already first and won, so the code looks
                                        // at last round's second-placed team to pick a richer
                                        // sentence.
                                        Classement lastRoundSecond = _rankingsLastRound.Where(u => u.Position == 2).FirstOrDefault();

                                        // If last round's second was this round's opponent, the
                                        // richer sentences are skipped and SUMMARY_LEAGUE_1_13 is
                                        // used below.
                                        if (lastRoundSecond != null && lastRoundSecond.IdEquipe != idTeam2)
                                        {
                                            CalendrierMatch gameSecond = _roundGames.Where(u => u.EquipeAway == lastRoundSecond.IdEquipe || u.EquipeHome == lastRoundSecond.IdEquipe).FirstOrDefault();

                                            if (gameSecond != null)
                                            {
                                                ResultatMatch win = _results.Where(u => u.IdMatch == gameSecond.IdMatch).FirstOrDefault();
                                                bool lastRoundSecondWin = gameSecond.EquipeHome == lastRoundSecond.IdEquipe && win.ScoreHome > win.ScoreAway
                                                    || gameSecond.EquipeAway == lastRoundSecond.IdEquipe && win.ScoreHome < win.ScoreAway;

                                                if (!_teamsDone.Contains(gameSecond.EquipeHome) && !_teamsDone.Contains(gameSecond.EquipeAway))
                                                {
                                                    // The former second did not win its game, so the
                                                    // leader's margin grew: SUMMARY_LEAGUE_1_11. It
                                                    // names four teams, #t1 to #t4, and two games,
                                                    // #score1 and #score2.
                                                    if (!lastRoundSecondWin)
                                                    {
                                                        int idTeamTMP = gameSecond.EquipeHome == lastRoundSecond.IdEquipe ? gameSecond.EquipeAway : gameSecond.EquipeHome;
                                                        keyword = "SUMMARY_LEAGUE_1_11";

                                                        teamsFirstPosition.Add(Equipes_SVC.RechercherEquipeParId(classementFirst.IdEquipe));
                                                        teamsFirstPosition.Add(Equipes_SVC.RechercherEquipeParId(idTeam2));
                                                        teamsFirstPosition.Add(Equipes_SVC.RechercherEquipeParId(lastRoundSecond.IdEquipe));
                                                        teamsFirstPosition.Add(Equipes_SVC.RechercherEquipeParId(idTeamTMP));

                                                        gamesFirstPosition.Add(game);
                                                        gamesFirstPosition.Add(gameSecond);
                                                    }
                                                    else if (lastRoundSecond.Points < lastRoundClassement.Points)
                                                    {
                                                        int idTeamTMP = gameSecond.EquipeHome == lastRoundSecond.IdEquipe ? gameSecond.EquipeAway : gameSecond.EquipeHome;
                                                        keyword = "SUMMARY_LEAGUE_1_14";

                                                        teamsFirstPosition.Add(Equipes_SVC.RechercherEquipeParId(classementFirst.IdEquipe));
                                                        teamsFirstPosition.Add(Equipes_SVC.RechercherEquipeParId(idTeam2));
                                                        teamsFirstPosition.Add(Equipes_SVC.RechercherEquipeParId(lastRoundSecond.IdEquipe));
                                                        teamsFirstPosition.Add(Equipes_SVC.RechercherEquipeParId(idTeamTMP));

                                                        gamesFirstPosition.Add(game);
                                                        gamesFirstPosition.Add(gameSecond);
                                                    }
                                                    else if (lastRoundSecond.Points < lastRoundClassement.Points)
                                                    {
                                                        int idTeamTMP = gameSecond.EquipeHome == lastRoundSecond.IdEquipe ? gameSecond.EquipeAway : gameSecond.EquipeHome;
                                                        keyword = "SUMMARY_LEAGUE_1_15";

                                                        teamsFirstPosition.Add(Equipes_SVC.RechercherEquipeParId(classementFirst.IdEquipe));
                                                        teamsFirstPosition.Add(Equipes_SVC.RechercherEquipeParId(idTeam2));
                                                        teamsFirstPosition.Add(Equipes_SVC.RechercherEquipeParId(lastRoundSecond.IdEquipe));
                                                        teamsFirstPosition.Add(Equipes_SVC.RechercherEquipeParId(idTeamTMP));

                                                        gamesFirstPosition.Add(game);
                                                        gamesFirstPosition.Add(gameSecond);
                                                    }
                                                }
                                            }
                                        }
                                        // If no richer key fits, the plain "won and stays first"
                                        // sentence is used, with the leader and the opponent.
                                        if (keyword.Length == 0)
                                        {
                                            keyword = "SUMMARY_LEAGUE_1_13";
                                            teamsFirstPosition.Add(Equipes_SVC.RechercherEquipeParId(classementFirst.IdEquipe));
                                            teamsFirstPosition.Add(Equipes_SVC.RechercherEquipeParId(idTeam2));
                                            gamesFirstPosition.Add(game);
                                        }
                                    }
                                }
                            }

                            // An empty key means none of the cases fit and nothing is written.
                            if (keyword.Length > 0)
                            {
                                Sentence tmpSentence = new Sentence();
                                tmpSentence.Key = keyword;

                                // Team number j+1 goes to placeholder #t(j+1): #t1 the leader, #t2
                                // the opponent, #t3 last round's second, #t4 its opponent. The
                                // loop runs from the last placeholder down, and each team is
                                // marked as used.
                                for (int j = teamsFirstPosition.Count - 1; j >= 0; j--)
                                {
                                    string linkWord = "#t" + (j + 1).ToString();
                                    tmpSentence.Links.Add(new LinkSentence(linkWord, teamsFirstPosition[j].NomCourtEquipe, teamsFirstPosition[j], false));
                                    _teamsDone.Add(teamsFirstPosition[j].IdEquipe);
                                }

                                // #score1 is the leader's game and #score2, when present, is the
                                // former second's game.
                                for (int j = gamesFirstPosition.Count - 1; j >= 0; j--)
                                {
                                    string linkWord = "#score" + (j + 1).ToString();
                                    tmpSentence.Links.Add(new LinkSentence(linkWord, string.Empty, gamesFirstPosition[j].IdMatch, 5, false));
                                }

                                tmpSentence.Tag = tag;
                                AddSentence(tmpSentence);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Monitoring.Exception(ex, this.GetType() + " > " + MethodInfoHelper.GetCurrentMethod(), Partie_Memoire.DateActuelle);

            }
        }
        #endregion

        #region Relegation
        /// <summary>
        /// Relegation detector for one destination. It looks at the five places just above the zone
        /// and at the places inside it, then writes up to three groups of sentences: teams past
        /// reach of the zone, teams one game from that, and zone teams that can no longer climb
        /// out. It also rebuilds _teamsOutOfRelegationZone.
        /// </summary>
        private void SentencesAboutRelegation(List<CompetitionRelegationPromotion> relegationItem, Competition competition, PhaseCompetition phase, short year, int round, List<Classement> _classements, object tag)
        {
            try
            {
                // Ends up as the best-placed relegation place, the smallest number. 10000 is only
                // a starting value.
                int position_relegation_la_plus_haute = 10000;

                if (relegationItem.Count > 0)
                {
                    List<int> listPositionRelegation = new List<int>();

                    for (int i = 0; i < relegationItem.Count; i++)
                    {
                        // Each rule becomes a table position for a table of this size.
                        int position = relegationItem[i].RechercherPosition(_classements.Count, 0);

                        if (position < position_relegation_la_plus_haute)
                            position_relegation_la_plus_haute = position;

                        listPositionRelegation.Add(position);
                    }

                    listPositionRelegation = listPositionRelegation.OrderBy(u => u).ToList();

                    int old_position = listPositionRelegation.Count > 0 ? listPositionRelegation[0] : 0;
                    bool consecutive = true;

                    for (int i = 1; i < listPositionRelegation.Count && consecutive; i++)
                    {

                        if (listPositionRelegation[i] != old_position + 1)
                            consecutive = false;

                        old_position = listPositionRelegation[i];
                    }

                    // Three lists, each filled by a separate test below and each written as its
                    // own sentence.
                    List<Equipe> teamsSureToBeInTrouble = new List<Equipe>();
                    List<Equipe> teamsStillRelegable = new List<Equipe>();
                    List<Equipe> teamsStillNotRelegable = new List<Equipe>();

                    // Rebuilt here only when there are relegation rules, so RankingEvolutions sees
                    // the teams of this call.
                    _teamsOutOfRelegationZone = new List<Equipe>();

                    #region Equipes certaines de perdre

                    // The team on the highest relegation place, which the teams above the zone
                    // must stay clear of.
                    Classement rankingTeamInsideRZ = _classements.Where(u => u.Position == position_relegation_la_plus_haute).FirstOrDefault();
                    Classement rankingTeamInsideRZLastRound = _rankingsLastRound.Where(u => u.Position == position_relegation_la_plus_haute).FirstOrDefault();

                    if (rankingTeamInsideRZ != null)
                    {
                        // Scans the five places above the zone. For example, with the zone
                        // starting at 15, it scans places 10 to 14. Places below 1 find no team
                        // and are skipped.
                        for (int position = position_relegation_la_plus_haute - 5; position < position_relegation_la_plus_haute; position++)
                        {
                            Classement rankingTeam = _classements.Where(u => u.Position == position).FirstOrDefault();

                            if (rankingTeam != null && rankingTeam.IdEquipe != rankingTeamInsideRZ.IdEquipe)
                            {
                                CompetitionEquipeNonRelegable evitement = competition.Regles.RechercherEquipeQuiNePeutPasDescendreOuMonter(rankingTeam.IdEquipe);

                                // A team flagged as unable to go up or down is skipped unless its
                                // entry allows movement for argument 0.
                                if (evitement == null || evitement.EstCeQueLEquipePeutMonterOuDescendre(0))
                                {
                                    int matchs_restants = nombre_matchs_a_jouer_dans_la_phase - rankingTeam.Victoires - rankingTeam.Defaites;

                                    if (matchs_restants > 0)
                                    {

                                        Classement rankingTeamLastRound = _rankingsLastRound.Where(u => u.IdEquipe == rankingTeam.IdEquipe).FirstOrDefault();

                                        // The team is out of reach if the team on the top
                                        // relegation place, winning every remaining game, still
                                        // ends strictly below it losing all of them. This team
                                        // then goes into teamsSureToBeInTrouble.
                                        if (rankingTeamInsideRZ.Points + matchs_restants * competition.Regles.NombrePointsVictoire < rankingTeam.Points + matchs_restants * competition.Regles.NombrePointsDefaite)
                                        {
                                            bool oui = true;

                                            if (rankingTeamLastRound != null && rankingTeamInsideRZLastRound != null)
                                            {
                                                // It counts only if the zone team could still have
                                                // caught this team a round earlier, with one more
                                                // game left.
                                                oui = rankingTeamInsideRZLastRound.Points + (1 + matchs_restants) * competition.Regles.NombrePointsVictoire >= rankingTeamLastRound.Points + (1 + matchs_restants) * competition.Regles.NombrePointsDefaite;
                                            }

                                            if (oui)
                                            {
                                                if (!_teamsDone.Contains(rankingTeam.IdEquipe))
                                                    teamsSureToBeInTrouble.Add(Equipes_SVC.RechercherEquipeParId(rankingTeam.IdEquipe));
                                            }
                                        }
                                        else if (matchs_restants > 1 && rankingTeamInsideRZ.Points + (matchs_restants - 1) * competition.Regles.NombrePointsVictoire < rankingTeam.Points + (matchs_restants - 1) * competition.Regles.NombrePointsDefaite)
                                        {
                                            // Reached when the full test fails but passes with one
                                            // game fewer. For example, with 2 points a win and 1 a
                                            // loss, zone team 40, this team 44 and 4 left: 48 < 48
                                            // fails, but 46 < 47 passes.
                                            teamsStillRelegable.Add(Equipes_SVC.RechercherEquipeParId(rankingTeam.IdEquipe));
                                        }

                                        // A team that sat on a relegation place last round and now
                                        // stands in the five places above the zone is recorded for
                                        // the "left the zone" sentence in RankingEvolutions.
                                        if (rankingTeamLastRound != null && listPositionRelegation.Contains(rankingTeamLastRound.Position))
                                        {
                                            _teamsOutOfRelegationZone.Add(Equipes_SVC.RechercherEquipeParId(rankingTeam.IdEquipe));
                                        }
                                    }
                                }
                            }
                        }
                    }
                    #endregion

                    #region Equipes encore toutes capables d'être relégués
                    // The team just above the zone, which the zone teams would need to catch.
                    Classement rankingTeamJustOutRZ = _classements.Where(u => u.Position == position_relegation_la_plus_haute - 1).FirstOrDefault();
                    Classement rankingTeamJustOutRZLastRound = _rankingsLastRound.Where(u => u.Position == position_relegation_la_plus_haute - 1).FirstOrDefault();

                    // Walks from the top relegation place to the bottom and tests only positions
                    // that are relegation places.
                    for (int position = position_relegation_la_plus_haute; position <= _classements.Count; position++)
                    {
                        if (listPositionRelegation.Contains(position))
                        {
                            Classement rankingTeam = _classements.Where(u => u.Position == position).FirstOrDefault();

                            if (rankingTeam != null && rankingTeam.IdEquipe != rankingTeamJustOutRZ.IdEquipe)
                            {
                                CompetitionEquipeNonRelegable evitement = competition.Regles.RechercherEquipeQuiNePeutPasDescendreOuMonter(rankingTeam.IdEquipe);

                                if (evitement == null || evitement.EstCeQueLEquipePeutMonterOuDescendre(0))
                                {
                                    int matchs_restants = nombre_matchs_a_jouer_dans_la_phase - rankingTeam.Victoires - rankingTeam.Defaites;

                                    // A zone team cannot climb out if the team just above the
                                    // zone, losing every game, still ends strictly above it
                                    // winning every game. For example, 50+4=54 is more than
                                    // 40+8=48.
                                    if (matchs_restants > 0 && rankingTeamJustOutRZ.Points + matchs_restants * competition.Regles.NombrePointsDefaite > rankingTeam.Points + matchs_restants * competition.Regles.NombrePointsVictoire)
                                    {
                                        Classement rankingTeamLastRound = _rankingsLastRound.Where(u => u.IdEquipe == rankingTeam.IdEquipe).FirstOrDefault();
                                        bool oui = true;

                                        if (rankingTeamLastRound != null && rankingTeamJustOutRZLastRound != null)
                                        {
                                            // It counts only if a round earlier, with one more
                                            // game each, the zone team could still have reached
                                            // the team above.
                                            oui = rankingTeamJustOutRZLastRound.Points + (1 + matchs_restants) * competition.Regles.NombrePointsDefaite <= rankingTeamLastRound.Points + (1 + matchs_restants) * competition.Regles.NombrePointsVictoire;
                                        }

                                        if (oui)
                                        {
                                            if (!_teamsDone.Contains(rankingTeam.IdEquipe))
                                                teamsStillNotRelegable.Add(Equipes_SVC.RechercherEquipeParId(rankingTeam.IdEquipe));
                                        }
                                    }
                                }
                            }
                        }
                    }
                    #endregion

                    #region Sentences

                    #region Equipes certaines de descendre
                    // Several teams past reach: one list sentence keyed SUMMARY_LEAGUE_2_50,
                    // linked to the current competition.
                    if (teamsSureToBeInTrouble.Count > 1)
                    {
                        teamsSureToBeInTrouble = teamsSureToBeInTrouble.OrderBy(u => u.NomCourtEquipe).ToList();
                        Sentence tmpSentence = new Sentence();

                        string list = string.Empty;
                        int index_keyword = 999;

                        for (int i = 0; i < teamsSureToBeInTrouble.Count; i++)
                        {
                            if (i == teamsSureToBeInTrouble.Count - 1)
                            {
                                list += " " + Localisation.GetStringFromResources("LIST_AND");
                            }
                            else if (i > 0)
                            {
                                list += ",";
                            }

                            list += " #t" + index_keyword;
                            tmpSentence.Links.Add(new LinkSentence("#t" + index_keyword, teamsSureToBeInTrouble[i].NomCourtEquipe, teamsSureToBeInTrouble[i], false));
                            index_keyword--;
                            _teamsDone.Add(teamsSureToBeInTrouble[i].IdEquipe);
                        }

                        tmpSentence.Links.Add(new LinkSentence("#c1", competition.NomCompetition, competition, false));
                        tmpSentence.Tag = tag;

                        string text = string.Empty;
                        text = Localisation.GetStringFromResources("SUMMARY_LEAGUE_2_50").Replace("#list", list);
                        tmpSentence.Text = text;

                        AddSentence(tmpSentence);
                    }
                    else if (teamsSureToBeInTrouble.Count == 1)
                    {
                        // A single team is told through its game: SUMMARY_LEAGUE_2_51 on a win,
                        // SUMMARY_LEAGUE_2_52 on a loss, an empty key on a draw.
                        Equipe team = teamsSureToBeInTrouble[0];

                        CalendrierMatch game = _roundGames.Where(u => u.EquipeAway == team.IdEquipe || u.EquipeHome == team.IdEquipe).FirstOrDefault();

                        if (game != null && !_teamsDone.Contains(game.EquipeHome) && !_teamsDone.Contains(game.EquipeAway))
                        {
                            ResultatMatch result = _results.Where(u => u.IdMatch == game.IdMatch).FirstOrDefault();

                            if (result != null)
                            {
                                string keyword = string.Empty;

                                if (game.EquipeHome == team.IdEquipe && result.ScoreHome > result.ScoreAway || game.EquipeAway == team.IdEquipe && result.ScoreAway > result.ScoreHome)
                                {
                                    keyword = "SUMMARY_LEAGUE_2_51";
                                }

                                else if (game.EquipeHome == team.IdEquipe && result.ScoreHome < result.ScoreAway || game.EquipeAway == team.IdEquipe && result.ScoreAway < result.ScoreHome)
                                {
                                    keyword = "SUMMARY_LEAGUE_2_52";
                                }

                                Equipe team2 = game.EquipeHome == team.IdEquipe ? Equipes_SVC.RechercherEquipeParId(game.EquipeAway) : Equipes_SVC.RechercherEquipeParId(game.EquipeHome);

                                Sentence tmpSentence = new Sentence();
                                tmpSentence.Key = keyword;

                                tmpSentence.Links.Add(new LinkSentence("#t1", team.NomCourtEquipe, team, false));
                                tmpSentence.Links.Add(new LinkSentence("#t2", team2.NomCourtEquipe, team2, false));
                                tmpSentence.Links.Add(new LinkSentence("#score1", string.Empty, game.IdMatch, 5, false));
                                tmpSentence.Links.Add(new LinkSentence("#c1", competition.NomCompetition, competition, false));

                                tmpSentence.Tag = tag;
                                AddSentence(tmpSentence);
                                _teamsDone.Add(team.IdEquipe);
                                _teamsDone.Add(team2.IdEquipe);
                            }
                        }
                    }
                    #endregion

                    #region Equipes encore capables de descendre
                    // Several teams one game from safety: one list sentence keyed
                    // SUMMARY_LEAGUE_2_54.
                    if (teamsStillRelegable.Count > 1)
                    {
                        teamsStillRelegable = teamsStillRelegable.OrderBy(u => u.NomCourtEquipe).ToList();
                        Sentence tmpSentence = new Sentence();

                        string list = string.Empty;
                        int index_keyword = 999;

                        for (int i = 0; i < teamsStillRelegable.Count; i++)
                        {
                            if (i == teamsStillRelegable.Count - 1)
                            {
                                list += " " + Localisation.GetStringFromResources("LIST_AND");
                            }
                            else if (i > 0)
                            {
                                list += ",";
                            }

                            list += " #t" + index_keyword;
                            tmpSentence.Links.Add(new LinkSentence("#t" + index_keyword, teamsStillRelegable[i].NomCourtEquipe, teamsStillRelegable[i], false));
                            index_keyword--;
                            _teamsDone.Add(teamsStillRelegable[i].IdEquipe);
                        }

                        tmpSentence.Links.Add(new LinkSentence("#c1", competition.NomCompetition, competition, false));
                        tmpSentence.Tag = tag;

                        string text = string.Empty;
                        text = Localisation.GetStringFromResources("SUMMARY_LEAGUE_2_54").Replace("#list", list);
                        tmpSentence.Text = text;

                        AddSentence(tmpSentence);
                    }
                    else if (teamsStillRelegable.Count == 1)
                    {
                        Equipe team = teamsStillRelegable[0];

                        CalendrierMatch game = _roundGames.Where(u => u.EquipeAway == team.IdEquipe || u.EquipeHome == team.IdEquipe).FirstOrDefault();

                        if (game != null && !_teamsDone.Contains(game.EquipeHome) && !_teamsDone.Contains(game.EquipeAway))
                        {
                            ResultatMatch result = _results.Where(u => u.IdMatch == game.IdMatch).FirstOrDefault();

                            if (result != null)
                            {
                                string keyword = string.Empty;

                                // A single team one game from safety gets a sentence only when it
                                // won this round, keyed SUMMARY_LEAGUE_2_53. A loss or draw writes
                                // nothing and marks no team.
                                if (game.EquipeHome == team.IdEquipe && result.ScoreHome > result.ScoreAway || game.EquipeAway == team.IdEquipe && result.ScoreAway > result.ScoreHome)
                                {
                                    keyword = "SUMMARY_LEAGUE_2_53";
                                    Equipe team2 = game.EquipeHome == team.IdEquipe ? Equipes_SVC.RechercherEquipeParId(game.EquipeAway) : Equipes_SVC.RechercherEquipeParId(game.EquipeHome);

                                    Sentence tmpSentence = new Sentence();
                                    tmpSentence.Key = keyword;

                                    tmpSentence.Links.Add(new LinkSentence("#t1", team.NomCourtEquipe, team, false));
                                    tmpSentence.Links.Add(new LinkSentence("#t2", team2.NomCourtEquipe, team2, false));
                                    tmpSentence.Links.Add(new LinkSentence("#score1", string.Empty, game.IdMatch, 5, false));
                                    tmpSentence.Links.Add(new LinkSentence("#c1", competition.NomCompetition, competition, false));
                                    tmpSentence.Tag = tag;

                                    AddSentence(tmpSentence);
                                    _teamsDone.Add(team.IdEquipe);
                                    _teamsDone.Add(team2.IdEquipe);
                                }
                            }
                        }
                    }
                    #endregion

                    #region Equipes encore pas capables de descendre
                    // Several zone teams that can no longer climb out: one list sentence, sorted
                    // by short name.
                    if (teamsStillNotRelegable.Count > 1)
                    {
                        teamsStillNotRelegable = teamsStillNotRelegable.OrderBy(u => u.NomCourtEquipe).ToList();
                        Sentence tmpSentence = new Sentence();

                        string list = string.Empty;
                        int index_keyword = 999;

                        for (int i = 0; i < teamsStillNotRelegable.Count; i++)
                        {
                            if (i == teamsStillNotRelegable.Count - 1)
                            {
                                list += " " + Localisation.GetStringFromResources("LIST_AND");
                            }
                            else if (i > 0)
                            {
                                list += ",";
                            }

                            list += " #t" + index_keyword;
                            tmpSentence.Links.Add(new LinkSentence("#t" + index_keyword, teamsStillNotRelegable[i].NomCourtEquipe, teamsStillNotRelegable[i], false));
                            index_keyword--;
                            _teamsDone.Add(teamsStillNotRelegable[i].IdEquipe);
                        }

                        string text = string.Empty;
                        Competition CompetitionInf = null;
                        // A destination id of zero or less means no lower competition. The
                        // sentence then uses SUMMARY_LEAGUE_3_101 with no #c1 link instead of
                        // SUMMARY_LEAGUE_3_100.
                        if(relegationItem[0].IdCompetitionFuture > 0)
                        {
                            CompetitionInf = Competitions_SVC.RechercherCompetitionParId(relegationItem[0].IdCompetitionFuture);
                        }
                        if (CompetitionInf != null)
                        {
                            text = Localisation.GetStringFromResources("SUMMARY_LEAGUE_3_100").Replace("#list", list);
                            tmpSentence.Links.Add(new LinkSentence("#c1", CompetitionInf.NomCompetition, CompetitionInf, false));
                        }
                        else
                        {
                            text = Localisation.GetStringFromResources("SUMMARY_LEAGUE_3_101").Replace("#list", list);
                        }
                        tmpSentence.Tag = tag;
                        tmpSentence.Text = text;

                        AddSentence(tmpSentence);
                    }
                    else if (teamsStillNotRelegable.Count == 1)
                    {
                        Equipe team = teamsStillNotRelegable[0];

                        CalendrierMatch game = _roundGames.Where(u => u.EquipeAway == team.IdEquipe || u.EquipeHome == team.IdEquipe).FirstOrDefault();

                        if (game != null && !_teamsDone.Contains(game.EquipeHome) && !_teamsDone.Contains(game.EquipeAway))
                        {
                            ResultatMatch result = _results.Where(u => u.IdMatch == game.IdMatch).FirstOrDefault();

                            if (result != null)
                            {
                                string keyword = string.Empty;

                                Sentence tmpSentence = new Sentence();

                                // A win this round still ends in relegation. The key is
                                // SUMMARY_LEAGUE_3_102 with a link to the lower competition, or
                                // SUMMARY_LEAGUE_3_103 without one.
                                if (game.EquipeHome == team.IdEquipe && result.ScoreHome > result.ScoreAway || game.EquipeAway == team.IdEquipe && result.ScoreAway > result.ScoreHome)
                                {
                                    Competition competitionInferieure = null;
                                    if(relegationItem[0].IdCompetitionFuture > 0)
                                    {
                                        competitionInferieure = Competitions_SVC.RechercherCompetitionParId(relegationItem[0].IdCompetitionFuture);
                                    }
                                    if (competitionInferieure != null)
                                    {
                                        keyword = "SUMMARY_LEAGUE_3_102";
                                        tmpSentence.Links.Add(new LinkSentence("#c1", competitionInferieure.NomCompetition, competitionInferieure, false));
                                    }
                                    else
                                    {
                                        keyword = "SUMMARY_LEAGUE_3_103";
                                    }                                   
                                }
                                else if (game.EquipeHome == team.IdEquipe && result.ScoreHome < result.ScoreAway || game.EquipeAway == team.IdEquipe && result.ScoreAway < result.ScoreHome)
                                {
                                    // A loss gives SUMMARY_LEAGUE_3_104, linked to the current
                                    // competition. A draw leaves the key empty and adds no #c1
                                    // link.
                                    keyword = "SUMMARY_LEAGUE_3_104";
                                    tmpSentence.Links.Add(new LinkSentence("#c1", competition.NomCompetition, competition, false));

                                }

                                Equipe team2 = game.EquipeHome == team.IdEquipe ? Equipes_SVC.RechercherEquipeParId(game.EquipeAway) : Equipes_SVC.RechercherEquipeParId(game.EquipeHome);

                                tmpSentence.Key = keyword;

                                tmpSentence.Links.Add(new LinkSentence("#t1", team.NomCourtEquipe, team, false));
                                tmpSentence.Links.Add(new LinkSentence("#t2", team2.NomCourtEquipe, team2, false));
                                tmpSentence.Links.Add(new LinkSentence("#score1", string.Empty, game.IdMatch, 5, false));
                                
                                tmpSentence.Tag = tag;

                                AddSentence(tmpSentence);
                                _teamsDone.Add(team.IdEquipe);
                                _teamsDone.Add(team2.IdEquipe);
                            }
                        }
                    }
                    #endregion

                    #endregion
                }
            }
            catch (Exception ex)
            {
                Monitoring.Exception(ex, this.GetType() + " > " + MethodInfoHelper.GetCurrentMethod(), Partie_Memoire.DateActuelle);
            }
        }
        #endregion

        #region Team not qualified for the next phase
        /// <summary>
        /// Writes sentences about the teams that TeamsSureToBeQualifiedForNextPhase found unable to
        /// reach the next phase, one batch per next phase. Teams named since then by other
        /// detectors are dropped.
        /// </summary>
        private void TeamsNotQualified(Competition competition, PhaseCompetition phase, object tag)
        {
            try
            {
                // A null list, where the qualifying step never ran, and an empty list both produce
                // nothing.
                if (teamsSureNotToBeQualifiedForNextPhase != null && teamsSureNotToBeQualifiedForNextPhase.Count > 0)
                {
                    // Groups the teams by the id of the phase they miss. Each group becomes its
                    // own sentence.
                    List<IGrouping<int, Tuple<Equipe, PhaseCompetition>>> teamsSureNotToBeQualifiedForNextPhaseList = teamsSureNotToBeQualifiedForNextPhase.GroupBy(u => u.Item2.Id).ToList();

                    for (int i = 0; i < teamsSureNotToBeQualifiedForNextPhaseList.Count; i++)
                    {
                        // Filters out teams named since the list was built, then sorts the rest by
                        // short name.
                        List<Equipe> teamsSureNotToBeQualifiedForNextPhaseSubList = teamsSureNotToBeQualifiedForNextPhaseList[i].Where(u => !_teamsDone.Contains(u.Item1.IdEquipe)).OrderBy(u => u.Item1.NomCourtEquipe).Select(u => u.Item1).ToList();

                        if (teamsSureNotToBeQualifiedForNextPhaseSubList.Count > 1)
                        {
                            Sentence tmpSentence = new Sentence();

                            string list = string.Empty;
                            int index_keyword = 999;

                            for (int j = 0; j < teamsSureNotToBeQualifiedForNextPhaseSubList.Count; j++)
                            {
                                if (j == teamsSureNotToBeQualifiedForNextPhaseSubList.Count - 1)
                                {
                                    list += " " + Localisation.GetStringFromResources("LIST_AND");
                                }
                                else if (j > 0)
                                {
                                    list += ",";
                                }

                                list += " #t" + index_keyword;
                                tmpSentence.Links.Add(new LinkSentence("#t" + index_keyword, teamsSureNotToBeQualifiedForNextPhaseSubList[j].NomCourtEquipe, teamsSureNotToBeQualifiedForNextPhaseSubList[j], false));
                                index_keyword--;
                                _teamsDone.Add(teamsSureNotToBeQualifiedForNextPhaseSubList[j].IdEquipe);
                            }

                            // The missed phase and its competition go into the #c1 link, found
                            // through the phase's IdCompetition.
                            PhaseCompetition phase_suivante = teamsSureNotToBeQualifiedForNextPhaseList[i].First().Item2;
                            Competition competition_suivante = Competitions_SVC.RechercherCompetitionParId(phase_suivante.IdCompetition);

                            tmpSentence.Links.Add(new LinkSentence("#c1", competition_suivante.NomCompetition, competition_suivante, phase_suivante, false));

                            string text = string.Empty;
                            text = Localisation.GetStringFromResources("SUMMARY_LEAGUE_4_150").Replace("#list", list);
                            tmpSentence.Text = text;
                            tmpSentence.Tag = tag;

                            AddSentence(tmpSentence);
                        }
                        else if (teamsSureNotToBeQualifiedForNextPhaseSubList.Count == 1)
                        {
                            Equipe team = teamsSureNotToBeQualifiedForNextPhaseSubList[0];

                            // A single team is told through its game: SUMMARY_LEAGUE_4_151 on a
                            // win, SUMMARY_LEAGUE_4_152 on a loss, an empty key on a draw.
                            CalendrierMatch game = _roundGames.Where(u => u.EquipeAway == team.IdEquipe || u.EquipeHome == team.IdEquipe).FirstOrDefault();

                            if (game != null && !_teamsDone.Contains(game.EquipeHome) && !_teamsDone.Contains(game.EquipeAway))
                            {
                                ResultatMatch result = _results.Where(u => u.IdMatch == game.IdMatch).FirstOrDefault();

                                if (result != null)
                                {
                                    string keyword = string.Empty;

                                    if (game.EquipeHome == team.IdEquipe && result.ScoreHome > result.ScoreAway || game.EquipeAway == team.IdEquipe && result.ScoreAway > result.ScoreHome)
                                    {
                                        keyword = "SUMMARY_LEAGUE_4_151";
                                    }

                                    else if (game.EquipeHome == team.IdEquipe && result.ScoreHome < result.ScoreAway || game.EquipeAway == team.IdEquipe && result.ScoreAway < result.ScoreHome)
                                    {
                                        keyword = "SUMMARY_LEAGUE_4_152";
                                    }

                                    Equipe team2 = game.EquipeHome == team.IdEquipe ? Equipes_SVC.RechercherEquipeParId(game.EquipeAway) : Equipes_SVC.RechercherEquipeParId(game.EquipeHome);

                                    Sentence tmpSentence = new Sentence();
                                    tmpSentence.Key = keyword;
                                    tmpSentence.Links.Add(new LinkSentence("#t1", team.NomCourtEquipe, team, false));
                                    tmpSentence.Links.Add(new LinkSentence("#t2", team2.NomCourtEquipe, team2, false));
                                    tmpSentence.Links.Add(new LinkSentence("#score1", string.Empty, game.IdMatch, 5, false));

                                    PhaseCompetition phase_suivante = teamsSureNotToBeQualifiedForNextPhaseList[i].First().Item2;
                                    Competition competition_suivante = Competitions_SVC.RechercherCompetitionParId(phase_suivante.IdCompetition);

                                    tmpSentence.Links.Add(new LinkSentence("#c1", competition_suivante.NomCompetition, competition_suivante, phase_suivante, false));
                                    tmpSentence.Tag = tag;

                                    AddSentence(tmpSentence);
                                    _teamsDone.Add(team.IdEquipe);
                                    _teamsDone.Add(team2.IdEquipe);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Monitoring.Exception(ex, this.GetType() + " > " + MethodInfoHelper.GetCurrentMethod(), Partie_Memoire.DateActuelle);

            }
        }
        #endregion

        #region Big Performance
        /// <summary>
        /// Writes up to two sentences about standout players: the best triple-double by evaluation,
        /// then, if the cap allows, the biggest 35-point game. Each needs a free game with a
        /// result.
        /// </summary>
        private void BigPerformance(Competition competition, PhaseCompetition phase, List<Classement> _classements, object tag)
        {
            try
            {
                // A triple-double means at least 10 points, 10 rebounds and 10 assists. The best
                // evaluation is tried first, and the stat row is tied to its game through the
                // team's fixture this round.
                List<StatistiquesMoyennes> listeStatsTriees = _listeStats.Where(u => u.Points >= 10 && u.Rebonds >= 10 && u.PassesDecisives >= 10).OrderByDescending(u => u.Evaluation).ToList();
                // encore stops the loop after the first triple-double sentence.
                bool encore = false;

                #region Triple double
                // Candidates are tried in order until one has a free game with a result.
                for (int i = 0; i < listeStatsTriees.Count && !encore; i++)
                {
                    int idTeam = listeStatsTriees[i].Id_equipe;

                    CalendrierMatch game = _roundGames.Where(u => u.EquipeHome == idTeam || u.EquipeAway == idTeam).FirstOrDefault();

                    if (game != null)
                    {
                        int idTeam2 = game.EquipeHome == idTeam ? game.EquipeAway : game.EquipeHome;

                        // Both the player's team and the opponent must still be free.
                        if (!_teamsDone.Contains(idTeam2) && !_teamsDone.Contains(idTeam))
                        {
                            ResultatMatch result = _results.Where(u => u.IdMatch == game.IdMatch).FirstOrDefault();

                            if (result != null)
                            {
                                bool vainqueur = idTeam == game.EquipeHome && result.ScoreHome > result.ScoreAway || idTeam == game.EquipeAway && result.ScoreAway > result.ScoreHome;
                                Joueur joueur = Joueurs_SVC.RechercherJoueurParId(listeStatsTriees[i].Id_joueur);

                                string keyword = string.Empty;
                                // A suffix chosen by the player's sex is added to the resource
                                // key, which selects the matching text variant.
                                string modifierFeminin = Design_SVC.RechercherStringSexe(joueur.EtatCivil.Sexe);

                                if (vainqueur)
                                {
                                    keyword = "SUMMARY_LEAGUE_6_254" + modifierFeminin;
                                }
                                else
                                {
                                    keyword = "SUMMARY_LEAGUE_6_256" + modifierFeminin;
                                }

                                // Builds text such as "12 points, 10 rebounds and 11 assists" from
                                // the rounded stats and localized, lower-cased labels.
                                string StatString = Convert.ToInt32(Math.Round(listeStatsTriees[i].Points, 0)).ToString() + " " + Localisation.GetStringFromResources("STAT_COLONNE_2").ToLower() + ", "
                                    + Convert.ToInt32(Math.Round(listeStatsTriees[i].Rebonds, 0)).ToString() + " " + Localisation.GetStringFromResources("STATS_REBOUNDS_ABREV_PLURAL").ToLower() + " " + Localisation.GetStringFromResources("LIST_AND") + " "
                                    + Convert.ToInt32(Math.Round(listeStatsTriees[i].PassesDecisives, 0)).ToString() + " " + Localisation.GetStringFromResources("STATS_ASSISTS_ABREV_PLURAL").ToLower();


                                Equipe team1 = Equipes_SVC.RechercherEquipeParId(idTeam);
                                Equipe team2 = Equipes_SVC.RechercherEquipeParId(idTeam2);

                                Sentence tmpSentence = new Sentence();

                                // The text is resolved now, with #stats filled in. The player link
                                // is #j1.
                                tmpSentence.Text = Localisation.GetStringFromResources(keyword).Replace("#stats", StatString);
                                tmpSentence.Links.Add(new LinkSentence("#j1", joueur.EtatCivil.NomCourt, joueur, false));
                                tmpSentence.Links.Add(new LinkSentence("#t1", team1.NomCourtEquipe, team1, false));
                                tmpSentence.Links.Add(new LinkSentence("#t2", team2.NomCourtEquipe, team2, false));
                                tmpSentence.Links.Add(new LinkSentence("#score1", string.Empty, game.IdMatch, 5, false));
                                tmpSentence.Tag = tag;
                                AddSentence(tmpSentence);
                                _teamsDone.Add(team1.IdEquipe);
                                _teamsDone.Add(team2.IdEquipe);
                                encore = true;
                            }
                        }
                    }
                }
                #endregion

                #region 35 points
                // The scoring sentence obeys the cap, unlike the triple-double one above.
                if (_nbSentences < _nbSentencesMax)
                {
                    // Players with 35 or more points, highest first. Only the first with a free
                    // game is written up.
                    List<StatistiquesMoyennes> listeStatsTrieesPts = _listeStats.Where(u => u.Points >= 35).OrderByDescending(u => u.Points).ToList();
                    bool temp = false;

                    for (int i = 0; i < listeStatsTrieesPts.Count && !temp; i++)
                    {
                        int idTeam = listeStatsTrieesPts[i].Id_equipe;

                        CalendrierMatch game = _roundGames.Where(u => u.EquipeHome == idTeam || u.EquipeAway == idTeam).FirstOrDefault();

                        if (game != null)
                        {
                            int idTeam2 = game.EquipeHome == idTeam ? game.EquipeAway : game.EquipeHome;

                            if (!_teamsDone.Contains(idTeam2) && !_teamsDone.Contains(idTeam))
                            {
                                ResultatMatch result = _results.Where(u => u.IdMatch == game.IdMatch).FirstOrDefault();

                                if (result != null)
                                {
                                    bool vainqueur = idTeam == game.EquipeHome && result.ScoreHome > result.ScoreAway 
                                        || idTeam == game.EquipeAway && result.ScoreAway > result.ScoreHome;
                                    
                                    Joueur joueur = Joueurs_SVC.RechercherJoueurParId(listeStatsTrieesPts[i].Id_joueur);

                                    string keyword = string.Empty;
                                    string modifierFeminin = Design_SVC.RechercherStringSexe(joueur.EtatCivil.Sexe);

                                    if (vainqueur)
                                    {
                                        keyword = "SUMMARY_LEAGUE_6_258" + modifierFeminin;
                                    }
                                    else
                                    {
                                        keyword = "SUMMARY_LEAGUE_6_270" + modifierFeminin;
                                    }

                                    Equipe team1 = Equipes_SVC.RechercherEquipeParId(idTeam);
                                    Equipe team2 = Equipes_SVC.RechercherEquipeParId(idTeam2);

                                    Sentence tmpSentence = new Sentence();
                                    // #nb gets the points value as stored, not rounded. The key
                                    // ends in SUMMARY_LEAGUE_6_258 on a win and
                                    // SUMMARY_LEAGUE_6_270 on a loss, plus the sex suffix.
                                    tmpSentence.Text = Localisation.GetStringFromResources(keyword).Replace("#nb", listeStatsTrieesPts[i].Points.ToString());
                                    tmpSentence.Links.Add(new LinkSentence("#j1", joueur.EtatCivil.NomCourt, joueur, false));
                                    tmpSentence.Links.Add(new LinkSentence("#t1", team1.NomCourtEquipe, team1, false));
                                    tmpSentence.Links.Add(new LinkSentence("#t2", team2.NomCourtEquipe, team2, false));
                                    tmpSentence.Links.Add(new LinkSentence("#score1", string.Empty, game.IdMatch, 5, false));
                                    tmpSentence.Tag = tag;

                                    AddSentence(tmpSentence);
                                    _teamsDone.Add(team1.IdEquipe);
                                    _teamsDone.Add(team2.IdEquipe);
                                    temp = true;
                                }
                            }
                        }
                    }
                }
                #endregion
            }
            catch (Exception ex)
            {
                Monitoring.Exception(ex, this.GetType() + " > " + MethodInfoHelper.GetCurrentMethod(), Partie_Memoire.DateActuelle);

            }
        }
        #endregion

        #region Ranking Evolution
        /// <summary>
        /// Writes sentences about ranking movement: first a team that left the relegation zone with
        /// a win, then the biggest climb of at least three places with a win or, failing that, the
        /// biggest fall of at least three places without a win.
        /// </summary>
        private void RankingEvolutions(Competition competition, PhaseCompetition phase, List<Classement> _classements, object tag)
        {
            try
            {
                // Needs the list built by SentencesAboutRelegation. When that step never ran, the
                // list is null and this part is skipped.
                if (_nbSentences < _nbSentencesMax && _teamsOutOfRelegationZone != null)
                {
                    bool temp = false;
                    // Only the first team in the list with a free game and a win gets a sentence,
                    // SUMMARY_LEAGUE_5_201.
                    for (int i = 0; i < _teamsOutOfRelegationZone.Count && !temp; i++)
                    {
                        CalendrierMatch game = _roundGames.Where(u => u.EquipeHome == _teamsOutOfRelegationZone[i].IdEquipe || u.EquipeAway == _teamsOutOfRelegationZone[i].IdEquipe).FirstOrDefault();

                        if (game != null && !_teamsDone.Contains(game.EquipeHome) && !_teamsDone.Contains(game.EquipeAway))
                        {
                            ResultatMatch result = _results.Where(u => u.IdMatch == game.IdMatch).FirstOrDefault();

                            if (result != null)
                            {
                                // The team must have won, at home or away.
                                if ((game.EquipeHome == _teamsOutOfRelegationZone[i].IdEquipe && result.ScoreHome > result.ScoreAway)
                                    || (game.EquipeAway == _teamsOutOfRelegationZone[i].IdEquipe && result.ScoreHome < result.ScoreAway))
                                {
                                    string keyword = "SUMMARY_LEAGUE_5_201";
                                    Equipe team1 = Equipes_SVC.RechercherEquipeParId(_teamsOutOfRelegationZone[i].IdEquipe);
                                    Equipe team2 = game.EquipeHome == _teamsOutOfRelegationZone[i].IdEquipe ? Equipes_SVC.RechercherEquipeParId(game.EquipeAway) : Equipes_SVC.RechercherEquipeParId(game.EquipeHome);

                                    Sentence tmpSentence = new Sentence();
                                    tmpSentence.Key = keyword;
                                    tmpSentence.Links.Add(new LinkSentence("#t1", team1.NomCourtEquipe, team1, false));
                                    tmpSentence.Links.Add(new LinkSentence("#t2", team2.NomCourtEquipe, team2, false));
                                    tmpSentence.Links.Add(new LinkSentence("#score1", string.Empty, game.IdMatch, 5, false));
                                    tmpSentence.Tag = tag;

                                    AddSentence(tmpSentence);
                                    _teamsDone.Add(team1.IdEquipe);
                                    _teamsDone.Add(team2.IdEquipe);
                                    temp = true;
                                }
                            }
                        }
                    }
                }

                // Checked again, since the sentence above may have reached the cap.
                if (_nbSentences < _nbSentencesMax)
                {
                    int idTeamBiggestJump = 0, idTeamBiggestFall = 0;
                    int jump = 0, fall = 0;

                    // Only teams with a last-round record take part. On equal moves, the first
                    // team in table order is kept, because the comparisons are strict.
                    for (int i = 0; i < _classements.Count; i++)
                    {
                        Classement lastRound = _rankingsLastRound.Where(u => u.IdEquipe == _classements[i].IdEquipe).FirstOrDefault();

                        if (lastRound != null)
                        {
                            // A positive difference is a climb. For example, 9th last round and
                            // 5th now gives 9-5=4.
                            int difference = lastRound.Position - _classements[i].Position;

                            if (difference > 0 && difference > jump)
                            {
                                idTeamBiggestJump = _classements[i].IdEquipe;
                                jump = difference;
                            }

                            else if (difference < 0 && difference < fall)
                            {
                                idTeamBiggestFall = _classements[i].IdEquipe;
                                fall = difference;
                            }
                        }
                    }

                    bool helper = false;
                    // A climb counts only if it is three places or more and the team won this
                    // round. Ids are taken to be positive, since 0 means none found.
                    if (idTeamBiggestJump > 0 && jump >= 3)
                    {
                        CalendrierMatch game = _roundGames.Where(u => u.EquipeHome == idTeamBiggestJump || u.EquipeAway == idTeamBiggestJump).FirstOrDefault();

                        if (game != null && !_teamsDone.Contains(game.EquipeHome) && !_teamsDone.Contains(game.EquipeAway))
                        {
                            ResultatMatch result = _results.Where(u => u.IdMatch == game.IdMatch).FirstOrDefault();

                            if (result != null)
                            {
                                if ((game.EquipeHome == idTeamBiggestJump && result.ScoreHome > result.ScoreAway)
                                    || (game.EquipeAway == idTeamBiggestJump && result.ScoreHome < result.ScoreAway))
                                {
                                    string keyword = "SUMMARY_LEAGUE_5_200";
                                    Equipe team1 = Equipes_SVC.RechercherEquipeParId(idTeamBiggestJump);
                                    Equipe team2 = game.EquipeHome == idTeamBiggestJump ? Equipes_SVC.RechercherEquipeParId(game.EquipeAway) : Equipes_SVC.RechercherEquipeParId(game.EquipeHome);

                                    Sentence tmpSentence = new Sentence();
                                    // #nb is the number of places climbed.
                                    tmpSentence.Text = Localisation.GetStringFromResources(keyword).Replace("#nb", Math.Abs(jump).ToString());
                                    tmpSentence.Links.Add(new LinkSentence("#t1", team1.NomCourtEquipe, team1, false));
                                    tmpSentence.Links.Add(new LinkSentence("#t2", team2.NomCourtEquipe, team2, false));
                                    tmpSentence.Links.Add(new LinkSentence("#score1", string.Empty, game.IdMatch, 5, false));

                                    tmpSentence.Tag = tag;
                                    AddSentence(tmpSentence);
                                    _teamsDone.Add(team1.IdEquipe);
                                    _teamsDone.Add(team2.IdEquipe);
                                    helper = true;
                                }
                            }
                        }
                    }

                    // The fall sentence is tried only if no climb sentence was written, the fall
                    // is three places or more, and the cap still allows it.
                    if (idTeamBiggestFall > 0 && fall <= -3 && _nbSentences < _nbSentencesMax && !helper)
                    {
                        CalendrierMatch game = _roundGames.Where(u => u.EquipeHome == idTeamBiggestFall || u.EquipeAway == idTeamBiggestFall).FirstOrDefault();

                        if (game != null && !_teamsDone.Contains(game.EquipeHome) && !_teamsDone.Contains(game.EquipeAway))
                        {
                            ResultatMatch result = _results.Where(u => u.IdMatch == game.IdMatch).FirstOrDefault();

                            if (result != null)
                            {
                                // The falling team must not have won: a loss or a draw.
                                if (!(game.EquipeHome == idTeamBiggestFall && result.ScoreHome > result.ScoreAway)
                                    && !(game.EquipeAway == idTeamBiggestFall && result.ScoreHome < result.ScoreAway))
                                {
                                    string keyword = "SUMMARY_LEAGUE_5_202";
                                    Equipe team1 = Equipes_SVC.RechercherEquipeParId(idTeamBiggestFall);
                                    Equipe team2 = game.EquipeHome == idTeamBiggestFall ? Equipes_SVC.RechercherEquipeParId(game.EquipeAway) : Equipes_SVC.RechercherEquipeParId(game.EquipeHome);

                                    Sentence tmpSentence = new Sentence();
                                    tmpSentence.Text = Localisation.GetStringFromResources(keyword).Replace("#nb", Math.Abs(fall).ToString());
                                    tmpSentence.Links.Add(new LinkSentence("#t1", team1.NomCourtEquipe, team1, false));
                                    tmpSentence.Links.Add(new LinkSentence("#t2", team2.NomCourtEquipe, team2, false));
                                    tmpSentence.Links.Add(new LinkSentence("#score1", string.Empty, game.IdMatch, 5, false));

                                    tmpSentence.Tag = tag;
                                    AddSentence(tmpSentence);
                                    _teamsDone.Add(team1.IdEquipe);
                                    _teamsDone.Add(team2.IdEquipe);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Monitoring.Exception(ex, this.GetType() + " > " + MethodInfoHelper.GetCurrentMethod(), Partie_Memoire.DateActuelle);

            }
        }
        #endregion

        #region Rivalry
        /// <summary>
        /// Writes at most one rivalry sentence and one derby sentence for the round's games. Each
        /// game is looked at once, through its home team, in table order.
        /// </summary>
        private void Rivalry(Competition competition, PhaseCompetition phase, List<Classement> _classements, object tag)
        {
            try
            {
                // resume1 marks a rivalry sentence written and resume2 a derby sentence written.
                // Each allows one of its kind per call.
                bool resume1 = false;
                bool resume2 = false;

                for (int i = 0; i < _classements.Count; i++)
                {
                    // Only the home fixture of each ranked team is taken, so each game is seen
                    // once.
                    CalendrierMatch game = _roundGames.Where(u => u.EquipeHome == _classements[i].IdEquipe).FirstOrDefault();

                    if (game != null && !_teamsDone.Contains(game.EquipeHome) && !_teamsDone.Contains(game.EquipeAway))
                    {
                        Equipe team1 = Equipes_SVC.RechercherEquipeParId(game.EquipeHome);
                        Equipe team2 = Equipes_SVC.RechercherEquipeParId(game.EquipeAway);

                        if(!resume1)
                        {
                            // Rivalry is checked both ways, so either team naming the other is
                            // enough.
                            if (team1.IsRivalTeam(team2) || team2.IsRivalTeam(team1)) // Enemis classiques !
                            {
                                // Under the cap, the rivalry branch ends this game's turn even if
                                // it has no result. At the cap, the game falls through to the
                                // derby check.
                                if (_nbSentences < _nbSentencesMax)
                                {

                                    ResultatMatch result = _results.Where(u => u.IdMatch == game.IdMatch).FirstOrDefault();

                                    if (result != null)
                                    {
                                        // The home team wins on a higher score. An equal score
                                        // counts as an away win.
                                        int idVainqueur = result.ScoreHome > result.ScoreAway ? team1.IdEquipe : team2.IdEquipe;
                                        int ecart = Math.Abs(result.ScoreHome - result.ScoreAway);

                                        string keyword = string.Empty;

                                        // A margin above 15 points picks SUMMARY_LEAGUE_6_269,
                                        // otherwise SUMMARY_LEAGUE_6_253.
                                        if (ecart > 15)
                                        {
                                            keyword = "SUMMARY_LEAGUE_6_269";
                                        }
                                        else
                                        {
                                            keyword = "SUMMARY_LEAGUE_6_253";
                                        }

                                        resume1 = true;

                                        Sentence tmpSentence = new Sentence();
                                        tmpSentence.Key = keyword;

                                        // #t1 is always the winner and #t2 the loser, whichever
                                        // side was at home.
                                        if (idVainqueur == team1.IdEquipe)
                                        {
                                            tmpSentence.Links.Add(new LinkSentence("#t1", team1.NomCourtEquipe, team1, false));
                                            tmpSentence.Links.Add(new LinkSentence("#t2", team2.NomCourtEquipe, team2, false));
                                        }
                                        else
                                        {
                                            tmpSentence.Links.Add(new LinkSentence("#t1", team2.NomCourtEquipe, team2, false));
                                            tmpSentence.Links.Add(new LinkSentence("#t2", team1.NomCourtEquipe, team1, false));
                                        }

                                        tmpSentence.Links.Add(new LinkSentence("#score1", string.Empty, result.IdMatch, 5, false));

                                        tmpSentence.Tag = tag;

                                        AddSentence(tmpSentence);
                                        _teamsDone.Add(team1.IdEquipe);
                                        _teamsDone.Add(team2.IdEquipe);
                                    }

                                    // Skips the derby check for this game, so a game that is both
                                    // rivalry and derby is written up only once.
                                    continue;
                                }
                            }
                        }


                        if (resume2 == false)
                        {
                            // A derby needs a club team at home and a positive IsItADerby. No cap
                            // check is made here.
                            if (team1 is EquipeClub && LibSVC.Equipes.EquipesClubs_SVC.IsItADerby((EquipeClub)team1, (EquipeClub)team2))//Derby
                            {
                                int idTeamWin;
                                ResultatMatch result = _results.Where(u => u.IdMatch == game.IdMatch).FirstOrDefault();
                                if (result != null)
                                {
                                    // The winner is decided as in the rivalry branch: on equal
                                    // scores, the away team.
                                    idTeamWin = result.ScoreHome > result.ScoreAway ? game.EquipeHome : game.EquipeAway;
                                    // The winning team's top scorer in this very match, matched on
                                    // Match_id.
                                    StatistiquesMoyennes TopScorer = _listeStats.Where(u => u.Match_id == result.IdMatch && u.Id_equipe == idTeamWin).OrderByDescending(u => u.Points).FirstOrDefault();
                                    string keyword = string.Empty;
                                    Sentence tmpSentence = new Sentence();
                                    Equipe winningTeam = Equipes_SVC.RechercherEquipeParId(idTeamWin);
                                    Equipe loosingTeam = game.EquipeHome == idTeamWin ? Equipes_SVC.RechercherEquipeParId(game.EquipeAway) : Equipes_SVC.RechercherEquipeParId(game.EquipeHome);

                                    // A top scorer above 20 points turns the sentence into a
                                    // player line, with #j1 the player and #t3 the winner.
                                    // Otherwise the plain derby text SUMMARY_LEAGUE_6_277 is used.
                                    if (TopScorer != null && TopScorer.Points > 20)
                                    {
                                        Joueur joueur = Joueurs_SVC.RechercherJoueurParId(TopScorer.Id_joueur);
                                        string ModifierFeminin = Design_SVC.RechercherStringSexe(joueur.EtatCivil.Sexe);
                                        // Here keyword holds the resolved text, with the points
                                        // count filled in, not a resource key.
                                        keyword = Localisation.GetStringFromResources("SUMMARY_LEAGUE_6_251" + ModifierFeminin).Replace("#nb", Convert.ToInt32(TopScorer.Points).ToString());
                                        tmpSentence.Links.Add(new LinkSentence("#j1", joueur.EtatCivil.NomCourt, joueur, false));
                                        tmpSentence.Links.Add(new LinkSentence("#t3", winningTeam.NomCourtEquipe, winningTeam, false));
                                    }
                                    else
                                    {
                                        keyword = Localisation.GetStringFromResources("SUMMARY_LEAGUE_6_277");
                                    }

                                    // Derby sentences store resolved text. #t1 is the winner and
                                    // #t2 the loser.
                                    tmpSentence.Text = keyword;
                                    tmpSentence.Links.Add(new LinkSentence("#t1", winningTeam.NomCourtEquipe, winningTeam, false));
                                    tmpSentence.Links.Add(new LinkSentence("#t2", loosingTeam.NomCourtEquipe, loosingTeam, false));
                                    tmpSentence.Links.Add(new LinkSentence("#score1", string.Empty, result.IdMatch, 5, false));
                                    tmpSentence.Tag = tag;
                                    AddSentence(tmpSentence);
                                    _teamsDone.Add(team1.IdEquipe);
                                    _teamsDone.Add(team2.IdEquipe);
                                    resume2 = true;

                                }                         

                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Monitoring.Exception(ex, this.GetType() + " > " + MethodInfoHelper.GetCurrentMethod(), Partie_Memoire.DateActuelle);

            }
        }
        #endregion

        #region Last Check
        /// <summary>
        /// Final pass over the round's games, in table order through each ranked team's home
        /// fixture, until the cap is reached. For each free game, it tries in turn streak
        /// sentences, bench scoring, five players on 10 or more points, a top passer, an all-round
        /// player and finally the winner's top scorer. resume stops later checks once a sentence is
        /// written for that game.
        /// </summary>
        private void LastCheck(Competition competition, PhaseCompetition phase, List<Classement> _classements, object tag)
        {
            try
            {
                // Three flags that limit the five-scorer, winning-bench and losing-bench sentences
                // to one each per call.
                bool ThressomeGame = false;
                bool consecutiveBadFGRatio = false;
                bool consecutiveBadTPRatio = false;


                for (int i = 0; i < _classements.Count; i++)
                {
                    // The cap is tested once per game, so one game can still add two streak
                    // sentences and pass it.
                    if (_nbSentences < _nbSentencesMax)
                    {
                        CalendrierMatch game = _roundGames.Where(u => u.EquipeHome == _classements[i].IdEquipe).FirstOrDefault();

                        if (game != null && !_teamsDone.Contains(game.EquipeHome) && !_teamsDone.Contains(game.EquipeAway))
                        {
                            ResultatMatch result = _results.Where(u => u.IdMatch == game.IdMatch).FirstOrDefault();

                            if (result != null)
                            {
                                bool resume = false;
                                // The home team is the winner on a higher score and the away team
                                // otherwise, including on equal scores.
                                Equipe winningTeam = result.ScoreHome > result.ScoreAway ? Equipes_SVC.RechercherEquipeParId(game.EquipeHome) : Equipes_SVC.RechercherEquipeParId(game.EquipeAway);
                                Equipe loosingTeam = winningTeam.IdEquipe == game.EquipeAway ? Equipes_SVC.RechercherEquipeParId(game.EquipeHome) : Equipes_SVC.RechercherEquipeParId(game.EquipeAway);
                                // Streaks across all competitions. The code reads a positive value
                                // as a run of wins and a negative one as a run of losses.
                                int serie = Equipes_SVC.RechercherSerieToutesCompetitionsConfonduesEnCours(winningTeam);
                                int serieDefaites = Equipes_SVC.RechercherSerieToutesCompetitionsConfonduesEnCours(loosingTeam);

                                #region Serie globales de victoires
                                // A winning run of 9 or more games across all competitions gives
                                // SUMMARY_LEAGUE_6_281.
                                if (serie > 8)
                                {
                                    Sentence tmpSentence = new Sentence();
                                    string text = Localisation.GetStringFromResources("SUMMARY_LEAGUE_6_281").Replace("#nb", serie.ToString());

                                    tmpSentence.Links.Add(new LinkSentence("#t1", winningTeam.NomCourtEquipe, winningTeam, false));
                                    tmpSentence.Links.Add(new LinkSentence("#t2", loosingTeam.NomCourtEquipe, loosingTeam, false));
                                    tmpSentence.Links.Add(new LinkSentence("#score1", string.Empty, result.IdMatch, 5, false));

                                    tmpSentence.Tag = tag;
                                    tmpSentence.Text = text;
                                    AddSentence(tmpSentence);
                                    _teamsDone.Add(winningTeam.IdEquipe);
                                    _teamsDone.Add(loosingTeam.IdEquipe);
                                    resume = true;
                                }

                                // The losing team on a streak of more than 7 losses. When this
                                // fires too, a second sentence is added for the same game.
                                if (serieDefaites < -7)
                                {
                                    Sentence tmpSentence = new Sentence();
                                    string serieChaine = Localisation.GetStringFromResources("SERIE_CONSECUTIVE_DEFEATS_ALL").Replace("#nb", Math.Abs(serieDefaites).ToString());
                                    string text = Localisation.GetStringFromResources("SUMMARY_LEAGUE_6_283").Replace("#serie", serieChaine);

                                    tmpSentence.Links.Add(new LinkSentence("#t1", loosingTeam.NomCourtEquipe, loosingTeam, false));
                                    tmpSentence.Links.Add(new LinkSentence("#t2", winningTeam.NomCourtEquipe, winningTeam, false));
                                    tmpSentence.Links.Add(new LinkSentence("#score1", string.Empty, result.IdMatch, 5, false));

                                    tmpSentence.Tag = tag;
                                    tmpSentence.Text = text;
                                    AddSentence(tmpSentence);
                                    _teamsDone.Add(winningTeam.IdEquipe);
                                    _teamsDone.Add(loosingTeam.IdEquipe);
                                    resume = true;
                                }
                                #endregion

                                #region Serie dans cette compétition

                                // Competition-only streaks are tried only when no overall streak
                                // sentence was written.
                                if (!resume)
                                {
                                    int serieLeague = Equipes_SVC.RechercherSerieEnCours(winningTeam, competition.Id);
                                    int serieLeagueDefaites = Equipes_SVC.RechercherSerieEnCours(loosingTeam, competition.Id);
                                    // Five or more straight wins in this competition give
                                    // SUMMARY_LEAGUE_6_280, with the localized run text put into
                                    // #serie.
                                    if (serieLeague >= 5)
                                    {
                                        string serieChaine = Localisation.GetStringFromResources("SERIE_CONSECUTIVE_WINS").Replace("#nb", serieLeague.ToString());
                                        Sentence tmpSentence = new Sentence();
                                        string text = Localisation.GetStringFromResources("SUMMARY_LEAGUE_6_280").Replace("#serie", serieChaine);

                                        tmpSentence.Links.Add(new LinkSentence("#t1", winningTeam.NomCourtEquipe, winningTeam, false));
                                        tmpSentence.Links.Add(new LinkSentence("#t2", loosingTeam.NomCourtEquipe, loosingTeam, false));
                                        tmpSentence.Links.Add(new LinkSentence("#c1", competition.NomCompetition, competition, false));
                                        tmpSentence.Links.Add(new LinkSentence("#score1", string.Empty, result.IdMatch, 5, false));

                                        tmpSentence.Tag = tag;
                                        tmpSentence.Text = text;
                                        AddSentence(tmpSentence);
                                        _teamsDone.Add(winningTeam.IdEquipe);
                                        _teamsDone.Add(loosingTeam.IdEquipe);
                                        resume = true;

                                    }
                                    else if (serieLeagueDefaites <= -5)
                                    {
                                        // A run of five or more losses in this competition gives
                                        // SUMMARY_LEAGUE_6_282, with the loser as #t1 and the run
                                        // length as #nb.
                                        Sentence tmpSentence = new Sentence();
                                        string text = Localisation.GetStringFromResources("SUMMARY_LEAGUE_6_282").Replace("#nb", Math.Abs(serieLeagueDefaites).ToString());

                                        tmpSentence.Links.Add(new LinkSentence("#t1", loosingTeam.NomCourtEquipe, loosingTeam, false));
                                        tmpSentence.Links.Add(new LinkSentence("#t2", winningTeam.NomCourtEquipe, winningTeam, false));
                                        tmpSentence.Links.Add(new LinkSentence("#c1", competition.NomCompetition, competition, false));
                                        tmpSentence.Links.Add(new LinkSentence("#score1", string.Empty, result.IdMatch, 5, false));

                                        tmpSentence.Tag = tag;
                                        tmpSentence.Text = text;
                                        AddSentence(tmpSentence);
                                        _teamsDone.Add(winningTeam.IdEquipe);
                                        _teamsDone.Add(loosingTeam.IdEquipe);
                                    }
                                }
                                #endregion

                                #region Detecter Match points du banc
                                // Every stat-based check below sits inside this block. After one
                                // winning-bench sentence in this call, later games get only the
                                // streak checks.
                                if (!resume && !consecutiveBadFGRatio)
                                {
                                    // Groups this match's stat lines by team. Both teams need
                                    // lines for the checks to run.
                                    List<IGrouping<int, StatistiquesMoyennes>> gamesStatsTeam = _listeStats.Where(u => u.Match_id == game.IdMatch).GroupBy(u => u.Id_equipe).ToList();
                                    int index1 = gamesStatsTeam.FindIndex(u => u.Key == winningTeam.IdEquipe);
                                    int index2 = gamesStatsTeam.FindIndex(u => u.Key == loosingTeam.IdEquipe);

                                    if (index1 >= 0 && index2 >= 0)
                                    {
                                        // biggestScore is the winner's score, the base for both
                                        // bench thresholds.
                                        int biggestScore = result.ScoreHome > result.ScoreAway ? result.ScoreHome : result.ScoreAway;
                                        int loosingTeamScore = result.ScoreHome <= result.ScoreAway ? result.ScoreHome : result.ScoreAway;


                                        if (index1 > -1 && index2 > -1)
                                        {
                                            // Bench points are the points of every line whose
                                            // Nb_Starter is not 1.
                                            double pourcentageScoreWin = gamesStatsTeam[index1].Where(u => u.Nb_Starter != 1).Sum(u => u.Points);


                                            // The winning bench scores at least half the winner's
                                            // total. For example, a 90-80 win with 47 bench points
                                            // passes, since 47 is at least 45.
                                            if (pourcentageScoreWin >= (0.5) * biggestScore)
                                            {
                                                Sentence tmpSentence = new Sentence();
                                                string text = Localisation.GetStringFromResources("SUMMARY_LEAGUE_6_272").Replace("#nb", Convert.ToInt32(pourcentageScoreWin).ToString());

                                                tmpSentence.Links.Add(new LinkSentence("#t1", winningTeam.NomCourtEquipe, winningTeam, false));
                                                tmpSentence.Links.Add(new LinkSentence("#t2", loosingTeam.NomCourtEquipe, loosingTeam, false));
                                                tmpSentence.Links.Add(new LinkSentence("#score1", string.Empty, result.IdMatch, 5, false));
                                                tmpSentence.Tag = tag;
                                                tmpSentence.Text = text;

                                                AddSentence(tmpSentence);
                                                _teamsDone.Add(winningTeam.IdEquipe);
                                                _teamsDone.Add(loosingTeam.IdEquipe);
                                                resume = true;
                                                consecutiveBadFGRatio = true; // Detecter seulement un match comme celui la
                                            }
                                        }



                                        // The losing-bench check runs only if the winning-bench
                                        // one wrote nothing for this game.
                                        if (!resume && !consecutiveBadTPRatio && index2 > -1)
                                        {
                                            double pourcentageScoreLoose = gamesStatsTeam[index2].Where(u => u.Nb_Starter != 1).Sum(u => u.Points);


                                            // The losing bench scores at most 20% of the winner's
                                            // score and more than 1 point. For example, with a
                                            // winner on 90 the limit is 18, so 12 bench points
                                            // qualify.
                                            if (pourcentageScoreLoose <= 0.2 * biggestScore && pourcentageScoreLoose > 1)
                                            {
                                                Sentence tmpSentence = new Sentence();
                                                string text = Localisation.GetStringFromResources("SUMMARY_LEAGUE_6_273").Replace("#nb", Convert.ToInt32(pourcentageScoreLoose).ToString());

                                                tmpSentence.Links.Add(new LinkSentence("#t1", loosingTeam.NomCourtEquipe, loosingTeam, false));
                                                tmpSentence.Links.Add(new LinkSentence("#t2", winningTeam.NomCourtEquipe, winningTeam, false));
                                                tmpSentence.Links.Add(new LinkSentence("#score1", string.Empty, result.IdMatch, 5, false));
                                                tmpSentence.Tag = tag;
                                                tmpSentence.Text = text;

                                                AddSentence(tmpSentence);
                                                _teamsDone.Add(winningTeam.IdEquipe);
                                                _teamsDone.Add(loosingTeam.IdEquipe);
                                                resume = true;
                                                consecutiveBadTPRatio = true; // Detecter seulement un match comme celui la
                                            }
                                        }

                                        #endregion

                                        #region Detecter Match 5 joueurs à 10+ pts
                                        // Five or more winning players on 10 or more points give
                                        // SUMMARY_LEAGUE_6_274, with a suffix chosen by the team's
                                        // sex, once per call.
                                        if (!resume && !ThressomeGame)
                                        {
                                            // Counts the winning team's lines with 10 or more
                                            // points.
                                            int count = gamesStatsTeam[index1].Where(u => u.Points >= 10).Count();
                                            if (count >= 5)
                                            {
                                                Sentence tmpSentence = new Sentence();
                                                string text = Localisation.GetStringFromResources("SUMMARY_LEAGUE_6_274" + Design_SVC.RechercherStringSexe(winningTeam.Sexe)).Replace("#nb", count.ToString());

                                                tmpSentence.Links.Add(new LinkSentence("#t1", winningTeam.NomCourtEquipe, winningTeam, false));
                                                tmpSentence.Links.Add(new LinkSentence("#t2", loosingTeam.NomCourtEquipe, loosingTeam, false));
                                                tmpSentence.Links.Add(new LinkSentence("#score1", string.Empty, result.IdMatch, 5, false));
                                                tmpSentence.Tag = tag;
                                                tmpSentence.Text = text;

                                                AddSentence(tmpSentence);
                                                _teamsDone.Add(winningTeam.IdEquipe);
                                                _teamsDone.Add(loosingTeam.IdEquipe);
                                                resume = true;
                                                ThressomeGame = true; //Detecter ce match seulement une fois
                                            }
                                        }
                                        #endregion

                                        #region Top Joueur
                                        // The winning team's best passer with 10 or more assists
                                        // gives SUMMARY_LEAGUE_6_278.
                                        if (!resume)
                                        {
                                            StatistiquesMoyennes winningTeamPasseur = gamesStatsTeam[index1].Where(u => u.PassesDecisives >= 10).OrderByDescending(u => u.PassesDecisives).FirstOrDefault();

                                            if (winningTeamPasseur != null)
                                            {
                                                Joueur joueur = Joueurs_SVC.RechercherJoueurParId(winningTeamPasseur.Id_joueur);
                                                Sentence tmpSentence = new Sentence();
                                                string text = Localisation.GetStringFromResources("SUMMARY_LEAGUE_6_278" + Design_SVC.RechercherStringSexe(winningTeam.Sexe)).Replace("#nb", Convert.ToInt32(winningTeamPasseur.PassesDecisives).ToString());

                                                tmpSentence.Links.Add(new LinkSentence("#t1", winningTeam.NomCourtEquipe, winningTeam, false));
                                                tmpSentence.Links.Add(new LinkSentence("#t2", loosingTeam.NomCourtEquipe, loosingTeam, false));
                                                tmpSentence.Links.Add(new LinkSentence("#j1", joueur.EtatCivil.NomCourt, joueur, false));
                                                tmpSentence.Links.Add(new LinkSentence("#score1", string.Empty, result.IdMatch, 5, false));

                                                tmpSentence.Tag = tag;
                                                tmpSentence.Text = text;
                                                AddSentence(tmpSentence);

                                                _teamsDone.Add(winningTeam.IdEquipe);
                                                _teamsDone.Add(loosingTeam.IdEquipe);
                                                resume = true;
                                            }
                                        }

                                        //Top Player
                                        if (!resume)
                                        {
                                            // An all-round winner needs 15 or more points, 5 or
                                            // more rebounds and 5 or more assists. The best
                                            // evaluation is chosen.
                                            StatistiquesMoyennes TopPlayer = gamesStatsTeam[index1].Where(u => u.Points >= 15 && u.PassesDecisives >= 5 && u.Rebonds >= 5).OrderByDescending(u => u.Evaluation).FirstOrDefault();

                                            if (TopPlayer != null)
                                            {
                                                string StatString = string.Empty;

                                                // Field-goal percentage above 50 picks the shooting
                                                // template. Otherwise three-point percentage above
                                                // 45 with more than 3 threes made picks the
                                                // three-point one, and otherwise the line is plain
                                                // points.
                                                if (TopPlayer.Pourcentage > 50)
                                                {
                                                    // Replaces #nb4, #nb3 and #nb2 before #nb. Otherwise
                                                    // replacing #nb first would also hit the start of
                                                    // the longer placeholders.
                                                    StatString += Localisation.GetStringFromResources("STATS_POINTS_ABREV").Replace("#nb4", TopPlayer.Pourcentage.ToString()).Replace("#nb3", TopPlayer.Tir_tentes.ToString()).Replace("#nb2", TopPlayer.Tir_reussis.ToString()).Replace("#nb", TopPlayer.Points.ToString());
                                                }
                                                else if (TopPlayer.Pourcentage3pts > 45 && TopPlayer.Trois_pts_reussis > 3)
                                                {
                                                    StatString += Localisation.GetStringFromResources("STATS_POINTS_ABREV_3PTS").Replace("#nb4", TopPlayer.Pourcentage3pts.ToString()).Replace("#nb3", TopPlayer.Trois_pts_tentes.ToString()).Replace("#nb2", TopPlayer.Trois_pts_reussis.ToString()).Replace("#nb", TopPlayer.Points.ToString());
                                                }
                                                else
                                                {
                                                    StatString += TopPlayer.Points.ToString() + " " + Localisation.GetStringFromResources("STATS_POINTS").ToLower();
                                                }

                                                // Always true after the filter above, so rebounds
                                                // and assists are always added. Steals are added
                                                // only at 3 or more.
                                                if (TopPlayer.Rebonds >= 5)
                                                {
                                                    StatString += ", " + TopPlayer.Rebonds.ToString() + " " + Localisation.GetStringFromResources("STAT_REBOND").ToLower();
                                                }

                                                if (TopPlayer.PassesDecisives >= 5)
                                                {
                                                    StatString += ", " + TopPlayer.PassesDecisives.ToString() + " " + Localisation.GetStringFromResources("CARRIERE_T_9").ToLower();
                                                }

                                                if (TopPlayer.Interceptions >= 3)
                                                {
                                                    StatString += ", " + TopPlayer.Interceptions.ToString() + " " + Localisation.GetStringFromResources("CARRIERE_T_8").ToLower();
                                                }

                                                Joueur joueur = Joueurs_SVC.RechercherJoueurParId(TopPlayer.Id_joueur);
                                                Sentence tmpSentence = new Sentence();
                                                string text = Localisation.GetStringFromResources("SUMMARY_LEAGUE_6_257" + Design_SVC.RechercherStringSexe(winningTeam.Sexe)).Replace("#stats", StatString.ToString());

                                                tmpSentence.Links.Add(new LinkSentence("#t1", winningTeam.NomCourtEquipe, winningTeam, false));
                                                tmpSentence.Links.Add(new LinkSentence("#t2", loosingTeam.NomCourtEquipe, loosingTeam, false));
                                                tmpSentence.Links.Add(new LinkSentence("#j1", joueur.EtatCivil.NomCourt, joueur, false));
                                                tmpSentence.Links.Add(new LinkSentence("#score1", string.Empty, result.IdMatch, 5, false));

                                                tmpSentence.Tag = tag;
                                                tmpSentence.Text = text;
                                                AddSentence(tmpSentence);
                                                _teamsDone.Add(winningTeam.IdEquipe);
                                                _teamsDone.Add(loosingTeam.IdEquipe);
                                                resume = true;
                                            }

                                        }

                                        // Last fallback. The winner's group has at least one line,
                                        // so its top scorer exists and every game reaching here
                                        // gets a SUMMARY_LEAGUE_6_276 sentence.
                                        if (!resume)
                                        {
                                            StatistiquesMoyennes TopScorer = gamesStatsTeam[index1].OrderByDescending(u => u.Points).FirstOrDefault();

                                            if (TopScorer != null)
                                            {               
                                                Joueur joueur = Joueurs_SVC.RechercherJoueurParId(TopScorer.Id_joueur);
                                                Sentence tmpSentence = new Sentence();
                                                string text = Localisation.GetStringFromResources("SUMMARY_LEAGUE_6_276" + Design_SVC.RechercherStringSexe(winningTeam.Sexe)).Replace("#nb", Convert.ToInt32(TopScorer.Points).ToString());

                                                tmpSentence.Links.Add(new LinkSentence("#t1", winningTeam.NomCourtEquipe, winningTeam, false));
                                                tmpSentence.Links.Add(new LinkSentence("#t2", loosingTeam.NomCourtEquipe, loosingTeam, false));
                                                tmpSentence.Links.Add(new LinkSentence("#j1", joueur.EtatCivil.NomCourt, joueur, false));
                                                tmpSentence.Links.Add(new LinkSentence("#score1", string.Empty, result.IdMatch, 5, false));

                                                tmpSentence.Tag = tag;
                                                tmpSentence.Text = text;
                                                AddSentence(tmpSentence);
                                                _teamsDone.Add(winningTeam.IdEquipe);
                                                _teamsDone.Add(loosingTeam.IdEquipe);
                                                resume = true;
                                            }
                                        }

                                        #endregion
                                    }
                                }
                            }
                        }

                    }

                }
            }
            catch (Exception ex)
            {
                Monitoring.Exception(ex, this.GetType() + " > " + MethodInfoHelper.GetCurrentMethod(), Partie_Memoire.DateActuelle);

            }
        }
        #endregion
        #endregion

        #region HelpingMethods
        /// <summary>
        /// The only place that adds a sentence. It keeps _nbSentences equal to the sentences added
        /// since the last reset.
        /// </summary>
        private void AddSentence(Sentence sentence)
        {
            _sentences.Add(sentence);
            _nbSentences += 1;
        }
        /// <summary>
        /// Sets the cap from the teams per group: up to 4 teams gives half, rounded down, so 3
        /// teams give 1 and 4 give 2. From 5 to 8 teams it gives 3, and above 8 it gives 4.
        /// </summary>
        private void DetermineNumberOfSentencesToGenerate(int number_of_team)
        {
            // With 0 or 1 team the cap is 0, so every capped step is skipped. The uncapped steps
            // can still write sentences.
            if (number_of_team <= 4)
            {
                _nbSentencesMax = Convert.ToInt32(Math.Floor((double)number_of_team / 2));
            }
            else if (number_of_team <= 8)
            {
                _nbSentencesMax = 3;
            }
            else if (number_of_team > 8)
            {
                _nbSentencesMax = 4;
            }
        }
        #endregion

        #region Properties
        /// <summary>
        /// Read-only access to the gathered sentences. The list itself is returned, so callers see
        /// later additions and can change it.
        /// </summary>
        public List<Sentence> ListSentences
        {
            get
            {
                return _sentences;
            }
        }
        #endregion
    }
}
