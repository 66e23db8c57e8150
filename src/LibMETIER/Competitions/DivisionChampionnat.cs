using System;
using System.Data.SQLite;

namespace LibMETIER.Competitions
{
    /// <summary>
    /// A division of a championship's conferences (table DYN_division_championnat).
    /// </summary>
    public class DivisionChampionnat
    {
        public int Id { get; set; }
        public int IdCompetition { get; set; }
        public string Nom { get; set; }

        public DivisionChampionnat(SQLiteDataReader reader)
        {
            Id = Convert.ToInt32(reader["id"]);
            IdCompetition = Convert.ToInt32(reader["id_competition"]);
            Nom = Convert.ToString(reader["nom"]);
        }
    }
}
