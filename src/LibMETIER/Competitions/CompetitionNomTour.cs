/*
 * Holds one round-name row, which PhaseCompetition collects per phase and looks up by round code
 * to name a knockout round.
 */
using System;
using System.Data.SQLite;

namespace LibMETIER.Competitions
{
    /// <summary>Resource key naming a knockout round of a phase (table STA_competition_phase_nom_tours).</summary>
    public class CompetitionNomTour
    {
        public CompetitionNomTour(SQLiteDataReader r)
        {
            IdPhase = Convert.ToInt32(r["id_phase"]);
            Tour = Convert.ToByte(r["tour"]);
            CleLocalisation = Convert.ToString(r["cle_localisation"]);
        }

        public int IdPhase { get; set; }
        /// <summary>
        /// RechercherNomDuTour returns the first entry with this round code, so any later duplicate
        /// for the same phase is never used.
        /// </summary>
        public byte Tour { get; set; }
        public string CleLocalisation { get; set; }
    }
}
