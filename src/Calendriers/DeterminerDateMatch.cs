/*
 * Places one match on a calendar day for a set of teams, working from a per-team cache of unplayed
 * matches loaded through Calendrier_SVC. The constructors fill that cache, DeterminerDateDuMatch
 * picks a date for one CalendrierMatch, and AjouterMatch records the result so later calls see
 * that day as taken. When back-to-back days are forbidden, a clash on the day before or after can
 * be pushed further away by DecalerUnMatch if that match doesn't outrank the one being placed. A
 * clash on the same day is settled by comparing priorities. In other cases the first day free for
 * both teams is taken by RechercherLaPremiereDateDisponiblePourJouer. A match with
 * Type_competition 2 is deleted instead of moved, both from the cache and through Calendrier_SVC.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LibMEMOIRE.Partie;
using LibMETIER.Calendrier;
using LibMETIER.Competitions;
using LibSVC.Competitions;
using LibTRANSVERSE.Helper;

namespace LibSVC.Calendriers
{
    /// <summary>
    /// State lives only in _matchs, so one instance carries into later calls whatever earlier calls
    /// placed, moved or deleted.
    /// </summary>
    public class DeterminerDateMatch
    {
        /// <summary>
        /// Maps a team id to that team's unplayed matches, home or away. A match between two cached
        /// teams is the same object in both lists, so a date change made on it shows up in lookups
        /// for either team. Teams not loaded up front are fetched on first lookup.
        /// </summary>
        Dictionary<int, List<CalendrierMatch>> _matchs;
        /// <summary>
        /// How far before the requested date the offset search in DeterminerDateDuMatch may go. Its
        /// first offset, -_delaiMaxAvant - 1, stands for the date as given.
        /// </summary>
        int _delaiMaxAvant;
        /// <summary>
        /// Last offset, in days after the requested date, that the searches in
        /// DeterminerDateDuMatch try before giving up.
        /// </summary>
        int _delaiMaxApres;
        /// <summary>
        /// When true, DeterminerDateDuMatch skips the day-before and day-after checks and only
        /// looks for a day free for both teams.
        /// </summary>
        bool _peutOnJouer2JoursDeSuite;

        /// <summary>
        /// Loads, in one service call, the unplayed matches of every team in equipes and files each
        /// match under its home and away team. A team id listed twice makes Dictionary.Add throw:
        /// the exception is logged and no matches are loaded.
        /// </summary>
        public DeterminerDateMatch(List<int> equipes, int delai_max_avant, int delai_max_apres, bool peutOnJouer2JoursDeSuite)
        {
            try
            {
                _matchs = new Dictionary<int, List<CalendrierMatch>>();
                _delaiMaxApres = delai_max_apres;
                _delaiMaxAvant = delai_max_avant;
                _peutOnJouer2JoursDeSuite = peutOnJouer2JoursDeSuite;

                // Every requested team gets a key even when it has no matches, so a later lookup
                // for it never goes back to the service.
                for (int eq = 0; eq < equipes.Count; eq++)
                {
                    _matchs.Add(equipes[eq], new List<CalendrierMatch>());
                }

                List<CalendrierMatch> matchsNonJoues = Calendrier_SVC.RechercherTousLesMatchsNonJouesDesEquipes(equipes);

                for (int m = 0; m < matchsNonJoues.Count; m++)
                {
                    // Each side is filed only if that team is a key. An opponent outside equipes
                    // gets no entry here and is loaded on its first lookup.
                    if (_matchs.ContainsKey(matchsNonJoues[m].EquipeHome))
                    {
                        _matchs[matchsNonJoues[m].EquipeHome].Add(matchsNonJoues[m]);
                    }
                    if (_matchs.ContainsKey(matchsNonJoues[m].EquipeAway))
                    {
                        _matchs[matchsNonJoues[m].EquipeAway].Add(matchsNonJoues[m]);
                    }
                }

            }
            catch (Exception ex)
            {
                // Failures are logged and not rethrown, so the instance stays usable with a partly
                // filled cache.
                Monitoring.Exception(ex, GetType() + " > " + MethodInfoHelper.GetCurrentMethod(), Partie_Memoire.DateActuelle);
            }
        }
        /// <summary>
        /// Works like the other constructor but makes one service call per group, keying each
        /// group's teams just before filing that group's matches. A team id that appears twice,
        /// within a group or across groups, makes Dictionary.Add throw: the exception is logged and
        /// later groups are not loaded.
        /// </summary>
        public DeterminerDateMatch(List<List<int>> equipes, int delai_max_avant, int delai_max_apres, bool peutOnJouer2JoursDeSuite)
        {
            try
            {
                _matchs = new Dictionary<int, List<CalendrierMatch>>();
                _delaiMaxApres = delai_max_apres;
                _delaiMaxAvant = delai_max_avant;
                _peutOnJouer2JoursDeSuite = peutOnJouer2JoursDeSuite;

                for (int e = 0; e < equipes.Count; e++)
                {
                    for (int eq = 0; eq < equipes[e].Count; eq++)
                    {
                        _matchs.Add(equipes[e][eq], new List<CalendrierMatch>());
                    }

                    // Only keys added so far exist here, so a match against a team of a later
                    // group is filed under this group's team only.
                    List<CalendrierMatch> matchsNonJoues = Calendrier_SVC.RechercherTousLesMatchsNonJouesDesEquipes(equipes[e]);

                    for (int m = 0; m < matchsNonJoues.Count; m++)
                    {
                        if (_matchs.ContainsKey(matchsNonJoues[m].EquipeHome))
                        {
                            _matchs[matchsNonJoues[m].EquipeHome].Add(matchsNonJoues[m]);
                        }
                        if (_matchs.ContainsKey(matchsNonJoues[m].EquipeAway))
                        {
                            _matchs[matchsNonJoues[m].EquipeAway].Add(matchsNonJoues[m]);
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                Monitoring.Exception(ex, GetType() + " > " + MethodInfoHelper.GetCurrentMethod(), Partie_Memoire.DateActuelle);
            }
        }

        /// <summary>
        /// Records cm under both of its teams so that later lookups see its day as taken. A team
        /// first met here gets an empty list rather than one from the service, so its other matches
        /// stay unseen by later lookups.
        /// </summary>
        public void AjouterMatch(CalendrierMatch cm)
        {
            if (!_matchs.ContainsKey(cm.EquipeHome))
            {
                _matchs.Add(cm.EquipeHome, new List<CalendrierMatch>());
            }
            if (!_matchs.ContainsKey(cm.EquipeAway))
            {
                _matchs.Add(cm.EquipeAway, new List<CalendrierMatch>());
            }
            _matchs[cm.EquipeHome].Add(cm);
            _matchs[cm.EquipeAway].Add(cm);
        }

        /// <summary>
        /// Sets cm.DateDuMatch, then adds cm to the cache. Passing true for canPlay2DaysInARow
        /// allows back-to-back days for this call only; null or false defers to
        /// _peutOnJouer2JoursDeSuite, so the argument can loosen the rule but not tighten it. Other
        /// matches may be moved or deleted along the way. If an exception is logged, cm may keep a
        /// changed date without being added to the cache.
        /// </summary>
        public void DeterminerDateDuMatch(CalendrierMatch cm, bool? canPlay2DaysInARow = null)
        {
            try
            {
                // Priority of cm. A neighbouring match blocks a shift only when its own priority
                // is strictly higher. Matches without a competition or phase get 0.
                byte priorite = RechercherLaPrioriteDumatch(cm);

                if (!canPlay2DaysInARow.HasValue || !canPlay2DaysInARow.Value)
                {
                    if (!_peutOnJouer2JoursDeSuite)
                    {
                        int delaiAAjouter;
                        CalendrierMatch matchA, matchB, matchC, matchD, matchE, matchF;

                        // Back-to-back rule: both teams are looked up on cm's day (A home, B
                        // away), on the day before (C home, E away) and on the day after (D home,
                        // F away).
                        DateTime dateHier = cm.DateDuMatch.AddDays(-1);
                        DateTime dateDemain = cm.DateDuMatch.AddDays(1);

                        matchA = EstCeQueLEquipeJoueACetteDate(cm.EquipeHome, cm.DateDuMatch);
                        matchB = EstCeQueLEquipeJoueACetteDate(cm.EquipeAway, cm.DateDuMatch);

                        matchC = EstCeQueLEquipeJoueACetteDate(cm.EquipeHome, dateHier);
                        matchD = EstCeQueLEquipeJoueACetteDate(cm.EquipeHome, dateDemain);
                        matchE = EstCeQueLEquipeJoueACetteDate(cm.EquipeAway, dateHier);
                        matchF = EstCeQueLEquipeJoueACetteDate(cm.EquipeAway, dateDemain);

                        // When none of the six lookups finds a match, cm keeps its date and only
                        // AjouterMatch runs.
                        if (matchA != null || matchB != null || matchC != null || matchD != null || matchE != null || matchF != null)
                        {
                            // First case: cm's day is free for both teams and only the adjacent
                            // days clash.
                            if(matchA == null && matchB == null)
                            {
                                bool trouve = false;
                                // Offsets run from -_delaiMaxAvant - 1 up to _delaiMaxApres. The
                                // first pass tests the neighbours of the original date and counts
                                // as offset 0 if they pass. Each failed pass moves to the next
                                // offset, skipping 0 and any day not after
                                // Partie_Memoire.DateActuelle. Example with _delaiMaxAvant 2,
                                // _delaiMaxApres 3 and cm two days after DateActuelle: -3 is used
                                // as 0, -2 lands on DateActuelle and is skipped, then -1, 1, 2 and
                                // 3 are tried.
                                delaiAAjouter = -_delaiMaxAvant - 1;

                                while (!trouve && delaiAAjouter <= _delaiMaxApres)
                                {
                                    
                                    bool tousLesMatchsPeuventEtreDecales = true;
                                    bool tousLesMatchsPeuventEtreDecalesFacilement = true;

                                    // Neighbours are tested in the order C, E, D, F, and testing
                                    // stops at the first one that outranks cm. Matches before cm
                                    // are probed one and two days earlier than their own date, and
                                    // matches after cm one and two days later.
                                    TesterSiLeMatchPeutEtreDecale(matchC, priorite, -1, -2, ref tousLesMatchsPeuventEtreDecales, ref tousLesMatchsPeuventEtreDecalesFacilement);

                                    if (tousLesMatchsPeuventEtreDecales)
                                    {
                                        TesterSiLeMatchPeutEtreDecale(matchE, priorite, -1, -2, ref tousLesMatchsPeuventEtreDecales, ref tousLesMatchsPeuventEtreDecalesFacilement);
                                    }

                                    if (tousLesMatchsPeuventEtreDecales)
                                    {
                                        TesterSiLeMatchPeutEtreDecale(matchD, priorite, 1, 2, ref tousLesMatchsPeuventEtreDecales, ref tousLesMatchsPeuventEtreDecalesFacilement);
                                    }

                                    if (tousLesMatchsPeuventEtreDecales)
                                    {
                                        TesterSiLeMatchPeutEtreDecale(matchF, priorite, 1, 2, ref tousLesMatchsPeuventEtreDecales, ref tousLesMatchsPeuventEtreDecalesFacilement);
                                    }

                                    // Every neighbour can move, so all are shifted away from cm,
                                    // and cm takes the offset being tested.
                                    if (tousLesMatchsPeuventEtreDecales && matchA == null && matchB == null)
                                    {
                                        // An offset below -_delaiMaxAvant can only be the first
                                        // pass, which tested the original date, so cm stays where
                                        // it was.
                                        if (delaiAAjouter < -_delaiMaxAvant)
                                        {
                                            delaiAAjouter = 0;
                                        }
                                        // cm takes the tested day first, so the neighbours moved below keep off it.
                                        cm.DateDuMatch = cm.DateDuMatch.AddDays(delaiAAjouter);
                                        // Reset so that the AddDays after the loop doesn't shift
                                        // cm a second time.
                                        delaiAAjouter = 0;
                                        if (matchC != null)
                                        {
                                            // Neighbours before cm are pushed one more day back
                                            // and those after one more day forward. DecalerUnMatch
                                            // steps over cm's already updated day.
                                            DecalerUnMatch(matchC, -1, cm);
                                        }
                                        if (matchE != null)
                                        {
                                            DecalerUnMatch(matchE, -1, cm);
                                        }
                                        if (matchD != null)
                                        {
                                            DecalerUnMatch(matchD, 1, cm);
                                        }
                                        if (matchF != null)
                                        {
                                            DecalerUnMatch(matchF, 1, cm);
                                        }
                                        trouve = true;
                                    }
                                    else
                                    {
                                        // Offset 0 is skipped because the original date has
                                        // already failed. Days not after DateActuelle are skipped,
                                        // so a shifted date never lands on or before it.
                                        delaiAAjouter++;
                                        while (delaiAAjouter == 0 || (cm.DateDuMatch.AddDays(delaiAAjouter) <= Partie_Memoire.DateActuelle))
                                        {
                                            delaiAAjouter++;
                                        }

                                        if (trouve == false)
                                        {
                                            // All six lookups are redone around the candidate day.
                                            // A candidate where A or B is set fails the next pass
                                            // without shifting anything.
                                            dateHier = cm.DateDuMatch.AddDays(delaiAAjouter - 1);
                                            dateDemain = cm.DateDuMatch.AddDays(delaiAAjouter + 1);
                                            matchA = EstCeQueLEquipeJoueACetteDate(cm.EquipeHome, cm.DateDuMatch.AddDays(delaiAAjouter));
                                            matchB = EstCeQueLEquipeJoueACetteDate(cm.EquipeAway, cm.DateDuMatch.AddDays(delaiAAjouter));

                                            matchC = EstCeQueLEquipeJoueACetteDate(cm.EquipeHome, dateHier);
                                            matchD = EstCeQueLEquipeJoueACetteDate(cm.EquipeHome, dateDemain);
                                            matchE = EstCeQueLEquipeJoueACetteDate(cm.EquipeAway, dateHier);
                                            matchF = EstCeQueLEquipeJoueACetteDate(cm.EquipeAway, dateDemain);
                                        }
                                    }
                                }

                                // When no offset worked, cm keeps its original date even though a
                                // neighbour still clashes.
                                if (!trouve)
                                {
                                    delaiAAjouter = 0;
                                }
                                cm.DateDuMatch = cm.DateDuMatch.AddDays(delaiAAjouter);
                            }
                            else
                            {
                                // Second case: a team already plays on cm's day. Both same-day
                                // matches are tested for a move of two and three days later, and
                                // the higher of their priorities goes into prioriteMax.
                                byte prioriteMax = 0;
                                byte prioriteDuMatch = 0;

                                bool tousLesMatchsPeuventEtreDecales = true;
                                bool tousLesMatchsPeuventEtreDecalesFacilement = true;
                                bool toutesLesEquipesSontDisponibles = true;

                                TesterSiLeMatchPeutEtreDecale(matchA, priorite, 2, 3, ref tousLesMatchsPeuventEtreDecales, ref tousLesMatchsPeuventEtreDecalesFacilement);

                                if (tousLesMatchsPeuventEtreDecales)
                                {
                                    TesterSiLeMatchPeutEtreDecale(matchB, priorite, 2, 3, ref tousLesMatchsPeuventEtreDecales, ref tousLesMatchsPeuventEtreDecalesFacilement);
                                }

                                // This result stays fixed for the whole search below. It is false
                                // once a same-day match outranks cm.
                                toutesLesEquipesSontDisponibles &= tousLesMatchsPeuventEtreDecales;

                                if (matchA != null)
                                {
                                    if ((prioriteDuMatch = RechercherLaPrioriteDumatch(matchA)) > prioriteMax)
                                    {
                                        prioriteMax = prioriteDuMatch;
                                    }
                                }

                                if (matchB != null)
                                {
                                    if ((prioriteDuMatch = RechercherLaPrioriteDumatch(matchB)) > prioriteMax)
                                    {
                                        prioriteMax = prioriteDuMatch;
                                    }
                                }

                                byte prioriteDuMatchAPlacer = 0;

                                // If a same-day match ranks at least as high as cm, cm is the one
                                // that must move. Otherwise the else branch moves the same-day
                                // matches and cm keeps its day. Example: cm at priority 3 against
                                // A at priority 1 with no B gives prioriteMax 1, which is below 3,
                                // so A is moved.
                                if (prioriteMax >=(prioriteDuMatchAPlacer = RechercherLaPrioriteDumatch(cm)) || tousLesMatchsPeuventEtreDecales == false)
                                {
                                    bool trouve = false;
                                    delaiAAjouter = -_delaiMaxAvant - 1;

                                    // Uses the same offset walk as the first case, but
                                    // toutesLesEquipesSontDisponibles was fixed beforehand. When
                                    // it is false, no pass can succeed and the loop runs on to
                                    // _delaiMaxApres.
                                    while (!trouve && delaiAAjouter <= _delaiMaxApres)
                                    {
                                        tousLesMatchsPeuventEtreDecales = true;
                                        tousLesMatchsPeuventEtreDecalesFacilement = true;

                                        TesterSiLeMatchPeutEtreDecale(matchC, priorite, -1, -2, ref tousLesMatchsPeuventEtreDecales, ref tousLesMatchsPeuventEtreDecalesFacilement);

                                        if (tousLesMatchsPeuventEtreDecales)
                                        {
                                            TesterSiLeMatchPeutEtreDecale(matchE, priorite, -1, -2, ref tousLesMatchsPeuventEtreDecales, ref tousLesMatchsPeuventEtreDecalesFacilement);
                                        }

                                        if (tousLesMatchsPeuventEtreDecales)
                                        {
                                            TesterSiLeMatchPeutEtreDecale(matchD, priorite, 1, 2, ref tousLesMatchsPeuventEtreDecales, ref tousLesMatchsPeuventEtreDecalesFacilement);
                                        }

                                        if (tousLesMatchsPeuventEtreDecales)
                                        {
                                            TesterSiLeMatchPeutEtreDecale(matchF, priorite, 1, 2, ref tousLesMatchsPeuventEtreDecales, ref tousLesMatchsPeuventEtreDecalesFacilement);
                                        }

                                        if (tousLesMatchsPeuventEtreDecales && toutesLesEquipesSontDisponibles)
                                        {
                                            if (prioriteMax < prioriteDuMatchAPlacer)
                                            {
                                                if (matchC != null)
                                                {
                                                    DecalerUnMatch(matchC, -1, cm);
                                                }
                                                if (matchE != null)
                                                {
                                                    DecalerUnMatch(matchE, -1, cm);
                                                }
                                                if (matchD != null)
                                                {
                                                    DecalerUnMatch(matchD, 1, cm);
                                                }
                                                if (matchF != null)
                                                {
                                                    DecalerUnMatch(matchF, 1, cm);
                                                }
                                            }

                                            // A same-day match that ranks at least as high as cm
                                            // stays put. Setting int.MaxValue ends the loop with
                                            // trouve false, so cm's date is chosen by
                                            // RechercherLaPremiereDateDisponiblePourJouer starting
                                            // from its unchanged date.
                                            if (prioriteMax >= prioriteDuMatchAPlacer)
                                            {
                                                trouve = false;
                                                delaiAAjouter = int.MaxValue;
                                            }
                                            else
                                            {
                                                if (matchB != null)
                                                {
                                                    DecalerUnMatch(matchE, 1, cm);
                                                }

                                                if (matchA != null)
                                                {
                                                    DecalerUnMatch(matchC, 1, cm);
                                                }

                                                CalendrierMatch matchAAVerifier1;
                                                CalendrierMatch matchAAVerifier2;

                                                matchAAVerifier1 = EstCeQueLEquipeJoueACetteDate(cm.EquipeHome, cm.DateDuMatch);
                                                matchAAVerifier2 = EstCeQueLEquipeJoueACetteDate(cm.EquipeAway, cm.DateDuMatch);

                                                if ((matchAAVerifier1 == null || matchAAVerifier1.IdMatch == cm.IdMatch) && (matchAAVerifier2 == null || matchAAVerifier2.IdMatch == cm.IdMatch))
                                                {
                                                    delaiAAjouter = 0;
                                                    trouve = true;
                                                }
                                                else
                                                {
                                                    trouve = false;
                                                    delaiAAjouter = int.MaxValue;
                                                }
                                            }
                                        }
                                        else
                                        {
                                            // Same stepping rule as in the first case: offset 0
                                            // and days not after DateActuelle are skipped.
                                            delaiAAjouter++;
                                            while (delaiAAjouter == 0 || (cm.DateDuMatch.AddDays(delaiAAjouter) <= Partie_Memoire.DateActuelle))
                                            {
                                                delaiAAjouter++;
                                            }

                                            if (trouve == false)
                                            {
                                                dateHier = cm.DateDuMatch.AddDays(delaiAAjouter - 1);
                                                dateDemain = cm.DateDuMatch.AddDays(delaiAAjouter + 1);
                                                matchA = EstCeQueLEquipeJoueACetteDate(cm.EquipeHome, cm.DateDuMatch.AddDays(delaiAAjouter));
                                                matchB = EstCeQueLEquipeJoueACetteDate(cm.EquipeAway, cm.DateDuMatch.AddDays(delaiAAjouter));

                                                matchC = EstCeQueLEquipeJoueACetteDate(cm.EquipeHome, dateHier);
                                                matchD = EstCeQueLEquipeJoueACetteDate(cm.EquipeHome, dateDemain);
                                                matchE = EstCeQueLEquipeJoueACetteDate(cm.EquipeAway, dateHier);
                                                matchF = EstCeQueLEquipeJoueACetteDate(cm.EquipeAway, dateDemain);
                                            }
                                        }
                                    }

                                    // When unresolved, cm takes the first day free for both teams
                                    // from its current date onwards, with removable clashes
                                    // deleted. Adjacent days are not checked on that path.
                                    if (!trouve)
                                    {
                                        cm.DateDuMatch = RechercherLaPremiereDateDisponiblePourJouer(cm);
                                    }
                                    else
                                    {
                                        // The chosen day is checked again because the moves above
                                        // may have put another match on it. If so, the free-day
                                        // search decides instead.
                                        CalendrierMatch matchAAVerifier1;
                                        CalendrierMatch matchAAVerifier2;

                                        matchAAVerifier1 = EstCeQueLEquipeJoueACetteDate(cm.EquipeHome, cm.DateDuMatch.AddDays(delaiAAjouter));
                                        matchAAVerifier2 = EstCeQueLEquipeJoueACetteDate(cm.EquipeAway, cm.DateDuMatch.AddDays(delaiAAjouter));

                                        if ((matchAAVerifier1 != null && matchAAVerifier1.IdMatch != cm.IdMatch) || (matchAAVerifier2 != null && matchAAVerifier2.IdMatch != cm.IdMatch))
                                        {
                                            cm.DateDuMatch = RechercherLaPremiereDateDisponiblePourJouer(cm);
                                        }
                                        else
                                        {
                                            cm.DateDuMatch = cm.DateDuMatch.AddDays(delaiAAjouter);
                                        }

                                    }
                                }
                                else
                                {
                                    // cm outranks every same-day match. Those matches are moved,
                                    // starting two days after their own date, or deleted if
                                    // removable, and cm keeps its day. Clashes on adjacent days
                                    // are left as they are.
                                    if (matchA != null)
                                    {
                                        DecalerUnMatch(matchA, 2, cm);
                                    }
                                    if (matchB != null)
                                    {
                                        DecalerUnMatch(matchB, 2, cm);
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        // The instance allows back-to-back days, so only same-day clashes count.
                        cm.DateDuMatch = RechercherLaPremiereDateDisponiblePourJouer(cm);
                    }
                }
                else
                {
                    // The caller allowed back-to-back days for this call, so only same-day clashes
                    // count.
                    cm.DateDuMatch = RechercherLaPremiereDateDisponiblePourJouer(cm);
                }

                // Files cm under both teams with its final date so that later calls treat that day
                // as taken.
                AjouterMatch(cm);
            }
            catch (Exception ex)
            {
                Monitoring.Exception(ex, GetType() + " > " + MethodInfoHelper.GetCurrentMethod(), Partie_Memoire.DateActuelle);
            }
        }

        /// <summary>
        /// Walks forward day by day from cm.DateDuMatch until neither team has another match that
        /// day, or until every such match is removable and gets deleted. cm's own entry is ignored
        /// by IdMatch, and only the first match per team and day is looked at. The starting date is
        /// tried even when it is not after DateActuelle, while later candidates must be after it.
        /// The loop has no cap: the cache doesn't grow during the walk, so a free day exists past
        /// its last match.
        /// </summary>
        DateTime RechercherLaPremiereDateDisponiblePourJouer(CalendrierMatch cm)
        {
            int delaiAAjouter = 0;
            bool trouve = false;
            DateTime dateProposable = cm.DateDuMatch;
            CalendrierMatch match1 = EstCeQueLEquipeJoueACetteDate(cm.EquipeHome, cm.DateDuMatch);
            CalendrierMatch match2 = EstCeQueLEquipeJoueACetteDate(cm.EquipeAway, cm.DateDuMatch);

            while (!trouve)
            {
                int nbMatchsSupprimables = 0;
                int nbMatchsAnalyses = 0;

                if (match1 != null)
                {
                    if (match1.IdMatch == cm.IdMatch)
                    {
                        match1 = null;
                    }
                    else
                    {
                        nbMatchsAnalyses++;
                        if(EstCeQueLeMatchEstSupprimable(match1))
                        {
                            nbMatchsSupprimables++;
                        }
                    }
                }

                if (match2 != null)
                {
                    if (match2.IdMatch == cm.IdMatch)
                    {
                        match2 = null;
                    }
                    else
                    {
                        nbMatchsAnalyses++;
                        if (EstCeQueLeMatchEstSupprimable(match2))
                        {
                            nbMatchsSupprimables++;
                        }
                    }
                }

                if (nbMatchsAnalyses == 0)
                {
                    //date libre pour les deux équipes
                    //Dans ce cas, le match peut avoir lieu à cette date !
                    trouve = true;
                }
                else
                {
                    // Every clash is removable, so both are deleted with cm passed as the cause
                    // and the day is taken.
                    if (nbMatchsAnalyses == nbMatchsSupprimables)
                    {
                        if (match1 != null)
                        {
                            SupprimerUnMatch(match1, cm);
                        }
                        if (match2 != null)
                        {
                            SupprimerUnMatch(match2, cm);
                        }
                        trouve = true;
                    }
                    else
                    {
                        // Example: with cm on day 5 and DateActuelle on day 8, offsets 1, 2 and 3
                        // are skipped, so the next candidate is day 9.
                        delaiAAjouter++;
                        //Dans la régle on pourrait jouer 2 jours de suite. On examine donc tous les jours possibles pour tous les matchs
                        while (delaiAAjouter == 0 || (cm.DateDuMatch.AddDays(delaiAAjouter) <= Partie_Memoire.DateActuelle))
                        {
                            delaiAAjouter++;
                        }

                        if (!trouve)
                        {
                            dateProposable = cm.DateDuMatch.AddDays(delaiAAjouter);
                            match1 = EstCeQueLEquipeJoueACetteDate(cm.EquipeHome, dateProposable);
                            match2 = EstCeQueLEquipeJoueACetteDate(cm.EquipeAway, dateProposable);
                        }
                    }
                }
            }
            return dateProposable;
        }

        /// <summary>
        /// Moves match by nb_jours_a_tester days, earlier when negative, or deletes it if it is
        /// removable. A candidate day fails while either team has another match on it, on the day
        /// before or on the day after. A failure moves one day later, never onto offset 0, and a
        /// candidate landing on cm's day jumps two days further. Example: match on day 20, cm on
        /// day 21, start at -1. Day 19 fails, offset 0 is skipped, offset 1 lands on day 21, so day
        /// 23 is tested next.
        /// </summary>
        void DecalerUnMatch(CalendrierMatch match, int nb_jours_a_tester, CalendrierMatch cm)
        {
            if (EstCeQueLeMatchEstSupprimable(match))
            {
                SupprimerUnMatch(match, cm);
            }
            else
            {
                // Offsets are capped at 15. Reaching 15, even on a clear day, or jumping past it
                // hands over to RechercherLaPremiereDateDisponiblePourJouer for match, which may
                // delete removable clashes.
                int nbJoursMaxPourTentative = 15;
                DateTime dateProposable = match.DateDuMatch.AddDays(nb_jours_a_tester);
                CalendrierMatch m = null;

                // Both teams are checked on the candidate day and on the days on either side of
                // it. A hit on match itself is ignored by IdMatch.
                while ((((m = EstCeQueLEquipeJoueACetteDate(match.EquipeHome, match.DateDuMatch.AddDays(nb_jours_a_tester))) != null && m.IdMatch != match.IdMatch)
                    || ((m = EstCeQueLEquipeJoueACetteDate(match.EquipeHome, match.DateDuMatch.AddDays(nb_jours_a_tester + 1))) != null && m.IdMatch != match.IdMatch)
                    || ((m = EstCeQueLEquipeJoueACetteDate(match.EquipeAway, match.DateDuMatch.AddDays(nb_jours_a_tester))) != null && m.IdMatch != match.IdMatch)
                    || ((m = EstCeQueLEquipeJoueACetteDate(match.EquipeAway, match.DateDuMatch.AddDays(nb_jours_a_tester + 1))) != null && m.IdMatch != match.IdMatch)
                    || ((m = EstCeQueLEquipeJoueACetteDate(match.EquipeHome, match.DateDuMatch.AddDays(nb_jours_a_tester - 1))) != null && m.IdMatch != match.IdMatch)
                    || ((m = EstCeQueLEquipeJoueACetteDate(match.EquipeAway, match.DateDuMatch.AddDays(nb_jours_a_tester - 1))) != null && m.IdMatch != match.IdMatch))
                    && nb_jours_a_tester < nbJoursMaxPourTentative)
                {
                    nb_jours_a_tester++;
                    if (nb_jours_a_tester == 0)
                    {
                        nb_jours_a_tester++;
                    }

                    dateProposable = match.DateDuMatch.AddDays(nb_jours_a_tester);
                    // Compared by calendar day, so the time of day doesn't matter.
                    if (dateProposable.Day == cm.DateDuMatch.Day && dateProposable.Month == cm.DateDuMatch.Month && dateProposable.Year == cm.DateDuMatch.Year)
                    {
                        nb_jours_a_tester += 2;
                        dateProposable = match.DateDuMatch.AddDays(nb_jours_a_tester);
                    }
                }

                if (nb_jours_a_tester >= nbJoursMaxPourTentative)
                {
                    dateProposable = RechercherLaPremiereDateDisponiblePourJouer(match);
                }

                // The move is done by the service call. _matchs is not changed here, so the cache
                // sees the new date only through this same object.
                Calendrier_SVC.DecalerUnMatch(match, dateProposable, cm);
            }
        }

        /// <summary>
        /// Clears tousLesMatchsPeuventEtreDecales when match outranks priorite, and a null match
        /// changes nothing. For a match that doesn't outrank,
        /// tousLesMatchsPeuventEtreDecalesFacilement is cleared unless both of its teams are free,
        /// or have only removable matches, at the match date plus jour_test and plus jour_test_2.
        /// Neither flag is ever set back to true, so DeterminerDateDuMatch resets both before each
        /// run of tests.
        /// </summary>
        void TesterSiLeMatchPeutEtreDecale(CalendrierMatch match, byte priorite, int jour_test, int jour_test_2, ref bool tousLesMatchsPeuventEtreDecales, ref bool tousLesMatchsPeuventEtreDecalesFacilement)
        {
            if (match != null)
            {
                if (RechercherLaPrioriteDumatch(match) > priorite)
                {
                    tousLesMatchsPeuventEtreDecales = false;
                }
                else
                {
                    CalendrierMatch m = null;

                    if(!_matchs.ContainsKey(match.EquipeHome))
                    {
                        _matchs.Add(match.EquipeHome, Calendrier_SVC.RechercherTousLesMatchsNonJouesDesEquipes(new List<int> { match.EquipeHome }));
                    }

                    if (!_matchs.ContainsKey(match.EquipeAway))
                    {
                        _matchs.Add(match.EquipeAway, Calendrier_SVC.RechercherTousLesMatchsNonJouesDesEquipes(new List<int> { match.EquipeAway }));
                    }

                    // Checks run in this order: home team at jour_test, then at jour_test_2, then
                    // the away team at the same two days. The first clash with a non-removable
                    // match falls through and clears the flag.
                    if ((m = EstCeQueLEquipeJoueACetteDate(match.EquipeHome, match.DateDuMatch.AddDays(jour_test))) == null || EstCeQueLeMatchEstSupprimable(m))
                    {
                        if ((m = EstCeQueLEquipeJoueACetteDate(match.EquipeHome, match.DateDuMatch.AddDays(jour_test_2))) == null || EstCeQueLeMatchEstSupprimable(m))
                        {
                            if ((m = EstCeQueLEquipeJoueACetteDate(match.EquipeAway, match.DateDuMatch.AddDays(jour_test))) == null || EstCeQueLeMatchEstSupprimable(m))
                            {
                                if ((m = EstCeQueLEquipeJoueACetteDate(match.EquipeAway, match.DateDuMatch.AddDays(jour_test_2))) == null || EstCeQueLeMatchEstSupprimable(m))
                                {
                                    return;
                                }
                            }
                        }
                    }

                    tousLesMatchsPeuventEtreDecalesFacilement = false;
                }
            }
        }

        /// <summary>
        /// The priority comes from the rules of the match's competition, with the phase looked up
        /// by its id. A match without a positive competition id and phase id gets 0, so it never
        /// outranks anything in TesterSiLeMatchPeutEtreDecale.
        /// </summary>
        byte RechercherLaPrioriteDumatch(CalendrierMatch match)
        {
            if (match.IdCompetition > 0 && match.IdPhase > 0)
            {
                return Competitions_SVC.RechercherCompetitionParId(match.IdCompetition).Regles.RechercherPhaseDepuisId(match.IdPhase, true).PrioriteDesMatchs;
            }
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// Drops match from both teams' cached lists, then deletes it through Calendrier_SVC
        /// together with the match that caused the deletion. Because the cache is updated first,
        /// the match is already gone from lookups if the service call throws and the exception is
        /// logged.
        /// </summary>
        void SupprimerUnMatch(CalendrierMatch match, CalendrierMatch matchQuiCauseLaSuppression)
        {
            try
            {
                if (_matchs.ContainsKey(match.EquipeHome))
                {
                    _matchs[match.EquipeHome].Remove(match);
                }
                if (_matchs.ContainsKey(match.EquipeAway))
                {
                    _matchs[match.EquipeAway].Remove(match);
                }

                Calendrier_SVC.SupprimerUnMatch(match, matchQuiCauseLaSuppression);
            }
            catch (Exception ex)
            {
                Monitoring.Exception(ex, GetType() + " > " + MethodInfoHelper.GetCurrentMethod(), Partie_Memoire.DateActuelle);
            }
        }
        /// <summary>
        /// A match whose Type_competition equals 2 is deleted instead of moved wherever it clashes.
        /// </summary>
        bool EstCeQueLeMatchEstSupprimable(CalendrierMatch match)
        {
            return match.Type_competition == 2;
        }

        /// <summary>
        /// Counts the non-null matches that would have to be moved. Removable entries are set to
        /// null in the caller's list, so that list is changed in place.
        /// </summary>
        int CompterLesMatchsADecaler(List<CalendrierMatch> matchs)
        {
            int nbDecalable = 0;

            for (int d = 0; d < matchs.Count; d++)
            {
                if (matchs[d] != null)
                {
                    if (EstCeQueLeMatchEstSupprimable(matchs[d]))
                    {
                        matchs[d] = null;
                        continue;
                    }
                    else
                    {
                        nbDecalable++;
                    }
                }
            }

            return nbDecalable;
        }

        /// <summary>
        /// Returns the team's first cached match on the same calendar day as date_a_chercher,
        /// ignoring times, or null if there is none. A team not yet cached is fetched from the
        /// service once, and an empty result is kept, so the team isn't fetched again.
        /// </summary>
        CalendrierMatch EstCeQueLEquipeJoueACetteDate(int id_equipe, DateTime date_a_chercher)
        {
            if (!_matchs.ContainsKey(id_equipe))
            {
                _matchs.Add(id_equipe, Calendrier_SVC.RechercherTousLesMatchsNonJouesDesEquipes(new List<int> { id_equipe }));
            }

            return _matchs[id_equipe].Where(u => u.DateDuMatch.Day == date_a_chercher.Day && u.DateDuMatch.Month == date_a_chercher.Month && u.DateDuMatch.Year == date_a_chercher.Year).FirstOrDefault();
        }
    }
}
