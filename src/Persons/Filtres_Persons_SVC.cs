/*
 * Filters a list of people down to those whose first or last name contains every given search
 * word, ignoring case and accents, and keeps the input order.
 */
using LibMEMOIRE.Partie;
using LibMETIER.Persons;
using LibTRANSVERSE.Helper;
using System;
using System.Collections.Generic;
using System.Linq;

namespace LibSVC.Persons
{
    public class Filtres_Persons_SVC
    {
        private const string nomClasse = "Filtres_Persons_SVC";
        /// <summary>
        /// An empty word array leaves every person matching, so the whole list comes back.
        /// </summary>
        public static List<Person> TrierSelonNom(string[] nom, List<Person> amj)
        {
            List<Person> sortedList = new List<Person>();
            try
            {
                for (int i = 0; i < amj.Count(); i++)
                {
                    int j = 0;
                    // Starts true so a person is dropped only when some word matches neither name;
                    // e.g. words {"dup","jean"} keep Dupont Jean but drop Dupont Marc.
                    bool isEquiv = true;
                    while (j < nom.Length)
                    {
                        // A person matches a word if the word occurs in either the last or first
                        // name. Accents are stripped from both the names and the search
                        // words before comparing.
                        if (!String_Utils.RemoveDiacritics(amj[i].Nom.ToLower()).Contains(String_Utils.RemoveDiacritics(nom[j].ToLower()))
                            && !String_Utils.RemoveDiacritics(amj[i].Prenom.ToLower()).Contains(String_Utils.RemoveDiacritics(nom[j].ToLower())))
                        {
                            isEquiv = false;
                        }
                        j++;
                    }
                    if (isEquiv)
                    {
                        sortedList.Add(amj[i]);
                    }
                }
            }
            catch (Exception e)
            {
                // The error is logged and not rethrown, so callers get the people matched before
                // the failure.
                Monitoring.Exception(e, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod("TrierSelonNom"), Partie_Memoire.DateActuelle);
            }
            return sortedList;
        }
    }
}
