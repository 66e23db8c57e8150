/*
 * Maps the current DYN_region row of a reader to a region; Pays builds these for its Regions list.
 */
using System;
using System.Data.SQLite;

namespace LibMETIER.Geographie
{
    /// <summary>
    /// A region of a country (table DYN_region).
    /// </summary>
    public class RegionDuPays
    {
        public int Id { get; set; }
        public int IdPays { get; set; }
        public string Nom { get; set; }

        public RegionDuPays(SQLiteDataReader reader)
        {
            Id = Convert.ToInt32(reader["id"]);
            IdPays = Convert.ToInt32(reader["id_pays"]);
            // A NULL name becomes an empty string, since Convert.ToString returns string.Empty for
            // DBNull.
            Nom = Convert.ToString(reader["nom"]);
        }
    }
}
