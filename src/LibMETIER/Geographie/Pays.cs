using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Linq;

namespace LibMETIER.Geographie
{
    /// <summary>
    /// A country (table DYN_pays), with its languages, regions and borders.
    /// </summary>
    public class Pays
    {
        public int Id { get; set; }
        public string NomPays { get; set; }
        public string Abrev { get; set; }
        public string NationaliteMasculine { get; set; }
        public string NationaliteFeminine { get; set; }
        public int IdContinentParent { get; set; }
        public int Superficie { get; set; }
        public int IdCapitalCity { get; set; }
        public bool EstCeUneNationalite { get; set; }
        public float CoefficientSalaryWanted { get; set; }
        public double CoefficientCoutLoyer { get; set; }
        /// <summary>Countries that make up this one (e.g. a union of nations); a plain country is made of itself.</summary>
        public List<int> PaysQuiComposent { get; set; } = new List<int>();
        public List<LangueDuPays> LanguesParlees { get; set; } = new List<LangueDuPays>();
        public List<RegionDuPays> Regions { get; set; } = new List<RegionDuPays>();
        public List<FrontierePays> Frontieres { get; set; } = new List<FrontierePays>();

        public bool EstCeUnPaysCompose => PaysQuiComposent.Any(u => u != Id);

        public Pays()
        {
        }

        /// <summary>Reads a DYN_pays row; with chargerRegions, also its DYN_region rows through connev.</summary>
        public Pays(SQLiteDataReader reader, SQLiteConnection connev, bool chargerRegions)
        {
            Id = Convert.ToInt32(reader["id"]);
            NomPays = Convert.ToString(reader["nom"]);
            Abrev = Convert.ToString(reader["abreviation"]);
            NationaliteMasculine = Convert.ToString(reader["nationalite_masculine"]);
            NationaliteFeminine = Convert.ToString(reader["nationalite_feminine"]);
            IdContinentParent = Convert.ToInt32(reader["id_continent"]);
            Superficie = Convert.ToInt32(reader["superficie"]);
            IdCapitalCity = Convert.ToInt32(reader["id_capitale"]);
            EstCeUneNationalite = Convert.ToBoolean(reader["est_nationalite"]);
            CoefficientSalaryWanted = Convert.ToSingle(reader["coefficient_salaire"]);
            CoefficientCoutLoyer = Convert.ToDouble(reader["coefficient_loyer"]);
            // pays_composes holds the ids of the member countries separated by ';' (empty for a plain country).
            string composes = Convert.ToString(reader["pays_composes"]);
            PaysQuiComposent = composes.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries).Select(s => Convert.ToInt32(s)).ToList();
            if (PaysQuiComposent.Count == 0)
                PaysQuiComposent.Add(Id);

            if (chargerRegions && connev != null)
            {
                using (SQLiteCommand cmd = new SQLiteCommand("SELECT * FROM DYN_region WHERE id_pays=@id", connev))
                {
                    cmd.Parameters.AddWithValue("@id", Id);
                    using (SQLiteDataReader r = cmd.ExecuteReader())
                    {
                        while (r.Read())
                            Regions.Add(new RegionDuPays(r));
                    }
                }
            }
        }

        /// <summary>Copy whose lists can be replaced without touching the original.</summary>
        public Pays(Pays pays)
        {
            Id = pays.Id;
            NomPays = pays.NomPays;
            Abrev = pays.Abrev;
            NationaliteMasculine = pays.NationaliteMasculine;
            NationaliteFeminine = pays.NationaliteFeminine;
            IdContinentParent = pays.IdContinentParent;
            Superficie = pays.Superficie;
            IdCapitalCity = pays.IdCapitalCity;
            EstCeUneNationalite = pays.EstCeUneNationalite;
            CoefficientSalaryWanted = pays.CoefficientSalaryWanted;
            CoefficientCoutLoyer = pays.CoefficientCoutLoyer;
            PaysQuiComposent = new List<int>(pays.PaysQuiComposent);
            LanguesParlees = new List<LangueDuPays>(pays.LanguesParlees);
            Regions = new List<RegionDuPays>(pays.Regions);
            Frontieres = new List<FrontierePays>(pays.Frontieres);
        }

        /// <summary>Adds a spoken language; the Langue object is attached to the link.</summary>
        public void AjouterLaLangue(LangueDuPays langueDuPays, Langue langue)
        {
            langueDuPays.Langue = langue;
            LanguesParlees.Add(langueDuPays);
        }

        /// <summary>True when the nationality is this country or one of the countries composing it.</summary>
        public bool EstCeQueLaNationaliteEstContenue(int idPays)
        {
            return idPays == Id || PaysQuiComposent.Contains(idPays);
        }

        public RegionDuPays RechercherRegionParId(int idRegion)
        {
            return Regions.FirstOrDefault(r => r.Id == idRegion);
        }
    }
}
