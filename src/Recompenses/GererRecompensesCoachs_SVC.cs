/*
 * Picks the best coach of a season for a competition from its played matches and returns the
 * winners as award tuples. CreerRecompenses stores the competition and derives the minimum number
 * of coached matches from the count of distinct match days. Through CreerRecompensesAnnuelles and
 * CreerRecompenseCoachDeLAnnee it then ranks either the whole competition once or each conference
 * in turn. Each ranking pass rebuilds the shared liste field in InitialiserLesResultatsDesCoachs
 * from the standings, and GetMeilleurEntraineur or its conference variant reads it afterwards, so
 * the rebuild must come before the pick. Each step logs its own exceptions through Monitoring, and
 * the caller gets whatever was gathered before the failure.
 */
using System;
using System.Collections.Generic;

using LibMEMOIRE.Partie;
using LibTRANSVERSE.Helper;
using System.Linq;
using LibMETIER.Contrats;
using LibMETIER.Recompenses;
using LibSVC.Recompenses.Helpers;
using LibSVC.Contrats;
using LibSVC.Competitions.Clubs;
using LibMETIER.Statistiques;
using LibSVC.Competitions.Phases;
using LibSVC.Classements;
using LibSVC.Statistiques;
using LibMETIER.Competitions.Clubs;

namespace LibSVC.Recompenses
{
    /// <summary>
    /// Classe qui gère la génération des récompenses des coachs.
    /// </summary>
    public class GererRecompensesCoachs_SVC
    {
        // Information de la méthode pour les logs.
        private const string nomClasse = "GererRecompensesCoachs_SVC";

        /// <summary>
        /// Liste des matchs à passer
        /// </summary>
        private List<LibMETIER.Calendrier.CalendrierMatch> listecm;

        /// <summary>
        /// Candidate results for the ranking pass in progress. Each call to
        /// InitialiserLesResultatsDesCoachs replaces it, and both best-coach lookups read it.
        /// </summary>
        private List<ResultatCoachAnnee> liste;

        /// <summary>
        /// Nombre de matchs à disputer mini pour être dans les candidatures aux recompenses
        /// </summary>
        private int _nombreDeMatchsAEntrainerPourEtreDansLesRecompenses;

        /// <summary>
        /// competition en cours
        /// </summary>
        private LibMETIER.Competitions.Competition _competition;

        #region -----> Constructeur.

        /// <summary>
        /// Constructeur de la classe.
        /// </summary>
        /// <param name="listMatch"></param>
        public GererRecompensesCoachs_SVC(List<LibMETIER.Calendrier.CalendrierMatch> listMatch)
        {
            try
            {
                // The caller's list is kept by reference and filtered on every ranking pass, so it
                // must hold the season's matches before CreerRecompenses runs.
                listecm = listMatch;
            }
            catch (Exception e) { Monitoring.Exception(e, this.GetType() + " > " + MethodInfoHelper.GetCurrentMethod(".ctor"), Partie_Memoire.DateActuelle); }
        }

        #endregion

        #region -----> Méthodes privées de la classe.

        /// <summary>
        /// Calcul des résultats des coachs
        /// </summary>
        /// <param name="id_conference"></param>
        /// <param name="groupe"></param>
        /// <param name="competition"></param>
        private void InitialiserLesResultatsDesCoachs(int id_conference, int groupe
            , LibMETIER.Competitions.Competition competition)
        {
            try
            {
                // Fills liste with one result per eligible coach from the current standings, then
                // gives each result its coefficient. It reads _competition, so CreerRecompenses
                // must have set that field first.
                liste = new List<ResultatCoachAnnee>();

                var _classements = new List<LibMETIER.Classements.Classement>();

                // When the progress value is 255, the final standings for the latest year are
                // used. Any other value is taken as a phase index, and that phase's standings for
                // the conference and group are used. A missing phase leaves the standings empty,
                // so there are no candidates.
                var idPhase = LibSVC.Competitions.Competitions_SVC.RechercherAvancementDeLaCompetition(_competition.Id);
                if(idPhase == 255)
                {
                    _classements = Classements_SVC.RechercherClassementFinalDepuisCompetition(_competition.Id, Classements_SVC.GetLatestYearFromCompetitionOrYearStart(competition)).Cast<LibMETIER.Classements.Classement>().ToList();
                }
                else
                {
                    var phase = _competition.Regles.RechercherPhaseDepuisIndex(idPhase);

                    if(phase != null)
                    {
                        _classements = phase.RechercherLeClassementDeLaPhase(id_conference, groupe);
                    }
                }

                // Highest payroll among candidate teams, passed to CalculerCoeff. It stays 0
                // outside club competitions.
                double max = 0;

                // Parcours de toutes les équipes du classement pour récupérer les infos
                for (int i = 0; i < _classements.Count && i < 30; i++)
                {
                    // Only the first 30 rows of the standings are examined, and teams without a
                    // coach are skipped.
                    var coach = LibSVC.Persons.Persons_SVC.RechercherCoachParEquipe(_classements[i].IdEquipe);

                    if (coach != null)
                    {
                        // Date the coach joined this team, used to keep only the matches they were
                        // in charge of.
                        var date_debut_equipe = Contrats_SVC.RechercherDepuisQuandLeCoachEstDansLEquipe(coach.IdPerson, _classements[i].IdEquipe);

                        var lstMatchsCoach = listecm.Where(u => u.EquipeAway == _classements[i].IdEquipe
                            || u.EquipeHome == _classements[i].IdEquipe).ToList();

                        var lstMatchsIn = lstMatchsCoach.Where(u => u.DateDuMatch >= date_debut_equipe).ToList();

                        // A coach qualifies only if at least 85% of the team's matches fall on or
                        // after that date. With 20 team matches, 20 × 0.85 = 17, so 17 or more are
                        // needed. With no team matches, 0 <= 0 holds and the coach still
                        // qualifies.
                        if (lstMatchsCoach.Count*0.85 <= lstMatchsIn.Count)
                        {
                            double massSalAnnee = 0;
                            // Payroll is looked up only for club competitions; elsewhere it stays
                            // 0.
                            if (competition is CompetitionClub)
                            {
                                massSalAnnee = Equipes.EquipesClubs_SVC.RechercherEquipeParId(_classements[i].IdEquipe).MasseSalariale;

                                if (massSalAnnee > max)
                                {
                                    max = massSalAnnee;
                                }
                            }

                            // The conference flag is true only when a single conference is being
                            // ranked, and only the matches since the coach joined are stored with
                            // the result.
                            liste.Add(new ResultatCoachAnnee(coach.IdPerson, _classements[i].IdEquipe, _classements[i], competition
                                , id_conference > 0, massSalAnnee, lstMatchsIn));
                        }
                    }
                }

                for (int i = 0; i < liste.Count; i++)
                {
                    // The second argument is a rank by MoyenneJoueurs: one plus the number of
                    // candidates with a strictly higher value, so ties share a rank. Averages of
                    // 80, 75 and 75 give ranks 1, 2 and 2.
                    liste[i].CalculerCoeff(max, liste.Count(u => u.MoyenneJoueurs > liste[i].MoyenneJoueurs) + 1);                    
                }
            }
            catch (Exception e) { Monitoring.Exception(e, this.GetType() + " > " + MethodInfoHelper.GetCurrentMethod("InitialiserLesResultatsDesCoachs"), Partie_Memoire.DateActuelle); }
        }

        #endregion

        #region -----> Méthodes publiques de la classe.

        /// <summary>
        /// Crée les récompenses des coachs pour la compétition.
        /// </summary>
        /// <param name="InformationsRecompenses"></param>
        /// <param name="competition"></param>
        /// <param name="type"></param>
        /// <param name="journee"></param>
        /// <param name="phase"></param>
        /// <param name="annee"></param>
        /// <returns></returns>
        public List<TupleIndivAwardCoach> CreerRecompenses(LibMETIER.Competitions.Regles.CompetitionInformationsRecompenses InformationsRecompenses
            , LibMETIER.Competitions.Competition competition, byte type, int journee, int phase, int annee)
        {
            // Stores the competition for the ranking passes. An empty list is returned when there
            // are no matches or when type is anything other than 3.
            var ret = new List<TupleIndivAwardCoach>();

            _competition = competition;

            if (listecm.Count > 0)
            {
                try
                {
                    if (type == 3)
                    {
                        /// Récupération du nombre de journées pour le classement lambda
                        int nbJournees = listecm.ToList().GroupBy(u => new { u.IdPhase, u.Journee }).ToList().Count();

                        // The minimum is 60% of the distinct (phase, match day) pairs, rounded
                        // down: 34 match days give floor(20.4) = 20. Fewer than two match days
                        // give 0, and the best-coach lookups then return no one.
                        _nombreDeMatchsAEntrainerPourEtreDansLesRecompenses = Convert.ToInt32(Math.Floor((double)(nbJournees * 0.6)));

                        CreerRecompensesAnnuelles(InformationsRecompenses, competition, type, journee, phase, annee, ref ret);
                    }
                }
                catch (Exception e) { Monitoring.Exception(e, "GererRecompensesCoachs_SVC > " + MethodInfoHelper.GetCurrentMethod("CreerRecompenses"), Partie_Memoire.DateActuelle); }
            }

            return ret;
        }

        /// <summary>
        /// Création des récompenses annuelles.
        /// </summary>
        /// <param name="InformationsRecompenses"></param>
        /// <param name="competition"></param>
        /// <param name="periodicite"></param>
        /// <param name="journee">Journée.</param>
        /// <param name="phase"></param>
        /// <param name="annee"></param>
        /// <param name="ret"></param>
        private void CreerRecompensesAnnuelles(LibMETIER.Competitions.Regles.CompetitionInformationsRecompenses InformationsRecompenses, LibMETIER.Competitions.Competition competition, byte periodicite
            , int journee, int phase, int annee, ref List<TupleIndivAwardCoach> ret)
        {
            // TypeRepartitionMVPAnnee chooses how the award is split, and TypeRecompenseCoachAnnee
            // becomes the award value stored with each winner; phase and year are narrowed to byte
            // and short.
            try
            {
                /// Sert à créer les récompenses de l'année pour chaque championnat.
                CreerRecompenseCoachDeLAnnee(competition, journee, (byte)phase, (short)annee, ref ret 
                    , InformationsRecompenses.TypeRepartitionMVPAnnee, periodicite, InformationsRecompenses.TypeRecompenseCoachAnnee);
            }
            catch (Exception e) { Monitoring.Exception(e, this.GetType() + " > " + MethodInfoHelper.GetCurrentMethod("CreerRecompensesAnnuelles"), Partie_Memoire.DateActuelle); }
        }

        /// <summary>
        /// Adds a winner only for a positive coach id, so a lookup that found no one adds nothing.
        /// </summary>
        private void addRecompense(ref List<TupleIndivAwardCoach> list, int id_coach, byte recomp, int id_conference, int groupe)
        {
            if (id_coach > 0)
            {
                list.Add(new TupleIndivAwardCoach(id_coach, recomp, id_conference, groupe));
            }
        }

        /// <summary>
        /// Générer une récompense pour le meilleur coach de l'année.
        /// </summary>
        /// <param name="competition"></param>
        /// <param name="journee"></param>
        /// <param name="phase"></param>
        /// <param name="annee"></param>
        /// <param name="ret"></param>
        /// <param name="type_repartition_mvp"></param>
        /// <param name="periodicite"></param>
        /// <param name="valeur_mvp"></param>
        private void CreerRecompenseCoachDeLAnnee(LibMETIER.Competitions.Competition competition, int journee, byte phase, short annee, ref List<TupleIndivAwardCoach> ret, byte type_repartition_mvp, byte periodicite, byte valeur_mvp)
        {
            try
            {
                // Split 1 ranks the whole competition once, with conference and group 0. Split 2
                // ranks each conference separately and gives one award per conference. Any other
                // value gives no award.
                switch (type_repartition_mvp)
                {
                    case 1:
                        InitialiserLesResultatsDesCoachs(0,0, competition);

                        addRecompense(ref ret, GetMeilleurEntraineur(_nombreDeMatchsAEntrainerPourEtreDansLesRecompenses), valeur_mvp, 0,0);
                        break;
                    case 2:
                        // Conferences come from the stored competition, and liste is rebuilt for
                        // each one before its pick.
                        List<ConferenceChampionnat> lstconf = CompetitionsClubs_SVC.RechercherLesConferencesDuChampionnat(_competition.Id);
                        for (int i = 0; i < lstconf.Count; i++)
                        {
                            InitialiserLesResultatsDesCoachs(lstconf[i].Id,0, competition);
                            addRecompense(ref ret, GetMeilleurEntraineurConference(_nombreDeMatchsAEntrainerPourEtreDansLesRecompenses, lstconf[i].Id), valeur_mvp, lstconf[i].Id, 0);
                        }
                        break;
                }
            }
            catch (Exception e) { Monitoring.Exception(e, this.GetType() + " > " + MethodInfoHelper.GetCurrentMethod("CreerRecompenseCoachDeLAnnee"), Partie_Memoire.DateActuelle); }
        }

        /// <summary>
        /// Retourne l'id du coach MVP
        /// </summary>
        /// <param name="nb"></param>
        /// <returns></returns>
        private int GetMeilleurEntraineur(int nb)
        {
            int idCoach = 0;

            // Takes the highest CoeffCalcul among candidates with at least nb coached matches. If
            // none qualify, the bar drops by 2 and the search repeats. Starting at 20, it tries
            // 20, 18 and so on down to 2, and returns 0 once nb reaches 0 or below.
            while (idCoach == 0 && nb > 0)
            {
                var meilleur = liste.Where(u => u.NombreMatchsCoach >= nb)
                    .OrderByDescending(u => u.CoeffCalcul).FirstOrDefault();

                if (meilleur != null)
                {
                    idCoach = meilleur.IdCoach;
                }
                else
                {
                    nb -= 2;
                }
            }

            return idCoach;
        }

        /// <summary>
        /// Retourne l'id du coach MVP
        /// </summary>
        /// <param name="nb"></param>
        /// <returns></returns>
        private int GetMeilleurEntraineurConference(int nb, int id_conference)
        {
            int idCoach = 0;

            while (idCoach == 0 && nb > 0)
            {
                // Same lowering of the bar as GetMeilleurEntraineur, limited to results whose
                // IdConference equals the requested conference.
                var meilleur = liste.Where(u => u.NombreMatchsCoach >= nb
                    && u.IdConference == id_conference)
                    .OrderByDescending(u => u.CoeffCalcul).FirstOrDefault();

                if (meilleur != null)
                {
                    idCoach = meilleur.IdCoach;
                }
                else
                {
                    nb -= 2;
                }
            }

            return idCoach;
        }

        #endregion

    }
}
