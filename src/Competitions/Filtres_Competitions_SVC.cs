/*
 * Filters a list of competitions by search terms: a competition is kept when every term occurs,
 * ignoring case and accents, in its name, its abbreviation or its organiser's name. Kept
 * competitions stay in input order.
 */
using LibMETIER.Competitions;
using LibMEMOIRE.Partie;
using LibTRANSVERSE.Helper;
using System;
using System.Collections.Generic;
using System.Linq;

namespace LibSVC.Competitions
{
    public class Filtres_Competitions_SVC
    {
        private const string nomClasse = "Filtres_Competitions_SVC";

        public static List<Competition> TrierSelonNom(string[] nom, List<Competition> amj)
        {
            #region Methode publique
            List<Competition> temp = new List<Competition>();
            try
            {
                for (int i = 0; i < amj.Count; i++)
                {
                    // pasok stays true only if each term matched at least one field, so an empty
                    // nom keeps every competition.
                    bool pasok = true;
                    for (int j = 0; j < nom.Length; j++)
                    {
                        // Accents are removed from both the competition fields and the search
                        // term before comparing.
                        if (!String_Utils.RemoveDiacritics(amj[i].NomCompetition.ToLower()).Contains(String_Utils.RemoveDiacritics(nom[j].ToLower())))
                        {
                            // Each field is tried only when the ones before it did not contain the
                            // term.
                            if (!String_Utils.RemoveDiacritics(amj[i].AbrevChamp.ToLower()).Contains(String_Utils.RemoveDiacritics(nom[j].ToLower())))
                            {
                                if (!String_Utils.RemoveDiacritics(amj[i].NomOrganisateur.ToLower()).Contains(String_Utils.RemoveDiacritics(nom[j].ToLower())))
                                {
                                    pasok = false;
                                }
                            }
                        }
                    }
                    if (pasok)
                    {
                        temp.Add(amj[i]);
                    }
                }
            }
            catch (Exception e)
            {
                // A null field or argument throws and is logged, and the competitions accepted
                // before that point are still returned.
                Monitoring.Exception(e, nomClasse + " > " + LibTRANSVERSE.Helper.MethodInfoHelper.GetCurrentMethod("TrierSelonNom"), Partie_Memoire.DateActuelle);
            }

            return temp;
            #endregion
        }
    }
}
