using System;
using System.Collections.Generic;

using LibMEMOIRE.Geographie;
using LibMEMOIRE.Partie;
using LibMETIER.Geographie;
using LibTRANSVERSE.Helper;

namespace LibSVC.Geographie
{
    /// <summary>
    /// Continent lookups read only the in-memory list loaded for the game, never the database.
    /// </summary>
    public class Continents_SVC
    {
        #region Attributs
        public const String nomClasse = "Continents_SVC";
        #endregion

        #region Méthodes 

        #region Recherche

        /// <summary>
        /// Recherche un continent via son id
        /// </summary>
        /// <param name="id_continent">L'id du continent</param>
        /// <returns>Le continent recherché</returns>
        public static Continent RechercherContinentParId(Int32 id_continent)
        {
            Continent continent = null;
            try
            {
                // Linear search that stops at the first match; an unknown id returns null.
                for(Int32 i = 0; i < Continents_Memoire.ListeContinents.Count && continent == null; i++)
                {
                    if(Continents_Memoire.ListeContinents[i].Id == id_continent)
                        continent = Continents_Memoire.ListeContinents[i];
                }
            }
            catch(Exception ex)
            {
                Monitoring.Exception(ex, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod("RechercherContinentParId"),Partie_Memoire.DateActuelle);
            }
            return continent;
        }

        /// <summary>
        /// Recherche la liste des continents du jeu
        /// </summary>
        /// <param name="parents"> Si vrai alors on va aussi chercher les continents qui ont des enfants</param>
        /// <returns>La liste des continents</returns>
        public static List<Continent> RechercherTousLesContinents(bool parents)
        {
            List<Continent> sortie = new List<Continent>();
            try
            {
                for(Int32 i = 0; i < Continents_Memoire.ListeContinents.Count; i++)
                {
                    // With parents false only leaf continents are kept, that is those with no
                    // child continents.
                    if(parents || Continents_Memoire.ListeContinents[i].ContinentsFils.Count == 0)
                        sortie.Add(Continents_Memoire.ListeContinents[i]);
                }
            }
            catch(Exception ex)
            {
                Monitoring.Exception(ex, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod("RechercherTousLesContinents"), Partie_Memoire.DateActuelle);
            }
            return sortie;
        }

        /// <summary>
        /// Recherche la liste des continents du jeu pour lesquels nous avons des compétitions 
        /// </summary>
        /// <returns>La liste des continents</returns>
        public static List<Continent> RechercherTousLesContinentsAvecCompetitions()
        {
            List<Continent> sortie = new List<Continent>();
            try
            {
                // Queries national competitions once per continent, so the cost grows with the
                // number of continents.
                for(Int32 i = 0; i < Continents_Memoire.ListeContinents.Count; i++)
                {
                    if(LibSVC.Competitions.Nationales.CompetitionsNationales_SVC.RechercherToutesLesCompetitionsDuContinent(Continents_Memoire.ListeContinents[i].Id).Count > 0)
                        sortie.Add(Continents_Memoire.ListeContinents[i]);
                }
            }
            catch(Exception ex)
            {
                Monitoring.Exception(ex, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod("RechercherTousLesContinentsAvecCompetitions"), Partie_Memoire.DateActuelle);
            }

            return sortie;
        }

        #endregion

        #endregion

    }
}
