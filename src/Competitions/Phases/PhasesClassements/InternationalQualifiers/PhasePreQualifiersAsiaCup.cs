/*
 * Picks the teams for the Asia Cup pre-qualification phase. It resolves the associated final
 * competition and finds the year of the previous phase when none is given. It then keeps every
 * national team of that competition's continent and of continent 4 that does not appear in that
 * final's final standing for the year. Errors are logged rather than thrown.
 */
namespace LibSVC.Competitions.Phases.PhasesClassements.InternationalQualifiers
{
    using LibMEMOIRE.Partie;
    using LibMETIER.Competitions.Nationales;
    using LibTRANSVERSE.Helper;
    using System;
    using System.Data.SQLite;
    using System.Linq;
    using System.Collections.Generic;
    using LibMETIER.Classements;
    using LibMETIER.Competitions;
    using LibMETIER.Equipes.Nationales;
    using LibSVC.Classements;
    using LibSVC.Equipes;
    using LibSVC.Competitions.Nationales;

    /// <summary>
    /// Reads its settings through the base constructor and overrides only the team lookup for the
    /// qualifying tournament.
    /// </summary>
    public class PhasePreQualifiersAsiaCup : PhaseQualificationCompetitionContinentale
    {
        #region Constructeur

        public PhasePreQualifiersAsiaCup(SQLiteDataReader r) : base(r)
        {
        }

        #endregion
        #region Méthodes privées

        /// <summary>
        /// Méthode permettant de rechercher toutes les équipes qui disputeront le tournoi qualificatif
        /// </summary>
        /// <param name="competition">LA compétition</param>
        /// <returns>liste des ID des équipes</returns>
        protected override List<int> RechercherLesEquipesQuiDisputentLeTournoiQualificatif(CompetitionInternationale competition, short annee = 0)
        {
            List<int> equipesQuiDisputentLaCompetition = new List<int>();

            try
            {
                CompetitionInternationale competitionActu = competition;
                // An inactive competition yields null rather than an empty list, so callers can
                // tell "no tournament" apart from "no teams".
                if (!competition.IsActive)
                {
                    return null;
                }
                CompetitionInternationale competitionFin = CompetitionsNationales_SVC.RechercherCompetitionParId(competitionActu.IdCompetitionAssociee);
                // Follows one more link in the chain for ids above 10020. For example, A
                // associated with B, and B (id above 10020) associated with C, makes C the final
                // competition.
                if (competitionFin.Id > 10020 && competitionFin.IdCompetitionAssociee > 0)
                {
                    competitionFin = CompetitionsNationales_SVC.RechercherCompetitionParId(competitionFin.IdCompetitionAssociee);
                }

                // Zero means no year was supplied, so the year of the previous phase of the final
                // competition is used.
                if (annee == 0)
                {
                    annee = Phases_SVC.GetYearFromPreviousPhase(competitionFin, this);
                }

                // Ids of teams already in the final standing; these teams are left out of the
                // pre-qualifiers below.
                List<int> classements = Classements_SVC.RechercherClassementFinalDepuisCompetition(competitionFin.Id, annee).Select(u => u.IdEquipe).ToList();

                // L'Asie ne gère qu'un seul tournoi en place du 1er et du second : la Coupe d'Asie
                equipesQuiDisputentLaCompetition = EquipesNationales_SVC.RechercherToutesLesEquipesNationalesParContinent(competitionFin.Sexe, competitionFin.IdContinent, true).Where(u => !classements.Contains(u.IdEquipe)).Select(u => u.IdEquipe).ToList();
                // On ajoute l'Océanie automatiquement
                equipesQuiDisputentLaCompetition.AddRange(EquipesNationales_SVC.RechercherToutesLesEquipesNationalesParContinent(competitionFin.Sexe, 4, true).Where(u => !classements.Contains(u.IdEquipe)).Select(u => u.IdEquipe).ToList());
            }
            catch (Exception e)
            {
                // The exception is logged, and the method still returns whatever list had been
                // built up to that point, possibly empty.
                Monitoring.Exception(e, GetType()?.ToString() + " > " + MethodInfoHelper.GetCurrentMethod("RechercherLesEquipesQuiDisputentLeTournoiQualificatif"), Partie_Memoire.DateActuelle);
            }

            return equipesQuiDisputentLaCompetition;
        }

        #endregion
    }
}
