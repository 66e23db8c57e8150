/*
 * Tracks, for one team in one competition and phase, the best single-match value reached in each
 * of sixteen statistics and every player who reached it. Each incoming record is routed by its
 * TypeRecord to one list through Liste; a higher value replaces that list, and an equal value from
 * a player not yet listed is appended. MergerLesRecords replays another object's lists through the
 * same rule, optionally letting ties replace the holders. While only UpdateUnRecord fills the
 * lists, each holds records of one value, so its first element gives the current best.
 */
using System.Collections.Generic;
using System.Linq;
using LibMETIER.Statistiques;
using LibMETIER.Statistiques.Records;

namespace LibMETIER.Equipes
{
    /// <summary>
    /// A team's single-match records in one competition and phase: for each TypeRecord, every
    /// player holding the best value (ties included).
    /// </summary>
    public class RecordsEquipe
    {
        public int IdEquipe { get; set; }
        public int IdCompetition { get; set; }
        public int IdPhase { get; set; }
        public List<StatistiquesRecordJoueur> RecordTempsDeJeu { get; set; } = new List<StatistiquesRecordJoueur>();
        public List<StatistiquesRecordJoueur> RecordPoints { get; set; } = new List<StatistiquesRecordJoueur>();
        public List<StatistiquesRecordJoueur> RecordTirsTentes { get; set; } = new List<StatistiquesRecordJoueur>();
        public List<StatistiquesRecordJoueur> RecordTirsReussis { get; set; } = new List<StatistiquesRecordJoueur>();
        public List<StatistiquesRecordJoueur> Record3ptsTentes { get; set; } = new List<StatistiquesRecordJoueur>();
        public List<StatistiquesRecordJoueur> Record3ptsReussis { get; set; } = new List<StatistiquesRecordJoueur>();
        public List<StatistiquesRecordJoueur> RecordRebonds { get; set; } = new List<StatistiquesRecordJoueur>();
        public List<StatistiquesRecordJoueur> RecordRebondsOffensifs { get; set; } = new List<StatistiquesRecordJoueur>();
        public List<StatistiquesRecordJoueur> RecordRebondsDefensifs { get; set; } = new List<StatistiquesRecordJoueur>();
        public List<StatistiquesRecordJoueur> RecordLfTentes { get; set; } = new List<StatistiquesRecordJoueur>();
        public List<StatistiquesRecordJoueur> RecordLfReussis { get; set; } = new List<StatistiquesRecordJoueur>();
        public List<StatistiquesRecordJoueur> RecordPassesDecisives { get; set; } = new List<StatistiquesRecordJoueur>();
        public List<StatistiquesRecordJoueur> RecordInterceptions { get; set; } = new List<StatistiquesRecordJoueur>();
        public List<StatistiquesRecordJoueur> RecordContres { get; set; } = new List<StatistiquesRecordJoueur>();
        public List<StatistiquesRecordJoueur> RecordBallesPerdues { get; set; } = new List<StatistiquesRecordJoueur>();
        public List<StatistiquesRecordJoueur> RecordEvaluation { get; set; } = new List<StatistiquesRecordJoueur>();

        public RecordsEquipe(StatistiquesRecordJoueur record)
        {
            // The ids come from this first record only; later records are filed by type alone,
            // whatever ids they carry.
            IdEquipe = record.IdEquipe;
            IdCompetition = record.IdCompetition;
            IdPhase = record.IdPhase;
            // The list starts empty, so this first record is kept unless its type maps to no list.
            UpdateUnRecord(record);
        }

        /// <summary>Keeps the record when it beats the current value, or joins the holders on a tie.</summary>
        public void UpdateUnRecord(StatistiquesRecordJoueur record)
        {
            UpdateUnRecord(record, false);
        }

        /// <summary>Folds another set of records in; with ecraserEnCasDEgalite a tie replaces the holders.</summary>
        public void MergerLesRecords(RecordsEquipe autres, bool ecraserEnCasDEgalite)
        {
            // Each list is copied with ToList before iteration, so merging an object into itself
            // does not change a list while it is being enumerated.
            foreach (List<StatistiquesRecordJoueur> liste in autres.Listes())
                foreach (StatistiquesRecordJoueur record in liste.ToList())
                    UpdateUnRecord(record, ecraserEnCasDEgalite);
        }

        /// <summary>
        /// Example with holders [A at 30]: B with 30 gives [A, B] without overwrite or [B] with it;
        /// C with 31 gives [C]; A again with 30 and no overwrite changes nothing.
        /// </summary>
        private void UpdateUnRecord(StatistiquesRecordJoueur record, bool ecraserEnCasDEgalite)
        {
            // A type value with no case in Liste yields null, and the record is dropped without
            // error.
            List<StatistiquesRecordJoueur> liste = Liste((TypeRecord)record.TypeRecord);
            if (liste == null)
                return;
            // int.MinValue stands for no holder yet, so any value beats or ties it.
            int actuel = liste.Count > 0 ? liste[0].Valeur : int.MinValue;
            if (record.Valeur > actuel || (record.Valeur == actuel && ecraserEnCasDEgalite))
            {
                liste.Clear();
                liste.Add(record);
            }
            else if (record.Valeur == actuel && liste.All(r => r.IdJoueur != record.IdJoueur))
            {
                // A tie adds a holder only if that player is not listed yet, so replaying the same
                // record leaves one entry.
                liste.Add(record);
            }
        }

        private List<StatistiquesRecordJoueur> Liste(TypeRecord type)
        {
            switch (type)
            {
                case TypeRecord.Temps: return RecordTempsDeJeu;
                case TypeRecord.Points: return RecordPoints;
                case TypeRecord.TirsTentes: return RecordTirsTentes;
                case TypeRecord.TirsReussis: return RecordTirsReussis;
                case TypeRecord.Trois_Points_Tentes: return Record3ptsTentes;
                case TypeRecord.Trois_Points_Reussis: return Record3ptsReussis;
                case TypeRecord.Rebonds: return RecordRebonds;
                case TypeRecord.RebondsOff: return RecordRebondsOffensifs;
                case TypeRecord.RebondsDef: return RecordRebondsDefensifs;
                case TypeRecord.LF_Tentes: return RecordLfTentes;
                case TypeRecord.LF_Reussis: return RecordLfReussis;
                case TypeRecord.PassesDecisives: return RecordPassesDecisives;
                case TypeRecord.Interceptions: return RecordInterceptions;
                case TypeRecord.Contres: return RecordContres;
                case TypeRecord.BallesPerdues: return RecordBallesPerdues;
                case TypeRecord.EVAL: return RecordEvaluation;
                default: return null;
            }
        }

        /// <summary>
        /// The same sixteen lists as Liste; nulls are filtered out because the public setters can
        /// assign them.
        /// </summary>
        private IEnumerable<List<StatistiquesRecordJoueur>> Listes()
        {
            return new[] { RecordTempsDeJeu, RecordPoints, RecordTirsTentes, RecordTirsReussis, Record3ptsTentes, Record3ptsReussis,
                RecordRebonds, RecordRebondsOffensifs, RecordRebondsDefensifs, RecordLfTentes, RecordLfReussis, RecordPassesDecisives,
                RecordInterceptions, RecordContres, RecordBallesPerdues, RecordEvaluation }.Where(l => l != null);
        }
    }
}
