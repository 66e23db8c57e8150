/*
 * Builds a league's regular-season schedule in two stages and stores each match. First,
 * Phase1NCAAHelper wraps each team of the championship in an EquipePhase1NCAAHelper and pairs
 * teams from different conferences into 12 rounds. Pairing is driven by national renown and
 * per-team quotas, and home games alternate by round. PhaseSaisonReguliereNCAA then dates those
 * rounds on Tuesdays and Saturdays and adds a round robin inside each conference, numbering its
 * rounds from 13 so they follow the first 12. Order matters: standings are initialised before any
 * match is stored, the conference stage starts from the date the first stage returns, and the
 * end-of-phase event comes three days after the last conference date. Each method logs its own
 * exceptions through Monitoring and returns whatever it had built so far.
 */
using LibDAO.Competitions.Clubs;
using LibMEMOIRE.Partie;
using LibMETIER.Calendrier;
using LibMETIER.Competitions;
using LibMETIER.Competitions.Clubs;
using LibMETIER.Equipes;
using LibMETIER.Equipes.Clubs;
using LibMETIER.Evenements;
using LibSVC.Calendriers;
using LibSVC.Competitions.Clubs;
using LibSVC.Equipes;
using LibSVC.Evenements;
using LibTRANSVERSE.Helper;
using LibCONSTANTES.Competitions;
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Linq;
using LibLOCA;
using LibSVC.Classements;

// ------------------------------------------------------------------------
// La classe PhaseSaisonReguliereNCAA
// ------------------------------------------------------------------------
namespace LibSVC.Competitions.Phases.PhasesClassements
{
    /// <summary>
    /// Regular-season phase with 12 non-conference rounds followed by one conference round robin;
    /// it is read from a database row through the base constructor.
    /// </summary>
    public class PhaseSaisonReguliereNCAA : PhaseClassementServices
    {
        public PhaseSaisonReguliereNCAA(SQLiteDataReader r) : base(r) { }

        // En Amerique du Nord, on ne crée pas un championnat par pays, c'est ce class qui s'occupe du championnat.
        public override void CreerCalendrierPhase(LibMETIER.Competitions.Competition competition)
        {
            try
            {
                // A competition of another runtime type makes this cast throw, and the catch below
                // logs it; a null competition casts to null and skips the whole body.
                CompetitionClub _competition = (CompetitionClub)competition;
                if (_competition != null)
                {
                    // Season year used to initialise the standings.
                    short annee = Classements_SVC.GetLatestYearFromCompetitionOrYearStart(competition);

                    DateTime MaxDate = new DateTime();
                    int id_ligue = _competition.Id;
                    String libelle = Localisation.GetStringFromResources("INFO_LIGUE_CALENDRIER");
                    // Posts the calendar notice to the league at the current game date; the
                    // numeric arguments are passed through as they stand.
                    InformationsChampionnat_SVC.envoyerInformationLigue(Partie_Memoire.DateActuelle, id_ligue, libelle, 5, 0, 0, 0, 0, 0, 0, 0, 0, 0, "");

                    // On crée le pronostic de la saison régulière une semaine avant le premier match.
                    DateTime date = new DateTime(Partie_Memoire.DateActuelle.Year, 9, 15);
                    for (; date.Year < Partie_Memoire.DateActuelle.Year; date = date.AddYears(1)) { }
                    // Starting from the 15 September season start, the forecast event is dated
                    // seven days earlier, on the 8th.
                    date = date.AddDays(-7);
                    Evenements_SVC.AjouterEvenement(0, date.Day, date.Month, date.Year, new Pronostic(), id_ligue, 0, 0, 0, 0, 0, 0, 0, 0, "");
                    date = date.AddDays(7);
                    // Standings must exist before any match is persisted; they start at the 15
                    // September date with the team ids this league returns.
                    InitialiserLesClassements(competition, CompetitionsClubs_SVC.RechercherEquipesIdParChampionnat(_competition.Id), date, annee);

                    MaxDate = date;

                    // The start date is passed as both start and running maximum; the stage
                    // returns a date three days after the day that follows its last round.
                    MaxDate = CreerCalendrierSaisonReguliereNonConferences(date, MaxDate, competition);

                    // The conference stage starts from the date the first stage returned and gives
                    // back the latest conference match date, or that start date if no match was
                    // made.
                    MaxDate = CreerCalendrierSaisonReguliereConferences(MaxDate, MaxDate, competition);

                    MaxDate = MaxDate.AddDays(3);
                    // The end-of-phase event carries this phase's id and is dated three days after
                    // the conference stage.
                    Evenements_SVC.AjouterEvenement(0, MaxDate.Day, MaxDate.Month, MaxDate.Year, new FinPhase(), id_ligue, _id, 0, 0, 0, 0, 0, 0, 0, "");
                    // Moves the league's progress marker to this phase's order value.
                    Competitions_SVC.UpdateAvancementChampionnat(id_ligue, _ordre);
                }
            }
            catch (Exception e) { Monitoring.Exception(e, this.GetType() + " > " + MethodInfoHelper.GetCurrentMethod(), Partie_Memoire.DateActuelle); }
        }

        /// <summary>
        /// Delegates the final ranking to the DAO, passing the competition, its latest season year,
        /// the incoming ranking and this phase's id.
        /// </summary>
        public override List<int> RetournerLeClassementFinalDeLaPhase(List<int> classement)
        {
            return LibDAO.Classements.Classements_DAO.RechercherToutesLesEquipesNonIncluesConference(_idCompetition, Classements_SVC.GetLatestYearFromCompetitionOrYearStart(IdCompetition), classement, _id);
        }

        public override int RechercherLeNombreDeJourneesTotalesDansLaPhase()
        {
            // Total rounds are the 12 non-conference rounds plus one per opponent in the largest
            // conference. For example, a largest conference of 14 teams gives 12 + 14 - 1 = 25,
            // which matches the conference round numbers 13 to 25.
            return 12 + LibDAO.Competitions.Clubs.ConferenceChampionnat_DAO.RechercherLeNombreDEquipesDeLaPlusGrosseConference(_idCompetition) - 1;
        }

        /// <summary>
        /// Dates and stores the 12 non-conference rounds from Phase1NCAAHelper; returns the day
        /// after the last round plus three days.
        /// </summary>
        private DateTime CreerCalendrierSaisonReguliereNonConferences(DateTime debut_phase, DateTime MaxDate, LibMETIER.Competitions.Competition competition)
        {
            try
            {   
                Phase1NCAAHelper phase_1 = new Phase1NCAAHelper(_idCompetition);
                // Twelve lists, one per round, each holding [home id, away id] pairs.
                List<List<int[]>> calendrier_saison_reguliere = phase_1.RechercherLesMatchsParJournee();

                // Same -3, 7, false settings as the conference stage, but with an empty team list.
                DeterminerDateMatch determinerDate = new DeterminerDateMatch(new List<int>(), -3, 7, false);

                // Aligns the start on the first Saturday on or after the given date.
                while (debut_phase.DayOfWeek != DayOfWeek.Saturday)
                    debut_phase = debut_phase.AddDays(1);

                for (int i = 0; i < calendrier_saison_reguliere.Count; i++)
                {
                    //La NCAA fait généralement jouer ses matchs les samedis et mardis
                    int phase = i + 1;

                    // Rounds with index 0, 3, 6, 9 go to the next Tuesday, the others to the next
                    // Saturday. From a Saturday S this gives S+3, S+7, S+14, S+17, S+21, S+28 and
                    // so on, ending with the twelfth round on S+56.
                    if (i % 3 == 0)
                    {
                        while (debut_phase .DayOfWeek != DayOfWeek.Tuesday )
                        {
                            debut_phase = debut_phase.AddDays(1);

                        }
                    }
                    else
                        while (debut_phase.DayOfWeek != DayOfWeek.Saturday)
                            debut_phase = debut_phase.AddDays(1);
                    for (int j = 0; j < calendrier_saison_reguliere[i].Count; j++)
                    {
                        // Keeps only the date part, so each match in a round starts at midnight
                        // before DeterminerDateDuMatch adjusts it.
                        DateTime debut = new DateTime(debut_phase.Year, debut_phase.Month, debut_phase.Day);
                        int id_equipe_recoit = calendrier_saison_reguliere[i][j][0];
                        int id_equipe_exterieur = calendrier_saison_reguliere[i][j][1];

                        // The home team is loaded only to take its hall as the venue.
                        LibMETIER.Equipes.Clubs.EquipeClub equipe_domicile = EquipesClubs_SVC.RechercherEquipeParId(id_equipe_recoit);

                        //Génération d'un match
                        CalendrierMatch match = new CalendrierMatch(_idCompetition, id_equipe_recoit, id_equipe_exterieur, equipe_domicile.IdSalle, debut, competition.ChampionnatPays,
                            0, 0, competition.TypeCompetition, phase, 0, _id, 0);
                        // The match date can change here, so the running maximum is compared after
                        // this call.
                        determinerDate.DeterminerDateDuMatch(match);

                        if (MaxDate.CompareTo(match.DateDuMatch) < 0)
                            MaxDate = match.DateDuMatch;

                        Calendrier_SVC.PersisterUnMatch(match);
                    }

                    // Stepping one day ahead means the weekday search for the next round starts
                    // from the day after this round.
                    debut_phase = debut_phase.AddDays(1);
                }

                // Replaces the tracked maximum with the day after the last round plus three days.
                // With the trace above that is S+60, a Wednesday. If an exception is thrown before
                // this point, the partial maximum is returned instead.
                MaxDate = debut_phase.AddDays(3);
            }
            catch (Exception e) { Monitoring.Exception(e, this.GetType() + " > " + MethodInfoHelper.GetCurrentMethod(), Partie_Memoire.DateActuelle); }

            return MaxDate;
        }

        /// <summary>
        /// Permet de créer le calendrier en mode matchs entre rencontres de conférence.
        /// </summary>
        private DateTime CreerCalendrierSaisonReguliereConferences(DateTime debut_phase, DateTime MaxDate, LibMETIER.Competitions.Competition competition)
        {
            try
            {
                Random rand = Partie_Memoire.random;

                // Every conference plays this many rounds, which is the round count of a single
                // cycle in the largest conference.
                int _nombreEquipesRencontrees = ConferenceChampionnat_DAO.RechercherLeNombreDEquipesDeLaPlusGrosseConference(competition.Id) - 1;

                DateTime debut;
                
                // The running maximum restarts at the stage start, so the caller's value is
                // ignored.
                MaxDate = debut_phase;

                List<ConferenceChampionnat> listeConferences = CompetitionsClubs_SVC.RechercherLesConferencesDuChampionnat(_idCompetition);
                // Conferences are processed one after another, each from the same start date, so
                // their rounds run in parallel on the calendar.
                for (int idConference = 0; idConference < listeConferences.Count; idConference++)
                {
                    List<int> liste_equipes = CompetitionsClubs_SVC.getEquipesByConferences(listeConferences[idConference].Id, _idCompetition);

                    // One date helper per conference, built with that conference's team list.
                    DeterminerDateMatch determinerDate = new DeterminerDateMatch(liste_equipes, -3, 7, false);

                    // Each conference starts on the first Saturday on or after the stage start.
                    debut = debut_phase;
                    while (debut.DayOfWeek != DayOfWeek.Saturday) debut = debut.AddDays(1);

                    int iCompteurEquipes = liste_equipes.Count;
                    int iEquipesParCycle = iCompteurEquipes / 2;
                    int iTotalPhasesCycle = iCompteurEquipes - 1;
                    // An odd team count gets a bye slot holding id 0, which makes the circle
                    // method work on an even count. For example, 5 teams become 6 slots, 3 pairs
                    // per round and 6 rounds per cycle.
                    if (iCompteurEquipes % 2 != 0)
                    {
                        iEquipesParCycle++;
                        iTotalPhasesCycle++;
                        iCompteurEquipes++;
                    }


                    // ordre des équipes tiré au hasard
                    List<int> classement = new List<int>();
                    // A random team order, so the opponent sequence differs each season.
                    classement = liste_equipes.OrderBy(x => rand.Next()).ToList();
                    // Slot 0 is a placeholder that makes positions 1..n line up with the 1-based
                    // keys used below.
                    classement.Insert(0, 0);

                    // With an odd count this adds the bye slot, so the list always holds
                    // iCompteurEquipes + 1 entries.
                    if ((iCompteurEquipes + 1) != classement.Count)
                    {
                        classement.Add(0);
                    }

                    // Skips conferences with no team. A single team still enters, but it is only
                    // paired with the bye and gets no match.
                    if (iEquipesParCycle > 0)
                    {
                        // Correspond au premier match de chaque semaine
                        DateTime startTime = new DateTime(debut.Year, debut.Month, debut.Day, 1, 0, 0);

                        // Les rotations de phases pour les matches aller
                        for (int iMatchCycle = 1, iJourneesCreees = 0; iMatchCycle <= 3 && iJourneesCreees < _nombreEquipesRencontrees; iMatchCycle++)
                        {
                            // Les match par rotation
                            for (short iPhase = 1; iPhase <= iTotalPhasesCycle && iJourneesCreees < _nombreEquipesRencontrees; iPhase++)
                            {
                                // Rounds 3, 6, ... of a cycle move three days from the day after
                                // the previous round, and the others wait for a Saturday. From a
                                // Saturday D this gives D, D+7, D+11 (a Wednesday), then D+14. The
                                // pattern restarts with each cycle because iPhase resets.
                                if (iPhase % 3 == 0)
                                {
                                    startTime = startTime.AddDays(3);
                                }
                                else
                                {
                                    while (startTime.DayOfWeek != DayOfWeek.Saturday) startTime = startTime.AddDays(1);
                                }

                                // Index 0 is unused; entries 1..iEquipesParCycle hold one side of
                                // each pair this round.
                                int[] arrayTeams = new int[iEquipesParCycle + 1];
                                arrayTeams[0] = 0;

                                int iMatch = 1;
                                int iEquipeUtilise = 0;
                                for (; iMatch <= iEquipesParCycle; iMatch++)
                                {
                                    // Circle method: position 1 stays fixed while positions 2..n
                                    // rotate. A key past n wraps by n-1, so with 4 slots, key 5
                                    // becomes 2.
                                    int teamKey = iMatch + iPhase;
                                    if (teamKey > iCompteurEquipes)
                                    {
                                        teamKey -= iCompteurEquipes - 1;
                                    }
                                    arrayTeams[iMatch] = classement[teamKey];
                                    iEquipeUtilise = teamKey;
                                }

                                // Walks the pairs backwards to find each partner. The partner sits
                                // valeurInverse positions after the last key used, with the same
                                // wrap, and the fixed slot 1 takes the first pair. For 4 slots in
                                // round 1 this gives c3 against c4 and c2 against c1; over three
                                // rounds c1 meets c2, c3 and c4 once each.
                                int inverseKey = iEquipesParCycle;
                                int valeurInverse = 1;
                                for (; inverseKey >= 1; inverseKey--)
                                {
                                    valeurInverse = iEquipesParCycle - inverseKey + 1;
                                    int equipeContreCurDomicile = 0;
                                    int equipeVisiteur = 0;

                                    if (inverseKey == 1)
                                    {
                                        equipeContreCurDomicile = classement[1];
                                    }
                                    else
                                    {
                                        int teamCurACalculer = 0;
                                        if ((iEquipeUtilise + valeurInverse) > iCompteurEquipes)
                                        {
                                            teamCurACalculer = (iEquipeUtilise + valeurInverse) - (iCompteurEquipes - 1);
                                        }
                                        else
                                        {
                                            teamCurACalculer = (iEquipeUtilise + valeurInverse);
                                        }
                                        equipeContreCurDomicile = classement[teamCurACalculer];
                                    }

                                    // On sauvegarde la valeur actuelle dans le tableau
                                    equipeVisiteur = arrayTeams[inverseKey];

                                    // Tester si des équipes ont besoin de match
                                    if (equipeVisiteur > 0 && equipeContreCurDomicile > 0)
                                    {
                                        //Valeur initialiser a l'idEquipeVisiteur on suppose que c'est un matchs Aller (NCAA terrain Domicile/Neutre)
                                        int curDomicileEquipe = equipeVisiteur;
                                        int curExterieurEquipe = equipeContreCurDomicile;

                                        // The fixed team's match switches venue by round parity:
                                        // it is at home in odd rounds. The other pairs choose by
                                        // slot index plus cycle parity, so a second cycle reverses
                                        // those venues.
                                        if (inverseKey == 1)
                                        {
                                            curDomicileEquipe = iPhase % 2 == 0 ? equipeVisiteur : equipeContreCurDomicile;
                                            curExterieurEquipe = iPhase % 2 == 0 ? equipeContreCurDomicile : equipeVisiteur;
                                        }
                                        else if (((inverseKey + iMatchCycle -1) % 2) == 0)
                                        {

                                            curDomicileEquipe = equipeVisiteur;
                                            curExterieurEquipe = equipeContreCurDomicile;
                                        }
                                        else
                                        {
                                            curDomicileEquipe = equipeContreCurDomicile;
                                            curExterieurEquipe = equipeVisiteur;
                                        }

                                        // creation du match
                                        debut = new DateTime(startTime.Year, startTime.Month, startTime.Day);

                                        // journée actuelle de la phase (le calendrier est identique pour chaque journée (du moins les règles sont les mêmes).
                                        int iJourneePhase = iPhase + 12 + (iMatchCycle - 1) * iTotalPhasesCycle;

                                        // Conference round numbers continue after the 12
                                        // non-conference rounds. For example, cycle 2, round 1,
                                        // with 7 rounds per cycle gives 1 + 12 + 7 = 20. The home
                                        // team is loaded to use its hall.
                                        LibMETIER.Equipes.Clubs.EquipeClub equipe_domicile = EquipesClubs_SVC.RechercherEquipeParId(curDomicileEquipe);
                                        CalendrierMatch match = new CalendrierMatch(_idCompetition, curDomicileEquipe, curExterieurEquipe, equipe_domicile.IdSalle, debut, competition.ChampionnatPays,
                                            0, 0, competition.TypeCompetition, iJourneePhase, 0, _id, 0);
                                        determinerDate.DeterminerDateDuMatch(match);
                                        Calendrier_SVC.PersisterUnMatch(match);

                                        // On sauvegarde la date de fin de la phase
                                        if (MaxDate < match.DateDuMatch)
                                            MaxDate = match.DateDuMatch;
                                    } // Fin tester => matchs
                                }

                                // Counted per round even when every pair was a bye, so smaller
                                // conferences repeat cycles until they reach the same number of
                                // rounds.
                                iJourneesCreees++;
                                startTime = startTime.AddDays(1);
                            }// Le for = iPhase

                        } // Le for = Phase
                    }
                }
            }
            catch (Exception e) { Monitoring.Exception(e, this.GetType() + " > " + MethodInfoHelper.GetCurrentMethod(), Partie_Memoire.DateActuelle); }

            // Latest conference match date across all conferences.
            return MaxDate;
        }

        public override string NomPhase
        {
            get { return Localisation.GetStringFromResources("REGULIERE"); }
        }
        public override string DescriptionPhase
        {
            get { return Localisation.GetStringFromResources("PHASE_NCAA_REGULIERE_DESCRIPTION"); }
        }
        public override string DescriptionQualificationFin
        {
            get { return Localisation.GetStringFromResources("PHASE_NCAA_REGULIERE_QUALIFICATION_FIN"); }
        }
        public override string DescriptionFormat
        {
            // The 12 placed in the text equals the number of non-conference rounds built by
            // Phase1NCAAHelper.
            get { return Localisation.GetStringFromResources("PHASE_NCAA_REGULIERE_FORMAT").Replace("#nb", (12).ToString()); }
        }
    }

    /// <summary>
    /// Pairs the league's teams across conferences for the 12 non-conference rounds. Each team's
    /// planned-match slots, counters and the match id counter are shared state, changed as pairs
    /// are made.
    /// </summary>
    public class Phase1NCAAHelper
    {
        /// <summary>
        /// Every team of the championship, reshuffled after each round.
        /// </summary>
        private List<EquipePhase1NCAAHelper> _listeEquipes;
        private int _idCompetition;
        /// <summary>
        /// Next id written into both teams' planned-match tuples; starts at 1 and rises by one per
        /// pairing.
        /// </summary>
        private int _idMatchActuel;

        public Phase1NCAAHelper(int id_competition)
        {
            try
            {
                _idCompetition = id_competition;
                _idMatchActuel = 1;
                _listeEquipes = new List<EquipePhase1NCAAHelper>();

                // A random team order, because each team's index decides its home parity.
                List<EquipeClub> liste_equipes = EquipesClubs_SVC.RechercherEquipeParChampionnat(_idCompetition).OrderBy(x => Guid.NewGuid() ).ToList();

                for (int i = 0; i < liste_equipes.Count; i++)
                {
                    // The index alternates the first-round venue: even indexes start at home.
                    _listeEquipes.Add(new EquipePhase1NCAAHelper(liste_equipes[i], i));
                }
            }
            catch (Exception e) { Monitoring.Exception(e, GetType() + " > " + MethodInfoHelper.GetCurrentMethod(), Partie_Memoire.DateActuelle); }
        }

        public List<List<int[]>> RechercherLesMatchsParJournee()
        {
            List<List<int[]>> liste_journees = new List<List<int[]>>();

            try
            {
                // One list per non-conference round; a team left unpaired in a round simply has no
                // match there.
                for (int i = 0; i < 12; i++)
                    liste_journees.Add(new List<int[]>());

                liste_journees = AttribuerLesMatchsAuxEquipes(liste_journees);
            }
            catch (Exception e) { Monitoring.Exception(e, GetType() + " > " + MethodInfoHelper.GetCurrentMethod(), Partie_Memoire.DateActuelle); }

            return liste_journees;
        }
        
        private List<List<int[]>> AttribuerLesMatchsAuxEquipes(List<List<int[]>> liste_journees)
        {
            try
            {
                // Each round visits every team in the current order. Teams already taken as an
                // opponent earlier in the same round are skipped in AjouterMatchEquipe.
                for (int j = 0; j < 12; j++)
                {
                    for (int i = 0; i < _listeEquipes.Count; i++)
                    {
                        liste_journees = AjouterMatchEquipe(_listeEquipes[i], liste_journees, j);
                    }

                    // The new random order stops the same teams from always choosing first.
                    _listeEquipes = _listeEquipes.OrderBy(x => Guid.NewGuid()).ToList();
                }
            }
            catch (Exception e) { Monitoring.Exception(e, GetType() + " > " + MethodInfoHelper.GetCurrentMethod(), Partie_Memoire.DateActuelle); }

            return liste_journees;
        }

        /// <summary>
        /// Adds at most one pair for this team in this round. A found opponent is written as [home,
        /// away] using the team's own parity flag from MatchADomicile.
        /// </summary>
        private List<List<int[]>> AjouterMatchEquipe(EquipePhase1NCAAHelper equipePhase1NCAAHelper, List<List<int[]>> liste_journees,
            int journee)
        {
            try
            {
                // test pour vérifier si l'équipe a un match prévu pour la jouurnée.
                if (equipePhase1NCAAHelper.ListeMatchsPrevus[journee] == null)
                {
                    // The renown window depends on which quota still has room.
                    float[] renomee_a_chercher = GetRenomeeEquipeAdverse(equipePhase1NCAAHelper);

                    // Détermination du sens du match : T si match à domicile, F sinon
                    bool domicile = equipePhase1NCAAHelper.MatchADomicile(journee);

                    // recherche d'un équipe
                    int id_equipe_à_Affronter = RechercherUneEquipeAAffronter(equipePhase1NCAAHelper, journee, renomee_a_chercher, domicile);

                    // An id of 0 means no opponent was found, so the team sits out this round.
                    if (id_equipe_à_Affronter > 0)
                    {
                        // Génération d'un match
                        if (domicile)
                        {
                            liste_journees[journee].Add(new int[] { equipePhase1NCAAHelper.IdEquipe, id_equipe_à_Affronter });
                        }
                        else
                        {
                            liste_journees[journee].Add(new int[] { id_equipe_à_Affronter, equipePhase1NCAAHelper.IdEquipe });
                        }

                    }
                }
            }
            catch (Exception e) { Monitoring.Exception(e, GetType() + " > " + MethodInfoHelper.GetCurrentMethod(), Partie_Memoire.DateActuelle); }

            return liste_journees;
        }

        /// <summary>
        /// Returns the chosen opponent's id, or 0. On success it also marks the round slot of both
        /// teams and updates their quota counters.
        /// </summary>
        private int RechercherUneEquipeAAffronter(EquipePhase1NCAAHelper equipePhase1NCAAHelper, int journee, float[] renomee_a_chercher,
            bool domicile_parametre)
        {
            int res = 0;

            try
            {
                // Boolean qui permet de savoir si on va changer de une phase 1 à 2 de domicile/exterieur(NCAA)
                bool domicile = domicile_parametre;

                Random rand = Partie_Memoire.random;
                float ajout = 0;

                // First candidates are teams that are free this round, from another conference,
                // with the opposite home parity and inside the renown window.
                List<EquipePhase1NCAAHelper> liste_equipes = _listeEquipes 
                                                    .Where(u => u.ListeMatchsPrevus[journee] == null
                                                    && u.IdConference != equipePhase1NCAAHelper.IdConference
                                                    && ((domicile && !u.MatchADomicile(journee)) || (!domicile && u.MatchADomicile(journee)))
                                                    && u.RenomeeEquipe >= renomee_a_chercher[0] && u.RenomeeEquipe <= renomee_a_chercher[1]).ToList();

                // si la liste des équipes est vide, on agrandit les bornes de la renomée
                if (liste_equipes.Count == 0)
                {
                    // The first widening adds 15 on each side and drops the home-parity condition.
                    ajout = 15;
                    liste_equipes = _listeEquipes.Where(u => u.ListeMatchsPrevus[journee] == null
                                                        && u.IdConference != equipePhase1NCAAHelper.IdConference
                                                        && u.RenomeeEquipe >= (renomee_a_chercher[0] - ajout) && u.RenomeeEquipe <= (renomee_a_chercher[1] + ajout)).ToList();
                }

                // si on a des équipes en lice on en prend une au hasard.
                if (liste_equipes.Count > 0)
                {
                    // The scan starts at a random candidate and wraps around, so each candidate is
                    // tried once per pass.
                    int position_aleatoire = rand.Next(0, liste_equipes.Count);
                    int compteur_secu1 = 0;
                    // Ends once a match is made, after a full pass, or when the widening reaches
                    // 30. Starting at 0 the margins go 0, 10, 20 and then stop at 30; starting at
                    // 15 they go 15, 25 and then stop at 35.
                    while (res == 0 && compteur_secu1 < liste_equipes.Count && ajout < 30)
                    {
                        // si l'équipe concernée a une renommée supérieure de 10 à 40 à celle de l'adversaire, elle affronte une équipe de renommée inférieure
                        if (equipePhase1NCAAHelper.RenomeeEquipe - liste_equipes[position_aleatoire].RenomeeEquipe >= 10 && equipePhase1NCAAHelper.RenomeeEquipe- liste_equipes[position_aleatoire].RenomeeEquipe <= 40
                            && (equipePhase1NCAAHelper.MaximumContreRenomeeInferieure - equipePhase1NCAAHelper.MatchsContreRenomeeInferieure > 0) &&
                                (liste_equipes[position_aleatoire].MaximumContreRenomeeSuperieure - liste_equipes[position_aleatoire].MatchsContreRenomeeSuperieure > 0))
                        {
                            // Stronger by 10 to 40 points: uses this team's lower-renown quota and
                            // the opponent's higher-renown quota.
                            equipePhase1NCAAHelper.MatchsContreRenomeeInferieure += 1;
                            res = liste_equipes[position_aleatoire].IdEquipe;
                            liste_equipes[position_aleatoire].MatchsContreRenomeeSuperieure += 1;
                            // Each tuple holds the shared match id, the other team's id, the round
                            // and the venue flag; the two sides get opposite flags.
                            liste_equipes[position_aleatoire].ListeMatchsPrevus[journee] = new Tuple<int, int, int, bool>(_idMatchActuel, equipePhase1NCAAHelper.IdEquipe, journee, !domicile);
                            equipePhase1NCAAHelper.ListeMatchsPrevus[journee] = new Tuple<int, int, int, bool>(_idMatchActuel, liste_equipes[position_aleatoire].IdEquipe, journee, domicile);
                            _idMatchActuel += 1;
                        }
                        // l'autre cas où l'équipe concernée a une renommée inférieure de 10 à 40 à celle de l'adversaire
                        else if (equipePhase1NCAAHelper.RenomeeEquipe - liste_equipes[position_aleatoire].RenomeeEquipe <= -10 && 
                            equipePhase1NCAAHelper.RenomeeEquipe - liste_equipes[position_aleatoire].RenomeeEquipe >= -40
                            && (equipePhase1NCAAHelper.MaximumContreRenomeeSuperieure - equipePhase1NCAAHelper.MatchsContreRenomeeSuperieure > 0) &&
                                (liste_equipes[position_aleatoire].MaximumContreRenomeeInferieure - liste_equipes[position_aleatoire].MatchsContreRenomeeInferieure > 0))
                        {
                            // Mirror case, weaker by 10 to 40 points: uses this team's
                            // higher-renown quota and the opponent's lower-renown quota.
                            equipePhase1NCAAHelper.MatchsContreRenomeeSuperieure += 1;
                            res = liste_equipes[position_aleatoire].IdEquipe;
                            liste_equipes[position_aleatoire].MatchsContreRenomeeInferieure += 1;
                            liste_equipes[position_aleatoire].ListeMatchsPrevus[journee] = new Tuple<int, int, int, bool>(_idMatchActuel, equipePhase1NCAAHelper.IdEquipe, journee, !domicile);
                            equipePhase1NCAAHelper.ListeMatchsPrevus[journee] = new Tuple<int, int, int, bool>(_idMatchActuel, liste_equipes[position_aleatoire].IdEquipe, journee, domicile);
                            _idMatchActuel += 1;
                        }

                        // l'autre cas où l'équipe concernée a une différence de renommée comprise entre -30 et 30
                        else if (equipePhase1NCAAHelper.RenomeeEquipe - liste_equipes[position_aleatoire].RenomeeEquipe >= -30 && equipePhase1NCAAHelper.RenomeeEquipe - liste_equipes[position_aleatoire].RenomeeEquipe <= 30)
                        {
                            // Within 30 points both teams need room in the equal-renown quota,
                            // unless the margin is above 15, which ignores that quota. A gap of 20
                            // is tried as a stronger or weaker match first and reaches this branch
                            // only when those quotas are full.
                            if ((equipePhase1NCAAHelper.MaximumContreRenomeeEgale - equipePhase1NCAAHelper.MatchsContreRenomeeEgale > 0) || ajout > 15)
                            {
                                if ((liste_equipes[position_aleatoire].MaximumContreRenomeeEgale - liste_equipes[position_aleatoire].MatchsContreRenomeeEgale > 0) || ajout > 15)
                                {
                                    equipePhase1NCAAHelper.MatchsContreRenomeeEgale += 1;
                                    res = liste_equipes[position_aleatoire].IdEquipe;
                                    liste_equipes[position_aleatoire].MatchsContreRenomeeEgale += 1;
                                    liste_equipes[position_aleatoire].ListeMatchsPrevus[journee] = new Tuple<int, int, int, bool>(_idMatchActuel, equipePhase1NCAAHelper.IdEquipe, journee, !domicile);
                                    equipePhase1NCAAHelper.ListeMatchsPrevus[journee] = new Tuple<int, int, int, bool>(_idMatchActuel, liste_equipes[position_aleatoire].IdEquipe, journee, domicile);
                                    _idMatchActuel += 1;
                                }

                            }
                        }

                        // Moves to the next candidate, wrapping to the start of the list.
                        compteur_secu1++;
                        position_aleatoire++;
                        if (position_aleatoire >= liste_equipes.Count) position_aleatoire = 0;

                        // Cas où il n'y a pas d'équipe à affronter : on élargit les bornes de la renommée.
                        if (compteur_secu1 >= liste_equipes.Count && ajout < 30 && res == 0)
                        {
                            // After a full pass with no match, the window widens by 10 more points
                            // on each side and the pass count resets.
                            ajout += 10;
                            compteur_secu1 = 0;

                            // Si la valeur a ajouter à notre tableau est supérieur à 15 soit une valeur abhérante, on inverse la logique de domicile 
                            if (ajout > 15)
                            {
                                // Once the margin is above 15, the venue flags stored in the
                                // tuples are reversed from the team's parity. The pair added by
                                // AjouterMatchEquipe still uses the original parity.
                                domicile = !domicile_parametre;
                            }

                            liste_equipes = _listeEquipes.Where(u => u.ListeMatchsPrevus[journee] == null
                                                       && u.IdConference != equipePhase1NCAAHelper.IdConference
                                                       && u.RenomeeEquipe >= (renomee_a_chercher[0] - ajout) && u.RenomeeEquipe <= (renomee_a_chercher[1] + ajout)).ToList();
                            // When the widened list is empty, Next(0, 0) returns 0 and the loop
                            // condition ends the search with no result.
                            position_aleatoire = rand.Next(0, liste_equipes.Count);
                        }
                    }

                }

            }
            catch (Exception e) { Monitoring.Exception(e, GetType() + " > " + MethodInfoHelper.GetCurrentMethod(), Partie_Memoire.DateActuelle); }

            return res;
        }

        /// <summary>
        /// Returns the [min, max] renown window. The lower band [r-40, r-10] is used while the
        /// lower-renown quota has room, then the upper band [r+10, r+40], then [r-25, r+25]. When
        /// all quotas are full, the default is ±40 clipped to 0..100.
        /// </summary>
        private float[] GetRenomeeEquipeAdverse(EquipePhase1NCAAHelper equipe)
        {
            float[] renomee_a_chercher = new float[] { equipe.RenomeeEquipe - 40 < 0 ? 0 : equipe.RenomeeEquipe - 40,
                        equipe.RenomeeEquipe + 40 > 100 ? 100 : equipe.RenomeeEquipe + 40 };

            // si on a pas encore atteint le max de matchs dans l'intervalle inférieure on prend l'intervalle inférieure
            if (equipe.MatchsContreRenomeeInferieure < equipe.MaximumContreRenomeeInferieure) renomee_a_chercher = new float[] { equipe.RenomeeEquipe - 40, equipe.RenomeeEquipe - 10 };
            // sinon si on a pas atteint le max de matchs dans l'intervalle supérieure on affronte une de l'intervalle supérieure
            else if (equipe.MatchsContreRenomeeSuperieure < equipe.MaximumContreRenomeeSuperieure) renomee_a_chercher = new float[] { equipe.RenomeeEquipe + 10, equipe.RenomeeEquipe + 40 };
            // sinon si on a au moins pas atteint le max de matchs dans l'intervalle ou la renommée recherchée est relativement la même, on prend une équipe dans celle ci
            else if (equipe.MatchsContreRenomeeEgale < equipe.MaximumContreRenomeeEgale) renomee_a_chercher = new float[] { equipe.RenomeeEquipe - 25, equipe.RenomeeEquipe + 25 };

            // On vérifie que la renomée de l'équipe que l'on recherche soit entre 0 et 100 sinon on met des bornes par défaut
            renomee_a_chercher[0] = renomee_a_chercher[0] < 0 ? 0 : renomee_a_chercher[0];
            // The lower bound is kept in 0..70 and the upper bound in 35..100, so the window
            // always covers 35 to 70. For example, r = 5 with the equal band [-20, 30] becomes [0,
            // 35].
            renomee_a_chercher[0] = renomee_a_chercher[0] > 70 ? 70 : renomee_a_chercher[0];
            renomee_a_chercher[1] = renomee_a_chercher[1] > 100 ? 100 : renomee_a_chercher[1];
            renomee_a_chercher[1] = renomee_a_chercher[1] < 35 ? 35 : renomee_a_chercher[1];


            return renomee_a_chercher;
        }

    }
    /// <summary>
    /// Per-team state used while pairing the 12 non-conference rounds: conference, renown,
    /// planned-match slots and the three quota counters with their limits.
    /// </summary>
    public class EquipePhase1NCAAHelper
    {
        private int _idEquipe;
        private int _idConference;
        /// <summary>
        /// One slot per round; null means the team is still free in that round.
        /// </summary>
        private List<Tuple<int, int, int, bool>> _listeMatchsPrevus;
        /// <summary>
        /// True makes the team home in even-indexed rounds; false makes it home in odd ones.
        /// </summary>
        private bool _domicilePremierMatch;
        private float _renomeeEquipe ;
        private int _matchsContreRenomeeInferieure;
        private int _maximumContreRenomeeInferieure;
        private int _matchsContreRenomeeSuperieure;
        private int _maximumContreRenomeeSuperieure;
        private int _matchsContreRenomeeEgale;
        private int _maximumContreRenomeeEgale;


        public EquipePhase1NCAAHelper(EquipeClub equipe, int i)
        {
            try
            {
                _idEquipe = equipe.IdEquipe;
                // The conference id, so pairing can exclude teams from the same conference.
                _idConference = CompetitionsClubs_SVC.RechercherConferenceIdDepuisEquipeId(equipe.IdEquipe);
                _listeMatchsPrevus = new List<Tuple<int, int, int, bool>>();
                for (int j = 0; j < 12; j++)
                    _listeMatchsPrevus.Add(null); 
                

                // le domicile du premier match alterne d'une équipe à l'autre, puis d'une journée à l'autre.
                _domicilePremierMatch = i % 2 == 0;
                // National renown, compared on the 0..100 scale used by the window clamps.
                _renomeeEquipe = equipe.RenomeeNationale;
                _matchsContreRenomeeEgale = 0;
                _matchsContreRenomeeInferieure = 0;
                _matchsContreRenomeeSuperieure = 0;
                // Each tier's quotas add up to 12, one per round. Renown of 70 or more allows 6
                // equal and 6 weaker opponents; 40 or less allows 6 equal and 6 stronger; teams in
                // between allow 6 equal, 3 weaker and 3 stronger.
                if (_renomeeEquipe >= 70)
                {
                    _maximumContreRenomeeEgale = 6;
                    _maximumContreRenomeeInferieure = 6;
                    _maximumContreRenomeeSuperieure = 0;

                }
                else if (_renomeeEquipe <= 40)
                {
                    _maximumContreRenomeeEgale = 6;
                    _maximumContreRenomeeInferieure = 0;
                    _maximumContreRenomeeSuperieure = 6;
                }
                else
                {
                    _maximumContreRenomeeEgale = 6;
                    _maximumContreRenomeeInferieure = 3;
                    _maximumContreRenomeeSuperieure = 3;
                }

            }
            catch (Exception e) { Monitoring.Exception(e, GetType() + " > " + MethodInfoHelper.GetCurrentMethod(), Partie_Memoire.DateActuelle); }

        }

        /// <summary>
        /// For example, a team with index 0 is home in rounds 0, 2, 4, ... and a team with index 1
        /// in rounds 1, 3, 5, ...
        /// </summary>
        public bool MatchADomicile (int journee)
        {
            return (((journee % 2 == 0) && _domicilePremierMatch) || ((journee % 2 != 0) && !_domicilePremierMatch));
        }

        #region Get/Set

        /// <summary>
        /// The list is returned directly, so callers change the team's slots in place.
        /// </summary>
        public List<Tuple<int, int, int, bool>> ListeMatchsPrevus
        {
            get
            {
                return _listeMatchsPrevus;
            }

            set
            {
                _listeMatchsPrevus = value;
            }
        }

        public float RenomeeEquipe
        {
            get
            {
                return _renomeeEquipe;
            }

            set
            {
                _renomeeEquipe = value;
            }
        }

        /// <summary>
        /// Read-only, because pairings and match tuples refer to teams by this id.
        /// </summary>
        public int IdEquipe
        {
            get
            {
                return _idEquipe;
            }
        }

        public int MatchsContreRenomeeEgale
        {
            get
            {
                return _matchsContreRenomeeEgale;
            }

            set
            {
                _matchsContreRenomeeEgale = value;
            }
        }

        public int MaximumContreRenomeeEgale
        {
            get
            {
                return _maximumContreRenomeeEgale;
            }

            set
            {
                _maximumContreRenomeeEgale = value;
            }
        }

        public int MaximumContreRenomeeSuperieure
        {
            get
            {
                return _maximumContreRenomeeSuperieure;
            }

            set
            {
                _maximumContreRenomeeSuperieure = value;
            }
        }

        public int MatchsContreRenomeeSuperieure
        {
            get
            {
                return _matchsContreRenomeeSuperieure;
            }

            set
            {
                _matchsContreRenomeeSuperieure = value;
            }
        }

        public int MaximumContreRenomeeInferieure
        {
            get
            {
                return _maximumContreRenomeeInferieure;
            }

            set
            {
                _maximumContreRenomeeInferieure = value;
            }
        }

        public int MatchsContreRenomeeInferieure
        {
            get
            {
                return _matchsContreRenomeeInferieure;
            }

            set
            {
                _matchsContreRenomeeInferieure = value;
            }
        }

        public int IdConference
        {
            get
            {
                return _idConference;
            }

            set
            {
                _idConference = value;
            }
        }
        #endregion

    }
}
