using System;
using System.Data.SQLite;

namespace LibMETIER.Geographie
{
    /// <summary>
    /// One outline of a country's region drawn on the map (table DYN_frontiere_region).
    /// </summary>
    public class FrontiereRegion
    {
        public int IdRegion { get; set; }
        public byte TypeAffichage { get; set; }
        /// <summary>Outline points, "lat,long" pairs separated by ';'.</summary>
        public string Points { get; set; }

        public FrontiereRegion(SQLiteDataReader reader)
        {
            IdRegion = Convert.ToInt32(reader["id_region"]);
            TypeAffichage = Convert.ToByte(reader["type_affichage"]);
            Points = Convert.ToString(reader["points"]);
        }
    }
}
