using System;
using System.Data.SQLite;

namespace LibMETIER.Competitions.Regles
{
    /// <summary>
    /// Fixed link between a final position and a position of a phase (table STA_competition_classement_final_impose):
    /// final place PositionFinale goes to the team at PositionEquipePhase of phase OrdrePhase (group / conference).
    /// </summary>
    public class ClassementFinalImpose
    {
        public ClassementFinalImpose(SQLiteDataReader r)
        {
            IdCompetition = Convert.ToInt32(r["id_competition"]);
            PositionFinale = Convert.ToInt16(r["position_finale"]);
            OrdrePhase = Convert.ToByte(r["ordre_phase"]);
            PositionEquipePhase = Convert.ToInt16(r["position_equipe_phase"]);
            GroupeEquipe = Convert.ToByte(r["groupe_equipe"]);
            ConferenceEquipe = Convert.ToInt32(r["conference_equipe"]);
        }

        public int IdCompetition { get; set; }
        public short PositionFinale { get; set; }
        public byte OrdrePhase { get; set; }
        public short PositionEquipePhase { get; set; }
        public byte GroupeEquipe { get; set; }
        public int ConferenceEquipe { get; set; }
    }
}
