using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Reflection;
using LibDAO.Geographie;
using LibMEMOIRE.Geographie;
using LibMEMOIRE.Partie;
using LibMETIER.Geographie;
using LibFILE = LibTRANSVERSE.Helper.Files;
using LibTRANSVERSE_Helper = LibTRANSVERSE.Helper.Utils;

namespace LibSVC.Geographie
{
    /// <summary>
    /// Country lookups served from Pays_Memoire.ListePays, with database and initial-database
    /// variants passed straight to Pays_DAO.
    /// </summary>
    public class Pays_SVC
    {
        private const string nomClasse = "Pays_SVC";

        /// <summary>
        /// Recherche un pays dans la mémoire à partir de son identifiant
        /// </summary>
        /// <param name="id_pays">Identifiant du pays à rechercher</param>
        /// <returns>le pays</returns>
        public static Pays RechercherPaysParId(int id_pays)
        {
            // Stays null when no country has this id, so callers that dereference the result must
            // handle a missing id.
            Pays _pays = null;

            for (int i = 0; i < Pays_Memoire.ListePays.Count; i++)
            {
                // The loop does not stop at a match, so with duplicate ids the last matching entry
                // wins.
                if (Pays_Memoire.ListePays[i].Id == id_pays)
                {
                    _pays = Pays_Memoire.ListePays[i];
                }
            }

            return _pays;
        }

        /// <summary>
        /// Recherche un pays à partir de son idenifiant dans la base de données initiale.
        /// </summary>
        /// <param name="id_pays">L'identifiant du pays</param>
        /// <returns>Le pays correspondant à l'identifiant</returns>
        public static Pays RechercherPaysParIdDansLaBDDInitiale(int id_pays)
        {
            return Pays_DAO.RechercherPaysParIdDansLaBDDInitiale(id_pays);
        }

        /// <summary>
        /// Recherche un pays mère dans la mémoire à partir du pays composé.
        /// </summary>
        /// <param name="id_pays">Identifiant du pays </param>
        /// <returns>le pays mère</returns>
        public static Pays RechercherPaysMereParId(int id_pays)
        {
            Pays _pays = null;

            for (int i = 0; i < Pays_Memoire.ListePays.Count; i++)
            {
                // Only composite countries are searched; the first pass looks for the parent whose
                // PaysQuiComposent lists this id.
                if (Pays_Memoire.ListePays[i].EstCeUnPaysCompose)
                {
                    if (Pays_Memoire.ListePays[i].PaysQuiComposent.Contains(id_pays))
                    {
                        // If several composite countries list the same id, the last one in the
                        // list is kept.
                        _pays = Pays_Memoire.ListePays[i];
                    }
                }
            }

            // A country that belongs to no composite country is its own parent, so the lookup
            // falls back to the country itself.
            if (_pays == null)
            {
                _pays = RechercherPaysParId(id_pays);
            }

            return _pays;
        }

        /// <summary>
        /// Retourne l'url du fichier drapeau à partir de son identifiant.
        /// </summary>
        public static string GetStringPaysFromId(int idt, SQLiteConnection connev)
        {
            string ValoTEXT = string.Empty;

            // The connection is supplied and owned by the caller; only the command is disposed
            // here.
            using (SQLiteCommand mycdz = new SQLiteCommand("SELECT abreviation FROM DYN_pays WHERE id=@id", connev))
            {
                mycdz.Parameters.AddWithValue("@id", idt);
                // An unknown id makes ExecuteScalar return null, which Convert.ToString turns into
                // an empty string, so the path ends in "\images\pays\.png".
                ValoTEXT = Convert.ToString(mycdz.ExecuteScalar());
            }

            // The path is built from the executing assembly's folder, not the working directory,
            // and the modding folder is not consulted here.
            return Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\images\\pays\\" + ValoTEXT + ".png";
        }

        /// <summary>
        /// Recherche tous les pays en mémoire
        /// </summary>
        /// <returns>la liste des pays</returns>
        public static List<Pays> RechercherTousLesPays(bool seulementNationalites)
        {
            var listePays = new List<Pays>();

            foreach (var pays in Pays_Memoire.ListePays)
            {
                // With seulementNationalites false every country is kept; with true only those
                // flagged as nationalities.
                if (!seulementNationalites || pays.EstCeUneNationalite)
                {
                    listePays.Add(pays);
                }
            }

            return listePays;
        }

        /// <summary>
        /// Modifie les frontières à afficher pour un pays donné.
        /// </summary>
        /// <param name="pays">Le pays pour lequel on veut modifier les frontières à afficher</param>
        /// <param name="typeAffichage">Le type d'affichage : 0 = Pays et DOM-TOM ; 1 = Pays uniquement ; 2 = DOM-TOM uniquement</param>
        /// <returns>Le Pays avec la liste des frontières modifiées selon les paramètres</returns>
        public static Pays ModifierFrontierePourAffichageDunPays(Pays pays, byte typeAffichage)
        {
            // A copy is built so that replacing the borders does not touch the shared in-memory
            // country.
            var paysModifie = new Pays(pays);
            // Type 0 keeps the borders already on the copy; 1 and 2 reload a filtered set from the
            // database.
            if (typeAffichage != 0)
            {
                paysModifie.Frontieres = Pays_DAO.RechercherLesFrontieresDUnPays(pays.Id, typeAffichage);
            }

            return paysModifie;
        }

        /// <summary>
        /// Recherche tous les pays de BDD
        /// </summary>
        /// <returns>la liste des pays</returns>
        public static List<Pays> RechercherTousLesPays(SQLiteConnection connev, bool seulementNationalites, bool loadBorders = false)
        {
            return Pays_DAO.RechercherTousLesPays(connev, seulementNationalites, loadBorders);
        }

        /// <summary>
        /// Recherche tous les pays dans la base de données initiale
        /// </summary>
        /// <param name="seulementNationalites">Un boolean pour dire si l'on recherche unqiuement les nationalités</param>
        /// <param name="loadBorders">Un boolean pour dire si l'on souhaite charger les frontières également</param>
        /// <returns>la liste des pays</returns>
        public static List<Pays> RechercherTousLesPaysDansLaBDDInitiale(bool seulementNationalites, bool loadBorders)
        {
            return Pays_DAO.RechercherTousLesPaysDansLaBDDInitiale(seulementNationalites, loadBorders);
        }

        /// <summary>
        /// Rechercher la superficie d'un pays
        /// </summary>
        /// <param name="idPays">Le pays dont on souhaite recherche la superficie</param>
        /// <returns>La superficie</returns>
        public static int RechercherLaSuperficieDunPays(int idPays)
        {
            // Returns 0 when the id is not found, which looks the same as a country with zero
            // area.
            var superficie = 0;
            for (var i = 0; i < Pays_Memoire.ListePays.Count; i++)
            {
                if (Pays_Memoire.ListePays[i].Id == idPays)
                {
                    // No break, so with duplicate ids the last match's area is returned.
                    superficie = Pays_Memoire.ListePays[i].Superficie;
                }
            }

            return superficie;
        }

        /// <summary>
        /// Recherche la nationalité d'un pays selon le sexe de l'équipe dirigée
        /// </summary>
        /// <param name="id_pays">L'identifiant du pays dont on recherche la nationalité</param>
        /// <returns>la nationalité du pays</returns>
        public static string RechercherNationaliteDuPays(int id_pays)
        {
            // A null result here makes the nationality access below throw, as this method has no
            // null check.
            var _pays = RechercherPaysParId(id_pays);
            var _nationalite = string.Empty;
            // Sex 0 is the default when no club or national team is managed, which selects the
            // masculine wording.
            byte _sexe = 0;

            // The club team takes precedence; the national team is only consulted when no club id
            // is set.
            if (Partie_Memoire.Equipe_id > 0)
            {
                _sexe = Equipes.Equipes_SVC.RechercherEquipeParId(Partie_Memoire.Equipe_id).Sexe;
            }
            else if (Partie_Memoire.EquipeNationaleId > 0)
            {
                _sexe = Equipes.Equipes_SVC.RechercherEquipeParId(Partie_Memoire.EquipeNationaleId).Sexe;
            }

            // Any non-zero sex value selects the feminine wording, not just one particular code.
            if (_sexe == 0)
            {
                _nationalite = _pays.NationaliteMasculine;
            }
            else
            {
                _nationalite = _pays.NationaliteFeminine;
            }

            return _nationalite;
        }

        /// <summary>
        /// Recherche les pays contenu dans un continent
        /// </summary>
        /// <param name="id_continent">l'id du continent choisi</param>
        /// <param name="prendrePaysComposes">dire si l'on prend en compte les pays mères</param>
        /// <returns>la liste des pays du continent</returns>
        public static List<Pays> RechercherPaysParContinent(int id_continent, bool prendrePaysComposes)
        {
            List<Pays> listePays = new List<Pays>();

            try
            {
                // Any failure, including an unknown continent, is logged and yields an empty or
                // partially filled list rather than throwing.
                var continent = Continents_SVC.RechercherContinentParId(id_continent);

                for (int i = 0; i < (Pays_Memoire.ListePays.Count); i++)
                {
                    // The non-short-circuit | evaluates both sides; composite countries pass only
                    // when prendrePaysComposes is true.
                    if (continent.RetournerLaListeDesPays().Contains(Pays_Memoire.ListePays[i].Id) && (!(Pays_Memoire.ListePays[i].EstCeUnPaysCompose) | prendrePaysComposes))
                    {
                        listePays.Add(Pays_Memoire.ListePays[i]);
                    }
                }
            }
            catch (Exception ex)
            {
                // On ajoute l'erreur rencontrée à notre liste d'erreurs
                LibTRANSVERSE.Helper.Monitoring.Exception(ex, nomClasse + " > " + LibTRANSVERSE.Helper.MethodInfoHelper.GetCurrentMethod("RechercherPaysParContinent"), Partie_Memoire.DateActuelle);
            }

            return listePays;
        }

        /// <summary>
        /// Recherche la liste des frontières d'un pays à partir de son identifiant.
        /// </summary>
        /// <param name="idPays">L'identifiant du pays dont on souhaite récupérer les frontières</param>
        /// <param name="typeAffichage">Le type d'affichage : 0 = Pays et DOM-TOM ; 1 = Pays uniquement ; 2 = DOM-TOM uniquement</param>
        /// <returns>la liste des frontières du pays</returns>
        public static List<FrontierePays> RechercherLesFrontieresDUnPays(int idPays, byte typeAffichage)
        {
            return Pays_DAO.RechercherLesFrontieresDUnPays(idPays, typeAffichage);
        }

        /// <summary>
        /// Recherche la liste des frontières d'une région depuis la BDD
        /// </summary>
        /// <param name="region">La région dont on souhaite récupérer les frontières</param>
        /// <param name="typeAffichage">Le type d'affichage : 0 = Pays et DOM-TOM ; 1 = Pays uniquement ; 2 = DOM-TOM uniquement</param>
        /// <returns>la liste des frontières de la région</returns>
        public static List<FrontiereRegion> RechercherLesFrontieresDUneRegion(RegionDuPays region, byte typeAffichage)
        {
            return Pays_DAO.RechercherLesFrontieresDUneRegion(region, typeAffichage);
        }

        /// <summary>
        /// Recherche toutes les îles affichables pour un pays donné.
        /// </summary>
        /// <param name="idPays">Le pays dont on souhaite récupérer les îles</param>
        /// <returns>Une liste des îles à afficher</returns>
        public static List<AffichageIle> RechercherToutesLesIlesAffichablesPourUnPays(int idPays)
        {
            return Pays_DAO.RechercherToutesLesIlesAffichablesPourUnPays(idPays);
        }

        /// <summary>
        /// Récupère toutes les iles pour l'affichage
        /// </summary>
        public static List<AffichageIle> RechercherToutesLesIlesAffichables()
        {
            return Pays_DAO.RechercherToutesLesIlesAffichables();
        }

        /// <summary>
        /// Récupère toutes les îles pour l'affichage dans la BDD initiale
        /// </summary>
        /// <returns>La liste des îles pour se qui est de l'affichage</returns>
        public static List<AffichageIle> RechercherToutesLesIlesAffichablesDansLaBDDInitiale()
        {
            return Pays_DAO.RechercherToutesLesIlesAffichablesDansLaBDDInitiale();
        }

        /// <summary>
        /// Recherche toutes les îles affichables pour une liste de pays donnée.
        /// </summary>
        /// <param name="pays">Les pays concernés</param>
        /// <returns>Une liste des îles à afficher</returns>
        public static List<AffichageIle> RechercherToutesLesIlesAffichablesPourPays(List<int> pays)
        {
            return Pays_DAO.RechercherToutesLesIlesAffichablesPourPays(pays);
        }

        /// <summary>
        /// A partir d'un id pays on récupère le lien du drapeau
        /// </summary>
        public static string GetDrapeauLink(int id_pays)
        {
            try
            {
                // Ids of 0 or below have no flag and get the transparent image.
                if (id_pays > 0)
                {
                    // An unknown id makes RechercherPaysParId return null; the resulting exception
                    // is caught and the transparent image returned.
                    return GetDrapeauLink(Pays_SVC.RechercherPaysParId(id_pays).Abrev);
                }
                else
                {
                    return LibTRANSVERSE_Helper.GetTransparentImage();
                }
            }
            catch
            {
                return LibTRANSVERSE_Helper.GetTransparentImage();
            }
        }

        public static string GetDrapeauLink(Pays pays)
        {
            try
            {
                // A null country falls back to the transparent image instead of building a path.
                if (pays != null)
                {
                    return GetDrapeauLink(pays.Abrev);
                }
                else
                {
                    return LibTRANSVERSE_Helper.GetTransparentImage();
                }
            }
            catch
            {
                return LibTRANSVERSE_Helper.GetTransparentImage();
            }
        }
        public static string GetDrapeauLink(string abreviation)
        {
            try
            {
                // Computed only when a modding folder is set; otherwise left null and the bundled
                // flag is used below.
                string pathFlagMod = String.IsNullOrEmpty(Partie_Memoire.PATH_FOLDER_MODDING) ? null : Path.Combine(Partie_Memoire.PATH_FOLDER_MODDING, "flags", abreviation + ".png");
                // The modded flag is used only when a modding folder is set and the file exists
                // there; otherwise the bundled flag is used.
                if (String.IsNullOrEmpty(Partie_Memoire.PATH_FOLDER_MODDING) || !File.Exists(pathFlagMod))
                {
                    // The bundled path is returned without checking that the file exists.
                    return Path.Combine(LibTRANSVERSE_Helper.RechercherLePathDeLApplication(), "images/modding/", "flags", abreviation + ".png");
                }
                else
                {
                    return pathFlagMod;
                }
            }
            catch
            {
                return LibTRANSVERSE_Helper.GetTransparentImage();
            }
        }
    }
}
