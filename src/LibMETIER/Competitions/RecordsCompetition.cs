/*
 * Keeps, for one competition and phase, the best single-game mark of each of sixteen statistics
 * together with every player tied at it. ListeDuType maps a type byte to its list property and
 * recreates a null list. UpdateUnRecord uses it to decide whether an offered mark replaces, joins
 * or leaves that list. MergerLesRecords walks the Types array and feeds another object's entries
 * through UpdateUnRecord, so a merge follows the same replace-and-tie rules as single offers.
 */
using System.Collections.Generic;
using System.Linq;
using LibMETIER.Statistiques;

namespace LibMETIER.Competitions
{
    /// <summary>
    /// Single-game records of a competition phase: for each statistic, every player who holds the best mark
    /// (ties keep several entries, all with the same value).
    /// </summary>
    public class RecordsCompetition
    {
        // Record types (type_record of the stored records).
        public const byte TEMPS_JEU = 1;
        public const byte POINTS = 2;
        public const byte TIRS_TENTES = 3;
        public const byte TIRS_REUSSIS = 4;
        public const byte TROIS_PTS_TENTES = 5;
        public const byte TROIS_PTS_REUSSIS = 6;
        public const byte LF_TENTES = 7;
        public const byte LF_REUSSIS = 8;
        public const byte REBONDS = 9;
        public const byte REBONDS_OFFENSIFS = 10;
        public const byte REBONDS_DEFENSIFS = 11;
        public const byte CONTRES = 12;
        public const byte PASSES = 13;
        public const byte INTERCEPTIONS = 14;
        /// <summary>
        /// There is no constant for 15, so ListeDuType returns null for that byte and a mark of
        /// that type is dropped.
        /// </summary>
        public const byte BALLES_PERDUES = 16;
        public const byte EVALUATION = 17;

        public RecordsCompetition(int idCompetition, int idPhase)
        {
            IdCompetition = idCompetition;
            IdPhase = idPhase;
        }

        public int IdCompetition { get; set; }
        public int IdPhase { get; set; }

        /// <summary>
        /// As long as lists are filled through UpdateUnRecord, every entry of one list shares the
        /// same Valeur, which is why liste[0] can stand for the whole list's mark.
        /// </summary>
        public List<StatistiquesRecordJoueur> RecordTempsDeJeu { get; set; } = new List<StatistiquesRecordJoueur>();
        public List<StatistiquesRecordJoueur> RecordPoints { get; set; } = new List<StatistiquesRecordJoueur>();
        public List<StatistiquesRecordJoueur> RecordTirsTentes { get; set; } = new List<StatistiquesRecordJoueur>();
        public List<StatistiquesRecordJoueur> RecordTirsReussis { get; set; } = new List<StatistiquesRecordJoueur>();
        public List<StatistiquesRecordJoueur> Record3ptsTentes { get; set; } = new List<StatistiquesRecordJoueur>();
        public List<StatistiquesRecordJoueur> Record3ptsReussis { get; set; } = new List<StatistiquesRecordJoueur>();
        public List<StatistiquesRecordJoueur> RecordLfTentes { get; set; } = new List<StatistiquesRecordJoueur>();
        public List<StatistiquesRecordJoueur> RecordLfReussis { get; set; } = new List<StatistiquesRecordJoueur>();
        public List<StatistiquesRecordJoueur> RecordRebonds { get; set; } = new List<StatistiquesRecordJoueur>();
        public List<StatistiquesRecordJoueur> RecordRebondsOffensifs { get; set; } = new List<StatistiquesRecordJoueur>();
        public List<StatistiquesRecordJoueur> RecordRebondsDefensifs { get; set; } = new List<StatistiquesRecordJoueur>();
        public List<StatistiquesRecordJoueur> RecordContres { get; set; } = new List<StatistiquesRecordJoueur>();
        public List<StatistiquesRecordJoueur> RecordPassesDecisives { get; set; } = new List<StatistiquesRecordJoueur>();
        public List<StatistiquesRecordJoueur> RecordInterceptions { get; set; } = new List<StatistiquesRecordJoueur>();
        public List<StatistiquesRecordJoueur> RecordBallesPerdues { get; set; } = new List<StatistiquesRecordJoueur>();
        public List<StatistiquesRecordJoueur> RecordEvaluation { get; set; } = new List<StatistiquesRecordJoueur>();

        /// <summary>
        /// Offers a mark to the record list of its type: a better mark replaces the holders, an equal one is
        /// added (once per player), a lower one is ignored. Unknown types are ignored.
        /// </summary>
        public void UpdateUnRecord(StatistiquesRecordJoueur record)
        {
            // Null only for a byte outside the sixteen constants; a known type whose property was
            // set to null comes back as a fresh empty list, so the Count test below never sees
            // null.
            var liste = ListeDuType(record.TypeRecord);
            if (liste == null)
                return;
            // Example: the list holds player 7 at 30. An offer of 32 by player 9 leaves only
            // player 9 at 32. A later 32 by player 4 adds player 4, a second 32 by player 9
            // changes nothing, and 31 by anyone is ignored. An empty list accepts any first offer.
            if (liste.Count == 0 || record.Valeur > liste[0].Valeur)
            {
                liste.Clear();
                liste.Add(record);
            }
            else if (record.Valeur == liste[0].Valeur && !liste.Any(u => u.IdJoueur == record.IdJoueur))
            {
                // The Any check keeps one player from appearing twice at the same mark, for
                // instance when that player's equal mark is offered again or comes back through a
                // merge.
                liste.Add(record);
            }
        }

        /// <summary>Merges the records of another object (e.g. this season's) into these ones, type by type.</summary>
        public void MergerLesRecords(RecordsCompetition autres)
        {
            // A null source leaves these records unchanged.
            if (autres == null)
                return;
            foreach (var type in Types)
            {
                // ListeDuType also stores empty lists into null properties of autres, so merging
                // can write to the source object.
                var liste = autres.ListeDuType(type);
                if (liste == null)
                    continue;
                // The snapshot matters when autres is this object: UpdateUnRecord may Clear or Add
                // on the very list being read, and enumerating it directly would then throw.
                foreach (var record in liste.ToList())
                    UpdateUnRecord(record);
            }
        }

        /// <summary>
        /// Only the types listed here are visited by MergerLesRecords; a type known to ListeDuType
        /// but absent from this array would never be merged.
        /// </summary>
        private static readonly byte[] Types =
        {
            TEMPS_JEU, POINTS, TIRS_TENTES, TIRS_REUSSIS, TROIS_PTS_TENTES, TROIS_PTS_REUSSIS, LF_TENTES, LF_REUSSIS,
            REBONDS, REBONDS_OFFENSIFS, REBONDS_DEFENSIFS, CONTRES, PASSES, INTERCEPTIONS, BALLES_PERDUES, EVALUATION
        };

        private List<StatistiquesRecordJoueur> ListeDuType(byte type)
        {
            List<StatistiquesRecordJoueur> liste;
            switch (type)
            {
                // The chained assignment writes the created list back into the property, so later
                // calls and outside readers share it instead of a discarded temporary.
                case TEMPS_JEU: liste = RecordTempsDeJeu = RecordTempsDeJeu ?? new List<StatistiquesRecordJoueur>(); break;
                case POINTS: liste = RecordPoints = RecordPoints ?? new List<StatistiquesRecordJoueur>(); break;
                case TIRS_TENTES: liste = RecordTirsTentes = RecordTirsTentes ?? new List<StatistiquesRecordJoueur>(); break;
                case TIRS_REUSSIS: liste = RecordTirsReussis = RecordTirsReussis ?? new List<StatistiquesRecordJoueur>(); break;
                case TROIS_PTS_TENTES: liste = Record3ptsTentes = Record3ptsTentes ?? new List<StatistiquesRecordJoueur>(); break;
                case TROIS_PTS_REUSSIS: liste = Record3ptsReussis = Record3ptsReussis ?? new List<StatistiquesRecordJoueur>(); break;
                case LF_TENTES: liste = RecordLfTentes = RecordLfTentes ?? new List<StatistiquesRecordJoueur>(); break;
                case LF_REUSSIS: liste = RecordLfReussis = RecordLfReussis ?? new List<StatistiquesRecordJoueur>(); break;
                case REBONDS: liste = RecordRebonds = RecordRebonds ?? new List<StatistiquesRecordJoueur>(); break;
                case REBONDS_OFFENSIFS: liste = RecordRebondsOffensifs = RecordRebondsOffensifs ?? new List<StatistiquesRecordJoueur>(); break;
                case REBONDS_DEFENSIFS: liste = RecordRebondsDefensifs = RecordRebondsDefensifs ?? new List<StatistiquesRecordJoueur>(); break;
                case CONTRES: liste = RecordContres = RecordContres ?? new List<StatistiquesRecordJoueur>(); break;
                case PASSES: liste = RecordPassesDecisives = RecordPassesDecisives ?? new List<StatistiquesRecordJoueur>(); break;
                case INTERCEPTIONS: liste = RecordInterceptions = RecordInterceptions ?? new List<StatistiquesRecordJoueur>(); break;
                case BALLES_PERDUES: liste = RecordBallesPerdues = RecordBallesPerdues ?? new List<StatistiquesRecordJoueur>(); break;
                case EVALUATION: liste = RecordEvaluation = RecordEvaluation ?? new List<StatistiquesRecordJoueur>(); break;
                // Unknown bytes yield null, which both callers treat as "skip".
                default: liste = null; break;
            }
            return liste;
        }
    }
}
