/*
 * Builds single-match competition records and cumulative competition leaderboards from per-match
 * player statistics. RechercherLesMeilleuresStatistiquesDUneCompetitionSurUnMatch is the core
 * scan: it groups match lines by competition and phase and, for each of sixteen categories, keeps
 * every player who reached that group's highest value. The other record methods fold those lines
 * into RecordsCompetition objects, then either merge them with records loaded through
 * Records_Competitions_DAO or, at season end, compare them with stored records and persist the
 * winners. RechercherLesTotauxDUneCompetition adds current-season lines to archived per-player
 * totals and keeps the top players per category, per phase and for the whole competition. Each
 * method with a try block reports caught exceptions through Monitoring.Exception instead of
 * rethrowing, so callers get whatever was built before the failure.
 */
using LibMETIER.Statistiques;
using LibMETIER.Statistiques.Totaux;
using LibSVC.Competitions;
using System;
using System.Collections.Generic;
using System.Linq;
using LibDAO.Statistiques;
using LibMEMOIRE.Partie;
using LibTRANSVERSE.Helper;
using LibMETIER.Competitions;

namespace LibSVC.Statistiques
{
    /// <summary>
    /// Stateless static service: every method works only on its arguments and on data read or
    /// written through the DAO and SVC classes it calls, so calls need no particular order.
    /// </summary>
    public class Records_Competitions_SVC
    {
        /// <summary>
        /// Prefix for the location string passed to Monitoring.Exception, combined with the method
        /// name as "Records_Competitions_SVC &gt; method".
        /// </summary>
        static private string nomClasse = "Records_Competitions_SVC";

		#region Récupération des records des compétitions

		/// <summary>
		/// Retourne les records obtenus dans une competition sur un match y compris pour la saison actuelle (compte des matchs comme une saison)
		/// </summary>
		/// <param name="competition"></param>
		/// <param name="recordsSaisonActuelle"></param>
		/// <param name="_stats"></param>
		/// <param name="recordsAPrendre"></param>
		/// <returns></returns>
		public static List<RecordsCompetition> RechercherLesRecordsDeLaCompetitionSurUnMatch(Competition competition, out List<RecordsCompetition> recordsSaisonActuelle, List<TupleStatsAndDatePlayer> _stats = null, byte[] recordsAPrendre = null)
        {
            // Created before the try block so the method returns a list, possibly partial, even
            // when a step below throws.
            List<RecordsCompetition> listeRecordsGlobaux = new List<RecordsCompetition>();
	        // An out parameter must be assigned on every path, so it is set before anything that
	        // can throw; after an exception it keeps only the phases processed so far.
	        recordsSaisonActuelle = new List<RecordsCompetition>();

            try
            {
                // Stored records for every phase of the competition, one RecordsCompetition per
                // phase that has at least one stored record.
                List<RecordsCompetition> liste = RechercherLesRecordsDeLaCompetitionSurUnMatchEnBase(competition.Id, recordsAPrendre);
                // Best current lines for all phases at once, using the phase argument 255; the
                // result is split by IdPhase below. When _stats is given it is used as is, without
                // the CHAMPIO filter that applies when the lines are loaded from the DAO.
                List<StatistiquesRecordJoueur> liste2 = RechercherLesMeilleuresStatistiquesDUneCompetitionSurUnMatch(competition.Id, 255, _stats, recordsAPrendre);
                
                // Output follows the phase order in the competition rules, so both lists hold
                // exactly one entry per rule phase. Stored records whose phase is not among
                // ListePhases are not returned.
                for (int i = 0; i < competition.Regles.ListePhases.Count; i++)
                {
                    // Starts empty, so a rule phase with no current lines still yields an entry in
                    // both output lists.
                    var act = new RecordsCompetition(competition.Id, competition.Regles.ListePhases[i].Id);

                    // Only lines of this phase feed the current-season object; lines of other
                    // competitions or of phases not in the rules are ignored.
                    var tmp = liste2.Where(u => u.IdPhase == competition.Regles.ListePhases[i].Id).ToList();
                    for (int j = 0; j < tmp.Count; j++)
                    {
                        act.UpdateUnRecord(tmp[j]);
                    }

                    // The current-season object is added before it is merged, so the caller also
                    // receives the season-only records for each phase.
                    recordsSaisonActuelle.Add(act);

                    // At most one stored object exists per phase because the DAO results are
                    // grouped by IdPhase.
                    var globalTmp = liste.Where(u => u.IdPhase == competition.Regles.ListePhases[i].Id).FirstOrDefault();

                    if (globalTmp != null)
                    {
                        // MergerLesRecords is called on the stored object itself, so the returned
                        // global list holds that changed instance, not a copy.
                        globalTmp.MergerLesRecords(act);
                        listeRecordsGlobaux.Add(globalTmp);
                    }
                    else
                    {
                        // No stored record for this phase: the season records become the global
                        // records, and the same instance is in both output lists.
                        listeRecordsGlobaux.Add(act);
                    }
                }
            }
            catch (Exception ex)
            {
                // The exception is logged and not rethrown; callers cannot tell a partial result
                // from a complete one.
                Monitoring.Exception(ex, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod("RechercherLesRecordsDeLaCompetitionSurUnMatch"), Partie_Memoire.DateActuelle);
            }

            return listeRecordsGlobaux;
        }

		/// <summary>
		/// Retourne les records d'une competition sur une phase donnée, fusionnés avec ceux de la saison en cours
		/// </summary>
		/// <param name="id_competition"></param>
		/// <param name="id_phase"></param>
		/// <param name="recordsSaisonEnCours">renseigner seulement si il s'agit des records actifs en cours la saison dernière ou d'une actuelle et archivée</param>
		/// <returns></returns>
		public static RecordsCompetition RechercherLesRecordsDeLaCompetitionSurUnMatch(int id_competition, int id_phase, RecordsCompetition recordsSaisonEnCours, byte[] recordsAPrendre = null)
		{
			// Called outside the try block. The private loader has its own catch and returns the
			// object it created before its try, so a DAO failure gives an empty RecordsCompetition
			// here rather than an exception.
			var recordsGlob = RechercherLesRecordsDeLaCompetitionSurUnMatchEnBase(id_competition, id_phase, recordsAPrendre);

			try
			{
				// Merges the supplied season records into the stored ones; if this throws, the
				// stored records are returned as loaded, without the season values.
				recordsGlob.MergerLesRecords(recordsSaisonEnCours);
			}
			catch (Exception ex)
			{
				Monitoring.Exception(ex, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod("RechercherLesRecordsDeLaCompetitionSurUnMatch"), Partie_Memoire.DateActuelle);
			}

			return recordsGlob;
		}

        /// <summary>
        /// Retourne les records obtenus dans une competition sur un match de la saison en cours
        /// </summary>
        /// <param name="id_competition"></param>
        /// <param name="id_phase"></param>
        /// <returns></returns>
        public static List<RecordsCompetition> RechercherLesRecordsDeLaCompetitionSurUnMatchDeLaSaison(int id_competition, int id_phase, List<TupleStatsAndDatePlayer> _statistiques = null, byte[] recordsAPrendre = null)
        {
            // One RecordsCompetition per distinct (competition, phase) pair found in the best
            // lines, in order of first appearance.
            List<RecordsCompetition> liste = new List<RecordsCompetition>();

            try
            {
                // With the phase argument at 255 and a list covering several competitions, the
                // result can hold lines for several competitions and phases, which is why the
                // grouping below keys on both ids.
                List<StatistiquesRecordJoueur> records = RechercherLesMeilleuresStatistiquesDUneCompetitionSurUnMatch(id_competition, id_phase, _statistiques, recordsAPrendre);

                for (int i = 0; i < records.Count; i++)
                {
                    // Linear search for an existing object for this pair; -1 means no object yet
                    // for this competition and phase.
                    var index = liste.FindIndex(u => u.IdCompetition == records[i].IdCompetition && u.IdPhase == records[i].IdPhase);

                    // Example: lines (competition 3, phase 1), (3, 1), (3, 2) give two objects,
                    // the first updated twice and the second once.
                    if (index == -1)
                    {
                        var tmp = new RecordsCompetition(records[i].IdCompetition, records[i].IdPhase);
                        tmp.UpdateUnRecord(records[i]);
                        liste.Add(tmp);
                    }
                    else
                    {
                        liste[index].UpdateUnRecord(records[i]);
                    }
                }
            }
            catch (Exception ex)
            {
                Monitoring.Exception(ex, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod("RechercherLesRecordsDeLaCompetitionSurUnMatchDeLaSaison"), Partie_Memoire.DateActuelle);
            }

            return liste;
        }

        /// <summary>
        /// Recherche dans la base les records d'une competition sur une phase
        /// </summary>
        /// <param name="id_competition"></param>
        /// <param name="id_phase"></param>
        /// <returns></returns>
        private static RecordsCompetition RechercherLesRecordsDeLaCompetitionSurUnMatchEnBase(int id_competition, int id_phase, byte[] recordsAPrendre = null)
        {
            // Created before the try, so the caller always gets an object for the requested pair,
            // empty when the DAO returns nothing or throws.
            RecordsCompetition liste = new RecordsCompetition(id_competition, id_phase);

            try
            {
                // recordsAPrendre is forwarded unchanged; null is passed through to the DAO as is.
                List<StatistiquesRecordJoueur> records = Records_Competitions_DAO.RechercherTousLesRecordsDUneCompetitionSurUnMatch(id_competition, id_phase, recordsAPrendre);

                // Each stored line is handed to UpdateUnRecord in the order the DAO returns them.
                for (int i = 0; i < records.Count; i++)
                {
                    liste.UpdateUnRecord(records[i]);
                }
            }
            catch (Exception ex)
            {
                Monitoring.Exception(ex, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod("RechercherLesRecordsDeLaCompetitionSurUnMatchEnBase"), Partie_Memoire.DateActuelle);
            }

            return liste;
        }

        /// <summary>
        /// Recherche dans la base les records d'une competition, regroupés par phase
        /// </summary>
        /// <param name="id_competition"></param>
        /// <returns></returns>
        public static List<RecordsCompetition> RechercherLesRecordsDeLaCompetitionSurUnMatchEnBase(int id_competition, byte[] recordsAPrendre = null)
        {
            // Stays empty when the competition has no stored records or the DAO call throws.
            List<RecordsCompetition> liste = new List<RecordsCompetition>();

            try
            {
                // Stored lines of every phase are grouped by IdPhase, so each phase appears once
                // whatever the number of record types and holders it has.
                var tmp = Records_Competitions_DAO.RechercherTousLesRecordsDUneCompetitionSurUnMatch(id_competition, recordsAPrendre).GroupBy(u => u.IdPhase).Select(u => new { Phase = u.Key, Liste = u.ToList()}).ToList();

                for (int j = 0; j < tmp.Count; j++)
                {
                    // Phases without any stored record produce no object at all, unlike the
                    // per-phase overload that always returns one.
                    var rec = new RecordsCompetition(id_competition, tmp[j].Phase);

                    for (int i = 0; i < tmp[j].Liste.Count; i++)
                    {
                        rec.UpdateUnRecord(tmp[j].Liste[i]);
                    }

                    liste.Add(rec);
                }
            }
            catch (Exception ex)
            {
                Monitoring.Exception(ex, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod("RechercherLesRecordsDeLaCompetitionSurUnMatchEnBase"), Partie_Memoire.DateActuelle);
            }

            return liste;
        }

        /// <summary>
        /// Recherche les meilleurs stats pour chaque records sur une compétition et une phase. Tous les records sont retournés.
        /// </summary>
        /// <param name="id_competition"></param>
        /// <param name="id_phase"></param>
        /// <param name="_statistiques"></param>
        /// <param name="recordsAPrendre"></param>
        /// <returns></returns>
        public static List<StatistiquesRecordJoueur> RechercherLesMeilleuresStatistiquesDUneCompetitionSurUnMatch(int id_competition, int id_phase, List<TupleStatsAndDatePlayer> _statistiques = null, byte[] recordsAPrendre = null)
        {
            // Flat list of record lines across every competition/phase group and every selected
            // category; a category contributes nothing when its best value is zero or below.
            List<StatistiquesRecordJoueur> liste = new List<StatistiquesRecordJoueur>();

            try
            {
                // A caller-supplied list is used unfiltered. Only lines loaded here have matches
                // of type CHAMPIO removed.
                if(_statistiques == null)
                {
                    _statistiques = Statistiques_DAO.RechercherLesStatistiquesDeLaCompetition(id_competition, id_phase).Where(u => u.Item1.TypeCompetition != (byte)TypeCompetition.CHAMPIO).ToList();
                }

                // Shared scratch value, overwritten by each category block before it is read.
                int max = 0;
                
                // Records are computed separately for each (competition, phase) pair present in
                // the lines, so one call can serve a whole competition when many phases are
                // present.
                var listeCompetitions = _statistiques.GroupBy(u => new { idCompetition = u.Item1.IdCompetition, idPhase = u.Item1.IdPhase }).Select(u => new { IdCompetition = u.Key.idCompetition, IdPhase = u.Key.idPhase, Liste = u.ToList() }).ToList();
                
                for (int k = 0; k < listeCompetitions.Count; k++)
                {
                    var statistiques = listeCompetitions[k].Liste;

                    // Enumerable.Max throws on an empty sequence; this check guards every Max call
                    // in the blocks below.
                    if (statistiques.Count > 0)
                    {
                            // 1 Temps de jeu
                            if (recordsAPrendre == null || recordsAPrendre.Contains(RecordsCompetition.TEMPS_JEU))
                            {
                                // Each category block follows the same steps: keep the category
                                // when recordsAPrendre is null or contains its code, find the
                                // group maximum, skip it when that maximum is not above zero, then
                                // keep every line equal to the maximum.
                                max = statistiques.Max(u => u.Item1.TempsDeJeu);

                                // A best value of zero means nobody reached the category in this
                                // group, so no record line is created.
                                if (max > 0)
                                {
                                    var enleves = new List<int>();
                                    // Tied lines sorted by Item2 ascending; stable sorting keeps
                                    // input order for equal Item2 values.
                                    var statsMax = statistiques.Where(u => u.Item1.TempsDeJeu == max).OrderBy(u => u.Item2).ToList();

                                    // enleves is rebuilt per category, so a player can hold
                                    // several different records while each record lists that
                                    // player at most once.
                                    for (int j = 0; j < statsMax.Count; j++)
                                    {
                                        // Example: maximum 40 reached by player 7 in two lines and
                                        // player 9 in one gives two record lines, player 7 with
                                        // the smaller Item2 and player 9.
                                        if (!enleves.Contains(statsMax[j].Item1.IdJoueur))
                                        {
                                            // The stored value is TempsDeJeu divided by 1000 with
                                            // integer division, so 59,999 becomes 59, while the
                                            // maximum and tie test use the raw value.
                                            liste.Add(new StatistiquesRecordJoueur(statsMax[j].Item1, statsMax[j].Item2, statsMax[j].Item3, RecordsCompetition.TEMPS_JEU, statsMax[j].Item1.TempsDeJeu / 1000));
                                            enleves.Add(statsMax[j].Item1.IdJoueur);
                                        }
                                    }
                                }
                            }


                        // 2 POINTS
                        if (recordsAPrendre == null || recordsAPrendre.Contains(RecordsCompetition.POINTS))
                        {
                            // Same pattern as the previous block; the value stored is the raw
                            // points figure, as for every category except the first.
                            max = statistiques.Max(u => u.Item1.Points);

                            if (max > 0)
                            {
                                var enleves = new List<int>();
                                var statsMax = statistiques.Where(u => u.Item1.Points == max).OrderBy(u => u.Item2).ToList();

                                for (int j = 0; j < statsMax.Count; j++)
                                {
                                    if (!enleves.Contains(statsMax[j].Item1.IdJoueur))
                                    {
                                        liste.Add(new StatistiquesRecordJoueur(statsMax[j].Item1, statsMax[j].Item2, statsMax[j].Item3, RecordsCompetition.POINTS, statsMax[j].Item1.Points));
                                        enleves.Add(statsMax[j].Item1.IdJoueur);
                                    }
                                }
                            }
                        }


                        // 3 tirs tentés
                        if (recordsAPrendre == null || recordsAPrendre.Contains(RecordsCompetition.TIRS_TENTES))
                        {
                            max = statistiques.Max(u => u.Item1.TirsTentes);

                            if (max > 0)
                            {
                                var enleves = new List<int>();
                                var statsMax = statistiques.Where(u => u.Item1.TirsTentes == max).OrderBy(u => u.Item2).ToList();

                                for (int j = 0; j < statsMax.Count; j++)
                                {
                                    if (!enleves.Contains(statsMax[j].Item1.IdJoueur))
                                    {
                                        liste.Add(new StatistiquesRecordJoueur(statsMax[j].Item1, statsMax[j].Item2, statsMax[j].Item3, RecordsCompetition.TIRS_TENTES, statsMax[j].Item1.TirsTentes));
                                        enleves.Add(statsMax[j].Item1.IdJoueur);
                                    }
                                }
                            }
                        }


                        // 4 tirs reussis
                        if (recordsAPrendre == null || recordsAPrendre.Contains(RecordsCompetition.TIRS_REUSSIS))
                        {
                            max = statistiques.Max(u => u.Item1.TirsReussis);

                            if (max > 0)
                            {
                                var enleves = new List<int>();
                                var statsMax = statistiques.Where(u => u.Item1.TirsReussis == max).OrderBy(u => u.Item2).ToList();

                                for (int j = 0; j < statsMax.Count; j++)
                                {
                                    if (!enleves.Contains(statsMax[j].Item1.IdJoueur))
                                    {
                                        liste.Add(new StatistiquesRecordJoueur(statsMax[j].Item1, statsMax[j].Item2, statsMax[j].Item3, RecordsCompetition.TIRS_REUSSIS, statsMax[j].Item1.TirsReussis));
                                        enleves.Add(statsMax[j].Item1.IdJoueur);
                                    }
                                }
                            }
                        }

                        // 5 3pts tentés
                        if (recordsAPrendre == null || recordsAPrendre.Contains(RecordsCompetition.TROIS_PTS_TENTES))
                        {
                            max = statistiques.Max(u => u.Item1.TroisPtsTente);

                            if (max > 0)
                            {
                                var enleves = new List<int>();
                                var statsMax = statistiques.Where(u => u.Item1.TroisPtsTente == max).OrderBy(u => u.Item2).ToList();

                                for (int j = 0; j < statsMax.Count; j++)
                                {
                                    if (!enleves.Contains(statsMax[j].Item1.IdJoueur))
                                    {
                                        liste.Add(new StatistiquesRecordJoueur(statsMax[j].Item1, statsMax[j].Item2, statsMax[j].Item3, RecordsCompetition.TROIS_PTS_TENTES, statsMax[j].Item1.TroisPtsTente));
                                        enleves.Add(statsMax[j].Item1.IdJoueur);
                                    }
                                }
                            }
                        }

                        // 6 3pts reussi
                        if (recordsAPrendre == null || recordsAPrendre.Contains(RecordsCompetition.TROIS_PTS_REUSSIS))
                        {
                            max = statistiques.Max(u => u.Item1.TroisPtsReussi);

                            if (max > 0)
                            {
                                var enleves = new List<int>();
                                var statsMax = statistiques.Where(u => u.Item1.TroisPtsReussi == max).OrderBy(u => u.Item2).ToList();

                                for (int j = 0; j < statsMax.Count; j++)
                                {
                                    if (!enleves.Contains(statsMax[j].Item1.IdJoueur))
                                    {
                                        liste.Add(new StatistiquesRecordJoueur(statsMax[j].Item1, statsMax[j].Item2, statsMax[j].Item3, RecordsCompetition.TROIS_PTS_REUSSIS, statsMax[j].Item1.TroisPtsReussi));
                                        enleves.Add(statsMax[j].Item1.IdJoueur);
                                    }
                                }
                            }
                        }

                        // 7 lf tentés
                        if (recordsAPrendre == null || recordsAPrendre.Contains(RecordsCompetition.LF_TENTES))
                        {
                            max = statistiques.Max(u => u.Item1.LfTentes);

                            if (max > 0)
                            {
                                var enleves = new List<int>();
                                var statsMax = statistiques.Where(u => u.Item1.LfTentes == max).OrderBy(u => u.Item2).ToList();

                                for (int j = 0; j < statsMax.Count; j++)
                                {
                                    if (!enleves.Contains(statsMax[j].Item1.IdJoueur))
                                    {
                                        liste.Add(new StatistiquesRecordJoueur(statsMax[j].Item1, statsMax[j].Item2, statsMax[j].Item3, RecordsCompetition.LF_TENTES, statsMax[j].Item1.LfTentes));
                                        enleves.Add(statsMax[j].Item1.IdJoueur);
                                    }
                                }
                            }
                        }

                        // 8 lf reussis
                        if (recordsAPrendre == null || recordsAPrendre.Contains(RecordsCompetition.LF_REUSSIS))
                        {
                            max = statistiques.Max(u => u.Item1.LfReussis);

                            if (max > 0)
                            {
                                var enleves = new List<int>();
                                var statsMax = statistiques.Where(u => u.Item1.LfReussis == max).OrderBy(u => u.Item2).ToList();

                                for (int j = 0; j < statsMax.Count; j++)
                                {
                                    if (!enleves.Contains(statsMax[j].Item1.IdJoueur))
                                    {
                                        liste.Add(new StatistiquesRecordJoueur(statsMax[j].Item1, statsMax[j].Item2, statsMax[j].Item3, RecordsCompetition.LF_REUSSIS, statsMax[j].Item1.LfReussis));
                                        enleves.Add(statsMax[j].Item1.IdJoueur);
                                    }
                                }
                            }
                        }

                        // 9 rebonds
                        if (recordsAPrendre == null || recordsAPrendre.Contains(RecordsCompetition.REBONDS))
                        {
                            // The total is the sum of RebondsDef and RebondsOff per line, so a
                            // line with 6 and 4 scores 10 and beats one with 9 and 0 even when
                            // each part is smaller.
                            max = statistiques.Max(u => u.Item1.RebondsDef + u.Item1.RebondsOff);

                            if (max > 0)
                            {
                                var enleves = new List<int>();
                                // Ties are tested on the same sum, and the stored value below is
                                // recomputed from both parts.
                                var statsMax = statistiques.Where(u => u.Item1.RebondsDef + u.Item1.RebondsOff == max).OrderBy(u => u.Item2).ToList();

                                for (int j = 0; j < statsMax.Count; j++)
                                {
                                    if (!enleves.Contains(statsMax[j].Item1.IdJoueur))
                                    {
                                        liste.Add(new StatistiquesRecordJoueur(statsMax[j].Item1, statsMax[j].Item2, statsMax[j].Item3, RecordsCompetition.REBONDS, statsMax[j].Item1.RebondsDef + statsMax[j].Item1.RebondsOff));
                                        enleves.Add(statsMax[j].Item1.IdJoueur);
                                    }
                                }
                            }
                        }

                        // 10 rebonds offensifs
                        if (recordsAPrendre == null || recordsAPrendre.Contains(RecordsCompetition.REBONDS_OFFENSIFS))
                        {
                            // The offensive and defensive categories use their own maximum, so
                            // their holders can differ from the holder of the combined record.
                            max = statistiques.Max(u => u.Item1.RebondsOff);

                            if (max > 0)
                            {
                                var enleves = new List<int>();
                                var statsMax = statistiques.Where(u => u.Item1.RebondsOff == max).OrderBy(u => u.Item2).ToList();

                                for (int j = 0; j < statsMax.Count; j++)
                                {
                                    if (!enleves.Contains(statsMax[j].Item1.IdJoueur))
                                    {
                                        liste.Add(new StatistiquesRecordJoueur(statsMax[j].Item1, statsMax[j].Item2, statsMax[j].Item3, RecordsCompetition.REBONDS_OFFENSIFS, statsMax[j].Item1.RebondsOff));
                                        enleves.Add(statsMax[j].Item1.IdJoueur);
                                    }
                                }
                            }
                        }

                        // 11 rebonds defensifs
                        if (recordsAPrendre == null || recordsAPrendre.Contains(RecordsCompetition.REBONDS_DEFENSIFS))
                        {
                            max = statistiques.Max(u => u.Item1.RebondsDef);

                            if (max > 0)
                            {
                                var enleves = new List<int>();
                                var statsMax = statistiques.Where(u => u.Item1.RebondsDef == max).OrderBy(u => u.Item2).ToList();

                                for (int j = 0; j < statsMax.Count; j++)
                                {
                                    if (!enleves.Contains(statsMax[j].Item1.IdJoueur))
                                    {
                                        liste.Add(new StatistiquesRecordJoueur(statsMax[j].Item1, statsMax[j].Item2, statsMax[j].Item3, RecordsCompetition.REBONDS_DEFENSIFS, statsMax[j].Item1.RebondsDef));
                                        enleves.Add(statsMax[j].Item1.IdJoueur);
                                    }
                                }
                            }
                        }

                        // 12 contres
                        if (recordsAPrendre == null || recordsAPrendre.Contains(RecordsCompetition.CONTRES))
                        {
                            max = statistiques.Max(u => u.Item1.Contres);

                            if (max > 0)
                            {
                                var enleves = new List<int>();
                                var statsMax = statistiques.Where(u => u.Item1.Contres == max).OrderBy(u => u.Item2).ToList();

                                for (int j = 0; j < statsMax.Count; j++)
                                {
                                    if (!enleves.Contains(statsMax[j].Item1.IdJoueur))
                                    {
                                        liste.Add(new StatistiquesRecordJoueur(statsMax[j].Item1, statsMax[j].Item2, statsMax[j].Item3, RecordsCompetition.CONTRES, statsMax[j].Item1.Contres));
                                        enleves.Add(statsMax[j].Item1.IdJoueur);
                                    }
                                }
                            }
                        }


                        // 13 passes
                        if (recordsAPrendre == null || recordsAPrendre.Contains(RecordsCompetition.PASSES))
                        {
                            max = statistiques.Max(u => u.Item1.PassesDecisives);

                            if (max > 0)
                            {
                                var enleves = new List<int>();
                                var statsMax = statistiques.Where(u => u.Item1.PassesDecisives == max).OrderBy(u => u.Item2).ToList();

                                for (int j = 0; j < statsMax.Count; j++)
                                {
                                    if (!enleves.Contains(statsMax[j].Item1.IdJoueur))
                                    {
                                        liste.Add(new StatistiquesRecordJoueur(statsMax[j].Item1, statsMax[j].Item2, statsMax[j].Item3, RecordsCompetition.PASSES, statsMax[j].Item1.PassesDecisives));
                                        enleves.Add(statsMax[j].Item1.IdJoueur);
                                    }
                                }
                            }
                        }


                        // 14 interceptions
                        if (recordsAPrendre == null || recordsAPrendre.Contains(RecordsCompetition.INTERCEPTIONS))
                        {
                            max = statistiques.Max(u => u.Item1.Interceptions);

                            if (max > 0)
                            {
                                var enleves = new List<int>();
                                var statsMax = statistiques.Where(u => u.Item1.Interceptions == max).OrderBy(u => u.Item2).ToList();

                                for (int j = 0; j < statsMax.Count; j++)
                                {
                                    if (!enleves.Contains(statsMax[j].Item1.IdJoueur))
                                    {
                                        liste.Add(new StatistiquesRecordJoueur(statsMax[j].Item1, statsMax[j].Item2, statsMax[j].Item3, RecordsCompetition.INTERCEPTIONS, statsMax[j].Item1.Interceptions));
                                        enleves.Add(statsMax[j].Item1.IdJoueur);
                                    }
                                }
                            }
                        }

                        // 16 balles perdues
                        if (recordsAPrendre == null || recordsAPrendre.Contains(RecordsCompetition.BALLES_PERDUES))
                        {
                            // This block's value is BallesPerdues; as everywhere, the highest
                            // value is the record.
                            max = statistiques.Max(u => u.Item1.BallesPerdues);

                            if (max > 0)
                            {
                                var enleves = new List<int>();
                                var statsMax = statistiques.Where(u => u.Item1.BallesPerdues == max).OrderBy(u => u.Item2).ToList();

                                for (int j = 0; j < statsMax.Count; j++)
                                {
                                    if (!enleves.Contains(statsMax[j].Item1.IdJoueur))
                                    {
                                        liste.Add(new StatistiquesRecordJoueur(statsMax[j].Item1, statsMax[j].Item2, statsMax[j].Item3, RecordsCompetition.BALLES_PERDUES, statsMax[j].Item1.BallesPerdues));
                                        enleves.Add(statsMax[j].Item1.IdJoueur);
                                    }
                                }
                            }
                        }

                        // 17 évaluation
                        if (recordsAPrendre == null || recordsAPrendre.Contains(RecordsCompetition.EVALUATION))
                        {
                            // Evaluation ends the category list; blocks run in a fixed order, so
                            // lines in the returned list are ordered by category within each
                            // group.
                            max = statistiques.Max(u => u.Item1.Evaluation);

                            if (max > 0)
                            {
                                var enleves = new List<int>();
                                var statsMax = statistiques.Where(u => u.Item1.Evaluation == max).OrderBy(u => u.Item2).ToList();

                                for (int j = 0; j < statsMax.Count; j++)
                                {
                                    if (!enleves.Contains(statsMax[j].Item1.IdJoueur))
                                    {
                                        liste.Add(new StatistiquesRecordJoueur(statsMax[j].Item1, statsMax[j].Item2, statsMax[j].Item3, RecordsCompetition.EVALUATION, statsMax[j].Item1.Evaluation));
                                        enleves.Add(statsMax[j].Item1.IdJoueur);
                                    }
                                }
                            }
                        }
                    }
                }
                        
            }
            catch (Exception ex)
            {
                // Lines collected before the exception stay in the returned list, so a failure
                // partway can return records for some categories or groups only.
                Monitoring.Exception(ex, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod("RechercherLesMeilleuresStatistiquesDUneCompetitionSurUnMatch"), Partie_Memoire.DateActuelle);
            }

            return liste;
        }

		/// <summary>
		/// Cette méthode est appelée à l'issue d'une saison. Elle compare les records de la saison à ceux en base et insère ceux qui les égalent ou les battent.
		/// </summary>
		public static void ArchiverLesRecordsSurUnMatchDeLaSaisonEnCours(int idCompetition, List<TupleStatsAndDatePlayer> liste, List<StatistiquesRecordJoueur> recordCompetitionEnBase)
		{
			try
			{
				// Récupération des records sur la saison
                var competition = Competitions_SVC.RechercherCompetitionParId(idCompetition);
				// Phase argument 255 with the supplied season lines: records are built for every
				// competition and phase present in liste, not only those of idCompetition.
				List<RecordsCompetition> recordsSurLaSaison = RechercherLesRecordsDeLaCompetitionSurUnMatchDeLaSaison(competition.Id, 255, liste);

				// Pour chaque record, on vérifie qu'il a été battu puis on l'archive
				for (int i = 0; i < recordsSurLaSaison.Count; i++)
				{
					// Stored records are matched by both competition and phase, so each season
					// group is compared only with the records of its own pair.
					var anciensRecords = recordCompetitionEnBase.Where(u => u.IdCompetition == recordsSurLaSaison[i].IdCompetition && u.IdPhase == recordsSurLaSaison[i].IdPhase).ToList();
					// Each group is compared and persisted separately; a failure inside
					// ComparerEtInsererLesNouveauxRecords is caught there and does not stop the
					// next group.
					ComparerEtInsererLesNouveauxRecords(recordsSurLaSaison[i], anciensRecords);
				}
			}
			catch (Exception ex)
			{
				Monitoring.Exception(ex, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod("ArchiverLesRecordsSurUnMatchDeLaSaisonEnCours"), Partie_Memoire.DateActuelle);
			}
		}

		/// <summary>
		/// Compare les nouveaux records aux records déja présents en base. Si des records ont été battus (inséré ou >= ), on les insert dans la base.
        /// Supprime également les anciens records en base de données s'ils sont battus.
		/// </summary>
		/// <param name="nouveauxRecords"></param>
		/// <param name="ancienRecords"></param>
		private static void ComparerEtInsererLesNouveauxRecords(RecordsCompetition nouveauxRecords, List<StatistiquesRecordJoueur> ancienRecords)
		{
			try
			{
                // Holds the best stored line for the category being checked; reassigned on each
                // pass.
                StatistiquesRecordJoueur tmp = null;

				// With null input nothing is compared and PersisterRecords is not called.
				if (nouveauxRecords != null)
				{
                    // One list per record category of the season, in a fixed order; the lists are
                    // the RecordsCompetition's own lists, so clearing or trimming them below also
                    // changes that object.
                    var recordsAInserer = new List<List<StatistiquesRecordJoueur>>() {
                        nouveauxRecords.Record3ptsReussis,
                        nouveauxRecords.Record3ptsTentes,
                        nouveauxRecords.RecordBallesPerdues,
                        nouveauxRecords.RecordContres,
                        nouveauxRecords.RecordEvaluation,
                        nouveauxRecords.RecordInterceptions,
                        nouveauxRecords.RecordLfReussis,
                        nouveauxRecords.RecordLfTentes,
                        nouveauxRecords.RecordTempsDeJeu,
                        nouveauxRecords.RecordPassesDecisives,
                        nouveauxRecords.RecordPoints,
                        nouveauxRecords.RecordRebonds,
                        nouveauxRecords.RecordRebondsDefensifs,
                        nouveauxRecords.RecordRebondsOffensifs,
                        nouveauxRecords.RecordTirsReussis,
                        nouveauxRecords.RecordTirsTentes
                    };

                    // The index i is read inside the lambdas below, which run at once through
                    // ToList or RemoveAll, so each sees the current category.
                    for(int i = 0; i < recordsAInserer.Count; i ++)
                    {
                        // Null or empty lists are skipped and passed on unchanged to
                        // PersisterRecords.
                        if(recordsAInserer[i] != null && recordsAInserer[i].Count > 0)
                        {
                            // The first new line stands for the whole list because ties are kept
                            // only at one maximum value; the stored line with the highest Valeur
                            // of the same TypeRecord is the current record.
                            tmp = ancienRecords.Where(u => u.TypeRecord == recordsAInserer[i][0].TypeRecord).OrderByDescending(u => u.Valeur).FirstOrDefault();

                            if(tmp != null)
                            {
                                // Stored record higher: the season lines are dropped, so nothing
                                // is inserted for this category.
                                if(tmp.Valeur > recordsAInserer[i][0].Valeur)
                                {
                                    // Clearing keeps the list in recordsAInserer but empty, so
                                    // PersisterRecords receives it with nothing to insert.
                                    recordsAInserer[i].Clear();
                                }
                                else if(tmp.Valeur < recordsAInserer[i][0].Valeur)
                                {
                                    // Season strictly better: stored lines of this competition,
                                    // phase and category are deleted and all new lines are kept
                                    // for insertion, e.g. stored 30 and new 32.
                                    Records_Competitions_DAO.SupprimerRecords(tmp.IdCompetition, tmp.IdPhase, tmp.TypeRecord);
                                }
                                else
                                {
                                    // Equal values: new lines for players already holding this
                                    // category are removed, so a new player tying the record is
                                    // added without duplicating existing holders, e.g. stored 30
                                    // by player 5 and new 30 by players 5 and 8 inserts only
                                    // player 8.
                                    recordsAInserer[i].RemoveAll(u => ancienRecords.Where(v => v.TypeRecord == recordsAInserer[i][0].TypeRecord && u.IdJoueur == v.IdJoueur).Count() > 0);
                                }
                            }
                        }
                    }

                    // One call persists every category at once, including lists cleared above;
                    // categories with no stored record keep all their lines.
                    Records_Competitions_DAO.PersisterRecords(recordsAInserer);
				}
			}
			catch (Exception ex)
			{
				Monitoring.Exception(ex, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod("ComparerEtInsererLesNouveauxRecords"), Partie_Memoire.DateActuelle);
			}
		}

		#endregion

		/// <summary>
		/// Direct DAO pass-through with no try block, so unlike the other methods its exceptions
		/// reach the caller.
		/// </summary>
		public static List<StatistiquesArchivesJoueur> RechercherLesRecordsDeLaCompetitionSurUnePhase(int id_competition, int id_phase, int nb_matchs, byte type_record, byte total_or_average)
		{
			return Records_Competitions_DAO.RechercherLesRecordsDeLaCompetitionSurUnePhase(id_competition, id_phase, nb_matchs, type_record, total_or_average);
		}
        
        /// <summary>
        /// Builds top-N leaderboards of summed statistics: one entry per (competition, phase) pair,
        /// then one entry per competition across all its phases.
        /// </summary>
        public static List<TotauxStatistiquesCompetition> RechercherLesTotauxDUneCompetition(int id_competition, List<TupleStatsAndDatePlayer> _statistiquesSaisonEnCours = null, int nb_joueurs_par_categorie = 10)
        {
            List<TotauxStatistiquesCompetition> liste = new List<TotauxStatistiquesCompetition>();

            try
            {
                // When no season lines are supplied they are loaded for every phase with the phase
                // argument 255, keeping only lines with IdCompetition above zero and type other
                // than CHAMPIO.
                if (_statistiquesSaisonEnCours == null)
                {
                    _statistiquesSaisonEnCours = Statistiques_DAO.RechercherLesStatistiquesDeLaCompetition(id_competition, 255).Where(u => u.Item1.IdCompetition > 0 && u.Item1.TypeCompetition != (byte)TypeCompetition.CHAMPIO).ToList();
                }
                
                // Archived per-player lines of the competition; the current-season summaries are
                // appended to this list, so both sources are summed together below.
                var tmp2 = StatistiquesArchivesJoueurs_SVC.RechercherLesStatsArchiveesDeLaCompetition(id_competition);
                // Current lines are grouped by player, competition, phase and competition type, so
                // each player gets one summary per phase and type.
                var tmp3 = _statistiquesSaisonEnCours.GroupBy(u => new { IdJoueur = u.Item1.IdJoueur, IdCompetition = u.Item1.IdCompetition, IdPhase = u.Item1.IdPhase, TypeCompetition = u.Item1.TypeCompetition }).Select(u => new { Cle = u.Key, Liste = u.ToList() }).ToList();
                
                for (int i = 0; i < tmp3.Count; i ++)
                {
                    // The summary is keyed by the same four values used in the grouping, with 0 as
                    // its second constructor argument.
                    var tmpA = new StatistiquesArchivesJoueur(tmp3[i].Cle.IdJoueur, 0, tmp3[i].Cle.IdCompetition, tmp3[i].Cle.TypeCompetition, tmp3[i].Cle.IdPhase);
                    
                    for(int j = 0; j < tmp3[i].Liste.Count; j++)
                    {
                        // Every match line of the group is accumulated into the summary, with
                        // Item2 passed along with the statistics.
                        tmpA.AjouterStatistiques(tmp3[i].Liste[j].Item1, tmp3[i].Liste[j].Item2);
                    }

                    // After this loop the list mixes archived and current summaries; a player can
                    // appear several times per phase, which the per-player grouping below folds
                    // together.
                    tmp2.Add(tmpA);
                }

                // First pass: one leaderboard per (competition, phase) pair present in the
                // combined data.
                var tmp = tmp2.GroupBy(u => new { IdCompetition = u.IdCompetition, IdPhase = u.IdPhase }).Select(u => new { IdCompetition = u.Key.IdCompetition, IdPhase = u.Key.IdPhase, Liste = u.ToList() }).ToList();

                for(int i = 0; i < tmp.Count; i ++)
                {
                    // The third constructor argument is true for both passes.
                    var tmpFinal = new TotauxStatistiquesCompetition(tmp[i].IdCompetition, tmp[i].IdPhase, true);

                    // All lines of a player in this phase are grouped so each category is summed
                    // over archived seasons and the current one, e.g. 12 archived points plus 8
                    // current gives 20.
                    var tmpJoueurs = tmp[i].Liste.GroupBy(u => u.IdJoueur).Select(u => new { IdJoueur = u.Key, Liste = u.ToList() }).ToList();

                    // Each category follows the same pattern: sum per player, sort descending,
                    // keep the first nb_joueurs_par_categorie; stable sorting keeps ties in
                    // player-group order, and a limit of zero or less gives an empty list.
                    tmpFinal.NbTirsTentes                = tmpJoueurs.Select(u => new TupleStatJoueur(u.IdJoueur, u.Liste.Sum(v => v.TirsTentesPeriode))).OrderByDescending(u => u.Item2).Take(nb_joueurs_par_categorie).ToList();
                    tmpFinal.NbTirsReussis               = tmpJoueurs.Select(u => new TupleStatJoueur(u.IdJoueur, u.Liste.Sum(v => v.TirsReussisPeriode))).OrderByDescending(u => u.Item2).Take(nb_joueurs_par_categorie).ToList();
                    tmpFinal.NbRebondsOffensifs          = tmpJoueurs.Select(u => new TupleStatJoueur(u.IdJoueur, u.Liste.Sum(v => v.RebondsOffensifsPeriode))).OrderByDescending(u => u.Item2).Take(nb_joueurs_par_categorie).ToList();
                    tmpFinal.NbRebondsDefensifs          = tmpJoueurs.Select(u => new TupleStatJoueur(u.IdJoueur, u.Liste.Sum(v => v.RebondsDefensifsPeriode))).OrderByDescending(u => u.Item2).Take(nb_joueurs_par_categorie).ToList();
                    tmpFinal.NbRebonds                   = tmpJoueurs.Select(u => new TupleStatJoueur(u.IdJoueur, u.Liste.Sum(v => v.RebondsPeriodes))).OrderByDescending(u => u.Item2).Take(nb_joueurs_par_categorie).ToList();
                    tmpFinal.NbPoints                    = tmpJoueurs.Select(u => new TupleStatJoueur(u.IdJoueur, u.Liste.Sum(v => v.PointsTotalPeriode))).OrderByDescending(u => u.Item2).Take(nb_joueurs_par_categorie).ToList();
                    tmpFinal.NbPasses                    = tmpJoueurs.Select(u => new TupleStatJoueur(u.IdJoueur, u.Liste.Sum(v => v.PassesDecisivesPeriode))).OrderByDescending(u => u.Item2).Take(nb_joueurs_par_categorie).ToList();
                    tmpFinal.NbSecondes                  = tmpJoueurs.Select(u => new TupleStatJoueur(u.IdJoueur, u.Liste.Sum(v => v.SecondesPeriode))).OrderByDescending(u => u.Item2).Take(nb_joueurs_par_categorie).ToList();
                    tmpFinal.NbLfTentes                  = tmpJoueurs.Select(u => new TupleStatJoueur(u.IdJoueur, u.Liste.Sum(v => v.LFTentesPeriode))).OrderByDescending(u => u.Item2).Take(nb_joueurs_par_categorie).ToList();
                    tmpFinal.NbInterceptions             = tmpJoueurs.Select(u => new TupleStatJoueur(u.IdJoueur, u.Liste.Sum(v => v.InterceptionsPeriode))).OrderByDescending(u => u.Item2).Take(nb_joueurs_par_categorie).ToList();
                    tmpFinal.NbLfReussis                 = tmpJoueurs.Select(u => new TupleStatJoueur(u.IdJoueur, u.Liste.Sum(v => v.LFReussisPeriode))).OrderByDescending(u => u.Item2).Take(nb_joueurs_par_categorie).ToList();
                    tmpFinal.NbContres                   = tmpJoueurs.Select(u => new TupleStatJoueur(u.IdJoueur, u.Liste.Sum(v => v.ContresPeriode))).OrderByDescending(u => u.Item2).Take(nb_joueurs_par_categorie).ToList();
                    tmpFinal.Nb3ptsTentes                = tmpJoueurs.Select(u => new TupleStatJoueur(u.IdJoueur, u.Liste.Sum(v => v.TirsA3ptsTentesPeriode))).OrderByDescending(u => u.Item2).Take(nb_joueurs_par_categorie).ToList();
                    tmpFinal.Nb3ptsReussis               = tmpJoueurs.Select(u => new TupleStatJoueur(u.IdJoueur, u.Liste.Sum(v => v.TirsA3ptsReussisPeriode))).OrderByDescending(u => u.Item2).Take(nb_joueurs_par_categorie).ToList();
                    tmpFinal.NbBallesPerdues             = tmpJoueurs.Select(u => new TupleStatJoueur(u.IdJoueur, u.Liste.Sum(v => v.BallesPerduesPeriode))).OrderByDescending(u => u.Item2).Take(nb_joueurs_par_categorie).ToList();
                    // Fouls and drawn fouls are ranked like the other categories, with the highest
                    // total first.
                    tmpFinal.NbFautes                    = tmpJoueurs.Select(u => new TupleStatJoueur(u.IdJoueur, u.Liste.Sum(v => v.FautesPeriode))).OrderByDescending(u => u.Item2).Take(nb_joueurs_par_categorie).ToList();
                    tmpFinal.NbFautesProvoquees          = tmpJoueurs.Select(u => new TupleStatJoueur(u.IdJoueur, u.Liste.Sum(v => v.FautesProvoqueesPeriode))).OrderByDescending(u => u.Item2).Take(nb_joueurs_par_categorie).ToList();
                    // Games played are ranked as well, by the sum of NbMatchsJoues over the
                    // player's lines.
                    tmpFinal.MatchsJoues                 = tmpJoueurs.Select(u => new TupleStatJoueur(u.IdJoueur, u.Liste.Sum(v => v.NbMatchsJoues))).OrderByDescending(u => u.Item2).Take(nb_joueurs_par_categorie).ToList();
                    liste.Add(tmpFinal);
                }

                // Second pass: the same data grouped by competition only, with the phase set to
                // PhasesTypeCompetition.EN_FIN_DE_SAISON, giving totals over every phase of each
                // competition.
                tmp = tmp2.GroupBy(u => new { IdCompetition = u.IdCompetition }).Select(u => new { IdCompetition = u.Key.IdCompetition, IdPhase = (int)PhasesTypeCompetition.EN_FIN_DE_SAISON, Liste = u.ToList() }).ToList();

                // These entries come after all per-phase entries in the returned list.
                for (int i = 0; i < tmp.Count; i++)
                {
                    var tmpFinal = new TotauxStatistiquesCompetition(tmp[i].IdCompetition, tmp[i].IdPhase, true);

                    // Player lines from every phase are grouped together here, so a player's
                    // totals span the whole competition.
                    var tmpJoueurs = tmp[i].Liste.GroupBy(u => u.IdJoueur).Select(u => new { IdJoueur = u.Key, Liste = u.ToList() }).ToList();

                    // Same summing, sorting and limit as the per-phase pass, applied to the
                    // competition-wide groups.
                    tmpFinal.NbTirsTentes = tmpJoueurs.Select(u => new TupleStatJoueur(u.IdJoueur, u.Liste.Sum(v => v.TirsTentesPeriode))).OrderByDescending(u => u.Item2).Take(nb_joueurs_par_categorie).ToList();
                    tmpFinal.NbTirsReussis = tmpJoueurs.Select(u => new TupleStatJoueur(u.IdJoueur, u.Liste.Sum(v => v.TirsReussisPeriode))).OrderByDescending(u => u.Item2).Take(nb_joueurs_par_categorie).ToList();
                    tmpFinal.NbRebondsOffensifs = tmpJoueurs.Select(u => new TupleStatJoueur(u.IdJoueur, u.Liste.Sum(v => v.RebondsOffensifsPeriode))).OrderByDescending(u => u.Item2).Take(nb_joueurs_par_categorie).ToList();
                    tmpFinal.NbRebondsDefensifs = tmpJoueurs.Select(u => new TupleStatJoueur(u.IdJoueur, u.Liste.Sum(v => v.RebondsDefensifsPeriode))).OrderByDescending(u => u.Item2).Take(nb_joueurs_par_categorie).ToList();
                    tmpFinal.NbRebonds = tmpJoueurs.Select(u => new TupleStatJoueur(u.IdJoueur, u.Liste.Sum(v => v.RebondsPeriodes))).OrderByDescending(u => u.Item2).Take(nb_joueurs_par_categorie).ToList();
                    tmpFinal.NbPoints = tmpJoueurs.Select(u => new TupleStatJoueur(u.IdJoueur, u.Liste.Sum(v => v.PointsTotalPeriode))).OrderByDescending(u => u.Item2).Take(nb_joueurs_par_categorie).ToList();
                    tmpFinal.NbPasses = tmpJoueurs.Select(u => new TupleStatJoueur(u.IdJoueur, u.Liste.Sum(v => v.PassesDecisivesPeriode))).OrderByDescending(u => u.Item2).Take(nb_joueurs_par_categorie).ToList();
                    tmpFinal.NbSecondes = tmpJoueurs.Select(u => new TupleStatJoueur(u.IdJoueur, u.Liste.Sum(v => v.SecondesPeriode))).OrderByDescending(u => u.Item2).Take(nb_joueurs_par_categorie).ToList();
                    tmpFinal.NbLfTentes = tmpJoueurs.Select(u => new TupleStatJoueur(u.IdJoueur, u.Liste.Sum(v => v.LFTentesPeriode))).OrderByDescending(u => u.Item2).Take(nb_joueurs_par_categorie).ToList();
                    tmpFinal.NbInterceptions = tmpJoueurs.Select(u => new TupleStatJoueur(u.IdJoueur, u.Liste.Sum(v => v.InterceptionsPeriode))).OrderByDescending(u => u.Item2).Take(nb_joueurs_par_categorie).ToList();
                    tmpFinal.NbLfReussis = tmpJoueurs.Select(u => new TupleStatJoueur(u.IdJoueur, u.Liste.Sum(v => v.LFReussisPeriode))).OrderByDescending(u => u.Item2).Take(nb_joueurs_par_categorie).ToList();
                    tmpFinal.NbContres = tmpJoueurs.Select(u => new TupleStatJoueur(u.IdJoueur, u.Liste.Sum(v => v.ContresPeriode))).OrderByDescending(u => u.Item2).Take(nb_joueurs_par_categorie).ToList();
                    tmpFinal.Nb3ptsTentes = tmpJoueurs.Select(u => new TupleStatJoueur(u.IdJoueur, u.Liste.Sum(v => v.TirsA3ptsTentesPeriode))).OrderByDescending(u => u.Item2).Take(nb_joueurs_par_categorie).ToList();
                    tmpFinal.Nb3ptsReussis = tmpJoueurs.Select(u => new TupleStatJoueur(u.IdJoueur, u.Liste.Sum(v => v.TirsA3ptsReussisPeriode))).OrderByDescending(u => u.Item2).Take(nb_joueurs_par_categorie).ToList();
                    tmpFinal.NbBallesPerdues = tmpJoueurs.Select(u => new TupleStatJoueur(u.IdJoueur, u.Liste.Sum(v => v.BallesPerduesPeriode))).OrderByDescending(u => u.Item2).Take(nb_joueurs_par_categorie).ToList();
                    tmpFinal.NbFautes = tmpJoueurs.Select(u => new TupleStatJoueur(u.IdJoueur, u.Liste.Sum(v => v.FautesPeriode))).OrderByDescending(u => u.Item2).Take(nb_joueurs_par_categorie).ToList();
                    tmpFinal.NbFautesProvoquees = tmpJoueurs.Select(u => new TupleStatJoueur(u.IdJoueur, u.Liste.Sum(v => v.FautesProvoqueesPeriode))).OrderByDescending(u => u.Item2).Take(nb_joueurs_par_categorie).ToList();
                    tmpFinal.MatchsJoues = tmpJoueurs.Select(u => new TupleStatJoueur(u.IdJoueur, u.Liste.Sum(v => v.NbMatchsJoues))).OrderByDescending(u => u.Item2).Take(nb_joueurs_par_categorie).ToList();
                    // A competition present in the data gets its per-phase entries and exactly one
                    // competition-wide entry.
                    liste.Add(tmpFinal);
                }

            }
            catch (Exception ex)
            {
                // Leaderboards built before the failure stay in the returned list.
                Monitoring.Exception(ex, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod("RechercherLesTotauxDUneCompetition"), Partie_Memoire.DateActuelle);
            }

            // Empty when no archived or current lines exist for the competition, or when loading
            // them failed.
            return liste;
        }
    }
}
