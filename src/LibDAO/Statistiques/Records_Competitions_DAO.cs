/*
 * Reads, deletes and writes the single-match records kept per competition and phase, and ranks a
 * competition's season lines. The type filter, the insert loop and the season ranking are the
 * shared helpers of Records_Equipes_DAO, so both record tables follow the same rules.
 */
using System.Collections.Generic;
using System.Linq;
using LibMETIER.Statistiques;

namespace LibDAO.Statistiques
{
    /// <summary>
    /// Single-match records of each competition and phase (table DYN_records_competition of the statistics database) and
    /// the best season figures of a competition (table DYN_statistiques_archives_joueur).
    /// </summary>
    public class Records_Competitions_DAO
    {
        /// <summary>
        /// Ordering by type_record and then valeur descending puts the best value of each record
        /// type first. A null recordsAPrendre returns every type.
        /// </summary>
        public static List<StatistiquesRecordJoueur> RechercherTousLesRecordsDUneCompetitionSurUnMatch(int id_competition, int id_phase, byte[] recordsAPrendre)
        {
            return Requete.Lire("SELECT * FROM DYN_records_competition WHERE id_competition=@competition AND id_phase=@phase" + Records_Equipes_DAO.FiltreTypes(recordsAPrendre) +
                " ORDER BY type_record, valeur DESC", new { competition = id_competition, phase = id_phase, types = Records_Equipes_DAO.TypesDemandes(recordsAPrendre) },
                r => new StatistiquesRecordJoueur(r));
        }

        /// <summary>The competition's records of every phase.</summary>
        public static List<StatistiquesRecordJoueur> RechercherTousLesRecordsDUneCompetitionSurUnMatch(int id_competition, byte[] recordsAPrendre)
        {
            return Requete.Lire("SELECT * FROM DYN_records_competition WHERE id_competition=@competition" + Records_Equipes_DAO.FiltreTypes(recordsAPrendre) +
                " ORDER BY id_phase, type_record, valeur DESC", new { competition = id_competition, types = Records_Equipes_DAO.TypesDemandes(recordsAPrendre) },
                r => new StatistiquesRecordJoueur(r));
        }

        /// <summary>Every stored single-match record, by competition.</summary>
        public static Dictionary<int, List<StatistiquesRecordJoueur>> RechercherLesRecordsSurUnMatchParCompetition()
        {
            // GroupBy keeps the SQL order inside each group, so each competition's list stays
            // sorted by phase, type and descending value.
            return Requete.Lire("SELECT * FROM DYN_records_competition ORDER BY id_competition, id_phase, type_record, valeur DESC", null, r => new StatistiquesRecordJoueur(r))
                .GroupBy(r => r.IdCompetition).ToDictionary(g => g.Key, g => g.ToList());
        }

        /// <summary>
        /// Removes every holder stored for this competition, phase and record type.
        /// </summary>
        public static void SupprimerRecords(int id_competition, int id_phase, byte type_record)
        {
            Requete.Modifier("DELETE FROM DYN_records_competition WHERE id_competition=@competition AND id_phase=@phase AND type_record=@type",
                new { competition = id_competition, phase = id_phase, type = type_record });
        }

        public static void PersisterRecords(List<List<StatistiquesRecordJoueur>> records)
        {
            Records_Equipes_DAO.PersisterRecords("DYN_records_competition", records);
        }

        /// <summary>Best season figures of a phase of the competition (255: all phases).</summary>
        public static List<StatistiquesArchivesJoueur> RechercherLesRecordsDeLaCompetitionSurUnePhase(int id_competition, int id_phase, int nb_matchs, byte type_record,
            byte total_or_average)
        {
            // Only the competition goes into the condition. Phase and nb_matchs are still passed
            // because the season query of MeilleuresSaisons reads @phase and @nb_matchs.
            return Records_Equipes_DAO.MeilleuresSaisons("id_competition=@competition", new { competition = id_competition, phase = id_phase, nb_matchs },
                type_record, total_or_average);
        }
    }
}
