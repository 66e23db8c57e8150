using System;
using System.Collections.Generic;
using System.Data.SQLite;

namespace LibMETIER.Tutoriels
{
    /// <summary>
    /// One step (Ordre) of a tutorial shown on a screen (IdPage) (table STA_tutoriel); limited to
    /// the championships of ListeChampionnats when that list is not empty.
    /// </summary>
    public class Tutoriel
    {
        public int Id { get; set; }
        public int Ordre { get; set; }
        public string IdPage { get; set; }
        public bool EstRealise { get; set; }
        public List<TutorielChampionnat> ListeChampionnats { get; set; } = new List<TutorielChampionnat>();

        public Tutoriel(SQLiteDataReader reader)
        {
            Id = Convert.ToInt32(reader["id"]);
            Ordre = Convert.ToInt32(reader["ordre"]);
            IdPage = Convert.ToString(reader["id_page"]);
            EstRealise = Convert.ToBoolean(reader["est_realise"]);
        }
    }
}
