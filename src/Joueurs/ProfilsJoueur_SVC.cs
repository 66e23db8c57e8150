/*
 * Looks up player profiles and works out which profiles fit a given player. The two lookups pass
 * straight through to ProfilsJoueur_DAO. Matching sorts the player's attribute notes and then
 * tests every supplied profile in up to three passes. It keeps the profiles from the first pass
 * that finds any match.
 */
namespace LibSVC.Joueurs
{
    using LibDAO.Joueurs;
    using LibMEMOIRE.Partie;
    using LibMETIER.Joueurs;
    using LibSVC.Joueurs;
    using LibTRANSVERSE.Helper;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Helper = LibTRANSVERSE.Helper;

    /// <summary>
    /// Services en rapport avec les activites des Joueurs
    /// </summary>
    public class ProfilsJoueur_SVC
    {
        private const String nomClasse = "ProfilsJoueur_SVC";


        /// <summary>
        /// Methode de recherche de tous les profils de joueur
        /// </summary>
        public static List<ProfilJoueur> RechercherTousLesProfilsDeJoueur()
        {
            return ProfilsJoueur_DAO.RechercherTousLesProfilsDeJoueur();
        }

        /// <summary>
        /// Methode de recherche de profil
        /// </summary>
        public static ProfilJoueur RechercherProfilParId(int id_profil)
        {
            return ProfilsJoueur_DAO.RechercherProfilParId(id_profil);
        }



        /// <summary>
        /// Permet de rechercher les profils du joueur
        /// </summary>
        /// <returns>Le profil des joueur</returns>
        public static List<ProfilJoueur> RechercherLeProfilDuJoueur(List<ProfilJoueur> _listeProfils, Joueur joueur)
        {
            List<ProfilJoueur> _profilsJoueur = new List<ProfilJoueur>();

            try
            {
                // Notes are sorted by Item2, highest first, so each profile check receives them in
                // descending order.
                List<AttributePlayer> _listeNotesDuJoueur = joueur.Attributs.GetToutesLesNotesDuJoueur().OrderByDescending(u => u.Item2).ToList();

                // The passes pass 0, 2, then 4 as the second argument. Looping stops after the
                // first pass that adds a profile, so later passes never add to it. If no pass
                // matches, the list stays empty.
                for (int i = 0; i < 3 && _profilsJoueur.Count == 0; i++)
                {
                    for (int y = 0; y < _listeProfils.Count; y++)
                    {
                        if (_listeProfils[y].EstCeQueLeJoueurEstDeCeProfil(_listeNotesDuJoueur, i * 2))
                        {
                            _profilsJoueur.Add(_listeProfils[y]);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // On an exception, the error is logged and whatever profiles were already
                // collected are returned.
                Monitoring.Exception(e, nomClasse + " > " + Helper.MethodInfoHelper.GetCurrentMethod("RechercherLeProfilDuJoueur"), Partie_Memoire.DateActuelle);
            }

            return _profilsJoueur;
            
        }

    }
}
