/*
 * Runs a league-style ranking phase of a competition. It works out when the phase starts and which
 * teams enter it, seeds their standings, builds a round-robin fixture list, and reports a team's
 * standing and the phase's localized descriptions. Fixture generation saves every match through
 * Calendrier_SVC and, for club competitions linked to a youth (espoir) competition, saves a
 * mirrored youth match. It returns the latest adjusted match date. Club teams are moved between
 * holiday and active states through club-team events, and national teams receive end-of-duty
 * events. Many methods log errors with the current game date and return an empty or default result
 * instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Linq;
using LibDAO.Calendriers;
using LibDAO.Competitions.Nationales;
using LibLOCA;
using LibMEMOIRE.Partie;
using LibMETIER.Calendrier;
using LibMETIER.Competitions;
using LibMETIER.Competitions.Clubs;
using LibMETIER.Competitions.Nationales;
using LibMETIER.Competitions.Phases;
using LibMETIER.Dates;
using LibMETIER.Equipes;
using LibMETIER.IHM;
using LibMETIER.Evenements;
using LibMETIER.Equipes.Clubs;
using LibSVC.Calendriers;
using LibSVC.Classements;
using LibSVC.Competitions.Clubs;
using LibSVC.Equipes;
using LibSVC.Evenements;
using LibTRANSVERSE.Helper;
using LibMETIER.Classements;
using LibSVC.Competitions;

namespace LibSVC.Competitions.Phases.PhasesClassements
{
    /// <summary>
    /// Ranking-phase behaviour built on PhaseClassement. All state is the inherited phase
    /// configuration (order, team source, ranking type, legs, group counts, spacing, start
    /// settings), and these members read it to schedule, seed and describe the phase.
    /// </summary>
    public class PhaseClassementServices : PhaseClassement
    {
        /// <summary>
        /// The three constructors only forward to the base class, which builds the phase from a
        /// database row, from an existing PhaseCompetition, or from every column given as an
        /// explicit value.
        /// </summary>
        public PhaseClassementServices(SQLiteDataReader r) : base(r)
        {
        }

        public PhaseClassementServices(PhaseCompetition phase) : base(phase)
        {
        }

        public PhaseClassementServices(int id, int id_competition, byte ordre, byte provenance_equipes,
            byte ecart_matchs, int date_debut, byte type_date_debut, byte type_repartition, byte type,
            byte nombre_matchs, byte nombre_equipe_total, byte type_classement, byte nombre_equipe_par_groupe,
            byte nombre_groupes, byte numero_depart_groupes,
            byte nombre_equipes_qualifiees_par_groupe, byte type_nommage_groupes)
            : base(id, id_competition, ordre, provenance_equipes, ecart_matchs,
                date_debut, type_date_debut, type_repartition, type, nombre_matchs, nombre_equipe_total,
                type_classement, nombre_equipe_par_groupe, nombre_groupes, numero_depart_groupes,
                nombre_equipes_qualifiees_par_groupe, type_nommage_groupes)
        {
        }

        /// <summary>
        /// Seeds this phase's standings for the entrant ids and year, then notifies each entrant.
        /// date_debut_phase is used only to date the clubs' return from holidays.
        /// </summary>
        protected void InitialiserLesClassements(Competition competition, List<int> _equipes, DateTime date_debut_phase, short year)
        {
            // Ranking type 0 seeds classic standings and type 2 seeds conference standings. Any
            // other value inserts no standings and brings no club team back from holidays, but the
            // qualification emails below are still sent.
            switch (_typeClassement)
            {
                case 0:
                    // Each team id is resolved to an Equipe object one at a time before insertion.
                    Classements_SVC.InsererClassementsCompetitionClassique(competition, this,
                        _equipes.Select(u => Equipes_SVC.RechercherEquipeParId(u)).ToList(), year);
                    // The flat-list overload dates each return-from-holidays event one month
                    // before date_debut_phase and ignores non-club competitions.
                    FaireRevenirLesEquipesClubsDeVacances(competition, _equipes, date_debut_phase);
                    break;
                case 2:
                    Classements_SVC.InsererClassementInitialConferences(competition, this,
                        _equipes.Select(u => Equipes_SVC.RechercherEquipeParId(u)).ToList(), year);
                    FaireRevenirLesEquipesClubsDeVacances(competition, _equipes, date_debut_phase);
                    break;
            }

            // Runs for every entrant whatever the ranking type, with one email call per team id.
            for (var i = 0; i < _equipes.Count; i++)
            {
                Phases_SVC.EnvoyerUnEmailPourLaQualificationLEquipe(competition, this, _equipes[i]);
            }
        }

        /// <summary>
        /// Overload for qualifiers held as a list of lists. Every id in every inner list gets a
        /// return-from-holidays event one month before dateDebut. AddMonths clamps to the end of
        /// the month, so a start on 31 March dates the event on the last day of February.
        /// </summary>
        protected void FaireRevenirLesEquipesClubsDeVacances(Competition competition,
            List<List<int>> equipes_qualifiees,
            DateTime dateDebut)
        {
            // Non-club competitions are left untouched; only club teams have a holiday state here.
            if (competition is CompetitionClub)
            {
                for (var i = 0; i < equipes_qualifiees.Count; i++)
                {
                    for (var j = 0; j < equipes_qualifiees[i].Count; j++)
                    {
                        EquipesClubs_SVC.AjouterLEvenementRetourDeVacances(equipes_qualifiees[i][j],
                            dateDebut.AddMonths(-1));
                    }
                }
            }
        }

        /// <summary>
        /// Puts on holidays the club teams that the calendar DAO lists as eliminated between the
        /// previous phase and this one. A team is sent away only when the DAO also reports it
        /// eliminated from its other competitions, so a team still playing elsewhere keeps its
        /// status.
        /// </summary>
        private void EnvoyerEnVacancesLesEquipesEliminees(Competition competition, List<int> equipes_qualifiees)
        {
            // The first phase (order 0) has no previous phase to compare with, and non-club
            // competitions are skipped.
            if (_ordre > 0 && competition is CompetitionClub)
            {
                var ancienne_phase
                    = competition.Regles.RechercherPhaseDepuisIndex((byte)(_ordre - 1));
                // If no phase exists at order _ordre - 1, nothing happens.
                if (ancienne_phase != null)
                {
                    var equipes_elimine_ce_tour
                        = Calendrier_DAO.RechercherLaListeDesEquipesElimineesDeCeTour(_id,
                            ancienne_phase.Id, competition.Id, equipes_qualifiees);
                    for (var i = 0; i < equipes_elimine_ce_tour.Count; i++)
                    {
                        if (Calendrier_DAO.EstCeQueLEquipeEstElimineeDesAutresCompetitions(competition.Id,
                            equipes_elimine_ce_tour[i]))
                        {
                            EquipesClubs_SVC.MettreUneEquipeEnVacances(equipes_elimine_ce_tour[i]);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Flat-list overload: each qualified club team gets a return-from-holidays event dated one
        /// month before dateDebut. For a non-club competition no event is added.
        /// </summary>
        protected void FaireRevenirLesEquipesClubsDeVacances(Competition competition, List<int> equipes_qualifiees,
            DateTime dateDebut)
        {
            if (competition is CompetitionClub)
            {
                for (var i = 0; i < equipes_qualifiees.Count; i++)
                {
                    EquipesClubs_SVC.AjouterLEvenementRetourDeVacances(equipes_qualifiees[i], dateDebut.AddMonths(-1));

                }
            }
        }

        /// <summary>
        /// Builds a single-table round robin with the circle method: the team in slot 1 stays fixed
        /// while the other slots rotate, each leg has journees rounds, and _nombreMatchs legs are
        /// played with home and away reversed between legs. The equipes list passed in is modified:
        /// it is shuffled, a 0 placeholder is inserted at index 0 and, for an odd count, a 0 bye is
        /// appended. Returns the latest adjusted match date plus 3 days, or new DateTime() when no
        /// round is generated.
        /// </summary>
        protected DateTime CreerCalendrierSansGroupes(DateTime First, Competition competition, List<int> equipes,
            short annee, bool matchs_en_semaines = true, int journee_mini = 0)
        {
            var date_fin_phase = new DateTime();
            try
            {
                // Shuffling happens before the placeholders are added, so only real team ids
                // change order, and the fixture order differs from call to call.
                Listes_SVC.Shuffle(equipes);
                var id_competition_espoir = 0;
                Competition competition_espoir = null;
                PhaseCompetition phase_competition_espoir = null;
                // The linked youth competition is looked up only for club competitions. Its phase
                // is taken at the same order index, so both calendars share round numbers and
                // dates.
                if (competition is CompetitionClub)
                {
                    if ((id_competition_espoir =
                            CompetitionsClubs_SVC.RechercherIdCompetitionEspoirAssociee(competition.Id)) > 0)
                    {
                        competition_espoir = Competitions_SVC.RechercherCompetitionParId(id_competition_espoir);
                        phase_competition_espoir = competition_espoir.Regles.RechercherPhaseDepuisIndex(_ordre);
                    }
                }


                var prochaineDate = new DateTime();
                DateTime daySechduleStart = new DateTime();
                int nb_equipes = equipes.Count;
                // With n teams, each round has n / 2 matches and a leg has n - 1 rounds; for
                // example, 8 teams give 4 matches per round over 7 rounds.
                int nb_matchs_par_journee = nb_equipes / 2;
                int journees = nb_equipes - 1;

                // Moves each match date in DeterminerDateDuMatch below; the last argument is true
                // when _ecartMatchs is 0 or 1.
                var determinerDateMatch = new DeterminerDateMatch(equipes, -3, 10, _ecartMatchs <= 1);

                // An odd count gets a virtual team so that every round has one bye: 7 teams become
                // 8 slots, with 4 pairings per round (one of them against the bye) over 7 rounds.
                if (nb_equipes % 2 != 0) // impair
                {
                    nb_matchs_par_journee++;
                    journees++;
                    nb_equipes++;
                }

                // max_nb_no_match_week caps how many extra rest slots may be inserted across the
                // whole phase, and nb_no_match_week_done counts those already used.
                var max_nb_no_match_week = 0;
                var nb_no_match_week_done = 0;
                // Total rounds across all legs; for example, 20 teams over 2 legs give 19 * 2 =
                // 38.
                var total_journees = (nb_equipes - 1) * _nombreMatchs;

                //en semaines
                if (matchs_en_semaines)
                {
                    // Thresholds are checked from the largest down. So 38 rounds fall in the
                    // 35-or-more band and allow 6 breaks, 16 teams over 2 legs (30 rounds) reach
                    // only the over-20 band and allow 1, and 11 to 20 rounds allow none.
                    if (total_journees >= 50)
                        max_nb_no_match_week = 8;
                    else if (total_journees >= 40)
                        max_nb_no_match_week = 7;
                    else if (total_journees >= 35)
                        max_nb_no_match_week = 6;
                    else if (total_journees > 30)
                        max_nb_no_match_week = 3;
                    else if (total_journees > 20)
                        max_nb_no_match_week = 1;
                    else if (total_journees > 10)
                        max_nb_no_match_week = 0;
                    else if (nb_equipes > 12)
                    {
                        max_nb_no_match_week = 5;

                        if (nb_equipes == 14)
                        {
                            max_nb_no_match_week = 1;
                        }
                        else if (nb_equipes == 16)
                        {
                            max_nb_no_match_week = 2;
                        }
                        else if (nb_equipes == 18)
                        {
                            max_nb_no_match_week = 3;
                        }
                        else if (nb_equipes == 20)
                        {
                            max_nb_no_match_week = 5;
                        }
                        else if (nb_equipes > 20)
                        {
                            max_nb_no_match_week = 6;
                        }
                    }
                }
                else
                {
                    // When matches are not weekly, fewer breaks are allowed: 3 from 40 rounds, 2
                    // from 30, 1 from 20, and none below 20.
                    if (total_journees >= 50)
                        max_nb_no_match_week = 3;
                    else if (total_journees >= 40)
                        max_nb_no_match_week = 3;
                    else if (total_journees >= 30)
                        max_nb_no_match_week = 2;
                    else if (total_journees >= 20)
                        max_nb_no_match_week = 1;
                }

                var raw_journee_nb = 1;

                // Scheduling starts on the first Saturday on or after First; First itself is kept
                // if it is already a Saturday.
                daySechduleStart = First;
                while (daySechduleStart.DayOfWeek != DayOfWeek.Saturday)
                    daySechduleStart = daySechduleStart.AddDays(1);

                // Index 0 is a placeholder so that team slots run from 1 to nb_equipes. For an odd
                // count, nb_equipes was already raised, so the check appends a 0 as the bye slot:
                // 7 teams become 0, t1 to t7, 0.
                equipes.Insert(0, 0);
                if (nb_equipes + 1 != equipes.Count) // impair
                    equipes.Add(0);

                // Only an empty team list makes this zero and skips the whole schedule, leaving
                // the default return date.
                if (nb_matchs_par_journee > 0)
                {
                    var ajouter_pause_supplementaire = false;
                    var ajout_fait = false;
                    // Matches start at 01:00 on that Saturday, before any per-match adjustment.
                    prochaineDate = new DateTime(daySechduleStart.Year, daySechduleStart.Month, daySechduleStart.Day,
                        1, 0, 0);
                    // The outer loop is the leg (1 to _nombreMatchs) and the inner loop is the
                    // round within that leg.
                    for (; raw_journee_nb <= _nombreMatchs; raw_journee_nb++)
                    {
                        for (var jour = 1; jour <= journees; jour++)
                        {
                            // The stored round number keeps counting across legs. The same mapping
                            // is used below to look one round ahead.
                            var journee = getRoundForDatabase(jour, journees, raw_journee_nb, journee_mini);

                            // Returns a configured fixed day for this round, or null when the
                            // round follows the default Saturday schedule.
                            var jourRencontre = RechercherLeJourAuquelSeDisputeLeMatch(0, 0, 0, journee, prochaineDate.DayOfWeek);

                            // When the previous round planned a break, this round keeps the date
                            // RechercherLaProchaineDate produced with the larger gap, skips the
                            // weekday alignment and counts one break.
                            if (ajouter_pause_supplementaire && nb_no_match_week_done < max_nb_no_match_week)
                            {
                                nb_no_match_week_done++;
                                ajout_fait = true;
                            }
                            else
                            {
                                var jourDeLaSemaine = DayOfWeek.Saturday;
                                if (jourRencontre != null)
                                {
                                    // A positive week number moves the date forward day by day
                                    // until Date_Utils.GetWeekNumber reports that week; the date
                                    // then moves on to the configured weekday.
                                    if (jourRencontre.WeekNumber > 0)
                                        while (Date_Utils.GetWeekNumber(prochaineDate) != jourRencontre.WeekNumber)
                                            prochaineDate = prochaineDate.AddDays(1);
                                    jourDeLaSemaine = jourRencontre.JourDeLaSemaine;
                                }
                                while (prochaineDate.DayOfWeek != jourDeLaSemaine)
                                    prochaineDate = prochaineDate.AddDays(1);
                            }

                            // equipeExterieur[1..m] takes the rotating slots jour + 1 to jour + m.
                            // Slots above nb_equipes wrap back by nb_equipes - 1, so slot 1 (the
                            // fixed team) is never taken. With 8 slots and jour 2, the slots taken
                            // are 3, 4, 5 and 6.
                            var equipeExterieur = new int[nb_matchs_par_journee + 1];
                            equipeExterieur[0] = 0;
                            var equipeRechercheIndex = 1;

                            var placeToTake = 0;
                            for (var i = 1; i <= nb_matchs_par_journee; i++)
                            {
                                placeToTake = i + jour;
                                if (placeToTake > nb_equipes)
                                {
                                    placeToTake -= (nb_equipes - 1);
                                }
                                equipeExterieur[i] = equipes[placeToTake];
                                // After the loop this holds the last slot taken, which is the base
                                // for the opposite side of the circle.
                                equipeRechercheIndex = placeToTake;
                            }

                            var placeFind = 0;

                            // Pairs are built from the outermost inward. equipeExterieur[k] meets
                            // the slot placeFind positions past equipeRechercheIndex (wrapping the
                            // same way), and k = 1 meets the fixed team. With 8 slots, jour 1
                            // pairs slots (5,6), (4,7), (3,8) and (2,1); jour 2 pairs (6,7),
                            // (5,8), (4,2) and (3,1).
                            for (var k = nb_matchs_par_journee; k >= 1; k--)
                            {
                                placeFind = nb_matchs_par_journee - k + 1;
                                var idBigTeam1 = 0;
                                if (k == 1)
                                {
                                    idBigTeam1 = equipes[1];
                                }
                                else
                                {
                                    var placeBigTeam = 0;
                                    if (equipeRechercheIndex + placeFind > nb_equipes)
                                    {
                                        placeBigTeam = equipeRechercheIndex + placeFind - (nb_equipes - 1);
                                    }
                                    else
                                    {
                                        placeBigTeam = equipeRechercheIndex + placeFind;
                                    }
                                    idBigTeam1 = equipes[placeBigTeam];
                                }
                                var idSmallTeam1 = equipeExterieur[k];

                                var bigTeamId = 0;
                                var smallTeamId = 0;
                                if (k == 1)
                                {
                                    // The fixed team's home and away status flips with each round
                                    // so it does not play at home every week, and with each leg.
                                    if ((jour + raw_journee_nb - 1) % 2 == 0)
                                    {
                                        bigTeamId = idSmallTeam1;
                                        smallTeamId = idBigTeam1;
                                    }
                                    else
                                    {
                                        bigTeamId = idBigTeam1;
                                        smallTeamId = idSmallTeam1;
                                    }
                                }
                                else
                                {
                                    // The other pairings alternate by k and reverse each leg. In
                                    // leg 1, pairing k = 2 hosts the equipeExterieur team and
                                    // pairing k = 3 hosts its opponent; leg 2 swaps both.
                                    if ((k + raw_journee_nb - 1) % 2 == 0) // postion pair of number position altern
                                    {
                                        bigTeamId = idSmallTeam1;
                                        smallTeamId = idBigTeam1;
                                    }
                                    else
                                    {
                                        bigTeamId = idBigTeam1;
                                        smallTeamId = idSmallTeam1;
                                    }
                                }

                                // An id of 0 is the bye, so the pairing against the virtual team
                                // creates no match and that team rests for the round.
                                if (smallTeamId > 0 && bigTeamId > 0)
                                {
                                    // bigTeamId is the home side, and its record is needed to
                                    // choose the arena for the match.
                                    var equipe_dom = EquipesClubs_SVC.RechercherEquipeParId(bigTeamId);
                                    var calendrier = new CalendrierMatch(competition.Id, bigTeamId, smallTeamId,
                                        Phases_SVC.GetArenaIDForGame(competition, this, annee, equipe_dom, smallTeamId),
                                        prochaineDate, competition.ChampionnatPays, 0, 0,
                                        competition.TypeCompetition,
                                        journee, 0, _id);
                                    // The date may be moved for each match here, so the phase end
                                    // is tracked from the adjusted DateDuMatch rather than from
                                    // prochaineDate.
                                    determinerDateMatch.DeterminerDateDuMatch(calendrier);
                                    if (date_fin_phase.CompareTo(calendrier.DateDuMatch) < 0)
                                        date_fin_phase = calendrier.DateDuMatch;
                                    Calendrier_SVC.PersisterUnMatch(calendrier);
                                    // Si il y a une equipe B, alors on le saisi
                                    if (id_competition_espoir > 0 && phase_competition_espoir != null)
                                    {
                                        // The youth match mirrors the senior one: both clubs'
                                        // associated youth teams, the youth home team's own arena,
                                        // the adjusted senior date and the same round number,
                                        // filed under the youth competition's phase.
                                        var equipe_dom_espoir =
                                            EquipesClubs_SVC.RechercherEquipeEspoirAssociee(bigTeamId);
                                        var calendrier_espoir = new CalendrierMatch(id_competition_espoir,
                                            (equipe_dom_espoir.IdEquipe),
                                            (EquipesClubs_SVC.RechercherEquipeEspoirAssociee(smallTeamId).IdEquipe),
                                            equipe_dom_espoir.IdSalle,
                                            calendrier.DateDuMatch, competition.ChampionnatPays, 0, 0,
                                            competition_espoir.TypeCompetition, journee, 0,
                                            phase_competition_espoir.Id);
                                        Calendrier_SVC.PersisterUnMatch(calendrier_espoir);
                                    }
                                }
                            }
                            // The default spacing to the next round is the phase's _ecartMatchs.
                            var gap = _ecartMatchs;
                            ajouter_pause_supplementaire = false;
                            // Breaks are planned only within a leg. One is planned before rounds
                            // 5, 10, 15 and so on of the leg, when the next round has no fixed day
                            // and the cap allows it; the step then uses a gap of 3, and the step
                            // after the break round uses 4 once. With 20 teams over 2 legs (cap
                            // 6), each leg can break before rounds 5, 10 and 15.
                            if (jour + 1 <= journees)
                            {
                                var next_journee = getRoundForDatabase(jour + 1, journees, raw_journee_nb, journee_mini);
                                if (RechercherLeJourAuquelSeDisputeLeMatch(0, 0, 0, next_journee, prochaineDate.DayOfWeek) == null &&
                                    (jour + 1) % 5 == 0 && nb_no_match_week_done < max_nb_no_match_week)
                                {
                                    ajouter_pause_supplementaire = true;
                                    gap = 3;
                                }
                                else if (ajout_fait)
                                {
                                    gap = 4;
                                    ajout_fait = false;
                                }
                            }
                            // The next round's candidate date comes from
                            // RechercherLaProchaineDate, given the current date, round, year and
                            // the gap chosen above.
                            prochaineDate = RechercherLaProchaineDate(prochaineDate, journee, annee, 0, gap);
                        }

                        // On incremente de 3 jours pour ne pas que la finale et la premiere journee de la 2ieme manches ne se chevauche
                        if (raw_journee_nb == _nombreMatchs)
                            date_fin_phase = date_fin_phase.AddDays(3);

                    }
                }
            }
            catch (Exception ex)
            {
                // A failure is logged with the current game date, and the latest date reached so
                // far is returned; nothing here removes matches already persisted.
                Monitoring.Exception(ex, GetType() + " > " + MethodInfoHelper.GetCurrentMethod("CreerCalendrierSansGroupes"), Partie_Memoire.DateActuelle);
            }
            return date_fin_phase;
        }

        /// <summary>
        /// Maps a round within a leg to the stored round number: journee_mini + journe + (phase -
        /// 1) * nb_journe. For example, round 3 of leg 2 with 7 rounds per leg and journee_mini 0
        /// gives 10.
        /// </summary>
        private int getRoundForDatabase(int journe, int nb_journe, int phase, int journee_mini)
        {
            return journee_mini + journe + (phase - 1) * nb_journe;
        }

        /// <summary>
        /// Adds a FinEquipeNationale event for every team, but only when a configured end meeting
        /// applies to all teams of the phase and has round 0. With NbDaysAfter 2 and dateEnd on a
        /// Sunday, every event falls on the Tuesday.
        /// </summary>
        protected void EndNationalTeams(DateTime dateEnd, List<int> teams)
        {
            try
            {
                if (_listEndMeetingNationalTeam.Count > 0)
                {
                    if (_listEndMeetingNationalTeam.Count(u => u.EndPhaseAllTeams && u.Journee == 0) > 0)
                    {
                        // When several entries match, only the first one's delay is used; shifting
                        // dateEnd here has no effect outside the method.
                        var endMeeting = _listEndMeetingNationalTeam.Where(u => u.EndPhaseAllTeams && u.Journee == 0).FirstOrDefault();

                        dateEnd = dateEnd.AddDays(endMeeting.NbDaysAfter);
                        foreach (var teamId in teams)
                        {
                            Evenements_SVC.AjouterEvenement(0, dateEnd, new FinEquipeNationale(), teamId);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Monitoring.Exception(e, GetType() + " > " + MethodInfoHelper.GetCurrentMethod("EndNationalTeams"), Partie_Memoire.DateActuelle);
            }
        }

        /// <summary>
        /// Same event creation for an end meeting chosen by the caller, dated NbDaysAfter days
        /// after maxDate. There is no round or all-teams filter here; every team in teams gets the
        /// event.
        /// </summary>
        protected void AddEndMeetingNationalTeamRound(EndMeetingNationalTeam endMeetingNationalTeam, DateTime maxDate, List<int> teams)
        {
            try
            {
                var dateEnd = maxDate.AddDays(endMeetingNationalTeam.NbDaysAfter);
                foreach (var teamId in teams)
                {
                    Evenements_SVC.AjouterEvenement(0, dateEnd, new FinEquipeNationale(), teamId);
                }
            }
            catch (Exception e)
            {
                Monitoring.Exception(e, GetType() + " > " + MethodInfoHelper.GetCurrentMethod("AddEndMeetingNationalTeamRound"), Partie_Memoire.DateActuelle);
            }
        }

        /// <summary>
        /// Recherche le nombre de journees dans une phase en phases preliminaires
        /// </summary>
        /// <returns></returns>
        public override int RechercherLeNombreDeJourneesTotalesDansLaPhase()
        {
            // Starts from the configured group size, which is also the result basis when there is
            // no carry-over or the carry-over calculation throws.
            int nb_equipes_par_groupe = NombreEquipesParGroupe;
            try
            {

                // When standings carry over from the previous phase and brackets exist, the count
                // is based on the largest group. Its brackets are grouped by the previous-phase
                // group they came from, and subtracting every subgroup except the largest leaves
                // the largest subgroup's size. A group of 6 made of 3, 2 and 1 teams gives 6 - 2 -
                // 1 = 3, so 2 legs give 6 rounds.
                if (ReportClassementDeLaPhasePrecedente != 0 && ListeBrackets.Count > 0)
                {
                    var brackets_by_groups =
                        ListeBrackets.GroupBy(u => u.IdGroupe).Select(u => new KeyList<byte, List<CompetitionBracket>>(u.Key, u.ToList())).OrderByDescending(u => u.List.Count)
                        .ToList();
                    if (brackets_by_groups.Count > 0)
                    {
                        var brackets_by_old_groups_by_groups =
                            brackets_by_groups[0].List.GroupBy(u => u.GroupeEquipePhasePrecedente).Select(u => new KeyList<byte, List<CompetitionBracket>>(u.Key, u.ToList())).OrderByDescending(u => u.List.Count)
                                .ToList();
                        nb_equipes_par_groupe = brackets_by_groups[0].List.Count;
                        for (var i = 1; i < brackets_by_old_groups_by_groups.Count; i++)
                        {
                            nb_equipes_par_groupe -= brackets_by_old_groups_by_groups[i].List.Count;
                        }
                        // A result below 1 falls back to the configured group size.
                        if (nb_equipes_par_groupe < 1)
                        {
                            nb_equipes_par_groupe = NombreEquipesParGroupe;
                        }
                        // This branch multiplies by the team count with no odd or even adjustment.
                        return (NombreMatchs * nb_equipes_par_groupe);
                    }
                }
            }
            catch (Exception e)
            {
                Monitoring.Exception(e, GetType() + " > " + MethodInfoHelper.GetCurrentMethod(
                "RechercherLeNombreDeJourneesTotalesDansLaPhase"), Partie_Memoire.DateActuelle);
            }

            // Without carry-over, an even group plays n - 1 rounds per leg and an odd group plays
            // n, each team resting once. So 6 teams over 2 legs give 10 rounds, and 5 teams also
            // give 10.
            if (nb_equipes_par_groupe % 2 != 0)
                return (NombreMatchs * nb_equipes_par_groupe);
            else
                return (NombreMatchs * (nb_equipes_par_groupe - 1));
        }

        /// <summary>
        /// En fonction du type de provenance, recherché les premières équipes qualifiées
        /// </summary>
        /// <param name="competition"></param>
        /// <param name="_listeEquipesDejaQualifiees"></param>
        /// <param name="annee"></param>
        /// <returns></returns>
        public override List<int> RechercherLesEquipesQualifieesAuDebut(Competition competition,
            List<int> _listeEquipesDejaQualifiees, short annee)
        {
            // Stays empty for any team-source value other than 0, 2 and 3, or when a lookup
            // throws.
            var retour = new List<int>();

            try
            {
                switch (_provenanceEquipes)
                {
                    // SOUS_CONTRAT_CLUB
                    case 0:
                        retour = Phases_SVC.RechercherLesEquipesQualifieesDebutDepuisLeChampionnat(this, competition, annee);
                        
                        break;

                    // DERNIER_CHAMPION_CONT // CHAMPION_NATIONAL_CHAMPION
                    case 2:
                        // With no pre-qualified teams, the national team of the host country (the
                        // competition's location for that year, matched on the competition's sex)
                        // is seeded as the first entrant when its id is above 0. Reassigning the
                        // parameter changes neither the caller's list nor a null it passed.
                        if (_listeEquipesDejaQualifiees == null || _listeEquipesDejaQualifiees.Count == 0)
                        {
                            var idEquipeNationale = EquipesNationales_SVC.RechercherEquipeNationaleIdParPays(CompetitionsNationales_DAO.RechercherLeLieuDeLaCompetition(_idCompetition, (int)annee),
                               competition.Sexe);
                            _listeEquipesDejaQualifiees = new List<int>();
                            if (idEquipeNationale > 0)
                                _listeEquipesDejaQualifiees.Add(idEquipeNationale);
                        }

                        // The first pre-qualified id is passed on its own (0 when the list is
                        // empty), along with the whole list and the phase's configured qualifier
                        // list.
                        retour
                            =
                            Phases_SVC.RechercherLesEquipesQualifieesDepuisUneAutreCompetition(competition, this,
                                _listeEquipesDejaQualifiees.Count > 0 ? _listeEquipesDejaQualifiees[0] : 0,
                                _listeEquipesDejaQualifiees, annee, ListeEquipesQualifiees);

                        break;

                    // DERNIER_CLASSEMENT_CONT
                    case 3:
                        // This source passes no leading team id.
                        retour =
                            Phases_SVC.RechercherLesEquipesQualifieesDepuisUneAutreCompetition(competition, this,
                                0,
                                _listeEquipesDejaQualifiees, annee, ListeEquipesQualifiees);
                        break;
                }


                // Group size is adjusted only for international competitions linked to another
                // competition (IdCompetitionAssociee > 0) whose teams come from another
                // competition and that have qualifier rules or brackets configured.
                if (((ListeEquipesQualifiees.Count > 0) || (ListeBrackets.Count > 0)) &&
                    (_provenanceEquipes == 2 || _provenanceEquipes == 3)
                    && competition is CompetitionInternationale)
                {
                    if (((CompetitionInternationale)competition).IdCompetitionAssociee > 0)
                    {
                        FixNumberOfGroupsInternationalQualification(competition, retour);
                    }
                }
            }
            catch (Exception e)
            {
                Monitoring.Exception(e, GetType() + " > " + MethodInfoHelper.GetCurrentMethod("RechercherLesEquipesQualifieesAuDebut"), Partie_Memoire.DateActuelle);
            }
            return retour;
        }

        /// <summary>
        /// Shrinks the per-group team count when the phase has room for more teams than actually
        /// qualified, using integer division: 4 groups of 6 with 22 teams give 22 / 4 = 5 per
        /// group. This rewrites the stored _nombreEquipeParGroupe, which then holds for later calls
        /// on this object.
        /// </summary>
        private void FixNumberOfGroupsInternationalQualification(Competition competition, List<int> retour)
        {
            try
            {
                if (NombreGroupes * NombreEquipesParGroupe > retour.Count)
                {
                    if (retour.Count % _nombreGroupes == 0)
                    {
                        _nombreEquipeParGroupe = (byte)(retour.Count / _nombreGroupes);
                    }
                    else
                    {
                        _nombreEquipeParGroupe = (byte)(retour.Count / _nombreGroupes);
                    }
                }
            }
            catch (Exception e)
            {
                Monitoring.Exception(e, GetType() + " > " + MethodInfoHelper.GetCurrentMethod("FixNumberOfGroupsInternationalQualification"), Partie_Memoire.DateActuelle);
            }
        }

        /// <summary>
        /// Computes the phase start in game time. Whatever branch is taken, the result is pushed to
        /// at least one day after the current game date.
        /// </summary>
        protected override DateTime RechercherDateDebutPhase(Competition competition, short year)
        {
            var retour = Partie_Memoire.DateActuelle;

            // The first phase derives its start from the competition's championship start date;
            // later phases use their own configured start type.
            if (_ordre == 0)
            {
                if (_typeDateDebut != (byte)TypeDateDebut.ALAFINDUNSEMESTRE)
                {
                    // A non-international competition with a start month from January to July, and
                    // a year behind the game year, is placed in the following year; every other
                    // case uses year itself. A March start with year one below the game year lands
                    // in March of year + 1.
                    if (competition.Regles.DateDebutChampionnat.Month <= 7 && year < Partie_Memoire.DateActuelle.Year && !(competition is CompetitionInternationale))
                    {
                        retour = new DateTime(year + 1, competition.Regles.DateDebutChampionnat.Month,
                            competition.Regles.DateDebutChampionnat.Day);
                    }
                    else
                    {
                        retour = new DateTime(year, competition.Regles.DateDebutChampionnat.Month,
                            competition.Regles.DateDebutChampionnat.Day);
                    }
                }
                else
                {
                    // For an end-of-semester start, a multi-year international competition starts
                    // on 1 January of its configured year, and other competitions on the
                    // configured date. Either date is then pushed forward one year at a time until
                    // it is no longer before the current game date.
                    if (competition is CompetitionInternationale && competition.Regles.ScheduleOverSeveralYears)
                    {
                        retour = new DateTime(competition.Regles.DateDebutChampionnat.Year, 1, 1);
                    }
                    else
                    {
                        retour = competition.Regles.DateDebutChampionnat;
                    }

                    while (retour < Partie_Memoire.DateActuelle)
                        retour = retour.AddYears(1);
                }
            }
            else
            {
                switch (_typeDateDebut)
                {
                    case (byte)TypeDateDebut.A_LA_DATE_INDIQUEE:
                        // The configured start is stored as seconds and converted. Only its month
                        // and day are kept: they go in the competition's latest year for August
                        // onward, or in the following year for January to July.
                        var dateDebut = DateMetier.RechercherDateDepuisSecondes(_dateDebut);
                        //recherche de la date + 1an>
                        if (dateDebut.Month <= 7)
                        {
                            retour = new DateTime(Classements_SVC.GetLatestYearFromCompetitionOrYearStart(competition) + 1, dateDebut.Month,
                                dateDebut.Day);
                        }
                        else
                        {
                            retour = new DateTime(Classements_SVC.GetLatestYearFromCompetitionOrYearStart(competition), dateDebut.Month,
                                dateDebut.Day);
                        }
                        break;
                    case (byte)TypeDateDebut.ALS_DATE_INDEXEE:
                        // An indexed start is _dateDebut days after the current game date.
                        retour = Partie_Memoire.DateActuelle.AddDays(_dateDebut);
                        break;
                }
            }
            // Start types not handled above leave retour at the current date, so they also end up
            // here and become tomorrow; a date that is already tomorrow or later passes unchanged.
            if (retour < Partie_Memoire.DateActuelle.AddDays(1))
                retour = Partie_Memoire.DateActuelle.AddDays(1);
            return retour;
        }

        /// <summary>
        /// Recherche du TupleSituationTeamInCompetition en fonction de la phase etudié
        /// </summary>
        /// <param name="equipe"></param>
        /// <param name="annee"></param>
        /// <param name="equipe_eliminee"></param>
        /// <param name="afficher_nom_phase"></param>
        /// <returns></returns>
        public override TupleSituationTeamInCompetition RetournerLaSituationDeLEquipe(Equipe equipe, short annee, bool equipe_eliminee = false,
        bool afficher_nom_phase = true)
        {
            // Loaded outside the try, so the returned tuple carries the competition even when the
            // text lookup fails.
            var competition = Competitions_SVC.RechercherCompetitionParId(_idCompetition);
            var result = "";
            try
            {
                var nomPhase = NomPhase;
                var textAjoute = false;

                // Each ranking type builds text of the form [eliminated label (][phase name,
                // ]ranking label position / total[)]. Conference text adds the conference name and
                // counts only that conference. Group text counts only the team's group and appends
                // the group name. Position 3 among 18 classic entries gives "<label> 3 / 18".
                switch (_typeClassement)
                {
                    case (byte)TypeClassement.CLASSIQUE: // Classique
                        var classement_classique = Classements_SVC.RechercherClassementClassique(_idCompetition,
                            equipe.IdEquipe, _id, annee);

                        if (classement_classique != null)
                        {
                            textAjoute = true;
                            result += (equipe_eliminee
                                ? Localisation.GetStringFromResources("COMPETITION_ELIMINEE") + " ("
                                : "");
                            result += ((afficher_nom_phase ? nomPhase + ", " : "") + Localisation.GetStringFromResources("SOUS_MENU_CLASSEMENT") +
                                       " ");
                            result += classement_classique.Position + " / "
                                      +
                                      Classements_SVC.RechercherLesClassementsClassiques(_idCompetition, annee, _id)
                                          .Count;
                            result += (equipe_eliminee ? ")" : "");
                        }
                        break;
                    //Conference
                    case (byte)TypeClassement.CONFERENCE: // Conference
                        var classement_conference = Classements_SVC.RechercherClassementConference(_idCompetition,
                            equipe.IdEquipe, _id, annee);
                        if (classement_conference != null)
                        {
                            textAjoute = true;
                            result += (equipe_eliminee
                                ? Localisation.GetStringFromResources("COMPETITION_ELIMINEE") + " ("
                                : "");

                            var conference = CompetitionsClubs_SVC.RechercherConferenceParId(
                                classement_conference.Conference);
                            result += ((afficher_nom_phase ? nomPhase + ", " : "") + Localisation.GetStringFromResources("SOUS_MENU_CLASSEMENT") + " " +
                                       conference.Nom + " ");
                            result += classement_conference.PositionConference + " / "
                                      +
                                      Classements_SVC.RechercherLesClassementsConferencesOrderByPositionConfAsc(
                                              _idCompetition,
                                              annee, classement_conference.Conference, _id)
                                          .Count;
                            result += (equipe_eliminee ? ")" : "");
                        }
                        break;


                    // Groupes
                    case (byte)TypeClassement.GROUPE: // Poules
                        var classement_poule = Classements_SVC.RechercherClassementPoule(_idCompetition,
                            equipe.IdEquipe, _id, annee);
                        if (classement_poule != null)
                        {
                            textAjoute = true;
                            result += (equipe_eliminee
                                ? Localisation.GetStringFromResources("COMPETITION_ELIMINEE") + " ("
                                : "");
                            result += ((afficher_nom_phase ? nomPhase + ", " : "") + Localisation.GetStringFromResources("SOUS_MENU_CLASSEMENT") +
                                       " ");
                            result += classement_poule.Position + " / "
                                      +
                                      Classements_SVC.RechercherLesClassementsPoules(_idCompetition, annee,
                                              classement_poule.Groupe,
                                              _id).Count + " ";
                            result += Phases_SVC.RechercherLeNomDuGroupe(classement_poule.Groupe, this) + " ";
                            result += (equipe_eliminee ? ")" : "");
                        }
                        break;

                    // Ranking types other than the three above always give the phase name alone,
                    // so the search in earlier phases below never runs for them.
                    default:
                        result += nomPhase;
                        textAjoute = true;
                        break;
                }

                //Sinon on cherche dans l'ancienne phase
                if (!textAjoute && _ordre > 0)
                {
                    // When the team has no standing in this phase, the previous phase's own
                    // RetournerLaSituationDeLEquipe is asked instead. The eliminated flag is set
                    // when the team is not in contention here; if there is no previous phase, the
                    // text stays empty.
                    var ancienne_phase
                        = competition.Regles.RechercherPhaseDepuisIndex((byte)(_ordre - 1));
                    if (ancienne_phase != null)
                        return ancienne_phase.RetournerLaSituationDeLEquipe(equipe, annee, !EstCeQueLEquipeEstEnLicePourCettePhase(equipe, competition), afficher_nom_phase);
                }

            }
            catch (Exception e)
            {
                Monitoring.Exception(e, GetType() + " > " + MethodInfoHelper.GetCurrentMethod("RetournerLaSituationDeLEquipe"), Partie_Memoire.DateActuelle);
            }
            return new TupleSituationTeamInCompetition(competition, result);
        }

        /// <summary>
        /// Reads the standings for the competition's latest year only. id_conference is used only
        /// for conference ranking and groupe only for group ranking, where it is cast to byte. Any
        /// other ranking type gives an empty list.
        /// </summary>
        public override List<Classement> RechercherLeClassementDeLaPhase(int id_conference, int groupe)
        {
            var retour = new List<Classement>();
            var annee = Classements_SVC.GetLatestYearFromCompetitionOrYearStart(IdCompetition);
            switch (TypeClassement)
            {
                case (byte)TypeClassement.CLASSIQUE: // Classique
                    retour = Classements_SVC.RechercherLesClassementsClassiques(IdCompetition, annee, Id)
                        .Cast<Classement>().ToList();
                    break;
                case (byte)TypeClassement.CONFERENCE: // Conference
                    retour = Classements_SVC.RechercherLesClassementsConferencesOrderByPositionConfAsc(IdCompetition,
                            annee, id_conference, Id)
                        .Cast<Classement>().ToList();
                    break;

                case (byte)TypeClassement.GROUPE: // Poules
                    retour = Classements_SVC.RechercherLesClassementsPoules(IdCompetition, annee, (byte)groupe, Id)
                        .Cast<Classement>().ToList();
                    break;
            }
            return retour;
        }


        // Cherche si j'équipe est en lice pour cette phase de la compétition
        public override bool EstCeQueLEquipeEstEnLicePourCettePhase(Equipe equipe, Competition competition)
        {
            // Once the competition has reached this phase (progress at least Ordre), being in
            // contention means having matches recorded in this phase. Before that, it means
            // appearing among the entrants computed now from an empty pre-qualified list, a lookup
            // that can also resize groups. Returns false if anything throws.
            var retour = false;
            try
            {
                if (Competitions_SVC.RechercherAvancementDeLaCompetition(competition.Id) >= Ordre)
                {
                    return Calendrier_DAO.EstCeQueLEquipeADesMatchsDansCesPhases(equipe.IdEquipe, new List<int> { Id });
                }
                else
                {
                    retour = RechercherLesEquipesQualifieesAuDebut(competition, new List<int>(),
                            Classements_SVC.GetLatestYearFromCompetitionOrYearStart(competition))
                        .Contains(equipe.IdEquipe);
                }

            }
            catch (Exception e)
            {
                Monitoring.Exception(e, GetType() + " > " + MethodInfoHelper.GetCurrentMethod("EstCeQueLEquipeEstEnLicePourCettePhase"), Partie_Memoire.DateActuelle);
            }
            return retour;
        }


        /// <summary>
        /// Organiser text is built entirely by Phases_SVC for the given competition and year.
        /// </summary>
        public override string DescriptionOrganisateurs(Competition competition, short annee)
        {
            var personnes = string.Empty;
            personnes = Phases_SVC.DescriptionDesOrganisateurs(competition, annee);
            return personnes;
        }

        /// <summary>
        /// A configured name takes priority. Otherwise more than one group gives the group-phase
        /// label, and one group or none gives the regular-season label.
        /// </summary>
        public override string NomPhase
        {
            get
            {
                if (NomPhaseForce.Length > 0)
                    return NomPhaseForce;
                if (_nombreGroupes > 1)
                    return Localisation.GetStringFromResources("PHASE_POULES_NOM");
                else
                    return Localisation.GetStringFromResources("REGULIERE");
            }
        }



        /// <summary>
        /// Only a configured description is returned; without one the result is an empty string.
        /// </summary>
        public override string DescriptionPhase
        {
            get
            {
                return DescriptionPhaseForce;
            }
        }

        /// <summary>
        /// nom_phase holds a resource key rather than display text, and an empty key gives an empty
        /// string with no lookup.
        /// </summary>
        protected string NomPhaseForce
        {
            get
            {
                if (nom_phase.Length > 0)
                    return Localisation.GetStringFromResources(nom_phase);
                return "";
            }
        }

        /// <summary>
        /// description_phase is a resource key as well; an empty key gives an empty string.
        /// </summary>
        protected string DescriptionPhaseForce
        {
            get
            {
                if (description_phase.Length > 0)
                    return Localisation.GetStringFromResources(description_phase);
                return "";
            }
        }
        /// <summary>
        /// Four localized formats are chosen by group layout (more than one group or a single
        /// table) and by legs (more than one or not). The plural texts replace #nb with the leg
        /// count, so 2 legs give the plural text showing 2.
        /// </summary>
        public override string DescriptionFormat
        {
            get
            {
                if (_nombreGroupes > 1)
                {
                    if (_nombreMatchs > 1)
                        return Localisation.GetStringFromResources("PHASE_POULES_FORMAT_PLURIEL").Replace("#nb", _nombreMatchs.ToString());
                    else
                        return Localisation.GetStringFromResources("PHASE_POULES_FORMAT_SINGULIER");
                }
                else
                {
                    if (_nombreMatchs > 1)
                        return Localisation.GetStringFromResources("PHASE_CLASSIQUE_FORMAT_PLURIEL").Replace("#nb", _nombreMatchs.ToString());
                    else
                        return Localisation.GetStringFromResources("PHASE_CLASSIQUE_FORMAT_SINGULIER");
                }
            }
        }

        /// <summary>
        /// Plain-text summary of how teams leave this phase: a sentence on per-group qualifiers
        /// into the next phase, then grouped qualifications into other competitions. The two parts
        /// are joined by &lt;BR&gt; only when both exist, and link markup is removed using the
        /// LinkSentence list the grouped description fills.
        /// </summary>
        public override string DescriptionQualificationFin
        {
            get
            {
                var retour = "";
                // Holds an order value compared with _ordre, so the competition's last phase gets
                // no next-phase sentence.
                var idDerniereCoupe = Phases_SVC.RechercherLOrdreDeLaDernierePhaseDUneCompetition(_idCompetition);
                bool finitLaPhraseEqGroupe = false;
                // #nb takes the qualifier count and #p1 the next phase's name, and a count of 1
                // uses the singular text. When no phase exists at _ordre + 1, the sentence is left
                // out.
                if ((_nombreEquipesQualifieesParGroupe > 0) && (_ordre < idDerniereCoupe))
                {
                    var nextPhase = Competitions_SVC.RechercherCompetitionParId(_idCompetition).Regles.RechercherPhaseDepuisIndex((byte)(_ordre + 1));
                    if (nextPhase != null)
                    {
                        finitLaPhraseEqGroupe = true;
                        if (_nombreEquipesQualifieesParGroupe == 1)
                            retour = Localisation.GetStringFromResources("PHASE_EQUIPES_QUALIFIEES_SINGULIER").Replace("#p1", nextPhase.NomPhase);
                        else
                            retour = Localisation.GetStringFromResources("PHASE_EQUIPES_QUALIFIEES_PLURIEL").Replace("#nb", _nombreEquipesQualifieesParGroupe.ToString()).Replace("#p1", nextPhase.NomPhase);
                    }
                }
                var liens = new List<LinkSentence>();
                var desc_qualifications_groupees = Phases_SVC.DescriptionGroupeeSansLienDesEquipesQualifieesFinDansUneAutreCompetition(this, ref liens);
                retour += ((finitLaPhraseEqGroupe && desc_qualifications_groupees.Length > 0) ? "<BR>" : "") +
                    desc_qualifications_groupees;
                retour = Phases_SVC.EnleverLesLiens(retour, liens);
                return retour;
            }
        }
        /// <summary>
        /// Entry-side summary built from the grouped description, with its links removed through
        /// the collected list.
        /// </summary>
        public override string DescriptionQualificationDebut
        {
            get
            {
                var result = string.Empty;
                var liens = new List<LinkSentence>();
                result += Phases_SVC.DescriptionGroupeeSansLienDesEquipesQualifieesDebut(this, ref liens);
                var finalResult = Phases_SVC.EnleverLesLiens(result, liens);
                return finalResult;
            }
        }

        /// <summary>
        /// Detailed entry-side text returned without EnleverLesLiens, so the caller receives the
        /// collected liens to handle.
        /// </summary>
        public override string DescriptionQualificationDebutDetaillee(ref List<LinkSentence> liens)
        {
            string result = string.Empty;
            result += Phases_SVC.DescriptionGroupeeSansLienDesEquipesQualifieesDebut(this, ref liens);
            return result;
        }

        /// <summary>
        /// Same logic as DescriptionQualificationFin, but it uses the per-group wording when there
        /// is more than one group and leaves the links in the caller's list instead of removing
        /// them.
        /// </summary>
        public override string DescriptionQualificationFinDetaillee(ref List<LinkSentence> liens)
        {
            var retour = string.Empty;
            var idDerniereCoupe = Phases_SVC.RechercherLOrdreDeLaDernierePhaseDUneCompetition(_idCompetition);
            bool finitLaPhraseEqGroupe = false;
            if ((_nombreEquipesQualifieesParGroupe > 0) && (_ordre < idDerniereCoupe))
            {
                var nextPhase = Competitions_SVC.RechercherCompetitionParId(_idCompetition).Regles.RechercherPhaseDepuisIndex((byte)(_ordre + 1));
                if (nextPhase != null)
                {
                    finitLaPhraseEqGroupe = true;
                    if (_nombreGroupes > 1)
                    {
                        if (_nombreEquipesQualifieesParGroupe == 1)
                            retour = Localisation.GetStringFromResources("PHASE_EQUIPES_QUALIFIEES_GROUPE_SINGULIER").Replace("#p1", nextPhase.NomPhase);
                        else
                            retour = Localisation.GetStringFromResources("PHASE_EQUIPES_QUALIFIEES_GROUPE_PLURIEL").Replace("#nb", _nombreEquipesQualifieesParGroupe.ToString()).Replace("#p1", nextPhase.NomPhase);
                    }
                    else if (_nombreEquipesQualifieesParGroupe == 1)
                        retour = Localisation.GetStringFromResources("PHASE_EQUIPES_QUALIFIEES_SINGULIER").Replace("#p1", nextPhase.NomPhase);
                    else
                        retour = Localisation.GetStringFromResources("PHASE_EQUIPES_QUALIFIEES_PLURIEL").Replace("#nb", _nombreEquipesQualifieesParGroupe.ToString()).Replace("#p1", nextPhase.NomPhase);
                }
            }

            var desc_qualifications_groupees = Phases_SVC.DescriptionGroupeeSansLienDesEquipesQualifieesFinDansUneAutreCompetition(this, ref liens);
            retour += ((finitLaPhraseEqGroupe && desc_qualifications_groupees.Length > 0) ? "<BR>" : "") +
                desc_qualifications_groupees;
            return retour;
        }

        /// <summary>
        /// Detailed promotion and relegation text, with its links added to the caller's list.
        /// </summary>
        public override string DescriptionRelegationsPromotionsDetaillee(ref List<LinkSentence> liens)
        {
            string result = string.Empty;
            result += Phases_SVC.DescriptionGroupeeSansLienDesRelegationsPromotions(this, ref liens);
            return result;
        }

        /// <summary>
        /// Same promotion and relegation text, with links removed through EnleverLesLiens.
        /// </summary>
        public override string DescriptionRelegationsPromotions
        {
            get
            {
                var result = string.Empty;
                var liens = new List<LinkSentence>();
                result += Phases_SVC.DescriptionGroupeeSansLienDesRelegationsPromotions(this, ref liens);
                var finalResult = Phases_SVC.EnleverLesLiens(result, liens);
                return finalResult;
            }
        }
    }
}
