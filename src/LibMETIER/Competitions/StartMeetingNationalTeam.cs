/*
 * Holds one gathering rule as three integers, set either directly or from a query row; the class
 * has no logic beyond those two constructors.
 */
using System;
using System.Data.SQLite;

namespace LibMETIER.Competitions
{
    /// <summary>National-team gathering before a matchday of a phase (table STA_phase_start_meeting_national_team).</summary>
    public class StartMeetingNationalTeam
    {
        public StartMeetingNationalTeam(int idPhase, int journee, int nbDaysBefore)
        {
            IdPhase = idPhase;
            Journee = journee;
            NbDaysBefore = nbDaysBefore;
        }

        /// <summary>
        /// Convert.ToInt32 throws on a DBNull column, so each of these three columns must hold a
        /// value.
        /// </summary>
        public StartMeetingNationalTeam(SQLiteDataReader r)
        {
            IdPhase = Convert.ToInt32(r["id_phase"]);
            Journee = Convert.ToInt32(r["journee"]);
            NbDaysBefore = Convert.ToInt32(r["nb_days_before"]);
        }

        public int IdPhase { get; set; }
        public int Journee { get; set; }
        public int NbDaysBefore { get; set; }
    }
}
