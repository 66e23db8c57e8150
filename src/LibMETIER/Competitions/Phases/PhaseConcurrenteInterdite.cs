using System;
using System.Data.SQLite;

namespace LibMETIER.Competitions.Phases
{
    /// <summary>Phase whose teams may not also play this phase (table STA_competition_phase_concurrente).</summary>
    public class PhaseConcurrenteInterdite
    {
        public PhaseConcurrenteInterdite(SQLiteDataReader r)
        {
            IdPhase = Convert.ToInt32(r["id_phase"]);
            IdPhaseConcurrente = Convert.ToInt32(r["id_phase_concurrente"]);
        }

        public int IdPhase { get; set; }
        public int IdPhaseConcurrente { get; set; }
    }
}
