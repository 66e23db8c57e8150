/*
 * Schedules a regular season played as a single table without groups. CreerCalendrierPhase takes
 * the year from the previous phase, finds the linked Espoir competition for club competitions,
 * posts a league notice, moves the competition start date into the current game year and adds a
 * Pronostic event a week before it. It then initialises the rankings, builds the match schedule,
 * adds a FinPhase event at the returned end date and advances progress, doing the same for the
 * Espoir competition when there is one. The final ranking is left to a DAO query on teams not yet
 * in the given list.
 */
using LibCONSTANTES.Competitions;
using LibDAO.Calendriers;
using LibDAO.Classements;
using LibDAO.Competitions;
using LibMEMOIRE.Partie;
using LibMETIER.Calendrier;
using LibMETIER.Classements;
using LibMETIER.Competitions;
using LibMETIER.Competitions.Clubs;
using LibMETIER.Competitions.Nationales;
using LibMETIER.Competitions.Phases;
using LibMETIER.Equipes;
using LibMETIER.Evenements;
using LibMETIER.Equipes.Clubs;
using LibMETIER.Joueurs;
using LibSVC.Competitions.Clubs;
using LibSVC.Competitions.Nationales;
using LibSVC.Equipes;
using LibSVC.Equipes.Clubs;
using LibSVC.Evenements;
using LibTRANSVERSE.Helper;
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Linq;
using System.Xml.XPath;
using LibLOCA;
using PM = LibMEMOIRE.Partie.Partie_Memoire;

namespace LibSVC.Competitions.Phases.PhasesClassements
{
    /// <summary>
    /// Classe de la phase régulière d'une compétition
    /// </summary>
    public class PhaseSaisonReguliereClassique : PhaseClassementServices
    {

        #region Accesseurs

        /// <summary>
        /// NomPhase
        /// </summary>
        public override string NomPhase
        {
            get
            {
                // A non-empty NomPhaseForce replaces the localized default name.
                if (NomPhaseForce.Length > 0)
                    return NomPhaseForce;

                return Localisation.GetStringFromResources("REGULIERE");
            }
        }

        #endregion Accesseurs

        #region Constructeurs

        /// <summary>
        /// Constructeur
        /// </summary>
        /// <param name="r"></param>
        public PhaseSaisonReguliereClassique(SQLiteDataReader r) : base(r) { }

        /// <summary>
        /// Constructeur complet
        /// </summary>
        public PhaseSaisonReguliereClassique(int id, int id_competition, byte ordre, byte provenance_equipes, byte ecart_matchs, int date_debut, byte type_date_debut, byte type_repartition, byte type, byte nombre_matchs, byte nombre_equipe_total, byte type_classement, byte nombre_equipe_par_groupe, byte nombre_groupes, byte numero_depart_groupes, byte nombre_equipes_qualifiees_par_groupe, byte type_nommage_groupes) : base(id, id_competition, ordre, provenance_equipes, ecart_matchs, date_debut, type_date_debut, type_repartition, type, nombre_matchs, nombre_equipe_total, type_classement, nombre_equipe_par_groupe, nombre_groupes, numero_depart_groupes, nombre_equipes_qualifiees_par_groupe, type_nommage_groupes)
        {

        }

        #endregion Constructeurs

        #region Méthodes


        #region Getter/Setter

        /// <summary>
        /// CreerCalendrierPhase
        /// </summary>
        public override void CreerCalendrierPhase(Competition competition)
        {
            // Exceptions are logged through Monitoring with the current game date and swallowed,
            // so events and rankings written before a failure remain.
            try
            {
                //Tout d'abord on récupère l'année de la phrase d'avant
                short annee = Phases_SVC.GetYearFromPreviousPhase(competition, this);

                //Pour les clubs on rajoute l'espoir à l'autorisaiton
                int idCompetition = competition.Id;
                // 0 means there is no Espoir competition; only CompetitionClub instances look one
                // up.
                int idCompetitionEspoir = 0;
                if (competition is CompetitionClub)
                    idCompetitionEspoir = CompetitionsClubs_SVC.RechercherIdCompetitionEspoirAssociee(competition.Id);

                // The Espoir phase is looked up with this phase's Ordre as the index, and stays
                // null when there is no Espoir competition.
                PhaseCompetition phaseEspoir = idCompetitionEspoir > 0 ? Competitions_SVC.RechercherCompetitionParId(idCompetitionEspoir).Regles.RechercherPhaseDepuisIndex(Ordre) : null;

                DateTime dateFinPhase = new DateTime();
                var championnatPays = competition.ChampionnatPays;

                //On envoi le message
                string message = Localisation.GetStringFromResources("INFO_LIGUE_CALENDRIER");
                // Posts the localized calendar notice to the league at the current game date,
                // before any scheduling.
                InformationsChampionnat_SVC.envoyerInformationLigue(PM.DateActuelle, idCompetition, message, 5, 0, 0, 0, 0, 0, 0, 0, 0, 0);

                //récupèration du jour respectif
                Calendrier_DAO dao = new Calendrier_DAO();

                DateTime DateVerification = competition.Regles.DateDebutChampionnat;
                // Whole years are added until the year reaches the current game year. For example,
                // a start of 1 Sep 2020 with game year 2023 becomes 1 Sep 2023, while a start
                // already in or after the game year is kept.
                while (DateVerification.Year < PM.DateActuelle.Year)
                {
                    DateVerification = DateVerification.AddYears(1);
                }

                // The Pronostic event is dated seven days before the season start.
                DateVerification = DateVerification.AddDays(-7);
                Evenements_SVC.AjouterEvenement(0, DateVerification.Day, DateVerification.Month, DateVerification.Year, new Pronostic(), idCompetition);
                // The date is moved back to the start itself, which then drives the rankings and
                // CreerCalendrierSansGroupes. Its last argument is true only when no entry of
                // _listeJoursDeMatch has a JourDeLaSemaine from 1 to 5, which includes an empty
                // list.
                DateVerification = DateVerification.AddDays(7);


                //On recherche les equipes
                List<int> listeIdEquipeQualifiee = RechercherLesEquipesQualifieesAuDebut(competition, new List<int>(), annee);
                //Le classement est spécifique pour chaque compétition
                InitialiserLesClassements(competition, listeIdEquipeQualifiee, DateVerification, annee);


                //On crée le calendrier de la compétition

                dateFinPhase = CreerCalendrierSansGroupes(DateVerification, competition, listeIdEquipeQualifiee, annee, _listeJoursDeMatch.Count(u => u.JourDeLaSemaine > 0 && (int)u.JourDeLaSemaine < 6) == 0);



                //Evenement fin phase
                Evenements_SVC.AjouterEvenement(0, dateFinPhase.Day, dateFinPhase.Month, dateFinPhase.Year, new FinPhase(), idCompetition, Id);

                //Mise à jour de l'avancement de la compétition
                Competitions_SVC.UpdateAvancementChampionnat(idCompetition, (byte)Ordre);

                //Quand on gère un espoir, on fait de même pour espoir
                if (idCompetitionEspoir > 0 && phaseEspoir != null)
                {
                    //Evenement fin phase
                    Evenements_SVC.AjouterEvenement(0, dateFinPhase.Day, dateFinPhase.Month, dateFinPhase.Year, new FinPhase(), idCompetitionEspoir, phaseEspoir.Id);

                    //Mise à jour de l'avancement de la compétition
                    Competitions_SVC.UpdateAvancementChampionnat(idCompetitionEspoir, (byte)Ordre);
                }
                // Runs after the schedule, the end events and the progress updates of both
                // competitions.
                Competitions_SVC.RemplirEquipesCompetitions(competition);
            }
            catch (Exception ex)
            {
                Monitoring.Exception(ex, this.GetType().ToString() + " > " + MethodInfoHelper.GetCurrentMethod("CreerCalendrierPhase"), PM.DateActuelle);
            }
        }



        /// <summary>
        /// RetournerLeClassementFinalDeLaPhase
        /// </summary>
        /// <returns></returns>
        public override List<int> RetournerLeClassementFinalDeLaPhase(List<int> classement)
        {
            //On recherche toutes les équipes non classées dans le classement (première phase)
            return Classements_DAO.RechercherToutesLesEquipesNonIncluesClassique(_idCompetition, Classements.Classements_SVC.GetLatestYearFromCompetitionOrYearStart(IdCompetition), classement, Id);
        }




        #endregion Getter/Setter

        #endregion


    }
}
