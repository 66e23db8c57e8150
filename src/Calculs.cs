#region using

using System;
using LibMETIER.Calendrier;
using LibMETIER.Competitions;
using LibMETIER.Competitions.Coefficients;
using LibMETIER.Competitions.Nationales;
using LibMETIER.Equipes;
using LibMEMOIRE.Partie;

#endregion

namespace LibSVC
{
    #region Classe "Calculs"

    public class Calculs
    {
        #region Variables

        const string nomClasse = "Calculs";

        #endregion

        
        /// <summary>
        /// Retourne l'année 20xx de la première saison de la date (partie)
        /// </summary>
        /// <returns></returns>
        public static short GetAnneeDebut()
        {
            short annee = Convert.ToInt16(Partie_Memoire.DateActuelle.Year);
            if (Partie_Memoire.DateActuelle.Month < 7) { annee--; }
            return annee;
        }

        /// <summary>
        /// Retourne l'année 20xx de la première saison liée à une compétition 
        /// </summary>
        /// <param name="id_competition"></param>
        /// <returns></returns>
        public static short GetAnneeDebut(int id_competition)
        {
            // Ids of 0 or less skip the lookup and fall back to the season year of the current
            // game date.
            return GetAnneeDebut(id_competition > 0 ? Competitions.Competitions_SVC.RechercherCompetitionParId(id_competition) : null);
        }

        /// <summary>
        /// Retourne l'année 20xx de la première saison liée à une compétition 
        /// </summary>
        /// <param name="competition"></param>
        /// <returns></returns>
        public static short GetAnneeDebut(Competition competition)
        {
            if (competition != null && competition is CompetitionInternationale)
            {
                // A frequency of 0 returns year 0 instead of a real year.
                if (((CompetitionInternationale)competition).Frequence == 0)
                    return 0;

                short annee = Convert.ToInt16(Partie_Memoire.DateActuelle.Year);
                if (competition.Regles.ListePhases.Count > 0)
                {
                    // Starts from the last year recorded for the first phase and steps forward by
                    // the frequency while the next edition is not after the current year, e.g.
                    // last 2019, frequency 4, current 2025 gives 2023.
                    annee = Classements.Classements_SVC.GetLatestYearFromPhase(competition.Regles.ListePhases[0]);
                    if (annee > 0)
                    {
                        while (annee + ((CompetitionInternationale)competition).Frequence <= Partie_Memoire.DateActuelle.Year)
                            annee += ((CompetitionInternationale)competition).Frequence;
                        return annee;
                    }
                }
                // Without phase history it falls back to the current year; with the strict
                // comparison the loop never advances from there, so the current year is returned.
                annee = Convert.ToInt16(Partie_Memoire.DateActuelle.Year);
                while (((CompetitionInternationale)competition).Frequence > 1 && annee + ((CompetitionInternationale)competition).Frequence < Partie_Memoire.DateActuelle.Year)
                    annee = Convert.ToInt16(annee + ((CompetitionInternationale)competition).Frequence);
                return annee;

            }
            return GetAnneeDebut();
        }

        /// <summary>
        /// Retourne l'année 20xx de la première saison de la date
        /// </summary>
        /// <returns></returns>
        public static int GetAnneeDebut(DateTime d)
        {
            int annee = d.Year;
            if (d.Month < 7)
                annee--;
            return annee;
        }

    }



    #endregion
}
