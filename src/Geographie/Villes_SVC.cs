using System;
using System.Collections.Generic;

using LibDAO.Geographie;
using LibMEMOIRE.Partie;
using LibMETIER.Geographie;
using LibTRANSVERSE.Helper;

namespace LibSVC.Geographie
{
    /// <summary>
    /// Looks up cities through the data layer and computes distances between them.
    /// </summary>
    public class Villes_SVC
    {
        #region Attributs 

        private const String nomClasse = "Villes_SVC";

        #endregion

        #region Méthodes 

        #region Recherche

        /// <summary>
        /// Recherche une ville via son id
        /// </summary>
        /// <param name="id_ville">L'id de la ville</param>
        /// <returns>La ville recherchée</returns>
        public static Ville RechercherVilleParId(Int32 id_ville)
        {
            return Villes_DAO.RechercherVilleParId(id_ville);
        }

        /// <summary>
        /// Recherche toutes les villes d'un pays
        /// </summary>
        /// <param name="id_pays">L'id d'un pays</param>
        /// <returns>Les villes correspondantes</returns>
        public static List<Ville> RechercherToutesLesVillesDuPays(Int32 id_pays)
        {
            return Villes_DAO.RechercherToutesLesVillesDuPays(id_pays);
        }

        /// <summary>
        /// Recherche toutes les villes d'une liste de pays
        /// </summary>
        /// <param name="list">La liste des pays</param>
        /// <returns>Les villes correspondantes</returns>
        public static List<Ville> RechercherToutesLesVillesDesPays(List<Int32> list)
        {
            return Villes_DAO.RechercherToutesLesVillesDesPays(list);
        }

        /// <summary>
        /// Recherche toutes les villes de la bdd indépendamment des pays
        /// </summary>
        /// <returns>La liste correspondante</returns>
        public static List<Ville> RechercherToutesLesVilles()
        {
            return Villes_DAO.RechercherToutesLesVilles();
        }

        /// <summary>
        /// Recherche toutes les villes de la bdd groupées par pays
        /// </summary>
        /// <returns>Les villes correspondantes, par id de pays</returns>
        public static Dictionary<int, List<Ville>> RechercherToutesLesVillesGroupeesParPays()
        {
            return Villes_DAO.RechercherToutesLesVillesGroupeesParPays();
        }

        /// <summary>
        /// Recherche la distance entre deux villes
        /// Formule de Haversine
        /// Source : https://fr.wikipedia.org/wiki/Formule_de_Haversine
        /// </summary>
        /// <param name="ville1">La première ville</param>
        /// <param name="ville2">La deuxième ville</param>
        /// <returns>La distance entre les deux villes</returns>
        public static Double RechercherLaDistanceEntreDeuxVilles(Ville ville1, Ville ville2)
        {
            // A null city counts as latitude 0 and longitude 0, so the distance is measured from
            // that point rather than failing.
            Double lat1 = 0.0;
            Double lat2 = 0.0;
            Double long1 = 0.0;
            Double long2 = 0.0;
            if(ville1 != null)
            {
                lat1 = ville1.Latitude; 
                long1 = ville1.Longitude;
            }
            if(ville2 != null)
            {
                lat2 = ville2.Latitude ;
                long2 = ville2.Longitude;
            }
            return Geography_Utilities.RechercherLaDistanceEntreDeuxVilles(lat1, long1, lat2, long2);
        }

        /// <summary>
        /// Recherche la region d'une ville
        /// </summary>
        /// <param name="villeNaissance">La ville</param>
        /// <returns>La region de la ville</returns>
        public static RegionDuPays RechercherLaRegionDeLaVille(Ville villeNaissance)
        {
            // Returns null when the country or region id is 0 or less, or when the country is not
            // found; a null city throws.
            RegionDuPays region = null;
            if(villeNaissance.IdPays > 0 && villeNaissance.IdRegion > 0)
            {
                Pays pays = Pays_SVC.RechercherPaysParId(villeNaissance.IdPays);
                if(pays != null)
                    region = pays.RechercherRegionParId(villeNaissance.IdRegion);
            }
            return region;
        }

        #endregion

        #region Persistance

        /// <summary>
        /// Permet d'ajouter une ville en BDD (utilisé seulement le script lors des mises à jours !)
        /// </summary>
        /// <param name="city">La ville à ajouter</param>
        public static void AddCity(Ville city)
        {
            // The returned object is disposed at once; only the database insert matters here.
            using(Ville ville = Villes_DAO.AjouterVille(city));
        }

        #endregion
        #endregion

    }
}
