/*
 * Supplies the average-level profile of a competition and writes annual salary figures into that
 * profile data. Lookups for a competition go first through a static cache keyed by competition Id.
 * On a miss they fall back to the data-access layer, choosing a pro or youth table by the
 * competition's age category. Recruitment lookups derive a reputation from the team's initial
 * budget and raise it to the championship's reputation when that is higher. The salary generator
 * walks pro reputation tiers for both sexes and updates each tier's star, good, substitute and
 * weak salaries.
 */
using System;
using System.Collections.Generic;
using LibDAO.Competitions.Clubs;
using LibDAO.Contrats;
using LibMEMOIRE.Partie;
using LibMETIER.Competitions;
using LibMETIER.Competitions.Clubs;
using LibMETIER.Equipes.Clubs;
using LibMETIER.Joueurs;
using LibSVC.Equipes.Clubs;
using LibTRANSVERSE.Helper;

namespace LibSVC.Competitions.Clubs
{
    public class CompetitionNiveauMoyen_SVC
    {
        /// <summary>
        /// Process-wide cache shared by all callers, mapping a competition Id to the level found
        /// and the game date current when it was stored; nothing in this class removes entries.
        /// </summary>
        public static Dictionary<int, Tuple<CompetitionNiveauMoyen, DateTime>> NiveauxMoyenCompetition = new Dictionary<int, Tuple<CompetitionNiveauMoyen, DateTime>>();


        /// <summary>
        /// Renvoi le CompétitionNiveauMoyenComp correspond à la compétition en paramètre, si il n'y en a pas on renvoi la fonction qui renvoi le competitionNiveauMoyen par défault
        /// </summary>
        /// <param name="competition"></param>
        /// <returns></returns>
        public static CompetitionNiveauMoyen RechercherCompetitionNiveauMoyen(Competition competition)
        {
            CompetitionNiveauMoyen niveauMoyen = null;

            if (NiveauxMoyenCompetition.ContainsKey(competition.Id))
            {
                niveauMoyen = NiveauxMoyenCompetition[competition.Id].Item1;
            }

            // A missing key and a cached null both reach this branch, so a null level is looked up
            // again on every call and its entry overwritten.
            if (niveauMoyen == null)
            {
                // Category 0 reads the pro table and category 1 reads the youth table, using the
                // rules' minimum youth age; any other value leaves the level null, which is still
                // cached.
                switch (competition.CategorieAgeCalendrier)
                {
                    case 0:
                        niveauMoyen = RechercherCompetitionProNiveauMoyen(competition.Reputation, competition.Sexe);
                        break;

                    case 1:
                        niveauMoyen = RechercherCompetitionEspoirNiveauMoyen(competition.Reputation, competition.Sexe, competition.Regles.AgeMinEspoirs);
                        break;
                }

                NiveauxMoyenCompetition[competition.Id] = new Tuple<CompetitionNiveauMoyen, DateTime>(niveauMoyen, Partie_Memoire.DateActuelle);
            }
            return niveauMoyen;
        }

        public static CompetitionNiveauMoyenPro RechercherCompetitionProNiveauMoyen(int reputation, byte sexe)
        {
            return CompetitionNiveauMoyen_DAO.RechercheCompetitionProNiveauMoyenByReputation(reputation, sexe);
        }

        public static CompetitionNiveauMoyenEspoir RechercherCompetitionEspoirNiveauMoyen(int reputation, byte sexe, byte age)
        {
            return CompetitionNiveauMoyen_DAO.RechercherCompetitionEspoirPrixMoyen(reputation, sexe, age);
        }

        public static CompetitionNiveauMoyenPro RechercherCompetitionProNiveauMoyenDeLEquipePourRecrutement(EquipeClub equipe, CompetitionClub champ, CompetitionNiveauMoyenPro niveauCompetition = null)
        {
            // Stays 0 if the budget lookup throws, so the fallback call after the catch then
            // queries reputation 0.
            int reputation = 0;
            try
            {
                reputation = LibCONSTANTES.Contrats.Contrats_CONSTANTES.RechercherReputationRecrutementFromBudget(Budgets_SVC.RechercherBudgetParEquipe(equipe.IdEquipe).Budget_init);
                // For example, a budget giving reputation 40 in a championship of reputation 60
                // uses 60, while a budget giving 70 in that championship keeps 70.
                if (champ != null && champ.Reputation > reputation)
                {
                    // A level supplied by the caller is returned unchanged only when the
                    // championship outranks the budget; in every other case it is ignored.
                    if (niveauCompetition != null)
                    {
                        return niveauCompetition;
                    }
                    reputation = champ.Reputation;
                }
                return RechercherCompetitionProNiveauMoyen(reputation, champ != null ? champ.Sexe : equipe.Sexe);
            }
            catch (Exception e)
            {
                // Logs the team Id and the competition Id, or 0 when there is no championship,
                // then falls through to a second lookup instead of rethrowing.
                Monitoring.Exception(e, "CompetitionNiveauMoyen_SVC > " + MethodInfoHelper.GetCurrentMethod() + "> team:" + equipe.IdEquipe.ToString() + ">comp:" + (champ != null ? champ.Id : 0).ToString());
            }

            // With no championship, the level is looked up for the team's own sex.
            return RechercherCompetitionProNiveauMoyen(reputation, champ != null ? champ.Sexe : equipe.Sexe);
        }


        /// <summary>
        /// Permet de remplir en base de données la table competitionaverage pour les competitions pro
        /// il pourra servir par la suite pour contruire les salaires etc
        /// </summary>
        public static void GenererLesSalairesAnnuels()
        {
            // The star and good lists hold the same position codes, and the substitute and weak
            // lists also match each other.
            List<byte> postesPourStar = new List<byte>() { 3, 2, 35, 36 };
            List<byte> postesPourPro = new List<byte>() { 3, 2, 35, 36 };
            List<byte> postesPourRemplacant = new List<byte>() { 3, 2, 32, 33, 34, 36 };
            List<byte> postesPourMauvais = new List<byte>() { 3, 2, 32, 33, 34, 36 };

            // Il y a 1 compétiton par sexe
            foreach (var sexe in new byte[] { 0, 1 })
            { 
                // Gives 21 tiers per sex, from 100 down to 0 in steps of 5; each salary query
                // covers a band 10 above the tier, so neighbouring bands overlap.
                for (int repMin = 100; repMin >= 0; repMin -= 5)
                {
                    int repMax = repMin + 10;
                    var niveauCompetition = RechercherCompetitionProNiveauMoyen(repMin, sexe);
                    // Only a row whose reputation equals the tier exactly is updated; any other
                    // row the lookup returns is skipped.
                    if (niveauCompetition != null && niveauCompetition.Reputation == repMin)
                    {
                        // The top tier takes real contract averages, with monthly values
                        // multiplied by 12, and its weak band starts at level 0 rather than at its
                        // stored minimum.
                        if (repMin == 100)
                        {
                            // Moyenne marché des transfert > on garde
                            int salaireStar = Contrats_DAO.RechercherSalaireMensuelMoyenSelonReputation(repMin, repMax, sexe, niveauCompetition.Min_star, niveauCompetition.Max_star, postesPourStar) * 12;
                            int salaireBons = Contrats_DAO.RechercherSalaireMensuelMoyenSelonReputation(repMin, repMax, sexe, niveauCompetition.Min_bon, niveauCompetition.Max_bon, postesPourPro) * 12;
                            int salaireRemplacant = Contrats_DAO.RechercherSalaireMensuelMoyenSelonReputation(repMin, repMax, sexe, niveauCompetition.Min_remplacant, niveauCompetition.Max_remplacant, postesPourRemplacant) * 12;
                            int salaireMauvais = Contrats_DAO.RechercherSalaireMensuelMoyenSelonReputation(repMin, repMax, sexe, 0, niveauCompetition.Max_mauvais, postesPourMauvais) * 12;
                            // on update
                            CompetitionNiveauMoyen_DAO.UpdateSalaireAnnuelPro(repMin, sexe, salaireStar, salaireBons, salaireRemplacant, salaireMauvais);
                        }
                        else
                        {
                            int salaireStar = 0;
                            // Defaults to Min_star + 0.5; when Max_star is below 18 the midpoint
                            // is used instead, so 12 and 16 give 14, while 15 and 20 give 15.5.
                            double avgNiveauStar = (niveauCompetition.Min_star + niveauCompetition.Min_star + 1) / 2.0;
                            if (niveauCompetition.Max_star < 18)
                            {
                                avgNiveauStar = (niveauCompetition.Min_star + niveauCompetition.Max_star) / 2.0;
                            }

                            salaireStar = SalariesWanted_Memoire.Get(avgNiveauStar, sexe).SalaryYearEuros;
                            
                            // The other groups use the midpoint of their level range to read the
                            // expected yearly salary held in memory for that sex.
                            int salaireBons = SalariesWanted_Memoire.Get((niveauCompetition.Min_bon + niveauCompetition.Max_bon) / 2.0, sexe).SalaryYearEuros;
                            int salaireRemplacant = SalariesWanted_Memoire.Get((niveauCompetition.Min_remplacant + niveauCompetition.Max_remplacant) / 2.0, sexe).SalaryYearEuros;
                            int salaireMauvais = SalariesWanted_Memoire.Get((niveauCompetition.Min_Mauvais + niveauCompetition.Max_mauvais) / 2.0, sexe).SalaryYearEuros;
                            // on update
                            CompetitionNiveauMoyen_DAO.UpdateSalaireAnnuelPro(repMin, sexe, salaireStar, salaireBons, salaireRemplacant, salaireMauvais);
                        }
                    }
                }

            }

        }
    }
}
