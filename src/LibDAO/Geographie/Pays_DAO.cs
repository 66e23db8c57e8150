/*
 * Reads countries, their outlines and displayable islands, either from the current career
 * connection or from a temporary connection to BM_database. The private Lire builds every country
 * list. It reads DYN_pays rows into Pays objects that receive the same open connection, then, when
 * loadBorders is set, runs one outline query per country on that connection. RechercherTousLesPays
 * uses a supplied connection as it is. Otherwise it fetches the current connection and resets it
 * afterwards when the returned flag asks for it.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using LibBDD;
using LibMETIER.Geographie;

namespace LibDAO.Geographie
{
    /// <summary>
    /// Countries (table DYN_pays, with their regions DYN_region), their map outlines (DYN_frontiere_pays,
    /// DYN_frontiere_region: type_affichage 1 mainland, 2 overseas) and the islands drawn on the map (DYN_affichage_ile),
    /// read from the career or from the reference database (…DansLaBDDInitiale).
    /// </summary>
    public class Pays_DAO
    {
        /// <summary>Every country (only nationalities when asked), with its regions and, with loadBorders, its outlines.</summary>
        public static List<Pays> RechercherTousLesPays(SQLiteConnection connev, bool seulementNationalites, bool loadBorders)
        {
            // A connection supplied by the caller is used as is and never reset here, so its
            // lifetime stays with the caller.
            if (connev != null)
                return Lire(connev, seulementNationalites, loadBorders);
            // Item1 is the connection to read from, and Item2 says whether it must be reset after
            // use.
            DatabaseInfos infos = Connexion_Bdd.getCurrentSQLiteConnection();
            try
            {
                return Lire(infos.Item1, seulementNationalites, loadBorders);
            }
            finally
            {
                // Because this runs in finally, the reset also happens when reading throws.
                if (infos.Item2)
                    Connexion_Bdd.resetCurrentSQLiteConnection();
            }
        }

        public static List<Pays> RechercherTousLesPaysDansLaBDDInitiale(bool seulementNationalites, bool loadBorders)
        {
            // The using block disposes the temporary connection only after Lire has returned, so
            // every read, borders included, must be finished inside Lire.
            using (SQLiteConnection connexion = Connexion_Bdd.Provisoire("BM_database"))
                return Lire(connexion, seulementNationalites, loadBorders);
        }

        /// <summary>The country of the reference database with its regions (null when absent).</summary>
        public static Pays RechercherPaysParIdDansLaBDDInitiale(int id_pays)
        {
            using (SQLiteConnection connexion = Connexion_Bdd.Provisoire("BM_database"))
            {
                List<Pays> pays = new List<Pays>();
                using (var cmd = new SQLiteCommand("SELECT * FROM DYN_pays WHERE id=@id", connexion))
                {
                    cmd.Parameters.AddWithValue("@id", id_pays);
                    using (SQLiteDataReader reader = cmd.ExecuteReader())
                    {
                        while (reader.Read())
                            pays.Add(new Pays(reader, connexion, true));
                    }
                }
                // Only the first row read is returned, and a missing id gives null.
                return pays.Count > 0 ? pays[0] : null;
            }
        }

        /// <summary>Outlines of the country: 0 all of them, 1 the mainland only, 2 the overseas parts only.</summary>
        public static List<FrontierePays> RechercherLesFrontieresDUnPays(int id_pays, byte type_affichage)
        {
            // Type 0 makes the first part of the OR true, so every outline is returned. Type 1 or
            // 2 keeps only the rows with that type_affichage.
            return Requete.Lire("SELECT * FROM DYN_frontiere_pays WHERE id_pays=@pays AND (@type=0 OR type_affichage=@type)", new { pays = id_pays, type = type_affichage },
                r => new FrontierePays(r));
        }

        public static List<FrontiereRegion> RechercherLesFrontieresDUneRegion(RegionDuPays region, byte type_affichage)
        {
            // Same filter as for countries, applied to the region's id.
            return Requete.Lire("SELECT * FROM DYN_frontiere_region WHERE id_region=@region AND (@type=0 OR type_affichage=@type)",
                new { region = region.Id, type = type_affichage }, r => new FrontiereRegion(r));
        }

        public static List<AffichageIle> RechercherToutesLesIlesAffichables()
        {
            return Requete.Lire("SELECT * FROM DYN_affichage_ile ORDER BY id_pays", null, r => new AffichageIle(r));
        }

        public static List<AffichageIle> RechercherToutesLesIlesAffichablesDansLaBDDInitiale()
        {
            using (SQLiteConnection connexion = Connexion_Bdd.Provisoire("BM_database"))
                return Requete.Lire("SELECT * FROM DYN_affichage_ile ORDER BY id_pays", null, r => new AffichageIle(r), connexion);
        }

        public static List<AffichageIle> RechercherToutesLesIlesAffichablesPourUnPays(int id_pays)
        {
            return Requete.Lire("SELECT * FROM DYN_affichage_ile WHERE id_pays=@pays", new { pays = id_pays }, r => new AffichageIle(r));
        }

        public static List<AffichageIle> RechercherToutesLesIlesAffichablesPourPays(List<int> pays)
        {
            // A null list is replaced by an empty one before Requete binds it to IN (@pays).
            return Requete.Lire("SELECT * FROM DYN_affichage_ile WHERE id_pays IN (@pays) ORDER BY id_pays", new { pays = pays ?? new List<int>() }, r => new AffichageIle(r));
        }

        private static List<Pays> Lire(SQLiteConnection connexion, bool seulementNationalites, bool loadBorders)
        {
            var retour = new List<Pays>();
            // seulementNationalites adds the est_nationalite=1 filter, and rows come back in id
            // order either way.
            using (var cmd = new SQLiteCommand("SELECT * FROM DYN_pays" + (seulementNationalites ? " WHERE est_nationalite=1" : "") + " ORDER BY id", connexion))
            using (SQLiteDataReader reader = cmd.ExecuteReader())
            {
                while (reader.Read())
                    retour.Add(new Pays(reader, connexion, true));
            }
            if (loadBorders)
            {
                // Borders of every display type are loaded with one query per country on the same
                // connection, so 200 countries mean 200 extra queries.
                foreach (Pays pays in retour)
                    pays.Frontieres = Requete.Lire("SELECT * FROM DYN_frontiere_pays WHERE id_pays=@pays", new { pays = pays.Id }, r => new FrontierePays(r), connexion);
            }
            return retour;
        }
    }
}
