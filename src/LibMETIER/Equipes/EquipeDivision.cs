using System;
using System.Data.SQLite;

namespace LibMETIER.Equipes
{
    /// <summary>
    /// The division of a team inside a championship's conferences (table DYN_conference_equipe).
    /// </summary>
    public class EquipeDivision
    {
        public int IdEquipe { get; set; }
        public int IdCompetition { get; set; }
        public int Division { get; set; }

        public EquipeDivision(SQLiteDataReader reader)
        {
            IdEquipe = Convert.ToInt32(reader["id_equipe"]);
            IdCompetition = Convert.ToInt32(reader["id_competition"]);
            Division = Convert.ToInt32(reader["division"]);
        }
    }
}
