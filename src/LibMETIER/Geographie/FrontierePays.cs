using System;
using System.Data.SQLite;

namespace LibMETIER.Geographie
{
    /// <summary>
    /// One outline of a country drawn on the map (table DYN_frontiere_pays), for one display type.
    /// </summary>
    public class FrontierePays
    {
        public int IdPays { get; set; }
        public byte TypeAffichage { get; set; }
        /// <summary>Outline points, "lat,long" pairs separated by ';'.</summary>
        public string Points { get; set; }

        public FrontierePays(SQLiteDataReader reader)
        {
            IdPays = Convert.ToInt32(reader["id_pays"]);
            TypeAffichage = Convert.ToByte(reader["type_affichage"]);
            Points = Convert.ToString(reader["points"]);
        }
    }
}
