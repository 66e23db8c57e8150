/*
 * Reads, deletes and writes the single-match records of each team's players, and ranks the team's
 * best season lines. It also holds the helpers that Records_Competitions_DAO shares: FiltreTypes
 * and TypesDemandes build the record-type filter and its parameter together, and PersisterRecords
 * writes a batch into a named table. MeilleuresSaisons sums archived phases and sorts them on the
 * figure ColonneDuRecord picks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LibMETIER.Statistiques;

namespace LibDAO.Statistiques
{
    /// <summary>
    /// Single-match records of the players of each team (table DYN_records_equipe of the statistics database) and the
    /// best season figures of a team's players (table DYN_statistiques_archives_joueur).
    /// </summary>
    public class Records_Equipes_DAO
    {
        /// <summary>
        /// With a null recordsAPrendre, every record type of the team comes back, best value first
        /// within each type.
        /// </summary>
        public static List<StatistiquesRecordJoueur> RechercherTousLesRecordsDUneEquipeSurUnMatch(int id_equipe, byte[] recordsAPrendre)
        {
            return Requete.Lire("SELECT * FROM DYN_records_equipe WHERE id_equipe=@equipe" + FiltreTypes(recordsAPrendre) + " ORDER BY type_record, valeur DESC",
                new { equipe = id_equipe, types = TypesDemandes(recordsAPrendre) }, r => new StatistiquesRecordJoueur(r));
        }

        /// <summary>Every stored single-match record, by team.</summary>
        public static Dictionary<int, List<StatistiquesRecordJoueur>> RechercherLesRecordsSurUnMatchParEquipe()
        {
            // GroupBy keeps the SQL order, so each team's list stays sorted by type and descending
            // value.
            return Requete.Lire("SELECT * FROM DYN_records_equipe ORDER BY id_equipe, type_record, valeur DESC", null, r => new StatistiquesRecordJoueur(r))
                .GroupBy(r => r.IdEquipe).ToDictionary(g => g.Key, g => g.ToList());
        }

        public static void SupprimerRecords(int id_equipe, int id_competition, int id_phase, byte type_record)
        {
            Requete.Modifier("DELETE FROM DYN_records_equipe WHERE id_equipe=@equipe AND id_competition=@competition AND id_phase=@phase AND type_record=@type",
                new { equipe = id_equipe, competition = id_competition, phase = id_phase, type = type_record });
        }

        /// <summary>Stores the new record holders, one list per kind of record (empty lists add nothing).</summary>
        public static void PersisterRecords(List<List<StatistiquesRecordJoueur>> records)
        {
            PersisterRecords("DYN_records_equipe", records);
        }

        /// <summary>Best season figures of the team's players in a phase of a competition (255: all phases).</summary>
        public static List<StatistiquesArchivesJoueur> RechercherLesRecordsDeLEquipeSurUnePhase(int id_equipe, int id_competition, int id_phase, int nb_matchs,
            byte type_record, byte total_or_average)
        {
            return MeilleuresSaisons("id_equipe=@equipe AND id_competition=@competition", new { equipe = id_equipe, competition = id_competition, phase = id_phase, nb_matchs },
                type_record, total_or_average);
        }

        /// <summary>Competitions in which the team's players have season figures.</summary>
        public static List<int> RechercherToutesLesCompetitionsOuLEquipeADesRecordsSurUneSaison(int id_equipe)
        {
            // id_competition>0 leaves out archive lines with competition 0 or below; DISTINCT
            // lists each competition once.
            return Requete.Lire("SELECT DISTINCT id_competition FROM DYN_statistiques_archives_joueur WHERE id_equipe=@equipe AND id_competition>0 ORDER BY id_competition",
                new { equipe = id_equipe }, r => Convert.ToInt32(r["id_competition"]));
        }

        internal static string FiltreTypes(byte[] recordsAPrendre)
        {
            // A null array means no filter at all. Any other array adds the IN clause, which reads
            // the @types parameter built by TypesDemandes, so both must be called on the same
            // array.
            return recordsAPrendre == null ? string.Empty : " AND type_record IN (@types)";
        }

        internal static List<int> TypesDemandes(byte[] recordsAPrendre)
        {
            // The bytes are widened to int for the parameter. For null, the empty list keeps the
            // parameter object the same shape, though the query then names no @types.
            return recordsAPrendre == null ? new List<int>() : recordsAPrendre.Select(t => (int)t).ToList();
        }

        internal static void PersisterRecords(string table, List<List<StatistiquesRecordJoueur>> records)
        {
            // A null outer list returns at once, and null inner lists are skipped by the Where
            // below.
            if (records == null)
                return;
            // Every insert gets the connexion of this single EnTransaction call, so the whole
            // batch runs on one connexion.
            Requete.EnTransaction(connexion =>
            {
                foreach (StatistiquesRecordJoueur record in records.Where(l => l != null).SelectMany(l => l))
                {
                    // The table name is concatenated into the SQL rather than bound, so it must be
                    // a fixed name like the two that the PersisterRecords overloads pass.
                    Requete.Modifier("INSERT INTO " + table + " (id_joueur, id_equipe, id_competition, id_phase, type_record, valeur, id_equipe_contre, date) " +
                        "VALUES (@joueur, @equipe, @competition, @phase, @type, @valeur, @contre, @date)", new
                        {
                            joueur = record.IdJoueur,
                            equipe = record.IdEquipe,
                            competition = record.IdCompetition,
                            phase = record.IdPhase,
                            type = record.TypeRecord,
                            valeur = record.Valeur,
                            contre = record.IdEquipeContre,
                            date = record.Date
                        }, connexion);
                }
            });
        }

        /// <summary>
        /// Season lines (summed over the phases for id_phase 255) of at least nb_matchs matches, best first on the figure of
        /// the record type (TypeRecord), as a total or per match (total_or_average 1); the ten best are returned.
        /// </summary>
        internal static List<StatistiquesArchivesJoueur> MeilleuresSaisons(string condition, object parametres, byte type_record, byte total_or_average)
        {
            // ColonneDuRecord gives a column or an expression over columns, used both as the total
            // and as the numerator of the per-match figure.
            string valeur = ColonneDuRecord(type_record);
            // The 1.0 factor makes SQLite divide as reals: 310 points over 20 matches sorts as
            // 15.5, where integer division would give 15 and tie it with 300 over 20.
            string tri = total_or_average == 1 ? "1.0 * (" + valeur + ") / nb_matchs" : valeur;
            // The inner query sums all phases of a player, team and competition into one line
            // labelled with the requested phase; @phase 255 lets every phase in. The outer
            // nb_matchs>0 keeps the per-match sort from dividing by zero, and LIMIT 10 keeps the
            // ten best.
            string sql = "SELECT * FROM (SELECT id_joueur, id_equipe, id_competition, MAX(type_competition) AS type_competition, @phase AS id_phase, " +
                "SUM(nb_matchs) AS nb_matchs, SUM(secondes) AS secondes, SUM(points) AS points, SUM(tirs_tentes) AS tirs_tentes, SUM(tirs_reussis) AS tirs_reussis, " +
                "SUM(trois_pts_tentes) AS trois_pts_tentes, SUM(trois_pts_reussis) AS trois_pts_reussis, SUM(lf_tentes) AS lf_tentes, SUM(lf_reussis) AS lf_reussis, " +
                "SUM(rebonds_off) AS rebonds_off, SUM(rebonds_def) AS rebonds_def, SUM(passes_decisives) AS passes_decisives, SUM(interceptions) AS interceptions, " +
                "SUM(contres) AS contres, SUM(balles_perdues) AS balles_perdues, SUM(fautes) AS fautes, SUM(fautes_provoquees) AS fautes_provoquees " +
                "FROM DYN_statistiques_archives_joueur WHERE " + condition + " AND (@phase=255 OR id_phase=@phase) GROUP BY id_joueur, id_equipe, id_competition) " +
                "WHERE nb_matchs>=@nb_matchs AND nb_matchs>0 ORDER BY " + tri + " DESC LIMIT 10";
            // parametres must carry phase and nb_matchs besides whatever the condition names, as
            // both callers do.
            return Requete.Lire(sql, parametres, r => new StatistiquesArchivesJoueur(r));
        }

        private static string ColonneDuRecord(byte type_record)
        {
            // Codes 0 to 14 pick a single column or the rebound sum; every other byte value, up to
            // 255, falls to the efficiency formula.
            switch (type_record)
            {
                case 0: return "secondes";
                case 1: return "points";
                case 2: return "tirs_tentes";
                case 3: return "tirs_reussis";
                case 4: return "trois_pts_tentes";
                case 5: return "trois_pts_reussis";
                case 6: return "rebonds_off + rebonds_def";
                case 7: return "rebonds_off";
                case 8: return "rebonds_def";
                case 9: return "lf_tentes";
                case 10: return "lf_reussis";
                case 11: return "passes_decisives";
                case 12: return "interceptions";
                case 13: return "contres";
                case 14: return "balles_perdues";
                default:
                    // Positive figures minus missed shots, missed free throws and turnovers. For
                    // example, 20 points, 8 rebounds, 4 assists, 1 steal, 8 of 15 shots, 3 of 4
                    // free throws and 2 turnovers give 20+8+4+1-7-1-2 = 23.
                    return "points + rebonds_off + rebonds_def + passes_decisives + interceptions + contres - (tirs_tentes - tirs_reussis) - (lf_tentes - lf_reussis) - balles_perdues";
            }
        }
    }
}
