using System;
using System.Data.SQLite;
using LibMETIER.Competitions.Phases;

namespace LibMETIER.Competitions
{
    /// <summary>A phase currently waiting for another competition (saved row of DYN_competition_en_attente).</summary>
    public class CompetitionEnAttente
    {
        public CompetitionEnAttente(PhaseCompetition phase_qui_attend, CompetitionAAttendre competitionAAttendre)
        {
            IdCompetition = phase_qui_attend.IdCompetition;
            IdPhase = phase_qui_attend.Id;
            IdAttente = competitionAAttendre.Id;
        }

        public CompetitionEnAttente(SQLiteDataReader r)
        {
            IdCompetition = Convert.ToInt32(r["id_competition"]);
            IdPhase = Convert.ToInt32(r["id_phase"]);
            IdAttente = Convert.ToInt32(r["id_attente"]);
        }

        public int IdCompetition { get; set; }
        public int IdPhase { get; set; }
        /// <summary>Id of the CompetitionAAttendre rule that blocks the phase.</summary>
        public int IdAttente { get; set; }
    }
}
