using System;
using System.Data.SQLite;

namespace LibMETIER.Competitions
{
    /// <summary>
    /// Release of national teams after a matchday (journee 0 = after the phase) of a phase
    /// (table STA_phase_end_meeting_national_team).
    /// </summary>
    public class EndMeetingNationalTeam
    {
        public EndMeetingNationalTeam(int idPhase, int journee, int nbDaysAfter, bool endPhaseAllTeams)
        {
            IdPhase = idPhase;
            Journee = journee;
            NbDaysAfter = nbDaysAfter;
            EndPhaseAllTeams = endPhaseAllTeams;
        }

        public EndMeetingNationalTeam(SQLiteDataReader r)
        {
            IdPhase = Convert.ToInt32(r["id_phase"]);
            Journee = Convert.ToInt32(r["journee"]);
            NbDaysAfter = Convert.ToInt32(r["nb_days_after"]);
            EndPhaseAllTeams = Convert.ToBoolean(r["end_phase_all_teams"]);
        }

        public int IdPhase { get; set; }
        public int Journee { get; set; }
        public int NbDaysAfter { get; set; }
        /// <summary>Every team of the phase is released, not only the ones that played.</summary>
        public bool EndPhaseAllTeams { get; set; }
    }
}
