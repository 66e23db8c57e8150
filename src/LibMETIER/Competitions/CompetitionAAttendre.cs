using System;
using System.Data.SQLite;

namespace LibMETIER.Competitions
{
    /// <summary>
    /// Another competition a phase must wait for before it starts (table STA_competition_a_attendre).
    /// TypeAttente 1: until the awaited competition's progress passes OrdrePhaseAAttendre (255 = until it ends);
    /// TypeAttente 0: until its phase OrdrePhaseAAttendre has reached matchday JourneeAAttendre.
    /// </summary>
    public class CompetitionAAttendre
    {
        public CompetitionAAttendre(SQLiteDataReader r)
        {
            Id = Convert.ToInt32(r["id"]);
            IdPhase = Convert.ToInt32(r["id_phase"]);
            IdCompetitionAAttendre = Convert.ToInt32(r["id_competition_a_attendre"]);
            OrdrePhaseAAttendre = Convert.ToByte(r["ordre_phase_a_attendre"]);
            TypeAttente = Convert.ToByte(r["type_attente"]);
            JourneeAAttendre = Convert.ToInt32(r["journee_a_attendre"]);
        }

        public int Id { get; set; }
        public int IdPhase { get; set; }
        public int IdCompetitionAAttendre { get; set; }
        public byte OrdrePhaseAAttendre { get; set; }
        public byte TypeAttente { get; set; }
        public int JourneeAAttendre { get; set; }
    }
}
