using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.SQLite;

using LibMETIER.Classements;
using LibMETIER.Competitions.Phases;
using LibMETIER.Calendrier;
using LibSVC.Calendriers;
using LibSVC.Competitions.Clubs;
using LibSVC.Competitions.Nationales;
using LibSVC.Evenements;
using LibMEMOIRE.Partie;
using LibSVC.Equipes;
using LibLOCA;
using LibSVC.Calendriers;
using LibMETIER.Equipes.Nationales;
using LibMETIER.Competitions.Nationales;
using LibCONSTANTES.Calendriers;
using LibMETIER.Competitions;
using LibMETIER.Matchs;
using LibMETIER.Evenements;
using LibTRANSVERSE.Helper;

namespace LibSVC.Competitions.Phases.PhasesClassements
{
    /// <summary>
    /// Cette classe représente le fonctionnement de la Qualification pour les Pré-qualification pour la coupe du Monde.
    /// </summary>
    public class PhasePreQualifiersAfroBasket: PhaseQualificationCompetitionContinentale
    {
        #region Constructeurs

        public PhasePreQualifiersAfroBasket(SQLiteDataReader r)
            : base(r)
        {
        }
        #endregion


        #region Méthodes (Heritage)
        /// <summary>
        /// Recherche la liste des équipes du plateau du tournoi qualificatif
        /// </summary>
        /// <param name="competition"></param>
        /// <param name="annee"></param>
        /// <returns></returns>
        protected override List<int> RechercherLesEquipesQuiDisputentLeTournoiQualificatif(CompetitionInternationale competition, short annee = 0)
        {
            List<int> equipes = new List<int>();
            try
            {
                //La compétition demandé par le local sera destinée
                CompetitionInternationale targetCompetition = competition;
                // An inactive competition yields null, not an empty list, so callers must check
                // both.
                if (!competition.IsActive) return null;


                //On recherche l'origine des équipes
                CompetitionInternationale competition_etape_precedente = CompetitionsNationales_SVC.RechercherCompetitionParId(targetCompetition.IdCompetitionAssociee);
                // Above id 10020 the associated competition is itself a relay, so one more hop
                // reaches the source; only one hop is taken.
                if (competition_etape_precedente.Id > 10020 && competition_etape_precedente.IdCompetitionAssociee > 0)
                    competition_etape_precedente = CompetitionsNationales_SVC.RechercherCompetitionParId(competition_etape_precedente.IdCompetitionAssociee);

                //On recherche l'année considérée
                if (annee == 0) annee = Phases_SVC.GetYearFromPreviousPhase(competition, this);

                //On exclue ensuite les participants du championnat du monde des équipes
                List<int> classements = LibSVC.Classements.Classements_SVC.RechercherClassementFinalDepuisCompetition(competition_etape_precedente.Id, annee).Select(u => u.IdEquipe).ToList();

                //On obtient donc les équipes Eligibles aux pré-qualifaitions pour la coupe du monde
                equipes = LibSVC.Equipes.EquipesNationales_SVC.RechercherToutesLesEquipesNationalesParContinent(competition_etape_precedente.Sexe, competition_etape_precedente.IdContinent, true).Where(u => !classements.Contains(u.IdEquipe)).Select(u => u.IdEquipe).ToList();
            }
            catch (Exception currentEx)
            {
                Monitoring.Exception(currentEx, base.GetType() + " > " + MethodInfoHelper.GetCurrentMethod("RechercherLesEquipesQuiDisputentLeTournoiQualificatif"), Partie_Memoire.DateActuelle);
            }
            return equipes;
        }

        #endregion
    }
}
