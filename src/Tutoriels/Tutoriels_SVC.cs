/*
 * Keeps a tutorial list loaded from the DAO in Tutoriels_Memoire and filters it by page and by the
 * player's league for display. InitialiserTousLesTutoriels has to run first, because page queries
 * return an empty list until that list is loaded. Tutorial text comes from localized resources
 * keyed by id and order, while deactivation, year setting and completion changes are delegated to
 * the DAO.
 */
using LibMEMOIRE.Partie;
using LibMEMOIRE.Tutoriels;
using LibMETIER.Tutoriels;
using LibTRANSVERSE.Helper;
using System;
using System.Collections.Generic;
using System.Linq;

namespace LibSVC.Tutoriels
{
	public class Tutoriels_SVC
	{
        private const string nomClasse = nameof(Tutoriels_SVC);

        public static void InitialiserTousLesTutoriels()
		{
			try
			{
				// Replaces the whole in-memory list; if the DAO throws, the earlier list, or null,
				// stays and the error is only logged.
				Tutoriels_Memoire._listeTutorielsMemoire = LibDAO.Tutoriels.Tutoriels_DAO.RechercherTousLesTutoriels();
            }
			catch (Exception ex)
			{
				Monitoring.Exception(ex, $"{nameof(Tutoriels_SVC)} > {MethodInfoHelper.GetCurrentMethod(nameof(InitialiserTousLesTutoriels))}", Partie_Memoire.DateActuelle);
			}
		}

        public static List<Tutoriel> RechercherTousLesTutorielsDeLaPage(string nom_page)
        {
            if (Tutoriels_Memoire._listeTutorielsMemoire != null)
            {
                // Page names compare case-insensitively. A tutorial with no championships applies
                // to every league, otherwise one of its championships must equal
                // Partie_Memoire.LigueJoueur. Results are sorted by Ordre.
                var lstFiltre = Tutoriels_Memoire._listeTutorielsMemoire.Where(u => u.IdPage.ToLowerInvariant() == nom_page.ToLowerInvariant())
                                                                          .Where(c => c.ListeChampionnats.Count == 0 || c.ListeChampionnats.Count(t => t.IdChampionnat == Partie_Memoire.LigueJoueur) > 0)
                                                                          .OrderBy(y => y.Ordre).ToList();

                if(lstFiltre == null)
                {
                    lstFiltre = new List<Tutoriel>();
                }

                return lstFiltre;
            }
            else
                return new List<Tutoriel>();
        }

        public static string RechercherLeTexteDUnTutoriel(Tutoriel tutoriel)
        {
            // For example, a tutorial with Id 3 and Ordre 2 reads resource key TUTORIELS_3_2.
            return LibLOCA.Localisation.GetStringFromResources("TUTORIELS_" + tutoriel.Id.ToString() + "_" + tutoriel.Ordre.ToString());
        }

        public static void ActiverLesTutorielsDeLaPage(string nom_page)
        {
            try
            {
                List<Tutoriel> lstTutoriels = RechercherTousLesTutorielsDeLaPage(nom_page);

                // Changes only the in-memory objects the filter returned, making them show again;
                // nothing here calls the DAO.
                for (int i = 0; i < lstTutoriels.Count; i++)
                {
                    lstTutoriels[i].EstRealise = false;
                }
            }
            catch (Exception ex)
            {
                // The page name, not the class name, is logged as context.
                Monitoring.Exception(ex,
                                     $"{nom_page} > {MethodInfoHelper.GetCurrentMethod(nameof(ActiverLesTutorielsDeLaPage))}",
                                     Partie_Memoire.DateActuelle);
            }
        }

        public static void DesactiverTousLesTutoriels()
        {
            LibDAO.Tutoriels.Tutoriels_DAO.DesactiverTousLesTutoriels();
        }

        public static void SetDateTousLesTutoriels(int annee)
        {
            LibDAO.Tutoriels.Tutoriels_DAO.SetDateTousLesTutoriels(annee);
        }

        public static void ChangerLaRealisationDUnTutoriel(int id_tutoriel, bool nouvelle_valeur)
        {
            LibDAO.Tutoriels.Tutoriels_DAO.ChangerLaRealisationDUnTutoriel(id_tutoriel, nouvelle_valeur);
        }
    }
}
