using System;
using System.Data.SQLite;

namespace LibMETIER.Geographie
{
    /// <summary>
    /// A language spoken in a country, with the share of speakers (table DYN_langue_pays).
    /// </summary>
    public class LangueDuPays
    {
        public int IdPays { get; set; }
        public int IdLangue { get; set; }
        public byte Pourcentage { get; set; }
        public Langue Langue { get; set; }

        public LangueDuPays(SQLiteDataReader reader, SQLiteConnection connev)
        {
            IdPays = Convert.ToInt32(reader["id_pays"]);
            IdLangue = Convert.ToInt32(reader["id_langue"]);
            Pourcentage = Convert.ToByte(reader["pourcentage"]);
        }
    }
}
