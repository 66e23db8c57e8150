using System;
using System.Data.SQLite;

namespace LibMETIER.Competitions
{
    /// <summary>Competition whose schedule is created some days after a phase ends (table STA_competition_schedules_to_generate_after).</summary>
    public class ScheduleToGenerateAtTheEnd
    {
        public ScheduleToGenerateAtTheEnd(SQLiteDataReader r)
        {
            IdPhase = Convert.ToInt32(r["id_phase"]);
            IdCompetitionToGenerate = Convert.ToInt32(r["id_competition_to_generate"]);
            NbDaysToWait = Convert.ToInt32(r["nb_days_to_wait"]);
        }

        public int IdPhase { get; set; }
        public int IdCompetitionToGenerate { get; set; }
        public int NbDaysToWait { get; set; }
    }
}
