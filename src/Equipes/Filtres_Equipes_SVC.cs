/*
 * Filters a list of teams, keeping those whose short or full name contains every search word,
 * compared in lower case with diacritics removed.
 */
using LibTRANSVERSE.Helper;
using System;
using System.Collections.Generic;

namespace LibSVC.Equipes
{
    public class Filtres_Equipes_SVC
    {
        const string nomClasse = "Filtres_Equipes_SVC";  
        
        /// <summary>
        /// Keeps input order; an empty word array keeps every team, and an exception is logged and
        /// gives null instead of a list.
        /// </summary>
        public static List<LibMETIER.Equipes.Equipe> TrierSelonNom(string[] nom, List<LibMETIER.Equipes.Equipe> amj)
        {
            int i = 0;
            try
            {
                List<LibMETIER.Equipes.Equipe> ret = new List<LibMETIER.Equipes.Equipe>();

                for (i = 0; i < amj.Count; i++)
                {
                    int j = 0;
                    bool match = true;
                    // Every word is checked even after a miss, and one word found in neither name
                    // rejects the team.
                    for (j = 0; j < nom.Length; j++)
                    {
                        // Accents are stripped from both the team names and the search words.
                        if (!amj[i].NomCourtEquipe.ToLower().RemoveDiacritics().Contains(nom[j].ToLower().RemoveDiacritics()) &&
                            !amj[i].NomEquipe.ToLower().RemoveDiacritics().Contains(nom[j].ToLower().RemoveDiacritics()))
                        {
                            match = false;
                        }
                    }

                    if (match)
                    {
                        ret.Add(amj[i]);
                    }
                }

                return ret;
            }catch(Exception ex)
            {
                LibTRANSVERSE.Helper.Monitoring.Exception(ex, nomClasse + " > " + LibTRANSVERSE.Helper.MethodInfoHelper.GetCurrentMethod("TrierSelonNom"), LibMEMOIRE.Partie.Partie_Memoire.DateActuelle);
            }

            return null;

        }
    }
}
