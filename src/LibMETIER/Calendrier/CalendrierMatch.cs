/*
 * Holds one fixture of the schedule, filled either by code when a new match is scheduled or from a
 * stored schedule row. The first constructor leaves IdMatch at its default until the row exists.
 * The reader constructor sets every property, so a fixture read back matches the one written,
 * apart from the date rebuilt from seconds.
 */
using System;
using System.Data.SQLite;
using LibMETIER.Dates;

namespace LibMETIER.Calendrier
{
    /// <summary>
    /// One fixture of the schedule (table DYN_calendrier); the date is stored as seconds (DateMetier).
    /// </summary>
    public class CalendrierMatch
    {
        public int IdMatch { get; set; }
        public int IdCompetition { get; set; }
        public int EquipeHome { get; set; }
        public int EquipeAway { get; set; }
        public int IdSalle { get; set; }
        public DateTime DateDuMatch { get; set; }
        public int Pays_id { get; set; }
        public float CoteHome { get; set; }
        public float CoteAway { get; set; }
        public byte Type_competition { get; set; }
        public short Journee { get; set; }
        public byte Archives { get; set; }
        public int IdPhase { get; set; }
        public int Groupe { get; set; }

        /// <summary>A new fixture; its id is given when it is stored.</summary>
        public CalendrierMatch(int idCompetition, int equipeHome, int equipeAway, int idSalle, DateTime dateDuMatch, int paysId,
            float coteHome, float coteAway, byte typeCompetition, int journee, byte archives, int idPhase, int groupe = 0)
        {
            IdCompetition = idCompetition;
            EquipeHome = equipeHome;
            EquipeAway = equipeAway;
            IdSalle = idSalle;
            DateDuMatch = dateDuMatch;
            Pays_id = paysId;
            CoteHome = coteHome;
            CoteAway = coteAway;
            Type_competition = typeCompetition;
            // The matchday comes in as an int and is narrowed to short; outside the short range it
            // wraps instead of failing, unless the build uses checked arithmetic.
            Journee = (short)journee;
            Archives = archives;
            IdPhase = idPhase;
            Groupe = groupe;
        }

        /// <summary>Reads a row of DYN_calendrier (SELECT * or DYN_calendrier.*).</summary>
        public CalendrierMatch(SQLiteDataReader reader)
        {
            // Columns are read by name, so the query must return each of these names; a missing
            // column throws, and Convert throws on a DBNull value, so no column may be null.
            IdMatch = Convert.ToInt32(reader["match_id"]);
            IdCompetition = Convert.ToInt32(reader["competition_id"]);
            EquipeHome = Convert.ToInt32(reader["equipe_home"]);
            EquipeAway = Convert.ToInt32(reader["equipe_away"]);
            IdSalle = Convert.ToInt32(reader["id_salle"]);
            DateDuMatch = DateMetier.RechercherDateDepuisSecondes(Convert.ToInt32(reader["date"]));
            Pays_id = Convert.ToInt32(reader["pays_id"]);
            // Convert.ToSingle accepts whatever numeric type the column holds, so the odds come
            // back as floats.
            CoteHome = Convert.ToSingle(reader["cote_home"]);
            CoteAway = Convert.ToSingle(reader["cote_away"]);
            Type_competition = Convert.ToByte(reader["type_competition"]);
            // The stored column names differ from the property names here (journe, archive).
            Journee = Convert.ToInt16(reader["journe"]);
            Archives = Convert.ToByte(reader["archive"]);
            IdPhase = Convert.ToInt32(reader["id_phase"]);
            Groupe = Convert.ToInt32(reader["groupe"]);
        }
    }
}
