using System;
using System.Data.SQLite;

namespace LibMETIER.Objectifs
{
    /// <summary>
    /// A team's season objective in one competition (table DYN_objectif): the objective set by the
    /// board, the one accepted by the coach (both an objective type reached at a phase order of a
    /// competition), the competition's weight and the board's mark (0-20) at the end.
    /// </summary>
    public class Objectif
    {
        /// <summary>Value of TypeObjectifPreDecale while the board's objective has not been moved.</summary>
        public const byte NON_DECALE = byte.MaxValue;

        public int Id_equipe { get; set; }
        public int IdCompetition { get; set; }
        public byte Objectif_dirigeant { get; set; }
        public byte OrdrePhaseObjectif { get; set; }
        public int IdCompetitionObjectif { get; set; }
        public byte Objectif_coach { get; set; }
        public byte OrdrePhaseObjectifCoach { get; set; }
        public int IdCompetitionObjectifCoach { get; set; }
        /// <summary>Weight of the competition for the board, 1 (minor) to 5 (main).</summary>
        public byte Poid_competition { get; set; }
        public byte Note_satisfaction { get; set; }
        /// <summary>Objective type the board had set before it was moved (NON_DECALE when it was not).</summary>
        public byte TypeObjectifPreDecale { get; set; } = NON_DECALE;

        /// <summary>True while the objective has been moved, so the satisfaction it gives is not capped.</summary>
        public bool SatisfactionNonBornee => TypeObjectifPreDecale != NON_DECALE;

        public Objectif(int id_equipe, int idCompetition, byte ordrePhaseObjectif, byte objectif_dirigeant, byte poid_competition, byte note_satisfaction, int idCompetitionObjectif)
        {
            Id_equipe = id_equipe;
            IdCompetition = idCompetition;
            OrdrePhaseObjectif = ordrePhaseObjectif;
            Objectif_dirigeant = objectif_dirigeant;
            Poid_competition = poid_competition;
            Note_satisfaction = note_satisfaction;
            IdCompetitionObjectif = idCompetitionObjectif;
            Objectif_coach = objectif_dirigeant;
            OrdrePhaseObjectifCoach = ordrePhaseObjectif;
            IdCompetitionObjectifCoach = idCompetitionObjectif;
        }

        public Objectif(SQLiteDataReader reader)
        {
            Id_equipe = Convert.ToInt32(reader["id_equipe"]);
            IdCompetition = Convert.ToInt32(reader["id_competition"]);
            Objectif_dirigeant = Convert.ToByte(reader["objectif_dirigeant"]);
            OrdrePhaseObjectif = Convert.ToByte(reader["ordre_phase_objectif"]);
            IdCompetitionObjectif = Convert.ToInt32(reader["id_competition_objectif"]);
            Objectif_coach = Convert.ToByte(reader["objectif_coach"]);
            OrdrePhaseObjectifCoach = Convert.ToByte(reader["ordre_phase_objectif_coach"]);
            IdCompetitionObjectifCoach = Convert.ToInt32(reader["id_competition_objectif_coach"]);
            Poid_competition = Convert.ToByte(reader["poid_competition"]);
            Note_satisfaction = Convert.ToByte(reader["note_satisfaction"]);
            TypeObjectifPreDecale = Convert.ToByte(reader["type_objectif_pre_decale"]);
        }

        /// <summary>Records the board's objective before a move (NON_DECALE when there is none); 0 closes the period of changes.</summary>
        public void UpdateSatisfactionNonBornee(byte typeObjectifPreDecale)
        {
            TypeObjectifPreDecale = typeObjectifPreDecale == 0 ? NON_DECALE : typeObjectifPreDecale;
        }
    }
}
