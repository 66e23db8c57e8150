/*
 * Computes per-game team records and per-player cumulative totals for one team, from match
 * statistic tuples and from stored data. Single-game records are found by grouping rows by
 * competition and phase; in each category, every player who reached the group's highest positive
 * value is kept. That flat list is then folded into one RecordsEquipe per competition and phase.
 * Season records can be merged with records read through Records_Equipes_DAO, or compared with
 * stored records and written back. Totals join archived rows with season rows and rank players per
 * phase, per competition and overall. Most methods log exceptions through Monitoring and return
 * what they have built so far.
 */
using LibCONSTANTES.Options;
using LibDAO.Statistiques;
using LibMEMOIRE.Partie;
using LibMETIER.Equipes;
using LibMETIER.Statistiques;
using LibMETIER.Statistiques.Records;
using LibMETIER.Statistiques.Totaux;
using LibSVC.Equipes;
using LibTRANSVERSE.Helper;
using System;
using System.Collections.Generic;
using System.Linq;

namespace LibSVC.Statistiques
{
    /// <summary>
    /// Stateless service: every member is static, and the only field is a constant, so calls share
    /// no in-memory state between them.
    /// </summary>
    public class Records_Equipes_SVC
    {
        /// <summary>
        /// Prefix for Monitoring messages, joined with " &gt; " and the current method name so that
        /// a logged exception can be traced to its method here.
        /// </summary>
        private const string nomClasse = "Records_Equipes_SVC";

        /// <summary>
        /// Builds this season's single-game records for the team, with one RecordsEquipe per
        /// (competition, phase) pair. When statsSaisonEnCours is null, the stats are loaded from
        /// the database. recordsAPrendre limits which categories are computed, and null means all
        /// of them. Because the whole body is inside the try, a null equipe or a failing load is
        /// logged and an empty (or partly filled) list is returned instead of an exception.
        /// </summary>
        public static List<RecordsEquipe> RechercherLesRecordsDeLEquipeSurUnMatchSurLaSaisonEnCours(Equipe equipe, List<TupleStatsAndDatePlayer> statsSaisonEnCours = null, byte[] recordsAPrendre = null) {
            // Despite its name, this list holds team records, one entry per distinct
            // (IdCompetition, IdPhase) pair met in the flat record list.
            List<RecordsEquipe> lesRecordsDuJoueur = new List<RecordsEquipe>();

            try {

                // A flat list where each entry is one player's record in one category for one
                // phase; ties produce several entries for the same category.
                List<StatistiquesRecordJoueur> recordsConfondus = RechercherLesRecordsDeLEquipeSurUnMatchDeLaSaison(equipe.IdEquipe, statsSaisonEnCours, recordsAPrendre);

                // Folds the flat list into grouped objects; the order of the flat list decides
                // which entry creates each group's object.
                for(int i = 0; i < recordsConfondus.Count; ++i) {
                    // Linear search keyed on the competition and phase pair; the delegate runs at
                    // once inside FindIndex, so capturing the loop variable i is harmless.
                    int index = lesRecordsDuJoueur.FindIndex(delegate (RecordsEquipe u) {
                        return u.IdCompetition == recordsConfondus[i].IdCompetition && u.IdPhase == recordsConfondus[i].IdPhase;
                    });

                    RecordsEquipe record = null;

                    // The first entry seen for a pair creates its RecordsEquipe from that entry;
                    // it is added to the list so later entries of the same pair find it.
                    if (index == -1) {
                        record = new RecordsEquipe(recordsConfondus[i]);
                        
                        lesRecordsDuJoueur.Add(record);
                    } else {
                        // Later entries for an existing pair are handed to that pair's object
                        // through UpdateUnRecord rather than creating a second object.
                        lesRecordsDuJoueur[index].UpdateUnRecord(recordsConfondus[i]);
                    }
                }

            } catch (Exception e) {
                // Exceptions are logged with the class and method name and the in-game current
                // date, then swallowed so the caller gets the list as built so far.
                Monitoring.Exception(e, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod(), Partie_Memoire.DateActuelle);
            }

            return lesRecordsDuJoueur;
        }

        /// <summary>
        /// Merges stored single-game records with season records the caller has already computed.
        /// Phases that exist only in the season list are appended; phases present in both are
        /// merged into the stored object. recordsAPrendre filters only the stored records: the
        /// season list is used as given. equipe must not be null, since its id is read before the
        /// try block.
        /// </summary>
        public static List<RecordsEquipe> RechercherLesRecordsDeLEquipeSurUnMatchAbsolu(Equipe equipe, List<RecordsEquipe> recordsSaisonEnCours, byte[] recordsAPrendre = null) {

            // Done outside the try, so a null equipe throws to the caller; the lookup itself
            // catches its own errors and returns an empty list on failure.
            List<RecordsEquipe> recordsEnBase = RechercherLesRecordsDeLEquipeSurUnMatchEnBase(equipe.IdEquipe, recordsAPrendre);

            try {

                // Inside the try, a null recordsSaisonEnCours raises an exception that is logged,
                // and the stored records are returned unmerged.
                for(int i = 0; i < recordsSaisonEnCours.Count; ++i) {
                    int index = recordsEnBase.FindIndex(delegate (RecordsEquipe u) {
                        return u.IdCompetition == recordsSaisonEnCours[i].IdCompetition && u.IdPhase == recordsSaisonEnCours[i].IdPhase;
                    });

                    // No stored record for this competition and phase: the season object itself is
                    // added, so later changes to it show in both lists.
                    if (index == -1) {
                        recordsEnBase.Add (recordsSaisonEnCours[i]);
                    } else {
                        // Same pair on both sides: the season records are merged into the stored
                        // object, which is the one kept in the result.
                        recordsEnBase[index].MergerLesRecords(recordsSaisonEnCours[i], false);
                    }
                }

            } catch (Exception e) {
                Monitoring.Exception(e, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod(), Partie_Memoire.DateActuelle);
            }

            // Holds stored pairs, with season data merged in, followed by season-only pairs in the
            // order they were met.
            return recordsEnBase;
        }

        /// <summary>
        /// Same merge as the other overload, except that the season records are computed here from
        /// the raw tuples, with the same category filter applied to both sides. Passing null for
        /// the tuples makes the season lookup load the team's stats from the database.
        /// </summary>
        public static List<RecordsEquipe> RechercherLesRecordsDeLEquipeSurUnMatchAbsolu(Equipe equipe, List<TupleStatsAndDatePlayer> _statistiquesSaisonEnCours, byte[] recordsAPrendre = null) {

            // Read before the season records, and outside the try: a null equipe throws here
            // before any season work starts.
            List<RecordsEquipe> recordsEnBase = RechercherLesRecordsDeLEquipeSurUnMatchEnBase(equipe.IdEquipe, recordsAPrendre);
            
            // Its own try means a failure in the season computation shows up as an empty season
            // list, and the stored records come back unmerged.
            List<RecordsEquipe> recordsSaisonEnCours = RechercherLesRecordsDeLEquipeSurUnMatchSurLaSaisonEnCours(equipe, _statistiquesSaisonEnCours, recordsAPrendre);

            try {

                // Same loop as the other overload: the key is the competition and phase pair, and
                // matching pairs are merged while new pairs are appended.
                for(int i = 0; i < recordsSaisonEnCours.Count; ++i) {
                    int index = recordsEnBase.FindIndex(delegate (RecordsEquipe u) {
                        return u.IdCompetition == recordsSaisonEnCours[i].IdCompetition && u.IdPhase == recordsSaisonEnCours[i].IdPhase;
                    });

                    if (index == -1) {
                        recordsEnBase.Add (recordsSaisonEnCours[i]);
                    } else {
                        recordsEnBase[index].MergerLesRecords(recordsSaisonEnCours[i], false);
                    }
                }

            } catch (Exception e) {
                Monitoring.Exception(e, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod(), Partie_Memoire.DateActuelle);
            }

            return recordsEnBase;
                        
        }
        
        /// <summary>
        /// Returns a flat list of single-game records, computed per (competition, phase) group,
        /// where each entry is one player's best game in one category. In each category, the
        /// highest value of the group is found; only a positive maximum counts. Every row that
        /// equals it is sorted by the tuple's second item, and the first such row of each player
        /// becomes a record. This method has no try block, so callers outside a try would receive
        /// its exceptions.
        /// </summary>
        private static List<StatistiquesRecordJoueur> RechercherLesRecordsDeLEquipeSurUnMatchDeLaSaison(int id_equipe, List<TupleStatsAndDatePlayer> _statistiques = null, byte[] recordsAPrendre = null) {
            
            List<StatistiquesRecordJoueur> statsRecord = new List<StatistiquesRecordJoueur>();
            
            // With no stats given, loads all of the team's stats but keeps only rows whose
            // IdCompetition is positive and whose TypeCompetition differs from 2; rows given by
            // the caller are not filtered this way.
            if (_statistiques == null) {
                _statistiques = Statistiques_DAO.RechercherLesStatistiquesDeLEquipe(id_equipe).Where(u => u.Item1.IdCompetition > 0 && u.Item1.TypeCompetition != 2).ToList();
            }

            // Reused by every category block below; each block assigns it before reading it, so no
            // value leaks from one category to the next.
            int max = 0;

            //On les groupe par phase et on regarde les records de chaque phase
            var statsGroupeesParPhase = _statistiques.GroupBy(u => new { u.Item1.IdCompetition, u.Item1.IdPhase }).Select(u => new { u.Key.IdCompetition, Phase = u.Key.IdPhase, Liste = u.ToList() }).ToList();
                       
            // Each group covers exactly one competition and phase pair, so records are never
            // compared across phases.
            for(int p = 0; p < statsGroupeesParPhase.Count; ++p) {
                //On ne s'intéresse qu'à celle-ci
                List<TupleStatsAndDatePlayer> liste = statsGroupeesParPhase[p].Liste;

                // Max throws on an empty sequence, so this check protects every category block
                // inside it.
                if (liste.Count > 0) {
                    #region Temps
                    // A null filter takes every category; otherwise the category is computed only
                    // if its TypeRecord value, cast to a byte, is in the array.
                    if (recordsAPrendre == null || recordsAPrendre.Contains((byte) TypeRecord.Temps)) {
                        // Highest playing time in this phase; a maximum of zero or below produces
                        // no record for the category.
                        max = liste.Max(u => u.Item1.TempsDeJeu);

                        if (max > 0) {
                            List<int> ids_deja_traites = new List<int>();
                            // All tied rows, sorted by the second tuple item so the
                            // earliest-sorted game of each player is the one recorded.
                            List<TupleStatsAndDatePlayer> liste_temps = liste.Where(u => u.Item1.TempsDeJeu == max).OrderBy(u => u.Item2).ToList();
                            for(int i = 0; i < liste_temps.Count; ++i) {
                                // Keeps one record per player per category: if player 7 reached
                                // the maximum in two games and player 9 in one, two records are
                                // made, with player 7's first-sorted game.
                                if(!ids_deja_traites.Contains(liste_temps[i].Item1.IdJoueur)){
                                    // The stored value is playing time divided by 1000 with
                                    // integer division, for example 2,345,678 becomes 2345, while
                                    // the other categories store the raw count.
                                    statsRecord.Add(new StatistiquesRecordJoueur(liste_temps[i].Item1, liste_temps[i].Item2, liste_temps[i].Item3, (byte) TypeRecord.Temps, (liste_temps[i].Item1.TempsDeJeu/1000)));
                                    ids_deja_traites.Add(liste_temps[i].Item1.IdJoueur);
                                }
                            }
                        }
                    }
                    #endregion Temps

                    #region Points
                    // Points block: same steps as the time block, but the record value is the
                    // points count cast to int.
                    if (recordsAPrendre == null || recordsAPrendre.Contains((byte) TypeRecord.Points)) {
                        max = liste.Max(u => u.Item1.Points);
                        if (max > 0) {
                            List<int> ids_deja_traites = new List<int>();
                            List<TupleStatsAndDatePlayer> liste_points = liste.Where(u => u.Item1.Points == max).OrderBy(u => u.Item2).ToList();
                            for(int i = 0; i < liste_points.Count; ++i) {
                                if(!ids_deja_traites.Contains(liste_points[i].Item1.IdJoueur)){
                                    statsRecord.Add(new StatistiquesRecordJoueur(liste_points[i].Item1, liste_points[i].Item2, liste_points[i].Item3, (byte) TypeRecord.Points, (int) liste_points[i].Item1.Points));
                                    ids_deja_traites.Add(liste_points[i].Item1.IdJoueur);
                                }
                            }
                        }
                    }
                    #endregion Points

                    #region TirsTentes
                    // Shots attempted: same maximum, tie sort and one-record-per-player rule as
                    // the blocks above.
                    if (recordsAPrendre == null || recordsAPrendre.Contains((byte) TypeRecord.TirsTentes)) {
                        max = liste.Max(u => u.Item1.TirsTentes);
                        if (max > 0) {
                            List<int> ids_deja_traites = new List<int>();
                            List<TupleStatsAndDatePlayer> liste_tirs_tentes = liste.Where(u => u.Item1.TirsTentes == max).OrderBy(u => u.Item2).ToList();
                            for(int i = 0; i < liste_tirs_tentes.Count; ++i) {
                                if(!ids_deja_traites.Contains(liste_tirs_tentes[i].Item1.IdJoueur)){
                                    statsRecord.Add(new StatistiquesRecordJoueur(liste_tirs_tentes[i].Item1, liste_tirs_tentes[i].Item2, liste_tirs_tentes[i].Item3, (byte) TypeRecord.TirsTentes, (int) liste_tirs_tentes[i].Item1.TirsTentes));
                                    ids_deja_traites.Add(liste_tirs_tentes[i].Item1.IdJoueur);
                                }
                            }
                        }
                    }
                    #endregion TirsTentes

                    #region TirsReussis
                    // Shots made: same steps; a phase in which nobody made a shot adds nothing for
                    // this category.
                    if (recordsAPrendre == null || recordsAPrendre.Contains((byte) TypeRecord.TirsReussis)) {
                        max = liste.Max(u => u.Item1.TirsReussis);
                        if (max > 0) {
                            List<int> ids_deja_traites = new List<int>();
                            List<TupleStatsAndDatePlayer> liste_tirs_reussis = liste.Where(u => u.Item1.TirsReussis == max).OrderBy(u => u.Item2).ToList();
                            for(int i = 0; i < liste_tirs_reussis.Count; ++i) {
                                if(!ids_deja_traites.Contains(liste_tirs_reussis[i].Item1.IdJoueur)){
                                    statsRecord.Add(new StatistiquesRecordJoueur(liste_tirs_reussis[i].Item1, liste_tirs_reussis[i].Item2, liste_tirs_reussis[i].Item3, (byte) TypeRecord.TirsReussis, (int) liste_tirs_reussis[i].Item1.TirsReussis));
                                    ids_deja_traites.Add(liste_tirs_reussis[i].Item1.IdJoueur);
                                }
                            }
                        }
                    }
                    #endregion TirsReussis

                    #region 3PointsTentes
                    // Three-point attempts: same steps, keyed on TroisPtsTente.
                    if (recordsAPrendre == null || recordsAPrendre.Contains((byte) TypeRecord.Trois_Points_Tentes)) {
                        max = liste.Max(u => u.Item1.TroisPtsTente);
                        if (max > 0) {
                            List<int> ids_deja_traites = new List<int>();
                            List<TupleStatsAndDatePlayer> liste_3pts_tentes = liste.Where(u => u.Item1.TroisPtsTente == max).OrderBy(u => u.Item2).ToList();
                            for(int i = 0; i < liste_3pts_tentes.Count; ++i) {
                                if(!ids_deja_traites.Contains(liste_3pts_tentes[i].Item1.IdJoueur)){
                                    statsRecord.Add(new StatistiquesRecordJoueur(liste_3pts_tentes[i].Item1, liste_3pts_tentes[i].Item2, liste_3pts_tentes[i].Item3, (byte) TypeRecord.Trois_Points_Tentes, (int) liste_3pts_tentes[i].Item1.TroisPtsTente));
                                    ids_deja_traites.Add(liste_3pts_tentes[i].Item1.IdJoueur);
                                }
                            }
                        }
                    }
                    #endregion 3PointsTentes

                    #region 3PointsReussis
                    // Three-pointers made: same steps, keyed on TroisPtsReussi.
                    if (recordsAPrendre == null || recordsAPrendre.Contains((byte) TypeRecord.Trois_Points_Reussis)) {
                        max = liste.Max(u => u.Item1.TroisPtsReussi);
                        if (max > 0) {
                            List<int> ids_deja_traites = new List<int>();
                            List<TupleStatsAndDatePlayer> liste_3pts_reussis = liste.Where(u => u.Item1.TroisPtsReussi == max).OrderBy(u => u.Item2).ToList();
                            for(int i = 0; i < liste_3pts_reussis.Count; ++i) {
                                if(!ids_deja_traites.Contains(liste_3pts_reussis[i].Item1.IdJoueur)){
                                    statsRecord.Add(new StatistiquesRecordJoueur(liste_3pts_reussis[i].Item1, liste_3pts_reussis[i].Item2, liste_3pts_reussis[i].Item3, (byte) TypeRecord.Trois_Points_Reussis, (int) liste_3pts_reussis[i].Item1.TroisPtsReussi));
                                    ids_deja_traites.Add(liste_3pts_reussis[i].Item1.IdJoueur);
                                }
                            }
                        }
                    }
                    #endregion 3PointsReussis

                    #region LfTentes
                    // Free throws attempted: same steps, keyed on LfTentes.
                    if (recordsAPrendre == null || recordsAPrendre.Contains((byte) TypeRecord.LF_Tentes)) {
                        max = liste.Max(u => u.Item1.LfTentes);
                        if (max > 0) {
                            List<int> ids_deja_traites = new List<int>();
                            List<TupleStatsAndDatePlayer> liste_lfts = liste.Where(u => u.Item1.LfTentes == max).OrderBy(u => u.Item2).ToList();
                            for(int i = 0; i < liste_lfts.Count; ++i) {
                                if(!ids_deja_traites.Contains(liste_lfts[i].Item1.IdJoueur)){
                                    statsRecord.Add(new StatistiquesRecordJoueur(liste_lfts[i].Item1, liste_lfts[i].Item2, liste_lfts[i].Item3, (byte) TypeRecord.LF_Tentes, (int) liste_lfts[i].Item1.LfTentes));
                                    ids_deja_traites.Add(liste_lfts[i].Item1.IdJoueur);
                                }
                            }
                        }
                    }
                    #endregion LfTentes

                    #region LfReussis
                    // Free throws made: same steps, keyed on LfReussis.
                    if (recordsAPrendre == null || recordsAPrendre.Contains((byte) TypeRecord.LF_Reussis)) {
                        max = liste.Max(u => u.Item1.LfReussis);
                        if (max > 0) {
                            List<int> ids_deja_traites = new List<int>();
                            List<TupleStatsAndDatePlayer> liste_lfrs = liste.Where(u => u.Item1.LfReussis == max).OrderBy(u => u.Item2).ToList();
                            for(int i = 0; i < liste_lfrs.Count; ++i) {
                                if(!ids_deja_traites.Contains(liste_lfrs[i].Item1.IdJoueur)){
                                    statsRecord.Add(new StatistiquesRecordJoueur(liste_lfrs[i].Item1, liste_lfrs[i].Item2, liste_lfrs[i].Item3, (byte) TypeRecord.LF_Reussis, (int) liste_lfrs[i].Item1.LfReussis));
                                    ids_deja_traites.Add(liste_lfrs[i].Item1.IdJoueur);
                                }
                            }
                        }
                    }
                    #endregion LfReussis

                    #region Rebonds
                    // Total rebounds are derived, not stored: each row's defensive and offensive
                    // rebounds are added before the maximum is taken.
                    if (recordsAPrendre == null || recordsAPrendre.Contains((byte) TypeRecord.Rebonds)) {
                        // For example, 4 defensive plus 6 offensive gives 10, which is compared
                        // with other rows' sums and not with either part alone.
                        max = liste.Max(u => u.Item1.RebondsDef + u.Item1.RebondsOff);
                        if (max > 0) {
                            List<int> ids_deja_traites = new List<int>();
                            // The same sum is recomputed for the tie filter and for the stored
                            // value, so those three expressions must stay identical for a row to
                            // match the maximum.
                            List<TupleStatsAndDatePlayer> liste_rebonds = liste.Where(u => u.Item1.RebondsDef + u.Item1.RebondsOff == max).OrderBy(u => u.Item2).ToList();
                            for(int i = 0; i < liste_rebonds.Count; ++i) {
                                if(!ids_deja_traites.Contains(liste_rebonds[i].Item1.IdJoueur)){
                                    statsRecord.Add(new StatistiquesRecordJoueur(liste_rebonds[i].Item1, liste_rebonds[i].Item2, liste_rebonds[i].Item3, (byte) TypeRecord.Rebonds, (int) (liste_rebonds[i].Item1.RebondsDef + liste_rebonds[i].Item1.RebondsOff)));
                                    ids_deja_traites.Add(liste_rebonds[i].Item1.IdJoueur);
                                }
                            }
                        }
                    }
                    #endregion Rebonds

                    #region RebondsOf
                    // Offensive rebounds alone: same steps, so the same game can also hold the
                    // total-rebound record.
                    if (recordsAPrendre == null || recordsAPrendre.Contains((byte) TypeRecord.RebondsOff)) {
                        max = liste.Max(u => u.Item1.RebondsOff);
                        if (max > 0) {
                            List<int> ids_deja_traites = new List<int>();
                            List<TupleStatsAndDatePlayer> liste_rebounds_off = liste.Where(u => u.Item1.RebondsOff == max).OrderBy(u => u.Item2).ToList();
                            for(int i = 0; i < liste_rebounds_off.Count; ++i) {
                                if(!ids_deja_traites.Contains(liste_rebounds_off[i].Item1.IdJoueur)){
                                    statsRecord.Add(new StatistiquesRecordJoueur(liste_rebounds_off[i].Item1, liste_rebounds_off[i].Item2, liste_rebounds_off[i].Item3, (byte) TypeRecord.RebondsOff, (int) liste_rebounds_off[i].Item1.RebondsOff));
                                    ids_deja_traites.Add(liste_rebounds_off[i].Item1.IdJoueur);
                                }
                            }
                        }
                    }
                    #endregion RebondsOf

                    #region RebondsDef
                    // Defensive rebounds alone: same steps, keyed on RebondsDef.
                    if (recordsAPrendre == null || recordsAPrendre.Contains((byte) TypeRecord.RebondsDef)) {
                        max = liste.Max(u => u.Item1.RebondsDef);
                        if (max > 0) {
                            List<int> ids_deja_traites = new List<int>();
                            List<TupleStatsAndDatePlayer> liste_rebounds_def = liste.Where(u => u.Item1.RebondsDef == max).OrderBy(u => u.Item2).ToList();
                            for(int i = 0; i < liste_rebounds_def.Count; ++i) {
                                if(!ids_deja_traites.Contains(liste_rebounds_def[i].Item1.IdJoueur)){
                                    statsRecord.Add(new StatistiquesRecordJoueur(liste_rebounds_def[i].Item1, liste_rebounds_def[i].Item2, liste_rebounds_def[i].Item3, (byte) TypeRecord.RebondsDef, (int) liste_rebounds_def[i].Item1.RebondsDef));
                                    ids_deja_traites.Add(liste_rebounds_def[i].Item1.IdJoueur);
                                }
                            }
                        }
                    }
                    #endregion RebondsDef

                    #region Contres
                    // Blocks: same steps, keyed on Contres.
                    if (recordsAPrendre == null || recordsAPrendre.Contains((byte) TypeRecord.Contres)) {
                        max = liste.Max(u => u.Item1.Contres);
                        if (max > 0) {
                            List<int> ids_deja_traites = new List<int>();
                            List<TupleStatsAndDatePlayer> liste_contres = liste.Where(u => u.Item1.Contres == max).OrderBy(u => u.Item2).ToList();
                            for(int i = 0; i < liste_contres.Count; ++i) {
                                if(!ids_deja_traites.Contains(liste_contres[i].Item1.IdJoueur)){
                                    statsRecord.Add(new StatistiquesRecordJoueur(liste_contres[i].Item1, liste_contres[i].Item2, liste_contres[i].Item3, (byte) TypeRecord.Contres, (int) liste_contres[i].Item1.Contres));
                                    ids_deja_traites.Add(liste_contres[i].Item1.IdJoueur);
                                }
                            }
                        }
                    }
                    #endregion Contres

                    #region PasseDecisive
                    // Assists: same steps, keyed on PassesDecisives.
                    if (recordsAPrendre == null || recordsAPrendre.Contains((byte) TypeRecord.PassesDecisives)) {
                        max = liste.Max(u => u.Item1.PassesDecisives);
                        if (max > 0) {
                            List<int> ids_deja_traites = new List<int>();
                            List<TupleStatsAndDatePlayer> liste_passes_dec = liste.Where(u => u.Item1.PassesDecisives == max).OrderBy(u => u.Item2).ToList();
                            for(int i = 0; i < liste_passes_dec.Count; ++i) {
                                if(!ids_deja_traites.Contains(liste_passes_dec[i].Item1.IdJoueur)){
                                    statsRecord.Add(new StatistiquesRecordJoueur(liste_passes_dec[i].Item1, liste_passes_dec[i].Item2, liste_passes_dec[i].Item3, (byte) TypeRecord.PassesDecisives, (int) liste_passes_dec[i].Item1.PassesDecisives));
                                    ids_deja_traites.Add(liste_passes_dec[i].Item1.IdJoueur);
                                }
                            }
                        }
                    }
                    #endregion PasseDecisive

                    #region Intercéptions
                    // Steals: same steps, keyed on Interceptions.
                    if (recordsAPrendre == null || recordsAPrendre.Contains((byte) TypeRecord.Interceptions)) {
                        max = liste.Max(u => u.Item1.Interceptions);
                        if (max > 0) {
                            List<int> ids_deja_traites = new List<int>();
                            List<TupleStatsAndDatePlayer> liste_interceptions = liste.Where(u => u.Item1.Interceptions == max).OrderBy(u => u.Item2).ToList();
                            for(int i = 0; i < liste_interceptions.Count; ++i) {
                                if(!ids_deja_traites.Contains(liste_interceptions[i].Item1.IdJoueur)){
                                    statsRecord.Add(new StatistiquesRecordJoueur(liste_interceptions[i].Item1, liste_interceptions[i].Item2, liste_interceptions[i].Item3, (byte) TypeRecord.Interceptions, (int) liste_interceptions[i].Item1.Interceptions));
                                    ids_deja_traites.Add(liste_interceptions[i].Item1.IdJoueur);
                                }
                            }
                        }
                    }
                    #endregion Intercéptions

                    #region Balles perdues
                    // Ball losses: same steps; a higher count sets the record here too, since
                    // every category takes the maximum.
                    if (recordsAPrendre == null || recordsAPrendre.Contains((byte) TypeRecord.BallesPerdues)) {
                        max = liste.Max(u => u.Item1.BallesPerdues);
                        if (max > 0) {
                            List<int> ids_deja_traites = new List<int>();
                            List<TupleStatsAndDatePlayer> liste_balles_perdues = liste.Where(u => u.Item1.BallesPerdues == max).OrderBy(u => u.Item2).ToList();
                            for(int i = 0; i < liste_balles_perdues.Count; ++i) {
                                if(!ids_deja_traites.Contains(liste_balles_perdues[i].Item1.IdJoueur)){
                                    statsRecord.Add(new StatistiquesRecordJoueur(liste_balles_perdues[i].Item1, liste_balles_perdues[i].Item2, liste_balles_perdues[i].Item3, (byte) TypeRecord.BallesPerdues, (int) liste_balles_perdues[i].Item1.BallesPerdues));
                                    ids_deja_traites.Add(liste_balles_perdues[i].Item1.IdJoueur);
                                }
                            }
                        }
                    }
                    #endregion Balles perdues

                    #region Evaluation
                    // Evaluation: same steps, but negative values never count, because only a
                    // maximum above zero produces a record.
                    if (recordsAPrendre == null || recordsAPrendre.Contains((byte) TypeRecord.EVAL)) {
                        max = liste.Max(u => u.Item1.Evaluation);
                        if (max > 0) {
                            List<int> ids_deja_traites = new List<int>();
                            List<TupleStatsAndDatePlayer> liste_eval = liste.Where(u => u.Item1.Evaluation == max).OrderBy(u => u.Item2).ToList();
                            for(int i = 0; i < liste_eval.Count; ++i) {
                                if(!ids_deja_traites.Contains(liste_eval[i].Item1.IdJoueur)){
                                    statsRecord.Add(new StatistiquesRecordJoueur(liste_eval[i].Item1, liste_eval[i].Item2, liste_eval[i].Item3, (byte) TypeRecord.EVAL, (int) liste_eval[i].Item1.Evaluation));
                                    ids_deja_traites.Add(liste_eval[i].Item1.IdJoueur);
                                }
                            }
                        }
                    }
                    #endregion Evaluation
                }
                
            }

            // Sorted by phase group first, then in category order (time through evaluation), then
            // by each block's tie order.
            return statsRecord;
        }

        /// <summary>
        /// Reads every stored single-game record of the team through Records_Equipes_DAO,
        /// optionally limited to the given categories, and groups them into one RecordsEquipe per
        /// competition and phase. A failure is logged and gives an empty or partial list.
        /// </summary>
        private static List<RecordsEquipe> RechercherLesRecordsDeLEquipeSurUnMatchEnBase(int id_equipe, byte[] recordsAPrendre = null) {
            List<RecordsEquipe> lesRecordsDuJoueur = new List<RecordsEquipe>();

            try {

                // The DAO gets the category filter, so the filtering happens on the database side.
                List<StatistiquesRecordJoueur> recordsConfondus = Records_Equipes_DAO.RechercherTousLesRecordsDUneEquipeSurUnMatch(id_equipe, recordsAPrendre);

                // Same folding as the season version: the first entry of each pair creates its
                // object, and later entries are passed to UpdateUnRecord.
                for(int i = 0; i < recordsConfondus.Count; ++i) {
                    int index = lesRecordsDuJoueur.FindIndex(delegate (RecordsEquipe u) {
                        return u.IdCompetition == recordsConfondus[i].IdCompetition && u.IdPhase == recordsConfondus[i].IdPhase;
                    });

                    RecordsEquipe record = null;

                    if (index == -1) {
                        record = new RecordsEquipe(recordsConfondus[i]);
                        
                        lesRecordsDuJoueur.Add(record);
                    } else {
                        // Updates the object already in the list for this pair, since FindIndex
                        // found its position.
                        lesRecordsDuJoueur[index].UpdateUnRecord(recordsConfondus[i]);
                    }
                }

            } catch (Exception e) {
                Monitoring.Exception(e, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod(), Partie_Memoire.DateActuelle);
            }

            return lesRecordsDuJoueur;
        }

        /// <summary>
        /// Writes this season's single-game records to storage. For each competition and phase, it
        /// compares them with the stored records the caller passes in, then inserts, replaces or
        /// skips. recordEquipeEnBase must hold the stored records of this team; they are filtered
        /// by competition and phase here, not by team.
        /// </summary>
        public static void ArchiverLesRecordsSurUnMatchDeLaSaisonEnCours(int idEquipe, List<TupleStatsAndDatePlayer> liste, List<StatistiquesRecordJoueur> recordEquipeEnBase) {
            
            try {

                // The team is looked up only so that the season computation can read its id.
                Equipe equipe = Equipes_SVC.RechercherEquipeParId(idEquipe);
                
                // Every category is computed, because no filter is passed; a null liste makes the
                // computation load the team's stats itself.
                List<RecordsEquipe> recordsSurLaSaison = RechercherLesRecordsDeLEquipeSurUnMatchSurLaSaisonEnCours(equipe, liste);
                
                for(int i = 0; i < recordsSurLaSaison.Count; ++i) {
                    // Only stored records of the same competition and phase are compared, so a
                    // record in one phase never replaces one in another.
                    List<StatistiquesRecordJoueur> recordsDeLaPhase = recordEquipeEnBase.Where(u => u.IdCompetition == recordsSurLaSaison[i].IdCompetition && u.IdPhase == recordsSurLaSaison[i].IdPhase).ToList();
                    
                    // Each phase is compared and persisted on its own; a failure inside one phase
                    // is logged there, and the loop goes on to the next.
                    ComparerEtInsererLesNouveauxRecords(recordsSurLaSaison[i], recordsDeLaPhase);
                }
                
            } catch (Exception e) {
                Monitoring.Exception(e, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod(), Partie_Memoire.DateActuelle);
            }
        }

        /// <summary>
        /// Decides, for each category, whether the new records beat, tie or lose to the stored
        /// best, then persists what is left. The first entry of each category list stands for the
        /// whole list's type and value. When no stored record of that type exists, the list is
        /// inserted whole.
        /// </summary>
        private static void ComparerEtInsererLesNouveauxRecords(RecordsEquipe nouveauxRecords, List<StatistiquesRecordJoueur> ancienRecords) {
            try {
                StatistiquesRecordJoueur currentRecord = null;

                if (nouveauxRecords != null) {
                    // Sixteen category lists are gathered so they can be handled in one loop; the
                    // order only affects the order in which they reach PersisterRecords.
                    List<List<StatistiquesRecordJoueur>> recordsAInserer = new List<List<StatistiquesRecordJoueur>>() {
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

                    // Clear and RemoveAll below change the lists that the RecordsEquipe properties
                    // returned, so they also change what nouveauxRecords exposes afterwards.
                    for(int i = 0; i < recordsAInserer.Count; ++i) {
                        // Empty or null category lists are skipped, but they stay in
                        // recordsAInserer and are still passed to PersisterRecords.
                        if (recordsAInserer[i] != null && recordsAInserer[i].Count > 0) {
                            // Best stored value of this category for the phase; when several
                            // stored rows share it, any one of them is used.
                            currentRecord = ancienRecords.Where(u => u.TypeRecord == recordsAInserer[i][0].TypeRecord).OrderByDescending(u => u.Valeur).FirstOrDefault();

                            if (currentRecord != null) {
                                // A higher stored value empties the list, so nothing is written
                                // for the category. A lower stored value deletes the stored rows
                                // of that team, competition, phase and type before the new ones
                                // are inserted. On a tie, players who already hold a stored record
                                // of this type are dropped, so only new co-holders are added. For
                                // example, a stored 30 against a new 35 replaces the old rows,
                                // while a stored 40 keeps them.
                                if (currentRecord.Valeur > recordsAInserer[i][0].Valeur) {
                                    recordsAInserer[i].Clear();
                                } else if (currentRecord.Valeur < recordsAInserer[i][0].Valeur) {
                                    Records_Equipes_DAO.SupprimerRecords(currentRecord.IdEquipe, currentRecord.IdCompetition, currentRecord.IdPhase, currentRecord.TypeRecord);
                                } else {
                                    //On enlève du tableau les records déja présents en base
                                    recordsAInserer[i].RemoveAll(u => ancienRecords.Where (v => v.TypeRecord == recordsAInserer[i][0].TypeRecord && u.IdJoueur == v.IdJoueur).Count() > 0);
                                }
                            }
                        }
                    }

                    // Receives all sixteen lists, including cleared and pruned ones; it runs after
                    // any deletions for this phase have been made.
                    Records_Equipes_DAO.PersisterRecords(recordsAInserer);
                }
                
            } catch (Exception e) {
                Monitoring.Exception(e, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod(), Partie_Memoire.DateActuelle);
            }
        }
        
        /// <summary>
        /// Direct pass-through to the DAO with the same arguments; nothing here filters, checks or
        /// catches.
        /// </summary>
        public static List<StatistiquesArchivesJoueur> RechercherLesRecordsDeLEquipeSurUnePhase(int id_equipe, int id_competition, int id_phase, int nb_matchs, byte type_record, byte total_or_average) {
            return Records_Equipes_DAO.RechercherLesRecordsDeLEquipeSurUnePhase(id_equipe, id_competition, id_phase, nb_matchs, type_record, total_or_average);
        }
        
        /// <summary>
        /// Direct pass-through to the DAO, with no exception handling at this level.
        /// </summary>
        public static List<int> RechercherToutesLesCompetitionsOuLEquipeADesRecordsSurUneSaison(int id_equipe) {
            return Records_Equipes_DAO.RechercherToutesLesCompetitionsOuLEquipeADesRecordsSurUneSaison(id_equipe);
        }

        /// <summary>
        /// Ranks the team's players by cumulative totals at three levels: per competition and
        /// phase, per competition, and over all competitions. Archived rows and this season's match
        /// rows are merged into one list first. Each statistic is summed per player, sorted in
        /// descending order and cut to nb_joueurs_par_categorie entries. Entries added before a
        /// failure are kept in the returned list.
        /// </summary>
        public static List<TotauxStatistiquesEquipe> RechercherLesTotauxDUneEquipe(int id_equipe, List<TupleStatsAndDatePlayer> _statistiquesSaisonEnCours = null, int nb_joueurs_par_categorie = 10) {

            List<TotauxStatistiquesEquipe> totaux = new List<TotauxStatistiquesEquipe>();

            try {

                // Same default load and filter as the record computation: only rows with a
                // positive competition id and a TypeCompetition other than 2.
                if (_statistiquesSaisonEnCours == null) {
                    // Only the default load is filtered; tuples given by the caller are used as
                    // they are.
                    _statistiquesSaisonEnCours = Statistiques_DAO.RechercherLesStatistiquesDeLEquipe(id_equipe).Where(u => u.Item1.IdCompetition > 0 && u.Item1.TypeCompetition != 2).ToList();
                }

                //On charge les archives
                List<StatistiquesArchivesJoueur> liste = StatistiquesArchivesJoueurs_SVC.RechercherLesStatsArchiveesDeLEquipe(id_equipe);

                //On groupe les stats de la saison en cours par joueur, compétition et phase
                var statsGroupeesParCompetitionEtJoueur = _statistiquesSaisonEnCours.GroupBy(u => new { u.Item1.IdJoueur, u.Item1.IdCompetition, u.Item1.IdPhase, u.Item1.TypeCompetition }).Select(u => new { Cle = u.Key, Liste = u.ToList() }).ToList();

                //On ajoute les stats de la saison en cours à liste
                StatistiquesArchivesJoueur currentStatsJoueur = null;

                // Each group gathers one player's season games in one competition, phase and
                // competition type, and each group becomes one archive-shaped row.
                for (int i = 0; i < statsGroupeesParCompetitionEtJoueur.Count; ++i) {
                    // The row takes its ids from the group key, with the team id from the
                    // argument, so that season rows have the same shape as archived rows.
                    currentStatsJoueur = new StatistiquesArchivesJoueur(statsGroupeesParCompetitionEtJoueur[i].Cle.IdJoueur, id_equipe, statsGroupeesParCompetitionEtJoueur[i].Cle.IdCompetition, statsGroupeesParCompetitionEtJoueur[i].Cle.TypeCompetition, statsGroupeesParCompetitionEtJoueur[i].Cle.IdPhase);

                    for(int j = 0; j < statsGroupeesParCompetitionEtJoueur[i].Liste.Count; ++j) {
                        // Each game's stats and second tuple item are added into the row one by
                        // one; how they are combined is up to AjouterStatistiques.
                        currentStatsJoueur.AjouterStatistiques(statsGroupeesParCompetitionEtJoueur[i].Liste[j].Item1, statsGroupeesParCompetitionEtJoueur[i].Liste[j].Item2);
                    }

                    // Appended to the archive list, so every total below treats season rows and
                    // archived rows alike.
                    liste.Add(currentStatsJoueur);
                }

                //On les groupe par (idcompet, idphase) et on regarde les totaux de chaque phase
                var statsGroupeesParPhase = liste.GroupBy(u => new { u.IdCompetition, u.IdPhase }).Select(u => new { u.Key.IdCompetition, Phase = u.Key.IdPhase, Liste = u.ToList() }).ToList();

                //On ajoute les totaux de chaque phase aux résultats
                TotauxStatistiquesEquipe current = null;

                // First level: one totals object per competition and phase pair found in the
                // merged list.
                for (int i = 0; i < statsGroupeesParPhase.Count; ++i) {
                    // The competition and phase come from the group key.
                    current = new TotauxStatistiquesEquipe(statsGroupeesParPhase[i].IdCompetition, statsGroupeesParPhase[i].Phase, id_equipe, true);
                    
                    // A player can have several rows in a phase, for example one archived and one
                    // from this season, so rows are grouped by player before summing.
                    var joueurs = statsGroupeesParPhase[i].Liste.GroupBy(u => u.IdJoueur).Select(u => new { IdJoueur = u.Key, Liste = u.ToList() }).ToList();

                    // For each statistic, each player's rows are summed, then players are sorted
                    // in descending order and kept up to the limit. A player with 120 archived and
                    // 45 season points in the phase gets 165. Players with equal sums keep their
                    // group order, since the sort is stable. A limit of zero or less gives an
                    // empty list.
                    current.NbTirsTentes    = joueurs.Select(u => new TupleStatJoueur(u.IdJoueur, u.Liste.Sum(v => v.TirsTentesPeriode))).OrderByDescending(u => u.Item2).Take(nb_joueurs_par_categorie).ToList();
                    current.NbTirsReussis   = joueurs.Select(u => new TupleStatJoueur(u.IdJoueur, u.Liste.Sum(v => v.TirsReussisPeriode))).OrderByDescending(u => u.Item2).Take(nb_joueurs_par_categorie).ToList();
                    current.NbRebondsOffensifs = joueurs.Select(u => new TupleStatJoueur(u.IdJoueur, u.Liste.Sum(v => v.RebondsOffensifsPeriode))).OrderByDescending(u => u.Item2).Take(nb_joueurs_par_categorie).ToList();
                    current.NbRebondsDefensifs = joueurs.Select(u => new TupleStatJoueur(u.IdJoueur, u.Liste.Sum(v => v.RebondsDefensifsPeriode))).OrderByDescending(u => u.Item2).Take(nb_joueurs_par_categorie).ToList();
                    current.NbRebonds       = joueurs.Select(u => new TupleStatJoueur(u.IdJoueur, u.Liste.Sum(v => v.RebondsPeriodes))).OrderByDescending(u => u.Item2).Take(nb_joueurs_par_categorie).ToList();
                    current.NbPoints        = joueurs.Select(u => new TupleStatJoueur(u.IdJoueur, u.Liste.Sum(v => v.PointsTotalPeriode))).OrderByDescending(u => u.Item2).Take(nb_joueurs_par_categorie).ToList();
                    current.NbPasses        = joueurs.Select(u => new TupleStatJoueur(u.IdJoueur, u.Liste.Sum(v => v.PassesDecisivesPeriode))).OrderByDescending(u => u.Item2).Take(nb_joueurs_par_categorie).ToList();
                    current.NbSecondes      = joueurs.Select(u => new TupleStatJoueur(u.IdJoueur, u.Liste.Sum(v => v.SecondesPeriode))).OrderByDescending(u => u.Item2).Take(nb_joueurs_par_categorie).ToList();
                    current.NbLfTentes      = joueurs.Select(u => new TupleStatJoueur(u.IdJoueur, u.Liste.Sum(v => v.LFTentesPeriode))).OrderByDescending(u => u.Item2).Take(nb_joueurs_par_categorie).ToList();
                    current.NbInterceptions = joueurs.Select(u => new TupleStatJoueur(u.IdJoueur, u.Liste.Sum(v => v.InterceptionsPeriode))).OrderByDescending(u => u.Item2).Take(nb_joueurs_par_categorie).ToList();
                    current.NbLfReussis     = joueurs.Select(u => new TupleStatJoueur(u.IdJoueur, u.Liste.Sum(v => v.LFReussisPeriode))).OrderByDescending(u => u.Item2).Take(nb_joueurs_par_categorie).ToList();
                    current.NbContres       = joueurs.Select(u => new TupleStatJoueur(u.IdJoueur, u.Liste.Sum(v => v.ContresPeriode))).OrderByDescending(u => u.Item2).Take(nb_joueurs_par_categorie).ToList();
                    current.Nb3ptsTentes    = joueurs.Select(u => new TupleStatJoueur(u.IdJoueur, u.Liste.Sum(v => v.TirsA3ptsTentesPeriode))).OrderByDescending(u => u.Item2).Take(nb_joueurs_par_categorie).ToList();
                    current.Nb3ptsReussis   = joueurs.Select(u => new TupleStatJoueur(u.IdJoueur, u.Liste.Sum(v => v.TirsA3ptsReussisPeriode))).OrderByDescending(u => u.Item2).Take(nb_joueurs_par_categorie).ToList();
                    current.NbBallesPerdues = joueurs.Select(u => new TupleStatJoueur(u.IdJoueur, u.Liste.Sum(v => v.BallesPerduesPeriode))).OrderByDescending(u => u.Item2).Take(nb_joueurs_par_categorie).ToList();
                    current.NbFautes        = joueurs.Select(u => new TupleStatJoueur(u.IdJoueur, u.Liste.Sum(v => v.FautesPeriode))).OrderByDescending(u => u.Item2).Take(nb_joueurs_par_categorie).ToList();
                    current.NbFautesProvoquees = joueurs.Select(u => new TupleStatJoueur(u.IdJoueur, u.Liste.Sum(v => v.FautesProvoqueesPeriode))).OrderByDescending(u => u.Item2).Take(nb_joueurs_par_categorie).ToList();
                    // Matches played is summed over all rows too, so it counts archived and season
                    // games alike, and it is ranked like the other statistics.
                    current.MatchsJoues     = joueurs.Select(u => new TupleStatJoueur(u.IdJoueur, u.Liste.Sum(v => v.NbMatchsJoues))).OrderByDescending(u => u.Item2).Take(nb_joueurs_par_categorie).ToList();
                    
                    // Phase-level totals come before competition-level ones in the result.
                    totaux.Add(current);
                }

                //On groupe par compétition
                statsGroupeesParPhase = liste.GroupBy(u => new { u.IdCompetition }).Select(u => new { u.Key.IdCompetition, Phase = 255, Liste = u.ToList() }).ToList();

                //On ajoute les totaux de chaque compétition aux résultats
                current = null;

                // Second level: groups by competition only, with every phase pooled, and the fixed
                // phase value 255 marks these rows.
                for (int i = 0; i < statsGroupeesParPhase.Count; ++i) {
                    // The 255 phase value separates these competition-wide rows from the per-phase
                    // rows that were added earlier.
                    current = new TotauxStatistiquesEquipe(statsGroupeesParPhase[i].IdCompetition, statsGroupeesParPhase[i].Phase, id_equipe, true);

                    // Each player's rows from every phase of the competition are summed together
                    // here.
                    var joueurs = statsGroupeesParPhase[i].Liste.GroupBy(u => u.IdJoueur).Select(u => new { IdJoueur = u.Key, Liste = u.ToList() }).ToList();

                    current.NbTirsTentes    = joueurs.Select(u => new TupleStatJoueur(u.IdJoueur, u.Liste.Sum(v => v.TirsTentesPeriode))).OrderByDescending(u => u.Item2).Take(nb_joueurs_par_categorie).ToList();
                    current.NbTirsReussis   = joueurs.Select(u => new TupleStatJoueur(u.IdJoueur, u.Liste.Sum(v => v.TirsReussisPeriode))).OrderByDescending(u => u.Item2).Take(nb_joueurs_par_categorie).ToList();
                    current.NbRebondsOffensifs = joueurs.Select(u => new TupleStatJoueur(u.IdJoueur, u.Liste.Sum(v => v.RebondsOffensifsPeriode))).OrderByDescending(u => u.Item2).Take(nb_joueurs_par_categorie).ToList();
                    current.NbRebondsDefensifs = joueurs.Select(u => new TupleStatJoueur(u.IdJoueur, u.Liste.Sum(v => v.RebondsDefensifsPeriode))).OrderByDescending(u => u.Item2).Take(nb_joueurs_par_categorie).ToList();
                    current.NbRebonds       = joueurs.Select(u => new TupleStatJoueur(u.IdJoueur, u.Liste.Sum(v => v.RebondsPeriodes))).OrderByDescending(u => u.Item2).Take(nb_joueurs_par_categorie).ToList();
                    current.NbPoints        = joueurs.Select(u => new TupleStatJoueur(u.IdJoueur, u.Liste.Sum(v => v.PointsTotalPeriode))).OrderByDescending(u => u.Item2).Take(nb_joueurs_par_categorie).ToList();
                    current.NbPasses        = joueurs.Select(u => new TupleStatJoueur(u.IdJoueur, u.Liste.Sum(v => v.PassesDecisivesPeriode))).OrderByDescending(u => u.Item2).Take(nb_joueurs_par_categorie).ToList();
                    current.NbSecondes      = joueurs.Select(u => new TupleStatJoueur(u.IdJoueur, u.Liste.Sum(v => v.SecondesPeriode))).OrderByDescending(u => u.Item2).Take(nb_joueurs_par_categorie).ToList();
                    current.NbLfTentes      = joueurs.Select(u => new TupleStatJoueur(u.IdJoueur, u.Liste.Sum(v => v.LFTentesPeriode))).OrderByDescending(u => u.Item2).Take(nb_joueurs_par_categorie).ToList();
                    current.NbInterceptions = joueurs.Select(u => new TupleStatJoueur(u.IdJoueur, u.Liste.Sum(v => v.InterceptionsPeriode))).OrderByDescending(u => u.Item2).Take(nb_joueurs_par_categorie).ToList();
                    current.NbLfReussis     = joueurs.Select(u => new TupleStatJoueur(u.IdJoueur, u.Liste.Sum(v => v.LFReussisPeriode))).OrderByDescending(u => u.Item2).Take(nb_joueurs_par_categorie).ToList();
                    current.NbContres       = joueurs.Select(u => new TupleStatJoueur(u.IdJoueur, u.Liste.Sum(v => v.ContresPeriode))).OrderByDescending(u => u.Item2).Take(nb_joueurs_par_categorie).ToList();
                    current.Nb3ptsTentes    = joueurs.Select(u => new TupleStatJoueur(u.IdJoueur, u.Liste.Sum(v => v.TirsA3ptsTentesPeriode))).OrderByDescending(u => u.Item2).Take(nb_joueurs_par_categorie).ToList();
                    current.Nb3ptsReussis   = joueurs.Select(u => new TupleStatJoueur(u.IdJoueur, u.Liste.Sum(v => v.TirsA3ptsReussisPeriode))).OrderByDescending(u => u.Item2).Take(nb_joueurs_par_categorie).ToList();
                    current.NbBallesPerdues = joueurs.Select(u => new TupleStatJoueur(u.IdJoueur, u.Liste.Sum(v => v.BallesPerduesPeriode))).OrderByDescending(u => u.Item2).Take(nb_joueurs_par_categorie).ToList();
                    current.NbFautes        = joueurs.Select(u => new TupleStatJoueur(u.IdJoueur, u.Liste.Sum(v => v.FautesPeriode))).OrderByDescending(u => u.Item2).Take(nb_joueurs_par_categorie).ToList();
                    current.NbFautesProvoquees = joueurs.Select(u => new TupleStatJoueur(u.IdJoueur, u.Liste.Sum(v => v.FautesProvoqueesPeriode))).OrderByDescending(u => u.Item2).Take(nb_joueurs_par_categorie).ToList();
                    current.MatchsJoues     = joueurs.Select(u => new TupleStatJoueur(u.IdJoueur, u.Liste.Sum(v => v.NbMatchsJoues))).OrderByDescending(u => u.Item2).Take(nb_joueurs_par_categorie).ToList();

                    // Competition rows follow all phase rows; the grand total is added last.
                    totaux.Add(current);
                }
                
                //On ajoute les totaux généraux
                current = new TotauxStatistiquesEquipe(0, 255, id_equipe, true);

                // Third level: a single object with competition 0 and phase 255, summing each
                // player's rows across every competition and phase.
                var joueursToutesCompetitions = liste.GroupBy(u => u.IdJoueur).Select(u => new { IdJoueur = u.Key, Liste = u.ToList() }).ToList();

                // Same sum, sort and limit as the other two levels, but over the whole merged
                // list.
                current.NbTirsTentes    = joueursToutesCompetitions.Select(u => new TupleStatJoueur(u.IdJoueur, u.Liste.Sum(v => v.TirsTentesPeriode))).OrderByDescending(u => u.Item2).Take(nb_joueurs_par_categorie).ToList();
                current.NbTirsReussis   = joueursToutesCompetitions.Select(u => new TupleStatJoueur(u.IdJoueur, u.Liste.Sum(v => v.TirsReussisPeriode))).OrderByDescending(u => u.Item2).Take(nb_joueurs_par_categorie).ToList();
                current.NbRebondsOffensifs = joueursToutesCompetitions.Select(u => new TupleStatJoueur(u.IdJoueur, u.Liste.Sum(v => v.RebondsOffensifsPeriode))).OrderByDescending(u => u.Item2).Take(nb_joueurs_par_categorie).ToList();
                current.NbRebondsDefensifs = joueursToutesCompetitions.Select(u => new TupleStatJoueur(u.IdJoueur, u.Liste.Sum(v => v.RebondsDefensifsPeriode))).OrderByDescending(u => u.Item2).Take(nb_joueurs_par_categorie).ToList();
                current.NbRebonds       = joueursToutesCompetitions.Select(u => new TupleStatJoueur(u.IdJoueur, u.Liste.Sum(v => v.RebondsPeriodes))).OrderByDescending(u => u.Item2).Take(nb_joueurs_par_categorie).ToList();
                current.NbPoints        = joueursToutesCompetitions.Select(u => new TupleStatJoueur(u.IdJoueur, u.Liste.Sum(v => v.PointsTotalPeriode))).OrderByDescending(u => u.Item2).Take(nb_joueurs_par_categorie).ToList();
                current.NbPasses        = joueursToutesCompetitions.Select(u => new TupleStatJoueur(u.IdJoueur, u.Liste.Sum(v => v.PassesDecisivesPeriode))).OrderByDescending(u => u.Item2).Take(nb_joueurs_par_categorie).ToList();
                current.NbSecondes      = joueursToutesCompetitions.Select(u => new TupleStatJoueur(u.IdJoueur, u.Liste.Sum(v => v.SecondesPeriode))).OrderByDescending(u => u.Item2).Take(nb_joueurs_par_categorie).ToList();
                current.NbLfTentes      = joueursToutesCompetitions.Select(u => new TupleStatJoueur(u.IdJoueur, u.Liste.Sum(v => v.LFTentesPeriode))).OrderByDescending(u => u.Item2).Take(nb_joueurs_par_categorie).ToList();
                current.NbInterceptions = joueursToutesCompetitions.Select(u => new TupleStatJoueur(u.IdJoueur, u.Liste.Sum(v => v.InterceptionsPeriode))).OrderByDescending(u => u.Item2).Take(nb_joueurs_par_categorie).ToList();
                current.NbLfReussis     = joueursToutesCompetitions.Select(u => new TupleStatJoueur(u.IdJoueur, u.Liste.Sum(v => v.LFReussisPeriode))).OrderByDescending(u => u.Item2).Take(nb_joueurs_par_categorie).ToList();
                current.NbContres       = joueursToutesCompetitions.Select(u => new TupleStatJoueur(u.IdJoueur, u.Liste.Sum(v => v.ContresPeriode))).OrderByDescending(u => u.Item2).Take(nb_joueurs_par_categorie).ToList();
                current.Nb3ptsTentes    = joueursToutesCompetitions.Select(u => new TupleStatJoueur(u.IdJoueur, u.Liste.Sum(v => v.TirsA3ptsTentesPeriode))).OrderByDescending(u => u.Item2).Take(nb_joueurs_par_categorie).ToList();
                current.Nb3ptsReussis   = joueursToutesCompetitions.Select(u => new TupleStatJoueur(u.IdJoueur, u.Liste.Sum(v => v.TirsA3ptsReussisPeriode))).OrderByDescending(u => u.Item2).Take(nb_joueurs_par_categorie).ToList();
                current.NbBallesPerdues = joueursToutesCompetitions.Select(u => new TupleStatJoueur(u.IdJoueur, u.Liste.Sum(v => v.BallesPerduesPeriode))).OrderByDescending(u => u.Item2).Take(nb_joueurs_par_categorie).ToList();
                current.NbFautes        = joueursToutesCompetitions.Select(u => new TupleStatJoueur(u.IdJoueur, u.Liste.Sum(v => v.FautesPeriode))).OrderByDescending(u => u.Item2).Take(nb_joueurs_par_categorie).ToList();
                current.NbFautesProvoquees = joueursToutesCompetitions.Select(u => new TupleStatJoueur(u.IdJoueur, u.Liste.Sum(v => v.FautesProvoqueesPeriode))).OrderByDescending(u => u.Item2).Take(nb_joueurs_par_categorie).ToList();
                current.MatchsJoues     = joueursToutesCompetitions.Select(u => new TupleStatJoueur(u.IdJoueur, u.Liste.Sum(v => v.NbMatchsJoues))).OrderByDescending(u => u.Item2).Take(nb_joueurs_par_categorie).ToList();

                // Added only when every step before it succeeded; an exception at any point skips
                // it and the rest.
                totaux.Add(current);

            } catch (Exception e) {
                // On failure, the exception is logged and the totals built so far are returned,
                // which may be an empty list.
                Monitoring.Exception(e, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod(), Partie_Memoire.DateActuelle);
            }

            // Ordered as per-phase totals, then per-competition totals, then the single grand
            // total.
            return totaux;
        }
    }
}
