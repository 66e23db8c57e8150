/*
 * A city, either read from the current row of a reader or built empty, with its country, region
 * and coordinates.
 */
using System;
using System.Data.SQLite;

namespace LibMETIER.Geographie
{
    /// <summary>
    /// A city (table DYN_ville) with its position.
    /// </summary>
    public class Ville : IDisposable
    {
        public int Id { get; set; }
        public string Nom { get; set; }
        public int IdPays { get; set; }
        public int IdRegion { get; set; }
        public double Latitude { get; set; }
        public double Longitude { get; set; }

        public Ville()
        {
        }

        public Ville(SQLiteDataReader reader)
        {
            Id = Convert.ToInt32(reader["id"]);
            Nom = Convert.ToString(reader["nom"]);
            IdPays = Convert.ToInt32(reader["id_pays"]);
            IdRegion = Convert.ToInt32(reader["id_region"]);
            Latitude = Convert.ToDouble(reader["latitude"]);
            Longitude = Convert.ToDouble(reader["longitude"]);
        }

        public string RechercherNomDeLaVille()
        {
            // Never returns null: an unset name, as after the parameterless constructor, gives an
            // empty string.
            return Nom ?? string.Empty;
        }

        public void Dispose()
        {
            // There is nothing to release; the call only tells the runtime not to run a finalizer
            // for this object.
            GC.SuppressFinalize(this);
        }
    }
}
