using LibDAO.Classements;
using LibLOCA;
using LibMETIER.Competitions.Nationales;
using LibMETIER.IHM;
using LibMEMOIRE.Partie;
using LibSVC.Classements;
using LibSVC.Equipes;
using LibSVC.Geographie;
using LibTRANSVERSE.Helper;
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Linq;

namespace LibSVC.Competitions.Phases.PhasesClassements
{
    public class PhaseQualificationEuropeWorldCupPreQualifiers : PhaseQualificationCompetitionContinentale
    {
        public PhaseQualificationEuropeWorldCupPreQualifiers(SQLiteDataReader r) : base(r)
        {
        }

        /// <summary>
        /// Goes up two levels of associated competitions to reach the tournament whose first phase
        /// has already placed some teams.
        /// </summary>
        protected override List<int> RechercherLesEquipesQuiDisputentLeTournoiQualificatif(CompetitionInternationale competition, short annee = 0)
        {
            List<int> res = new List<int>();
            try
            {
                var wc = Competitions_SVC.RechercherCompetitionParId(
                    Competitions_SVC.RechercherCompetitionParId(competition.IdCompetitionAssociee).IdCompetitionAssociee);

                List<int> ids_equipes_phase_already_placed = (wc.Regles.RechercherPhaseDepuisIndex(0) as PhasePoulesInternationales).RechercherLesEquipesQualifieesPourLaCompetition(wc, 0);

                // Item1 of each tuple is a team id. Teams keep the order of this ranking, and only
                // teams not already placed by the first group phase are kept.
                List<Tuple<int, int>> capRankings = EquipesNationales_SVC.RechercherLeNombreDeJoueursDeToutesLesEquipesNationales(
                    10, competition.Sexe, competition.IdContinent);

                for (int i = 0; i < capRankings.Count; i++)
                {
                    if (!ids_equipes_phase_already_placed.Contains(capRankings[i].Item1))
                    {
                        res.Add(capRankings[i].Item1);
                    }
                }
            }
            catch (Exception ex)
            {
                LibTRANSVERSE.Helper.Monitoring.Exception(ex, GetType() + " > " + MethodInfoHelper.GetCurrentMethod(), Partie_Memoire.DateActuelle);
            }
            return res;
        }

        public override string DescriptionQualificationDebut
        {
            get
            {
                List<LinkSentence> liens = new List<LinkSentence>();
                // Assumes DescriptionQualificationDebutDetaillee adds at least one link. The "#c1"
                // placeholder is replaced by the competition name and year.
                return DescriptionQualificationDebutDetaillee(ref liens).Replace(liens[0].TexteARemplacer, liens[0].TexteDeRemplacement);
            }
        }

        public override string DescriptionQualificationDebutDetaillee(ref List<LinkSentence> liens)
        {
            var wc = Competitions_SVC.RechercherCompetitionParId(
                    Competitions_SVC.RechercherCompetitionParId(IdCompetition).IdCompetitionAssociee);
            var year = Classements_DAO.RechercherLaDerniereFoisQueCetteCompetitionAEteJouee(wc.Id);
            // The placeholder key must match the one replaced in DescriptionQualificationDebut.
            var lien = "#c1";
            liens.Add(new LinkSentence(lien, wc.NomCompetition + " - " + year, wc, false));
            return Localisation.GetStringFromResources("QUALIFICATION_COMPETITION_NOT_IN");
        }
    }
}
