/*
 * Builds the qualifying pool tournament for a continental international competition.
 * CreerCalendrierPhase casts the competition and passes it to CreerLeCalendrierDesQualifications,
 * which takes the year from the previous phase and picks the entrants with
 * RechercherLesEquipesQuiDisputentLeTournoiQualificatif. It then registers them, splits them into
 * groups, schedules the pools, passes the phase end date to EndNationalTeams and advances the
 * competition's progress. Entrants are continental national teams, taken in the order the
 * elite-player count returns them, skipping the host of the main competition and teams already
 * qualified for it, until the pools are full. Each method logs its errors through Monitoring and
 * does not rethrow them.
 */
using LibMEMOIRE.Partie;
using LibMETIER.Calendrier;
using LibMETIER.Competitions;
using LibMETIER.Competitions.Nationales;
using LibMETIER.Equipes;
using LibSVC.Competitions.Nationales;
using LibSVC.Equipes;
using LibTRANSVERSE;
using LibTRANSVERSE.Helper;
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using LibLOCA;
using PM = LibMEMOIRE.Partie.Partie_Memoire;

namespace LibSVC.Competitions.Phases.PhasesClassements
{
    /// <summary>
    /// Classe PhaseQualificationCompetitionContinentale
    /// </summary>
    public class PhaseQualificationCompetitionContinentale : PhasePoules
    {

        #region Accesseurs

        /// <summary>
        /// Retourne la description d'une phase
        /// </summary>
        public override string DescriptionPhase
        {
            // This phase has no description text of its own, so the empty string is returned.
            get { return ""; }
        }


        /// <summary>
        /// DescriptionQualification
        /// </summary>
        public override string DescriptionQualificationFin
        {
            get
            {


                //Description du groupe et trie des équipes à qualifier pour le tournoi
                var qualification = string.Empty;
                // Link data produced while the sentence is built is collected here by reference,
                // so EnleverLesLiens can remove those links and the property returns plain text.
                List<LibMETIER.IHM.LinkSentence> listeLiens = new List<LibMETIER.IHM.LinkSentence>();
                qualification += Phases_SVC.DescriptionGroupeeSansLienDesEquipesQualifieesFinDansUneAutreCompetition(this, ref listeLiens);


                return Phases_SVC.EnleverLesLiens(qualification, listeLiens);
            }
        }


        #endregion Accesseurs

        #region Constructeurs

        /// <summary>
        /// Constructeur
        /// </summary>
        /// <param name="r"></param>
        public PhaseQualificationCompetitionContinentale(SQLiteDataReader r) : base(r) { }

        #endregion Constructeurs

        #region Méthodes

        /// <summary>
        ///  CreerCalendrierPhase
        /// </summary>
        public override void CreerCalendrierPhase(Competition competition)
        {
            // The cast runs before the try block of the called method, so a competition that is
            // not a CompetitionInternationale throws InvalidCastException to the caller instead of
            // being logged.
            this.CreerLeCalendrierDesQualifications((CompetitionInternationale)competition);
        }




        /// <summary>
        /// CreerLeCalendrierDesQualifications
        /// </summary>
        /// <param name="competition"></param>
        private void CreerLeCalendrierDesQualifications(CompetitionInternationale competition)
        {
            // Any exception is logged with the class name, method name and current game date and
            // then swallowed; steps already done, such as registering the teams, stay in place.
            try
            {
                //Tout d'abord on récupère l'année de la phrase d'avant
                short annee = Phases_SVC.GetYearFromPreviousPhase(competition, this);



                //On récupère les équipes qui disputes ce tournoi
                List<int> classements = RechercherLesEquipesQuiDisputentLeTournoiQualificatif(competition, annee);

                // When no entrant is found, no group, match or progress update is made for this
                // phase.
                if (classements.Count > 0)
                {

                    //On qualifie les équipes pour une compétition
                    CompetitionsNationales_SVC.QualifierLesEquipesPourUneCompetition(_idCompetition, annee, classements);

                    //On en fait des groupes
                    //Mélange au hasard les équipes
                    List<List<int>> poules = LibSVC.Calendriers.Calendrier_SVC.CreerLesGroupes(competition, classements, NombreEquipesParGroupe, TypeRepartition);

                    //On génère le calendrier pour la compétition
                    DateTime dateDebutPhase = RechercherDateDebutPhase(competition, annee);


                    //On crée le calendrier de la phase
                    DateTime DateFinPhase = CreerLeCalendrierPhasePoules(competition, poules, dateDebutPhase, annee, true);
                    // EndNationalTeams receives the end date returned by the pool scheduling and
                    // the same entrant list, so it has to run after CreerLeCalendrierPhasePoules.
                    EndNationalTeams(DateFinPhase, classements);
                    //On met à jour l'avancement
                    Competitions_SVC.UpdateAvancementChampionnat(_idCompetition, (byte)this.Ordre);
                }
            }
            catch (Exception ex)
            {
                Monitoring.Exception(ex, this.GetType().ToString() + " > " + MethodInfoHelper.GetCurrentMethod("CreerLeCalendrierDesQualifications"), PM.DateActuelle);
            }
        }

        /// <summary>
        /// RechercherLesEquipesQuiDisputentLeTournoiQualificatif
        /// </summary>
        /// <returns></returns>
        protected virtual List<int> RechercherLesEquipesQuiDisputentLeTournoiQualificatif(CompetitionInternationale competition, short annee = (short)0)
        {
            // The list is created before the try block, so this method never returns null itself;
            // on an exception the caller gets whatever teams were added before the failure.
            var listeDesIdsDesEquipesQualifiees = new List<int>();

            try
            {
                // A year of 0 means the latest year of this competition, or its starting year.
                if (annee == 0)
                    annee = (short)LibSVC.Classements.Classements_SVC.GetLatestYearFromCompetitionOrYearStart(competition);


                int idContinent = competition.IdContinent;



                // The competition's Type is used as the id of the main competition this tournament
                // leads to, and that competition's host is excluded from the entrants.
                LibMETIER.Competitions.Nationales.CompetitionInternationale competitionEnCours = (LibMETIER.Competitions.Nationales.CompetitionInternationale)Competitions_SVC.RechercherCompetitionParId(competition.Type);
                //On récupère l'équipe qui organise la compétition de Base 
                Equipe equipeQuiOrganise = CompetitionsNationales_SVC.RechercherLEquipeQuiOrganiseLaProchaineCompetition(competitionEnCours);
                // If the lookup returns null, reading IdEquipe throws, the catch logs it and the
                // method returns an empty list.
                int idEquipeNationaleOrganisatrice = equipeQuiOrganise.IdEquipe;

                Competition competitionLane = Competitions_SVC.RechercherCompetitionParId(competition.Type);
                // The first phase of the main competition must be a PhasePoulesInternationales.
                // Its qualified teams for the following year (latest year + 1) already hold a
                // place and are skipped below.
                List<int> idEquipeQualifieesDeLane = ((PhasePoulesInternationales)competitionLane.Regles.RechercherPhaseDepuisIndex(0)).RechercherLesEquipesQualifieesPourLaCompetition(competitionLane, (short)((short)LibSVC.Classements.Classements_SVC.GetLatestYearFromCompetitionOrYearStart(competition) + 1));
                // Item1 of each tuple is a national team id for this continent and sex. The loop
                // keeps this order, so the order decides which teams fill the places.
                List<Tuple<int, int>> listeDesEquipesNationalesTrieesParPlusGrandNombreDeJoueursElite = Equipes.EquipesNationales_SVC.RechercherLeNombreDeJoueursDeToutesLesEquipesNationales(10, competition.Sexe, idContinent);

                // The number of places is teams per group times groups; for example, 4 groups of 5
                // give 20 entrants.
                int nombreEquipeTotal = NombreEquipesParGroupe * NombreGroupes;
                for (int i = 0; i < listeDesEquipesNationalesTrieesParPlusGrandNombreDeJoueursElite.Count; i++)
                {
                    // Example with 2 places and teams [A, B, C, D], where B is already qualified
                    // and C is the host: A is added, B and C are skipped, D is added, and the rest
                    // of the list is still scanned without adding more.
                    if (idEquipeQualifieesDeLane.Contains(listeDesEquipesNationalesTrieesParPlusGrandNombreDeJoueursElite[i].Item1) == false && listeDesEquipesNationalesTrieesParPlusGrandNombreDeJoueursElite[i].Item1 != idEquipeNationaleOrganisatrice && listeDesIdsDesEquipesQualifiees.Count < nombreEquipeTotal)
                        listeDesIdsDesEquipesQualifiees.Add(listeDesEquipesNationalesTrieesParPlusGrandNombreDeJoueursElite[i].Item1);
                }



            }
            catch (Exception ex)
            {
                Monitoring.Exception(ex, this.GetType().ToString() + " > " + MethodInfoHelper.GetCurrentMethod("RechercherLesEquipesQuiDisputentLeTournoiQualificatif"), PM.DateActuelle);
            }

            return listeDesIdsDesEquipesQualifiees;
        }

        /// <summary>
        /// RetournerLeClassementFinalDeLaPhase
        /// </summary>
        /// <param name="classement"></param>
        /// <returns></returns>
        public override List<int> RetournerLeClassementFinalDeLaPhase(List<int> classement)
        {
            try
            {
                //On récupere la competition
                LibMETIER.Competitions.Competition Competition = Competitions_SVC.RechercherCompetitionParId(_idCompetition);

                //On recupere toutes les elites de la phase actuelle
                LibMETIER.Competitions.Phases.PhaseCompetition phaseActuelle = Competition.Regles.RechercherPhaseDepuisIndex((byte)(_ordre - 1));


                //On recupere toutes les elites de la phase actuelle
                var annee = Classements.Classements_SVC.GetLatestYearFromCompetitionOrYearStart(IdCompetition);
                // The phase rankings are loaded with ties resolved.
                List<LibMETIER.Classements.Classement> listeDesClassementsDeLaPhase = Classements.Classements_SVC.RechercherTousLesClassementsDeLaPhase(this, gerer_les_egalites: true);



                //On met les équipes qui ne sont pas encore dans la liste en suivant leur points
                List<int> listeIDQualifies = new List<int>();
                for (int i = 0; i < listeDesClassementsDeLaPhase.Count; i++)
                {
                    listeIDQualifies.Add(listeDesClassementsDeLaPhase[i].IdEquipe);
                }




                //On libere toutes les elites
                Competitions.Nationales.CompetitionsNationales_SVC.LibererToutesLesEquipes(_idCompetition);

            }
            catch (Exception ex)
            {
                Monitoring.Exception(ex, this.GetType().ToString() + " > " + MethodInfoHelper.GetCurrentMethod("RetournerLeClassementFinalDeLaPhase"), PM.DateActuelle);
            }

            // The caller's list comes back without additions. The call to LibererToutesLesEquipes
            // for the competition is skipped if an earlier lookup throws.
            return classement;
        }



        #endregion






    }
}
