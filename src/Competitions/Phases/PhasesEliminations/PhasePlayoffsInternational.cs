/*
 * Schedules and ranks an elimination phase of an international competition. Teams meet in series
 * of games, paired by bracket rows, and the better-ranked team hosts the first game.
 * CreerCalendrierPhase starts the phase, and CreerCalendrierTourSuivant sends the 150 marker to
 * CreerPremierTour and any finished round to CreerTourSuivant for the round after it. Each game is
 * persisted with a playoff correspondence row, the later games of a series get a VerifierPlayoff
 * event, and a FinTourPhase or FinPhase event is set one day after the round's last game.
 * RetournerLeClassementFinalDeLaPhase rebuilds series results from stored scores, appends winners
 * and losers to a ranking, then releases all teams of the competition.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Linq;
using LibCONSTANTES.Calendriers;
using LibDAO.Competitions.Nationales;
using LibLOCA;
using LibMEMOIRE.Partie;
using LibMETIER.Calendrier;
using LibMETIER.Classements;
using LibMETIER.Competitions;
using LibMETIER.Competitions.Nationales;
using LibMETIER.Competitions.Phases;
using LibMETIER.Equipes;
using LibMETIER.Equipes.Nationales;
using LibMETIER.Evenements;
using LibSVC.Calendriers;
using LibSVC.Classements;
using LibSVC.Competitions.Nationales;
using LibSVC.Equipes;
using LibSVC.Evenements;
using LibTRANSVERSE.Helper;

namespace LibSVC.Competitions.Phases.PhasesEliminations
{
    /// <summary>
    /// Relies on members not declared here, such as ListeBrackets, _nombreMatchs,
    /// _nombreMatchsFinale, _ecartMatchs and TourMax, which come from the base PhasePlayoffs.
    /// </summary>
    public class PhasePlayoffsInternational : PhasePlayoffs
    {
        /// <summary>
        /// Reading the phase's columns from the row is left entirely to the base constructor;
        /// nothing is added here.
        /// </summary>
        public PhasePlayoffsInternational(SQLiteDataReader r)
                : base(r)
        {
        }


        #region [Methodes] - Calendrier


        #region [Méthodes de création du calendrier]


        /// <summary>
        /// Schedules every series of the phase's opening round. The round's brackets are taken from
        /// ListeBrackets, or defaults are generated when none exist, and each pair of brackets
        /// becomes nombreMatchs games with alternating hosts. It is reached through
        /// CreerCalendrierTourSuivant with the 150 marker.
        /// </summary>
        private void CreerPremierTour(Competition competition)
        {
            // Starts at DateTime's default value, so the first scheduled game always replaces it.
            // If no series is scheduled it stays there, and the end event falls one day after that
            // default.
            var date_max = new DateTime();
            try
            {
                var idCompetition = competition.Id;
                var annee = Classements_SVC.GetLatestYearFromCompetitionOrYearStart(competition);
                PhaseCompetition phase_precedente = null;
                var listeEquipes = new List<int>();

                // This holds the phase's total team count, not a game count. It is only passed to
                // RechercherTourInitialDeLaPhase to pick the starting round.
                var nombreMatchsDuTour = _nombreEquipesTotal;
                var nombreMatchs = _nombreMatchs;
                // Start date of the phase for the year. It is also the date given to the team
                // objectives when this is the first phase.
                var dateDepart = RechercherDateDebutPhase(competition, annee);

                // A later phase gets its teams from the previous phase through the brackets, so
                // listeEquipes stays empty and nothing is qualified here. Only the first phase
                // (Ordre 0) builds the entrant list itself.
                if (Ordre > 0)
                {
                    phase_precedente = competition.Regles.RechercherPhaseDepuisIndex((byte)(Ordre - 1));
                }
                else
                {
                    // These three steps run in this order: the list found here is the one
                    // registered by QualifierLesEquipesPourUneCompetition and then given
                    // objectives dated at the phase start.
                    listeEquipes = RechercherLesEquipesQualifieesPourLaCompetition(competition);

                    CompetitionsNationales_SVC.QualifierLesEquipesPourUneCompetition(competition.Id, annee, listeEquipes);

                    InsererLesObjectifsDesEquipes(competition, listeEquipes, dateDepart);
                }

                // Shuffle des équipes
                if (TypeRepartition == TypesRepartitionPhase.Aleatoire)
                {
                    // With an empty list, as in later phases, the shuffle has no effect. The
                    // shuffled order is what RechercherIdEquipeQualifieeDepuisBracket receives
                    // below.
                    Listes_SVC.Shuffle(listeEquipes);
                }

                int indexMatch = 0;
                // The round label is derived from ListeBrackets and the team total, and only the
                // brackets stored with that label are kept.
                var tour = CompetitionBrackets_SVC.RechercherTourInitialDeLaPhase(ListeBrackets, 0, nombreMatchsDuTour);
                var liste_brackets = ListeBrackets.Where(u => u.Tour == tour).ToList();

                //Etape 1 -> Vérification NombreEquipes par Tour == NombreEquipesTotales. Insérer les Brackets par défaut (démarage neuve)
                if (liste_brackets == null || liste_brackets.Count == 0)
                    liste_brackets = CompetitionBrackets_SVC.GenererDesBracketsPremierTourParDefaut(competition.Id, tour,
                            this, phase_precedente, NombreEquipesTotal);

                // The series count is the highest IndexMatch plus one. For example, brackets with
                // IndexMatch 0 to 3 give 4 series. A gap in the indices still counts, and the loop
                // below skips any index without exactly two brackets.
                var nombreMatchsMax = liste_brackets.OrderByDescending(u => u.IndexMatch).FirstOrDefault().IndexMatch + 1;
                List<int> listeEquipesQualifiees = new List<int>();

                // The label stored on the brackets replaces the computed one for every game and
                // event below.
                tour = liste_brackets[0].Tour;
                int non_refresh = 0;
                // A single series is the final. It uses the final's game count, and non_refresh =
                // 1 is passed on to the end-of-round event.
                if (nombreMatchsMax == 1)
                {
                    nombreMatchs = _nombreMatchsFinale;
                    non_refresh = 1;
                }

                // Initialize
                var dateDuMatch = new DeterminerDateMatch(listeEquipes, -3, 7, _ecartMatchs <= 1);


                var equipeQualifieeBracket = new List<CompetitionBracket>();
                // One pass per series index. indexMatch grows on every pass, whether or not a
                // series was scheduled.
                while (indexMatch < nombreMatchsMax)
                {
                    // Ordering by Id makes the lower-Id bracket the first team, which hosts by
                    // default when no ranking is looked up.
                    equipeQualifieeBracket =
                            liste_brackets.Where(u => u.IndexMatch == indexMatch)
                                    .OrderBy(u => u.Id)
                                    .ToList();
                    // An index with fewer or more than two brackets gets no games and no events.
                    if (equipeQualifieeBracket != null && equipeQualifieeBracket.Count == 2)
                    {
                        // Reset for each series, so every series of the round begins its date
                        // search from the phase start date.
                        var dateDebut = dateDepart;
                        // The bracket, the previous phase, the year and listeEquipes are handed to
                        // the resolver. The team id it returns is used for hosting, emails and the
                        // qualified list.
                        var choix_equipe_home =
                                Phases_SVC.RechercherIdEquipeQualifieeDepuisBracket(this, equipeQualifieeBracket[0],
                                        phase_precedente, annee, listeEquipes);
                        var choix_equipe_away =
                                Phases_SVC.RechercherIdEquipeQualifieeDepuisBracket(this, equipeQualifieeBracket[1],
                                        phase_precedente, annee, listeEquipes);

                        //Add to qualifieds list
                        listeEquipesQualifiees.Add(choix_equipe_home);
                        // This list later spares these teams in DisqualifierLesEquipesEliminees.
                        listeEquipesQualifiees.Add(choix_equipe_away);
                        // A qualification email is sent for both teams of every scheduled series.
                        Phases_SVC.EnvoyerUnEmailPourLaQualificationLEquipe(competition, this, choix_equipe_home);
                        Phases_SVC.EnvoyerUnEmailPourLaQualificationLEquipe(competition, this, choix_equipe_away);

                        // Conference and group come from the first bracket only and are written on
                        // every game and correspondence row of the series.
                        var conference = equipeQualifieeBracket[0].IdConference;
                        var groupe = equipeQualifieeBracket[0].IdGroupe;
                        // recherche du classement pour starter equipe local
                        var class_equipe_home = 1;
                        // The defaults 1 and 2 give the first bracket's team home advantage
                        // whenever rankings are not looked up.
                        var class_equipe_away = 2;
                        // For provenance types 0, 1 and 2, the rankings in the previous phase
                        // replace the defaults. Any other type keeps the bracket order.
                        if (equipeQualifieeBracket[0].TypeProvenanceEquipes == 0 ||
                                equipeQualifieeBracket[0].TypeProvenanceEquipes == 2 ||
                                equipeQualifieeBracket[0].TypeProvenanceEquipes == 1)
                        {
                            class_equipe_home = Classements_SVC.RechercherClassementEquipe(phase_precedente,
                                    choix_equipe_home, annee);
                            class_equipe_away = Classements_SVC.RechercherClassementEquipe(phase_precedente,
                                    choix_equipe_away, annee);
                        }
                        var equipe_local_away = 0;
                        var equipe_visiteur_away = 0;
                        var equipe_local_home = 0;
                        var equipe_visiteur_home = 0;
                        // The lower ranking number hosts games 1, 3, 5 and so on, and the other
                        // team hosts the even games. Equal rankings fall into else, so the second
                        // bracket's team hosts first. Example: rank 1 against rank 4 in five games
                        // puts games 1, 3 and 5 at rank 1.
                        if (class_equipe_home < class_equipe_away)
                        {
                            equipe_local_home = choix_equipe_home;
                            equipe_visiteur_home = choix_equipe_away;
                            equipe_local_away = choix_equipe_away;
                            equipe_visiteur_away = choix_equipe_home;
                        }
                        else
                        {
                            equipe_local_home = choix_equipe_away;
                            equipe_visiteur_home = choix_equipe_home;
                            equipe_local_away = choix_equipe_home;
                            equipe_visiteur_away = choix_equipe_away;
                        }

                        // Calcul de la date de match et insertion
                        for (var i = 1; i <= nombreMatchs; i++)
                        {
                            // Game numbers start at 1. Odd games use the home arrangement and even
                            // games use the swapped one.
                            var local = equipe_local_home;
                            var visiteur = equipe_visiteur_home;
                            if (i % 2 == 0)
                            {
                                local = equipe_local_away;
                                visiteur = equipe_visiteur_away;
                            }
                            //recherche du premier jour disponible disponible
                            var libre = RechercherLeJourAuquelSeDisputeLeMatch(i, 0, 0, tour, dateDebut.DayOfWeek);
                            // Moves forward one day at a time until the weekday chosen for this
                            // game and round is reached. The date never moves backward.
                            while (dateDebut.DayOfWeek != libre)
                            {
                                dateDebut = dateDebut.AddDays(1);
                            }
                            // The arena is chosen for the local team against the visitor. The
                            // round is stored as an int and the group as the first bracket's
                            // group.
                            var calendrierMatch =
                                    new CalendrierMatch(idCompetition, local, visiteur,
                                            Phases_SVC.GetArenaIDForGame(competition, this, annee,
                                                    Equipes_SVC.RechercherEquipeParId(local), visiteur),
                                            dateDebut,
                                            competition.ChampionnatPays, 0, 0, competition.TypeCompetition,
                                            (int)tour, 0, Id, groupe);

                            // date_max reads DateDuMatch after DeterminerDateDuMatch has run on
                            // the match, so it reflects that step rather than dateDebut.
                            dateDuMatch.DeterminerDateDuMatch(calendrierMatch);
                            // Keeps the latest game date of the whole round, which sets the date
                            // of the end-of-round event.
                            if (date_max.CompareTo(calendrierMatch.DateDuMatch) < 0)
                            {
                                date_max = calendrierMatch.DateDuMatch;
                            }
                            // Persisting fills IdMatch, which the correspondence row and the
                            // VerifierPlayoff event both need, so they must come after this call.
                            Calendrier_SVC.PersisterUnMatch(calendrierMatch);
                            var idMatchInsere = calendrierMatch.IdMatch;
                            // Records game number i and series index indexMatch for the round,
                            // year and phase. These are the same values
                            // RetournerLeClassementFinalDeLaPhase later filters by when it
                            // rebuilds series results.
                            Calendrier_SVC.AjouterPlayoffsCorrespondance(idCompetition, idMatchInsere, (byte)i,
                                    (byte)indexMatch, tour, annee, conference, groupe, Id);
                            // Only the local team's type is checked. When it is a national team,
                            // the game is added to the records of both teams.
                            if (Equipes_SVC.RechercherEquipeParId(local) is EquipeNationale)
                            {
                                EquipesNationales_SVC.AjouterUnMatchAUneEquipeNationale(local, calendrierMatch, this);
                                EquipesNationales_SVC.AjouterUnMatchAUneEquipeNationale(visiteur, calendrierMatch, this);
                            }

                            // Half the series length. For example, 7 games give 3.5, so games 4 to
                            // 7 get a check; 2 games give 1.0, so only game 2 does; a single game
                            // always gets one.
                            double quart = (nombreMatchs / 2.0);

                            if ((i > quart && nombreMatchs > 1) || (nombreMatchs == 1))
                            {
                                // The check is set for the day after the game's actual date and
                                // carries the series index, round and match id.
                                var dateGestion = calendrierMatch.DateDuMatch.AddDays(1);
                                Evenements_SVC.AjouterEvenement(0, dateGestion.Day, dateGestion.Month, dateGestion.Year,
                                        new VerifierPlayoff(),
                                        competition.Id, indexMatch, tour, idMatchInsere, conference, _id,
                                        groupe);
                            }

                            // The next game's search starts from a date chosen for game i of this
                            // round, and the weekday loop then aligns it.
                            dateDebut = RechercherLaProchaineDate(dateDebut, (byte)i, annee, tour, 1);
                        }
                    }
                    indexMatch++;
                }

                // The end event lands one day after the round's latest game.
                date_max = date_max.AddDays(1);
                // If the next round is 200, or beyond a nonzero TourMax, this round closes the
                // phase with FinPhase. Otherwise FinTourPhase marks only the end of this round.
                var tour_evt = Calendrier_CONSTANTES.RechercherTourSuivant(tour);
                if (tour_evt == 200 || (TourMax != 0 && tour_evt > TourMax))
                    Evenements_SVC.AjouterEvenement(0, date_max.Day, date_max.Month, date_max.Year, new FinPhase(),
                            idCompetition, Id, 0, 0, 0, 0, 0, 0, non_refresh);
                else
                    Evenements_SVC.AjouterEvenement(0, date_max.Day, date_max.Month, date_max.Year, new FinTourPhase(),
                            idCompetition, tour, Id, 0, 0, 0, 0, 0, non_refresh);

                // The competition's progress is set to this phase's order once the round is
                // scheduled, and this is skipped if an exception stopped scheduling earlier.
                Competitions_SVC.UpdateAvancementChampionnat(idCompetition, Ordre);

                //Liberer les equipes
                DisqualifierLesEquipesEliminees(listeEquipesQualifiees, phase_precedente);
            }
            catch (Exception ex)
            {
                // Any failure is logged with the type, method and current game date, and nothing
                // is rethrown. Games and events stored before the failure stay in place.
                Monitoring.Exception(ex, GetType() + " > " + MethodInfoHelper.GetCurrentMethod(),
                        Partie_Memoire.DateActuelle);
            }
        }


        /// <summary>
        /// Schedules the series of round tour after ancien_tour has finished. Unlike the first
        /// round, it sends no emails, adds no games to national-team records and releases no teams.
        /// Rankings are always read from the previous phase.
        /// </summary>
        private void CreerTourSuivant(Competition competition, byte tour, byte ancien_tour)
        {
            try
            {
                var annee = Classements_SVC.GetLatestYearFromCompetitionOrYearStart(competition);
                var phase_precedente = competition.Regles.RechercherPhaseDepuisIndex((byte)(Ordre - 1));
                var date_max = new DateTime();

                var idCompetition = competition.Id;
                // The series count comes from the round label itself, not from the bracket indices
                // as in the first round.
                var nombreMatchsDuTour = Calendrier_CONSTANTES.RechercherNombreDeMatchsDepuisLeTour(tour);
                var nombreMatchs = _nombreMatchs;
                var non_refresh = 0;
                // Scheduling starts the day after the current game date.
                // RechercherLaProchaineDate, called with game number 0, the finished round and a
                // last argument of 0, then picks the first date.
                var dateDepart = Partie_Memoire.DateActuelle.AddDays(1);

                dateDepart = RechercherLaProchaineDate(dateDepart, 0, annee, ancien_tour, 0);

                int indexMatch = 0;
                // Brackets already stored for the new round are reused. Otherwise defaults are
                // generated, with the finished round's label and the series count.
                var liste_brackets = ListeBrackets.Where(u => u.Tour == tour).ToList();

                //Etape 1 -> Vérification NombreEquipes par Tour == NombreEquipesTotales. Insérer les Brackets par défaut (démarage neuve)
                if (liste_brackets == null || liste_brackets.Count == 0)
                    liste_brackets = CompetitionBrackets_SVC.GenererDesBracketsTourSuivantParDefaut(competition.Id, tour,
                            this, phase_precedente, nombreMatchsDuTour, ancien_tour);


                //recherche du nombre match to less 1 pour finale.
                if (nombreMatchsDuTour == 1)
                {
                    // Here the final is detected from the round's series count. As in the first
                    // round, it switches to the final's game count and sets non_refresh.
                    nombreMatchs = _nombreMatchsFinale;
                    non_refresh = 1;
                }


                // The round label is taken from the first bracket, so an empty bracket list throws
                // here and the catch logs it.
                tour = liste_brackets[0].Tour;
                // The date helper receives an empty team list here.
                var dateDuMatch = new DeterminerDateMatch(new List<int>(), -3, 7, _ecartMatchs <= 1);

                int Index_refresh = 0;
                // The loop runs nombreMatchsDuTour times. Indices without exactly two brackets are
                // skipped.
                while (indexMatch < nombreMatchsDuTour)
                {
                    var equipeQualifieeBracket =
                            liste_brackets.Where(u => u.IndexMatch == indexMatch)
                                    .OrderBy(u => u.Id)
                                    .ToList();

                    if (equipeQualifieeBracket != null && equipeQualifieeBracket.Count == 2)
                    {
                        // An empty entrant list is passed, so resolution relies on the bracket and
                        // the previous phase.
                        var choix_equipe_home =
                                Phases_SVC.RechercherIdEquipeQualifieeDepuisBracket(this, equipeQualifieeBracket[0],
                                        phase_precedente, annee, new List<int>());

                        var choix_equipe_away =
                                Phases_SVC.RechercherIdEquipeQualifieeDepuisBracket(this, equipeQualifieeBracket[1],
                                        phase_precedente, annee, new List<int>());

                        var conference = equipeQualifieeBracket[0].IdConference;
                        var groupe = equipeQualifieeBracket[0].IdGroupe;

                        // Reset for each series, so every series starts its date search from the
                        // same dateDepart.
                        var dateDebut = dateDepart;

                        // recherche du classement pour starter equipe local
                        var class_equipe_home = Classements_SVC.RechercherClassementEquipe(phase_precedente,
                                choix_equipe_home, annee);
                        // Both rankings are always looked up here, with no provenance check. The
                        // lower number hosts the odd games, and a tie gives the second bracket's
                        // team the first home game.
                        var class_equipe_away = Classements_SVC.RechercherClassementEquipe(phase_precedente,
                                choix_equipe_away, annee);

                        var equipe_local_away = 0;
                        var equipe_visiteur_away = 0;
                        var equipe_local_home = 0;
                        var equipe_visiteur_home = 0;
                        if (class_equipe_home < class_equipe_away)
                        {
                            equipe_local_home = choix_equipe_home;
                            equipe_visiteur_home = choix_equipe_away;
                            equipe_local_away = choix_equipe_away;
                            equipe_visiteur_away = choix_equipe_home;
                        }
                        else
                        {
                            equipe_local_home = choix_equipe_away;
                            equipe_visiteur_home = choix_equipe_home;
                            equipe_local_away = choix_equipe_home;
                            equipe_visiteur_away = choix_equipe_away;
                        }

                        // Same alternation as in the first round: odd games are hosted by the
                        // better-ranked team and even games are swapped.
                        for (var i = 1; i <= nombreMatchs; i++)
                        {
                            var local = equipe_local_home;
                            var visiteur = equipe_visiteur_home;
                            if (i % 2 == 0)
                            {
                                local = equipe_local_away;
                                visiteur = equipe_visiteur_away;
                            }
                            // The weekday loop below only moves forward, so each game lands on or
                            // after dateDebut.
                            var libre = RechercherLeJourAuquelSeDisputeLeMatch(i, 0, 0, tour, dateDebut.DayOfWeek);
                            while (dateDebut.DayOfWeek != libre)
                            {
                                dateDebut = dateDebut.AddDays(1);
                            }
                            var calendrierMatch =
                                    new CalendrierMatch(idCompetition, local, visiteur,
                                            Phases_SVC.GetArenaIDForGame(competition, this, annee,
                                                    Equipes_SVC.RechercherEquipeParId(local), visiteur),
                                            dateDebut,
                                            competition.ChampionnatPays, 0, 0, competition.TypeCompetition,
                                            (int)tour, 0, Id, groupe);
                            dateDuMatch.DeterminerDateDuMatch(calendrierMatch);
                            if (date_max.CompareTo(calendrierMatch.DateDuMatch) < 0)
                            {
                                date_max = calendrierMatch.DateDuMatch;
                            }
                            // IdMatch is only known after persisting, which is why the
                            // correspondence row and the event come next.
                            Calendrier_SVC.PersisterUnMatch(calendrierMatch);
                            var idMatchInsere = calendrierMatch.IdMatch;
                            Calendrier_SVC.AjouterPlayoffsCorrespondance(idCompetition, idMatchInsere, (byte)i,
                                    (byte)indexMatch, tour, annee, conference, groupe, Id);

                            // Same check rule as in the first round, but here non_refresh also
                            // travels with the event, so a final's checks carry 1.
                            double quart = (nombreMatchs / 2.0);
                            if ((i > quart && nombreMatchs > 1) || (nombreMatchs == 1))
                            {
                                var dateGestion = calendrierMatch.DateDuMatch.AddDays(1);
                                Evenements_SVC.AjouterEvenement(0, dateGestion.Day, dateGestion.Month, dateGestion.Year,
                                        new VerifierPlayoff(),
                                        idCompetition, indexMatch, (int)tour, idMatchInsere, conference, Id, groupe, 0,
                                        non_refresh);
                            }

                            dateDebut = RechercherLaProchaineDate(dateDebut, (byte)i, annee, tour, 1);
                        }
                    }
                    Index_refresh++;
                    indexMatch++;
                }

                // As in the first round, the round ends one day after its latest game, and it ends
                // the phase when no further round is allowed.
                date_max = date_max.AddDays(1);

                var tour_evt = Calendrier_CONSTANTES.RechercherTourSuivant(tour);
                if (tour_evt == 200 || (TourMax != 0 && tour_evt > TourMax))
                    Evenements_SVC.AjouterEvenement(0, date_max.Day, date_max.Month, date_max.Year, new FinPhase(),
                            idCompetition, Id, 0, 0, 0, 0, 0, 0, non_refresh);
                else
                    Evenements_SVC.AjouterEvenement(0, date_max.Day, date_max.Month, date_max.Year, new FinTourPhase(),
                            idCompetition, tour, Id, 0, 0, 0, 0, 0, non_refresh);

                // Reached only when no exception interrupted the round's scheduling.
                Competitions_SVC.UpdateAvancementChampionnat(idCompetition, Ordre);
            }
            catch (Exception ex)
            {
                // A failure stops scheduling partway through the round. Games already persisted
                // stay, and no end event is added.
                Monitoring.Exception(ex, GetType() + " > " + MethodInfoHelper.GetCurrentMethod(),
                        Partie_Memoire.DateActuelle);
            }
        }


        #endregion


        #endregion


        /// <summary>
        /// Ends the national-team gathering of every team from the previous phase that is not in
        /// the list just qualified. Nothing happens when there is no previous phase, or when it is
        /// neither a standings phase nor an elimination phase.
        /// </summary>
        private void DisqualifierLesEquipesEliminees(List<int> _equipesQualifiees, PhaseCompetition phase_precedente)
        {
            try
            {
                if (phase_precedente != null)
                {
                    // A standings phase yields ranking rows, so the team id is read from IdEquipe.
                    // An elimination phase yields team ids directly.
                    if (phase_precedente is PhaseClassement)
                    {
                        var liste_equipes = Classements_SVC.RechercherTousLesClassementsDeLaPhase(phase_precedente);
                        for (var i = 0; i < liste_equipes.Count; i++)
                        {
                            if (_equipesQualifiees.Contains(liste_equipes[i].IdEquipe))
                                continue;

                            EquipesNationales_SVC.FinDuRassemblement(liste_equipes[i].IdEquipe);
                        }
                    }
                    else if (phase_precedente is PhaseElimination)
                    {
                        var liste_equipes = Calendrier_SVC.RechercherToutesLesEquipesDUnePhaseAElimination(phase_precedente);
                        for (var i = 0; i < liste_equipes.Count; i++)
                        {
                            if (_equipesQualifiees.Contains(liste_equipes[i]))
                                continue;

                            EquipesNationales_SVC.FinDuRassemblement(liste_equipes[i]);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Monitoring.Exception(ex, GetType() + " > " + MethodInfoHelper.GetCurrentMethod(),
                        Partie_Memoire.DateActuelle);
            }
        }

        #region [Méthodes de qualifications]


        /// <summary>
        /// Builds the entrant list of a first phase. The host country's national team goes into the
        /// top list, and RechercherLesEquipesQualifieesAuDebut picks the rest. An annee of 0 means
        /// the latest year of the competition.
        /// </summary>
        public List<int> RechercherLesEquipesQualifieesPourLaCompetition(Competition competition, short annee = 0)
        {
            var listeEquipes = new List<int>();

            try
            {
                if (annee == 0)
                {
                    annee = Classements_SVC.GetLatestYearFromCompetitionOrYearStart(competition);
                }
                // The cast throws for a competition that is not international; the catch logs it
                // and an empty list is returned.
                var ci = (CompetitionInternationale)competition;

                // The host country is found from the phase's _idCompetition and the year, and its
                // national team is matched on the competition's sex.
                var idCurrentTeam = EquipesNationales_SVC.RechercherEquipeNationaleIdParPays(
                        CompetitionsNationales_DAO.RechercherLeLieuDeLaCompetition(_idCompetition, annee),
                        competition.Sexe);
                var listeEquipesTop = new List<int>();
                // An id of 0 or less means no national team was found for the host, so the top
                // list stays empty.
                if (idCurrentTeam > 0)
                    listeEquipesTop.Add(idCurrentTeam); //L'équipe du pays hôte est obligée d'y être!

                listeEquipes = RechercherLesEquipesQualifieesAuDebut(competition, listeEquipesTop, annee);
            }
            catch (Exception ex)
            {
                Monitoring.Exception(ex, GetType() + " > " + MethodInfoHelper.GetCurrentMethod(),
                        Partie_Memoire.DateActuelle);
            }
            // A failure after the list was built still returns that list. A failure before it
            // returns the empty list.
            return listeEquipes;
        }


        #endregion


        #region [Methodes] - Calendrier


        #region [Méthodes de création du calendrier]

        /// <summary>
        /// Starts the phase's calendar. A first phase (_ordre 0) is scheduled only in years that
        /// fall on the competition's frequency, counted from its start year. Example: with a 2020
        /// start and Frequence 4, 2024 gives 4 % 4 = 0 and is scheduled, while 2022 gives 2 and is
        /// not. Later phases are always scheduled.
        /// </summary>
        public override void CreerCalendrierPhase(Competition competition)
        {
            // This cast is outside any try block, so a competition that is not international
            // throws to the caller.
            var ci = (CompetitionInternationale)competition;

            // Math.Abs keeps the gap positive even when the latest year is before the start year.
            var anneeDisputee = Math.Abs(Classements_SVC.GetLatestYearFromCompetitionOrYearStart(competition) -
                                         competition.Regles.DateDebutChampionnat.Year);

            if (_ordre > 0 || (anneeDisputee % ci.Frequence == 0))
                CreerCalendrierTourSuivant(competition, 150, 0);
        }

        /// <summary>
        /// Round dispatcher: 150 is the marker for the opening round. Any other value is the round
        /// just finished and leads to the round after it.
        /// </summary>
        public override void CreerCalendrierTourSuivant(Competition competition, byte tour_termine, int id_conference)
        {
            try
            {
                if (tour_termine == 150)
                {
                    CreerPremierTour(competition);
                }
                else
                {
                    var tour = Calendrier_CONSTANTES.RechercherTourSuivant(tour_termine);

                    // No further round is created when the next one is 200, the end marker, or
                    // when it is past _tourMax (0 means no cap).
                    if (!(tour == 200 || (_tourMax != 0 && tour > _tourMax)))
                        CreerTourSuivant(competition, tour, tour_termine);
                }
            }
            catch (Exception ex)
            {
                Monitoring.Exception(ex, GetType() + " > " + MethodInfoHelper.GetCurrentMethod(),
                        Partie_Memoire.DateActuelle);
            }
        }

        #endregion


        #endregion

        #region [Méthodes de retour du classement]


        /// <summary>
        /// Appends this phase's teams to classement round by round, starting at round 80 and
        /// stepping back, and returns the same list. Each series is rebuilt from the stored scores
        /// of its games. The final adds its winner first, then every round adds its losers in
        /// series index order.
        /// </summary>
        public override List<int> RetournerLeClassementFinalDeLaPhase(List<int> classement)
        {
            try
            {
                // Item1 is the connection used by every query. When Item2 is true, the connection
                // is reset after the walk.
                var db = LibBDD.Connexion_Bdd.getCurrentSQLiteConnection();
                var idCompetition = _idCompetition;
                var phase_champs = Competitions_SVC.RechercherCompetitionParId(_idCompetition)
                        .Regles.RechercherPhaseDepuisIndex((byte)(Ordre - 1));
                var annee = Classements_SVC.GetLatestYearFromCompetitionOrYearStart(IdCompetition);
                // The walk begins at round 80 and continues while EstCeQueLeTourEstPosterieur
                // accepts the round against 10. Each step comes from RechercherTourPrecedent.
                var tour = 80;

                while (
                        Calendrier_CONSTANTES.EstCeQueLeTourEstPosterieur((byte)tour, (byte)10, true))
                {
                    // The arrays hold one winner and one loser per series. A series with no rows
                    // leaves 0 in both.
                    var nombreMatchs = Calendrier_CONSTANTES.RechercherNombreDeMatchsDepuisLeTour((byte)tour);
                    var indexMatch = 0;
                    var equipe_gagnante_serie = new int[nombreMatchs];
                    var joueur_perdant_serie = new int[nombreMatchs];

                    while (indexMatch < nombreMatchs)
                    {
                        // The pair order is set by the first returned row: its home team goes in
                        // slot 0 and its away team in slot 1. The query has no ORDER BY, so this
                        // follows the row order SQLite returns.
                        var paire_qualification = new int[2];
                        var victoires_home_team = 0;
                        var victoires_away_team = 0;
                        var score_home_team = 0;
                        var score_away_team = 0;
                        // Reads only games that have a result row, joined with their calendar
                        // entry, for one series of one round, year and phase.
                        using (var cmd = new SQLiteCommand(
                                "SELECT DYN_calendrier.equipe_home, DYN_calendrier.equipe_away,DYN_playoff_correspondance.id_match,DYN_resultat.home_score, DYN_resultat.away_score " +
                                " FROM DYN_playoff_correspondance, DYN_resultat, DYN_calendrier " +
                                " WHERE DYN_calendrier.match_id=DYN_playoff_correspondance.id_match AND DYN_playoff_correspondance.id_match IN (SELECT id_match FROM DYN_resultat) " +
                                "AND DYN_resultat.id_match = DYN_playoff_correspondance.id_match " +
                                "AND DYN_playoff_correspondance.id_competition=@idCompetition" +
                                " AND DYN_playoff_correspondance.tour=@tour" +
                                " AND DYN_playoff_correspondance.annee=@annee AND DYN_playoff_correspondance.id_phase=@idPhase" +
                                " AND DYN_playoff_correspondance.index_match=@indexMatch", db.Item1))
                        {
                            cmd.Parameters.AddWithValue("@idCompetition", idCompetition);
                            cmd.Parameters.AddWithValue("@tour", tour);
                            cmd.Parameters.AddWithValue("@annee", annee);
                            cmd.Parameters.AddWithValue("@idPhase", Id);
                            cmd.Parameters.AddWithValue("@indexMatch", indexMatch);

                            using (var reader = cmd.ExecuteReader())
                            {
                                int matches_joues = 0;
                                while (reader.Read())
                                {
                                    if (matches_joues == 0)
                                    {
                                        paire_qualification[0] =
                                                Convert.ToInt32(reader["equipe_home"]);
                                        paire_qualification[1] =
                                                Convert.ToInt32(reader["equipe_away"]);
                                    }

                                    var home_score = Convert.ToInt32(reader["home_score"]);
                                    var away_score = Convert.ToInt32(reader["away_score"]);
                                    // Wins and score totals are credited to the pair slots, not to
                                    // each row's home and away. Example with pair A-B: A wins 3-1
                                    // at home, then B wins 2-0 at home. Each has one win and 3
                                    // points, so B takes the series. Had B won game 2 by 2-1, A
                                    // would lead 4-3 and win.
                                    if (home_score > away_score)
                                    {
                                        if (paire_qualification[0] ==
                                            Convert.ToInt32(reader["equipe_home"]))
                                        {
                                            victoires_home_team++;
                                            score_home_team += home_score;
                                            score_away_team += away_score;
                                        }
                                        else
                                        {
                                            victoires_away_team++;
                                            score_home_team += away_score;
                                            score_away_team += home_score;
                                        }
                                    }
                                    else
                                    {
                                        // A level score also takes this branch and counts as a win
                                        // for the row's away team, credited to that team's slot.
                                        if (paire_qualification[1] ==
                                            Convert.ToInt32(reader["equipe_away"]))
                                        {
                                            victoires_away_team++;
                                            score_home_team += home_score;
                                            score_away_team += away_score;
                                        }
                                        else
                                        {
                                            victoires_home_team++;
                                            score_home_team += away_score;
                                            score_away_team += home_score;
                                        }
                                    }
                                    matches_joues++;
                                }
                                reader.Close();

                                // Series are decided on wins, and on total score only when wins
                                // are level. A tie goes to the second team of the pair in both
                                // cases.
                                if (victoires_home_team == victoires_away_team)
                                {
                                    // With no rows, wins and scores are all 0, so this branch is
                                    // skipped and the else stores slot 1, still 0, as the winner
                                    // and 0 as the loser.
                                    if (score_home_team > score_away_team)
                                    {
                                        equipe_gagnante_serie[indexMatch] =
                                                paire_qualification[0];
                                        joueur_perdant_serie[indexMatch] =
                                                paire_qualification[1];
                                    }
                                    else
                                    {
                                        equipe_gagnante_serie[indexMatch] =
                                                paire_qualification[1];
                                        joueur_perdant_serie[indexMatch] =
                                                paire_qualification[0];
                                    }
                                }
                                else
                                {
                                    if (victoires_home_team > victoires_away_team)
                                    {
                                        equipe_gagnante_serie[indexMatch] =
                                                paire_qualification[0];
                                        joueur_perdant_serie[indexMatch] =
                                                paire_qualification[1];
                                    }
                                    else
                                    {
                                        equipe_gagnante_serie[indexMatch] =
                                                paire_qualification[1];
                                        joueur_perdant_serie[indexMatch] =
                                                paire_qualification[0];
                                    }
                                }
                            }
                        }
                        indexMatch++;
                        // A series with no results leaves the pair at 0, which ends the scan of
                        // this round, so later series indices are not queried.
                        if (paire_qualification[0] == 0 && paire_qualification[1] == 0)
                            indexMatch = nombreMatchs;
                    }

                    // Only a one-series round adds a winner, and it is added before that round's
                    // loser, so the champion comes ahead of the runner-up.
                    if (nombreMatchs == 1)
                    {
                        if (equipe_gagnante_serie[0] != 0)
                            classement.Add(equipe_gagnante_serie[0]);
                    }

                    // Losers with id 0, from empty or unread series, are left out.
                    for (var j = 0; j < joueur_perdant_serie.Length; j++)
                    {
                        if (joueur_perdant_serie[j] > 0)
                            classement.Add(joueur_perdant_serie[j]);
                    }

                    // on remonte au tour précédent. Si le même tour est retourné, le tour passe à 0 et on sort.
                    var next_tour = Calendrier_CONSTANTES.RechercherTourPrecedent((byte)tour, true);
                    if (next_tour != tour)
                    {
                        tour = next_tour;
                    }
                    else
                    {
                        tour = 0;
                    }
                }
                // Once the walk ends, every team of the competition is released, whether or not it
                // appears in the ranking.
                CompetitionsNationales_SVC.LibererToutesLesEquipes(_idCompetition);
                // The reset comes after the walk, so the connection stays available for every
                // query.
                if (db.Item2)
                {
                    LibBDD.Connexion_Bdd.resetCurrentSQLiteConnection();
                }
            }
            catch (Exception ex)
            {
                Monitoring.Exception(ex, GetType() + " > " + MethodInfoHelper.GetCurrentMethod(),
                        Partie_Memoire.DateActuelle);
            }
            // The caller's list is changed in place and returned. After a failure it holds
            // whatever was appended before the failure.
            return classement;
        }

        #endregion


        #region [Méthodes] - Getter et Setter


        /// <summary>
        /// The name is read from the localized resource key on every access rather than stored.
        /// </summary>
        public override string NomPhase
        {
            get { return Localisation.GetStringFromResources("TOUR_ELIMINATOIRE"); }
        }

        #endregion
    }
}
