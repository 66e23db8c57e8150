using System;
using System.Data.SQLite;

namespace LibMETIER.Geographie
{
    /// <summary>
    /// An island shown on the map for a country (table DYN_affichage_ile).
    /// </summary>
    public class AffichageIle
    {
        public int IdPays { get; set; }
        /// <summary>Outline points, "lat,long" pairs separated by ';'.</summary>
        public string Points { get; set; }

        public AffichageIle(SQLiteDataReader reader)
        {
            IdPays = Convert.ToInt32(reader["id_pays"]);
            Points = Convert.ToString(reader["points"]);
        }
    }
}
