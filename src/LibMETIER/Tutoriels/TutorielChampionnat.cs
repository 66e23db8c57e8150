using System;
using System.Data.SQLite;

namespace LibMETIER.Tutoriels
{
    /// <summary>
    /// A championship a tutorial is limited to (table STA_tutoriel_championnat).
    /// </summary>
    public class TutorielChampionnat
    {
        public int IdTutoriel { get; set; }
        public int IdChampionnat { get; set; }

        public TutorielChampionnat(SQLiteDataReader reader)
        {
            IdTutoriel = Convert.ToInt32(reader["id_tutoriel"]);
            IdChampionnat = Convert.ToInt32(reader["id_championnat"]);
        }
    }
}
