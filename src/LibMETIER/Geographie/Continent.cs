using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Linq;

namespace LibMETIER.Geographie
{
    /// <summary>
    /// A continent (table STA_continent); a parent continent holds sub-continents.
    /// </summary>
    public class Continent
    {
        public int Id { get; set; }
        public string Nom { get; set; }
        /// <summary>Id of the parent continent; 100 or more means none.</summary>
        public int IdContinentParent { get; set; }
        public List<Continent> ContinentsFils { get; } = new List<Continent>();
        public List<Pays> ListePays { get; } = new List<Pays>();

        public Continent(SQLiteDataReader reader)
        {
            Id = Convert.ToInt32(reader["id"]);
            Nom = Convert.ToString(reader["nom"]);
            IdContinentParent = Convert.ToInt32(reader["id_continent_parent"]);
        }

        public void AjouterPays(Pays pays)
        {
            if (!ListePays.Contains(pays))
                ListePays.Add(pays);
        }

        public void AjouterContinent(Continent continent)
        {
            if (!ContinentsFils.Contains(continent))
                ContinentsFils.Add(continent);
        }

        /// <summary>Ids of the countries of this continent and of all its sub-continents.</summary>
        public List<int> RetournerLaListeDesPays()
        {
            List<int> ids = ListePays.Select(p => p.Id).ToList();
            foreach (Continent fils in ContinentsFils)
                ids.AddRange(fils.RetournerLaListeDesPays());
            return ids;
        }
    }
}
