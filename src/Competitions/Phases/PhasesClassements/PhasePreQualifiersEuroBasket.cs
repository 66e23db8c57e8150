using LibMETIER.Competitions.Nationales;
using LibMETIER.IHM;
using LibMEMOIRE.Partie;
using LibSVC.Classements;
using LibSVC.Competitions.Nationales;
using LibSVC.Equipes;
using LibSVC.Geographie;
using LibTRANSVERSE.Helper;
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Linq;

namespace LibSVC.Competitions.Phases.PhasesClassements
{
    public class PhasePreQualifiersEuroBasket : PhaseQualificationCompetitionContinentale
    {
        public PhasePreQualifiersEuroBasket(SQLiteDataReader r) : base(r)
        {
        }

        /// <summary>
        /// Returns null when the competition is inactive, but an empty list when an exception is
        /// caught, so callers must handle both.
        /// </summary>
        protected override List<int> RechercherLesEquipesQuiDisputentLeTournoiQualificatif(CompetitionInternationale competition, short annee = 0)
        {
            List<int> res = new List<int>();
            try
            {
                if (!competition.IsActive)
                    return null;

                var world_cup = CompetitionsNationales_SVC.RechercherCompetitionParId(10026);

                // When no year is given, the year is taken from the previous phase of this
                // competition.
                if (annee == 0)
                    annee = Phases_SVC.GetYearFromPreviousPhase(competition, this);

                var phase_preliminaires = world_cup.Regles.RechercherPhaseDepuisIndex(1);

                // Uses the standings of the previous World Cup preliminary phase (annee - 4).
                // Every team listed there is excluded from this pre-qualifying tournament.
                var ids_list_top3_prelims = Classements_SVC.RechercherLesClassementsPoules(world_cup.Id, (short)(annee - 4), 0, phase_preliminaires.Id).
                    Select(u => u.IdEquipe).ToList();

                res = EquipesNationales_SVC.RechercherToutesLesEquipesNationalesParContinent(world_cup.Sexe, world_cup.IdContinent, true).
                    Where(u => !ids_list_top3_prelims.Contains(u.IdEquipe)).
                    Select(u => u.IdEquipe).ToList();

                // Drops teams from the end of the continental list until NombreEquipesTotal is
                // left, so the list's order decides who gets cut.
                while (res.Count > NombreEquipesTotal)
                {
                    res.RemoveAt(res.Count - 1);
                }
            }
            catch (Exception ex)
            {
                LibTRANSVERSE.Helper.Monitoring.Exception(ex, GetType() + " > " + MethodInfoHelper.GetCurrentMethod(), Partie_Memoire.DateActuelle);
            }
            return res;
        }
    }
}
