/*
 * Fills the World Cup qualifiers up to NombreGroupes × NombreEquipesParGroupe teams. It first
 * takes teams from the final standing of the associated competition for the year, then tops up
 * from the continent's national teams ranked by the lookup's count. When the competition is on
 * continent 2, continent 4's teams are merged in and everyone is re-sorted by that count. The
 * qualification description is deliberately empty.
 */
namespace LibSVC.Competitions.Phases.PhasesClassements.WorldCup
{
    using LibMEMOIRE.Partie;
    using LibMETIER.Classements;
    using LibMETIER.Competitions;
    using LibMETIER.Competitions.Nationales;
    using LibMETIER.IHM;
    using LibSVC.Classements;
    using LibSVC.Equipes;
    using LibTRANSVERSE.Helper;
    using System;
    using System.Collections.Generic;
    using System.Data.SQLite;
    using System.Linq;

    public class PhaseQualificationWorldCupQualifiers : PhaseQualificationCompetitionContinentale
    {
        #region Constructeur

        public PhaseQualificationWorldCupQualifiers(SQLiteDataReader r) : base(r)
        {
        }

        #endregion

        #region Méthodes publiques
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
                // Reloads the competition by id, then loads the competition it is associated with;
                // that origin competition supplies the year and the standing.
                Competition competitionOrigine = Competitions_SVC.RechercherCompetitionParId(Competitions_SVC.RechercherCompetitionParId(competition.Id).IdCompetitionAssociee);

                if (annee == 0)
                {
                    annee = Phases_SVC.GetYearFromPreviousPhase(competitionOrigine, this);
                }

                // Hard cap on entrants. For example, 4 groups of 6 gives 24, and both loops below
                // stop adding once 24 ids are held.
                int nombreEquipes = NombreEquipesParGroupe * NombreGroupes;

                #region Equipes qualifés pour le tournoi final
                // Standing entries are taken in the order returned. Duplicates are skipped, and
                // entries past the cap are ignored.
                foreach (ClassementFinal classement in Classements_SVC.RechercherClassementFinalDepuisCompetition(competitionOrigine.Id, annee))
                {
                    if (!equipesQuiDisputentLaCompetition.Contains(classement.IdEquipe) && equipesQuiDisputentLaCompetition.Count < nombreEquipes)
                    {
                        equipesQuiDisputentLaCompetition.Add(classement.IdEquipe);
                    }
                }

                #endregion

                #region Equipes non qualifiées directement

                // Each tuple pairs a team id (Item1) with the count used for ranking (Item2).
                // Outside continent 2 the list is used in the order the service returns it.
                List<Tuple<int, int>> equipes = EquipesNationales_SVC.RechercherLeNombreDeJoueursDeToutesLesEquipesNationales(10, competition.Sexe, competition.IdContinent);

                if (competition.IdContinent == 2)
                {
                    // On complete avec les equipes d'Océanique pour l'Europe
                    equipes.AddRange(EquipesNationales_SVC.RechercherLeNombreDeJoueursDeToutesLesEquipesNationales(10, competition.Sexe, 4));
                    // On classe tout le monde entre les européens et les Océaniques
                    equipes = equipes.OrderByDescending(u => u.Item2).ToList();
                }

                // Tops up only the places still free, skipping teams already taken from the
                // standing. The loop ends as soon as the cap is reached or the candidates run out.
                for (int i = 0; i < equipes.Count && equipesQuiDisputentLaCompetition.Count < nombreEquipes; i++)
                {
                    if (!equipesQuiDisputentLaCompetition.Contains(equipes[i].Item1) && equipesQuiDisputentLaCompetition.Count < nombreEquipes)
                    {
                        equipesQuiDisputentLaCompetition.Add(equipes[i].Item1);
                    }
                }

                #endregion
            }
            catch (Exception e)
            {
                // Logged and swallowed; the partially filled list is returned.
                Monitoring.Exception(e, GetType()?.ToString() + " > " + MethodInfoHelper.GetCurrentMethod("RechercherLesEquipesQuiDisputentLeTournoiQualificatif"), Partie_Memoire.DateActuelle);
            }

            return equipesQuiDisputentLaCompetition;
        }

        #endregion
        #endregion
        #region Description

        /// <summary>
        /// Description sur la manière dont les équipes sont qualifiés pour cette phase
        /// </summary>
        public override string DescriptionQualificationDebut
        {
            get
            {
                List<LinkSentence> liens = new List<LinkSentence>();

                // The links built by the detailed version are thrown away; only its text is kept.
                return DescriptionQualificationDebutDetaillee(ref liens);
            }
        }

        /// <summary>
        /// Description détaillée sur la manière dont les équipes sont qualifiés pour cette phase
        /// </summary>
        public override string DescriptionQualificationDebutDetaillee(ref List<LinkSentence> liens)
        {
            // Replaces the caller's list with a new empty one, so no links come back. Together
            // with the empty string, this leaves this phase with no description.
            liens = new List<LinkSentence>();
            return string.Empty;
        }
        #endregion
    }
}
