using System;
using System.Data.SQLite;

namespace LibMETIER.Journal
{
    /// <summary>
    /// A played match of a championship as listed in the newspaper: date, teams and score
    /// (a row of DYN_calendrier joined with its result).
    /// </summary>
    public class JournalResultat
    {
        public int IdMatch { get; set; }
        public DateTime DateDuMatch { get; set; }
        public int EquipeHome { get; set; }
        public int EquipeAway { get; set; }
        public int ScoreHome { get; set; }
        public int ScoreAway { get; set; }

        public JournalResultat(SQLiteDataReader reader)
        {
            IdMatch = Convert.ToInt32(reader["id_match"]);
            DateDuMatch = LibMETIER.Dates.DateMetier.RechercherDateDepuisSecondes(Convert.ToInt32(reader["date_match"]));
            EquipeHome = Convert.ToInt32(reader["equipe_home"]);
            EquipeAway = Convert.ToInt32(reader["equipe_away"]);
            ScoreHome = Convert.ToInt32(reader["score_home"]);
            ScoreAway = Convert.ToInt32(reader["score_away"]);
        }
    }
}
