/*
 * Every city read goes through Villes, which appends an optional WHERE condition to a DYN_ville
 * query and always orders by country, then name. The public lookups differ only in the condition
 * and parameters they pass, and AjouterVille inserts a new city.
 */
using System.Collections.Generic;
using System.Linq;
using LibMETIER.Geographie;

namespace LibDAO.Geographie
{
    /// <summary>Cities (table DYN_ville).</summary>
    public class Villes_DAO
    {
        private static List<Ville> Villes(string condition, object parametres)
        {
            // A null condition leaves out the WHERE, so every city is returned.
            return Requete.Lire("SELECT * FROM DYN_ville" + (condition == null ? "" : " WHERE " + condition) + " ORDER BY id_pays, nom", parametres, r => new Ville(r));
        }

        /// <summary>The city (null when absent).</summary>
        public static Ville RechercherVilleParId(int id_ville)
        {
            // FirstOrDefault gives null when no city has this id.
            return Villes("id=@id", new { id = id_ville }).FirstOrDefault();
        }

        public static List<Ville> RechercherToutesLesVillesDuPays(int id_pays)
        {
            return Villes("id_pays=@pays", new { pays = id_pays });
        }

        public static List<Ville> RechercherToutesLesVillesDesPays(List<int> pays)
        {
            // A null list is replaced by an empty one before being bound to IN (@pays).
            return Villes("id_pays IN (@pays)", new { pays = pays ?? new List<int>() });
        }

        public static List<Ville> RechercherToutesLesVilles()
        {
            return Villes(null, null);
        }

        public static Dictionary<int, List<Ville>> RechercherToutesLesVillesGroupeesParPays()
        {
            // Built from the full ordered list, so the cities of each country keep their name
            // order, and a country with no city has no key.
            return RechercherToutesLesVilles().GroupBy(v => v.IdPays).ToDictionary(g => g.Key, g => g.ToList());
        }

        /// <summary>Inserts the city and returns it with the id of the new row.</summary>
        public static Ville AjouterVille(Ville ville)
        {
            // A null name is stored as an empty string. The object gets the id returned by Inserer
            // and is itself returned.
            ville.Id = Requete.Inserer("INSERT INTO DYN_ville (nom, id_pays, id_region, latitude, longitude) VALUES (@nom, @pays, @region, @latitude, @longitude)",
                new { nom = ville.Nom ?? string.Empty, pays = ville.IdPays, region = ville.IdRegion, latitude = ville.Latitude, longitude = ville.Longitude });
            return ville;
        }
    }
}
