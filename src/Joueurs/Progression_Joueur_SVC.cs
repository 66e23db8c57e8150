/*
 * Records dated progression entries for players and reads them back, with all storage going
 * through Progression_Joueur_DAO.
 */
using System;
using System.Collections.Generic;
using LibMETIER.Joueurs;
using LibDAO.Joueurs;
using LibTRANSVERSE.Helper;

namespace LibSVC.Joueurs
{
    public class Progression_Joueur_SVC
    {
        private const String nomClasse = "Progression_Joueur_SVC";

        public static List<LibMETIER.Joueurs.ProgressionJoueur> RechercherLaProgressionDUnJoueur(int id_joueur)
        {
            return LibDAO.Joueurs.Progression_Joueur_DAO.RechercherLaProgressionDUnJoueur(id_joueur);
        }

        /// <summary>
        /// Builds an entry stamped with the current game date and saves it; the constructor takes
        /// valeur_atteinte before the two type bytes, unlike this signature. Errors are logged, not
        /// rethrown.
        /// </summary>
        public static void AjouterProgression(int id_joueur, byte type_caracteristique, byte type_valeur, byte type_evolution, float valeur_atteinte)
        {
            try
            {
                ProgressionJoueur progression = new ProgressionJoueur(id_joueur, type_caracteristique, valeur_atteinte, type_valeur, type_evolution, LibMEMOIRE.Partie.Partie_Memoire.DateActuelle);
                Persister(progression);
            }
            catch (Exception ex)
            {
                Monitoring.Exception(ex, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod("AjouterProgression"), LibMEMOIRE.Partie.Partie_Memoire.DateActuelle);
            }
        }

        /// <summary>
        /// Saves with no error handling, so DAO exceptions reach the caller.
        /// </summary>
        public static void Persister(ProgressionJoueur progression)
        {
            Progression_Joueur_DAO.Persister(progression);
        }

    }
}
