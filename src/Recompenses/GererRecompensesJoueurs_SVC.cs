/*
 * Selects the players who receive individual awards in a competition for a day, week, month, year
 * or phase, and ranks the current candidates for the yearly awards. The constructor loads averaged
 * player statistics for a list of calendar matches and attaches each player and team object; every
 * later selection reads that one shared list. CreerRecompenses first sets the minimum-games
 * threshold from the periodicity and the match list, then calls the builder for that period and
 * finally the all-star fives, each appending TupleIndivAwardPlayer entries to one list. The
 * selectors filter by games played, age, rookie status, conference or nationality, lower the
 * threshold when nobody qualifies, sort in descending order and return player ids, with 0 as a
 * placeholder that addRecompense discards. RechercherLesJoueursEnCourse reuses the same selectors
 * with the yearly threshold to list the leading candidates.
 */
using LibDAO.Statistiques;
using LibMEMOIRE.Partie;
using LibMETIER.Calendrier;
using LibMETIER.Competitions;
using LibMETIER.Competitions.Clubs;
using LibMETIER.Recompenses;
using LibMETIER.Statistiques;
using LibTRANSVERSE.Helper;
using System;
using System.Collections.Generic;
using System.Linq;

namespace LibSVC.Recompenses
{
    /// <summary>
    /// The match list and statistics are fixed when the object is built, while _competition and the
    /// threshold are overwritten by every call to CreerRecompenses or RechercherLesJoueursEnCourse.
    /// Public selectors such as GetMeilleurRookie, GetMeilleurRookieConference and
    /// GetMeilleurs5Rookies read _competition.Id, so one of those two entry points must run before
    /// they are called directly.
    /// </summary>
    public class GererRecompensesJoueurs_SVC
    {
        private const string nomClasse = "GererRecompensesJoueurs_SVC";

        /// <summary>
        /// Averaged statistics returned by InitialisationListStat, each entry enriched with its
        /// Joueur and EquipeObjet in the constructor. The stat-leader helpers sort this list in
        /// place, so its order depends on the last helper called, and ListeStatistiques hands out
        /// this same instance.
        /// </summary>
        private List<StatistiquesMoyennes> liste;
        /// <summary>
        /// Calendar matches given to the constructor; they are used only to work out the minimum
        /// number of games a player needs in InitialiserLeNombreDeMatchsMinimum.
        /// </summary>
        private List<CalendrierMatch> listecm;
        /// <summary>
        /// Starting minimum of games passed as nb to every selector. It stays 0 until
        /// InitialiserLeNombreDeMatchsMinimum runs, and each entry point recomputes it, so its
        /// value belongs to the most recent call.
        /// </summary>
        private int _nombreDeMatchsAJouerPourEtreDansLesRecompenses;
        /// <summary>
        /// Competition of the most recent call; it supplies the phase list, the conferences, the
        /// home country for nationality awards and the id used in rookie cursus lookups.
        /// </summary>
        private Competition _competition;

        //  ***************************************************************

        #region CONSTRUCTEURS

        /// <summary>
        /// 19/03/2020
        /// </summary>
        /// <param name="listMatch"></param>
        public GererRecompensesJoueurs_SVC(List<CalendrierMatch> listMatch)
        {
            // Any exception while loading or enriching the statistics is logged and swallowed, so
            // construction never throws and the object can be left with the entries enriched so
            // far.
            try
            {
                //on recupere les match de la saison
                listecm = listMatch;
                // on recupere les stats des joueurs joues
                liste = LibDAO.Statistiques.GererRecompenses_DAO.InitialisationListStat(listMatch);
                //on ajoute les joueurs correspondants
                for (int a = 0; a < liste.Count; a++)
                {
                    // Both lookups turn the stored ids into objects. Later filters read Joueur
                    // (aptitudes, age, nationality, cursus) and EquipeObjet.Conference, so this
                    // enrichment has to finish before any selection runs.
                    liste[a].Joueur = LibSVC.Joueurs.Joueurs_SVC.RechercherJoueurParId(liste[a].Id_joueur);
                    liste[a].EquipeObjet = LibSVC.Equipes.Equipes_SVC.RechercherEquipeParId(liste[a].Id_equipe);
                }
            }
            catch (Exception ex)
            {
                // Logs with the current in-game date from Partie_Memoire rather than rethrowing.
                LibTRANSVERSE.Helper.Monitoring.Exception(ex, GetType().ToString() + " > " + MethodInfoHelper.GetCurrentMethod(".ctor"), Partie_Memoire.DateActuelle);
            }
        }

        #endregion CONSTRUCTEURS

        /// <summary>
        /// 21/04/2021 on creer les recompenses et on envoi la liste
        /// </summary>
        /// <param name="InformationsRecompenses"></param>
        /// <param name="competition"></param>
        /// <param name="periodicite"></param>
        /// <param name="journee"></param>
        /// <param name="id_phase"></param>
        /// <param name="annee"></param>
        public List<TupleIndivAwardPlayer> CreerRecompenses
            (
            LibMETIER.Competitions.Regles.CompetitionInformationsRecompenses InformationsRecompenses,
            Competition competition,
            byte periodicite,
            int journee,
            int id_phase,
            int annee)
        {
            // The result list is created up front and returned in every case, so a caller gets an
            // empty list, never null, when there are no statistics, when the periodicity is
            // unknown or when an exception is logged.
            List<TupleIndivAwardPlayer> liste_retour = new List<TupleIndivAwardPlayer>();
            // Kept in the field because the helper methods read the competition from there instead
            // of receiving it as a parameter.
            _competition = competition;

            //on recupere les statistiques pour les joueurs qui ont suffisamment de matchs dans les jambes
            if (liste.Count > 0)
            {
                // The Count > 0 guard protects the stat-leader helpers used by the yearly builder,
                // which read liste[0] without checking the list length themselves.
                try
                {
                    // The threshold must be set before the switch, since every builder below
                    // starts its selection from _nombreDeMatchsAJouerPourEtreDansLesRecompenses.
                    InitialiserLeNombreDeMatchsMinimum(periodicite, listecm);
                    // Periodicity 0 to 4 picks the builder for day, week, month, year or phase.
                    // Any other value adds no period award, and the fives dispatcher ignores it
                    // too, so the returned list stays empty.
                    switch (periodicite)
                    {

                        case 0://jour
                            this.CreerRecompensesJournees(InformationsRecompenses,
                                periodicite,
                                journee,
                                id_phase,
                                annee, ref liste_retour);
                            break;
                        case 1://semaine
                            this.CreerRecompensesSemaines(InformationsRecompenses,
                                periodicite,
                                journee,
                                id_phase,
                                annee, ref liste_retour);
                            break;
                        case 2://mois
                            this.CreerRecompensesMois(InformationsRecompenses,
                                periodicite,
                                journee,
                                id_phase,
                                annee, ref liste_retour);
                            break;
                        case 3://annee
                            this.CreerRecompensesAnnuelles(InformationsRecompenses,
                                periodicite,
                                journee,
                                id_phase,
                                annee, ref liste_retour);
                            break;
                        case 4://phase
                            // The phase builder is the only one that receives the competition,
                            // because it reads the MVP repartition of the phase itself from
                            // competition.Regles instead of from InformationsRecompenses.
                            this.CreerRecompensesPhases(InformationsRecompenses,
                                competition,
                                periodicite,
                                journee,
                                id_phase,
                                annee, ref liste_retour);
                            break;
                    }
                    //creation des 5 majeurs
                    this.CreerLesRecompensesPourLesCinqsMajeurs(InformationsRecompenses, competition, ref liste_retour, periodicite);
                }
                catch (Exception ex)
                {
                    // Each builder catches and logs its own errors, so this handler mainly covers
                    // the threshold step and the fives dispatch; entries added before a failure
                    // stay in the returned list.
                    LibTRANSVERSE.Helper.Monitoring.Exception(ex, "GererRecompensesJoueurs_SVC > " + MethodInfoHelper.GetCurrentMethod("CreerRecompenses"), Partie_Memoire.DateActuelle);
                }
            }
            return liste_retour;
        }


        /// <summary>
        /// 2/6/3/4
        /// initialisation du nombre mini de match pour les recompenses
        /// </summary>
        /// <param name="periodicite"></param>
        /// <param name="listecm"></param>
        private void InitialiserLeNombreDeMatchsMinimum(byte periodicite, List<CalendrierMatch> listecm)
        {
            // Sets the threshold by periodicity: day 1, week 2, month 60% of the busiest team's
            // game count capped at 12, year the same 60% without a cap, phase 60% of the whole
            // match count. Any other periodicity leaves the previous value in place.
            switch (periodicite)
            {
                case 0:
                    this._nombreDeMatchsAJouerPourEtreDansLesRecompenses = 1;
                    break;
                case 1:
                    this._nombreDeMatchsAJouerPourEtreDansLesRecompenses = 2;
                    break;
                case 2:
                    // Groups matches by home team and adds the games where that team is
                    // EquipeAway, giving each team's total, then keeps the largest. A team with 11
                    // home and 10 away games gives 21. An empty match list gives 0, which lets
                    // every player qualify; a team that only ever plays away is not counted.
                    int nbmax = listecm.Count > 0 ? listecm
                                    .GroupBy(u => new { equipeHome = u.EquipeHome }).Select(u =>
                                     new
                                     {
                                         u.Key.equipeHome,
                                         NombreMatchs = u.ToList().Count +
                                                    listecm.Count(w => w.EquipeAway == u.Key.equipeHome)
                                     })
                                     .OrderByDescending(a => a.NombreMatchs)
                                     .FirstOrDefault().NombreMatchs : 0;
                    // Math.Floor then Convert.ToInt32 truncates: 21 games give 12.6, so 12; 9
                    // games give 5.4, so 5.
                    this._nombreDeMatchsAJouerPourEtreDansLesRecompenses = Convert.ToInt32(Math.Floor(nbmax * 0.6));
                    // The cap of 12 only binds from 22 games up: 25 games give floor(15.0) = 15,
                    // which becomes 12.
                    if (this._nombreDeMatchsAJouerPourEtreDansLesRecompenses > 12)
                        this._nombreDeMatchsAJouerPourEtreDansLesRecompenses = 12;
                    break;
                case 3:
                    // Same busiest-team count as the monthly case, but the yearly threshold is not
                    // capped: 82 games give floor(49.2) = 49.
                    int _nbmax = listecm.Count > 0 ? listecm
                                       .GroupBy(u => new { equipeHome = u.EquipeHome }).Select(u =>
                                        new
                                        {
                                            u.Key.equipeHome,
                                            NombreMatchs = u.ToList().Count +
                                                       listecm.Count(w => w.EquipeAway == u.Key.equipeHome)
                                        })
                                        .OrderByDescending(a => a.NombreMatchs)
                                        .FirstOrDefault().NombreMatchs : 0;
                    this._nombreDeMatchsAJouerPourEtreDansLesRecompenses = Convert.ToInt32(Math.Floor(_nbmax * 0.6));
                    break;
                case 4:
                    // The phase threshold counts every match in listecm rather than one team's
                    // games: 10 matches give floor(6.0) = 6.
                    int nbmax5 = listecm.Count;
                    this._nombreDeMatchsAJouerPourEtreDansLesRecompenses = Convert.ToInt32(Math.Floor(nbmax5 * 0.6));
                    break;
            }
        }

        #region recompenses en fonction de la periodicite

        /// <summary>
        /// Monthly builder: an MVP award passed the fixed value 53 as its award code, then a
        /// young-player award chosen by TypeChoixJeune, where 0 picks by the age limit AgeMaxJeune
        /// and 1 picks rookies with no completed year in the competition; any other value skips the
        /// young award.
        /// </summary>
        private void CreerRecompensesMois(
            LibMETIER.Competitions.Regles.CompetitionInformationsRecompenses InformationsRecompenses,
            byte periodicite,
            int journee,
            int phase,
            int annee, ref List<TupleIndivAwardPlayer> ret)
        {
            // Errors here are logged and swallowed, so a failure in the MVP step also skips the
            // young-player award that follows it.
            try
            {
                //mvp
                CreerRecompenseMVP(journee, phase, (short)annee, ref ret, InformationsRecompenses.TypeRepartitionMVPMois, periodicite, 53);//MVPdumois
                                                                                                                                          //mvp jeune
                switch (InformationsRecompenses.TypeChoixJeune)
                {
                    case 0:
                        CreerRecompenseMVPJeune(journee, (byte)phase, (short)annee, ref ret, InformationsRecompenses.TypeRepartitionMVPJeuneMois, periodicite, InformationsRecompenses.TypeRecompenseJeuneMois, InformationsRecompenses.AgeMaxJeune);
                        break;
                    case 1:
                        CreerRecompenseMVPRookie(journee, (byte)phase, (short)annee, ref ret, InformationsRecompenses.TypeRepartitionMVPJeuneMois, periodicite, InformationsRecompenses.TypeRecompenseJeuneMois);
                        break;
                }
            }
            catch (Exception ex)
            {
                LibTRANSVERSE.Helper.Monitoring.Exception(ex, GetType().ToString() + " > " + MethodInfoHelper.GetCurrentMethod("CreerRecompensesMois"), Partie_Memoire.DateActuelle);
            }
        }


        /// <summary>
        /// Weekly builder: only the MVP, with the weekly repartition and weekly award code from
        /// InformationsRecompenses.
        /// </summary>
        private void CreerRecompensesSemaines(
            LibMETIER.Competitions.Regles.CompetitionInformationsRecompenses InformationsRecompenses,
            byte periodicite,
            int journee,
            int phase,
            int annee, ref List<TupleIndivAwardPlayer> ret)
        {
            try
            {
                //mvp
                this.CreerRecompenseMVP(journee, phase, (short)annee, ref ret, InformationsRecompenses.TypeRepartitionMVPSemaine, periodicite, InformationsRecompenses.TypeRecompenseMVPSemaine);
            }
            catch (Exception ex)
            {
                LibTRANSVERSE.Helper.Monitoring.Exception(ex, GetType().ToString() + " > " + MethodInfoHelper.GetCurrentMethod("CreerRecompensesSemaines"), Partie_Memoire.DateActuelle);
            }
        }

        /// <summary>
        /// Phase builder: the repartition comes from the phase returned by RechercherPhaseDepuisId
        /// for id_phase, while the award code still comes from InformationsRecompenses.
        /// </summary>
        private void CreerRecompensesPhases(
            LibMETIER.Competitions.Regles.CompetitionInformationsRecompenses InformationsRecompenses,
            Competition competition,
            byte periodicite,
            int journee,
            int id_phase,
            int annee, ref List<TupleIndivAwardPlayer> ret)
        {
            // CreerRecompenseMVP only applies the phase filter for the annual periodicity, so here
            // every player with enough games is a candidate.
            try
            {
                //mvp
                this.CreerRecompenseMVP(journee, id_phase, (short)annee, ref ret, competition.Regles.RechercherPhaseDepuisId(id_phase, true).TypeMVPPhase, periodicite, InformationsRecompenses.TypeRecompenseMVPPhase);
            }
            catch (Exception ex)
            {
                LibTRANSVERSE.Helper.Monitoring.Exception(ex, GetType().ToString() + " > " + MethodInfoHelper.GetCurrentMethod("CreerRecompensesPhases"), Partie_Memoire.DateActuelle);
            }
        }

        /// <summary>
        /// Daily builder: only the MVP, with the threshold fixed at 1 game by
        /// InitialiserLeNombreDeMatchsMinimum.
        /// </summary>
        private void CreerRecompensesJournees(
            LibMETIER.Competitions.Regles.CompetitionInformationsRecompenses InformationsRecompenses,
            byte periodicite,
            int journee,
            int phase,
            int annee, ref List<TupleIndivAwardPlayer> ret)
        {
            try
            {
                //mvp
                this.CreerRecompenseMVP(journee, phase, (short)annee, ref ret, InformationsRecompenses.TypeRepartitionMVPJournee, periodicite, InformationsRecompenses.TypeRecompenseMVPJournee);
            }
            catch (Exception ex)
            {
                LibTRANSVERSE.Helper.Monitoring.Exception(ex, GetType().ToString() + " > " + MethodInfoHelper.GetCurrentMethod("CreerRecompensesJournees"), Partie_Memoire.DateActuelle);
            }
        }

        /// <summary>
        /// Yearly builder, in order: MVP, young or rookie award, sixth man, best defender, then six
        /// statistical leaders. The statistical leaders use no games threshold, since each helper
        /// sorts the whole of liste and takes its first entry.
        /// </summary>
        private void CreerRecompensesAnnuelles(
            LibMETIER.Competitions.Regles.CompetitionInformationsRecompenses InformationsRecompenses,
            byte periodicite,
            int journee,
            int phase,
            int annee, ref List<TupleIndivAwardPlayer> ret)
        {
            // One try block covers every yearly award, so an exception in any step is logged and
            // every award after it is skipped.
            try
            {
                //mvp
                this.CreerRecompenseMVP(journee, phase, (short)annee, ref ret, InformationsRecompenses.TypeRepartitionMVPAnnee, periodicite, InformationsRecompenses.TypeRecompenseMVPAnnee);
                //mvp jeune
                switch (InformationsRecompenses.TypeChoixJeune)
                {
                    case 0:
                        this.CreerRecompenseMVPJeune(journee, (byte)phase, (short)annee, ref ret, InformationsRecompenses.TypeRepartitionMVPJeuneAnnee, periodicite, InformationsRecompenses.TypeRecompenseJeuneAnnee, InformationsRecompenses.AgeMaxJeune);
                        break;
                    case 1:
                        this.CreerRecompenseMVPRookie(journee, (byte)phase, (short)annee, ref ret, InformationsRecompenses.TypeRepartitionMVPJeuneAnnee, periodicite, InformationsRecompenses.TypeRecompenseJeuneAnnee);
                        break;
                }
                //meilleur 6 eme homme
                this.CreerRecompense6emeHomme(journee, (byte)phase, (short)annee, ref ret, InformationsRecompenses.TypeRepartition6emeHommeAnnee, periodicite, InformationsRecompenses.TypeRecompense6EmeHommeAnnee);
                //meilleur defenseur
                this.CreerRecompenseMeilleurDefenseur(journee, (byte)phase, (short)annee, ref ret, InformationsRecompenses.TypeRepartitionDefenseurAnnee, periodicite, InformationsRecompenses.TypeRecompenseDefenseurAnnee);
                //meilleurs stats
                this.addRecompense(ref ret, GetMeilleursEval(), 7, 0, 0);//meilleur eval
                // Each leader helper sorts liste in place before reading its head, so after these
                // calls liste stays ordered by blocks. Later selections copy and re-sort their own
                // candidates, so this leftover order can only change how ties fall.
                this.addRecompense(ref ret, GetMeilleursMarqueurs(), 8, 0, 0);//meilleur marqueur
                this.addRecompense(ref ret, GetMeilleursPasseurs(), 9, 0, 0);//meilleur passeurs
                this.addRecompense(ref ret, GetMeilleursRebondeur(), 10, 0, 0);//meilleur rebondeur
                this.addRecompense(ref ret, GetMeilleursIntercepteur(), 11, 0, 0);//meilleur voleur
                this.addRecompense(ref ret, GetMeilleursContreurs(), 12, 0, 0);//meilleur contreur
            }
            catch (Exception ex)
            {
                // Awards added before the failing step are already in ret and are kept.
                LibTRANSVERSE.Helper.Monitoring.Exception(ex, GetType().ToString() + " > " + MethodInfoHelper.GetCurrentMethod("CreerRecompensesAnnuelles"), Partie_Memoire.DateActuelle);
            }
        }



        #endregion

        /// <summary>
        /// Only ids above 0 become awards; this is how the {0} placeholder from an empty selection
        /// and the unfilled slots of a GetMeilleurs5 array are kept out of the result.
        /// </summary>
        private void addRecompense(ref List<TupleIndivAwardPlayer> list, int id_joueur, byte recomp, int id_conference, int groupe)
        {
            if (id_joueur > 0)
                list.Add(new TupleIndivAwardPlayer(id_joueur, recomp, id_conference, groupe));
        }

        #region actuselle

        /// <summary>
        /// 4/6/2021 liste des joueurs en cours pour l'affichage des recompenses
        /// </summary>
        /// <param name="_competition"></param>
        /// <param name="type_recompense"></param>
        /// <param name="nombre_de_joueurs_a_retourner"></param>
        /// <returns></returns>
        public List<int> RechercherLesJoueursEnCourse(Competition _competition, byte type_recompense, int nombre_de_joueurs_a_retourner, int id_conference = 0, int groupe = 0)
        {
            // Returns up to nombre_de_joueurs_a_retourner candidate ids for one yearly award type.
            // Unknown types, repartitions with no branch and logged exceptions give an empty list,
            // while a selector that finds nobody gives the single placeholder 0, so callers have
            // to handle both results.
            List<int> liste = new List<int>();

            try
            {
                // Overwrites the shared competition, so this method can be called without any
                // prior CreerRecompenses on this instance.
                this._competition = _competition;

                // Always uses the yearly threshold (periodicity 3), whatever period the instance
                // was built for, and replaces any threshold that an earlier CreerRecompenses call
                // left behind.
                InitialiserLeNombreDeMatchsMinimum(3, listecm);
                switch (type_recompense)
                {
                    case 1://mvp rookie
                        liste = RechercherLesJoueursEnCourseRookieAnnee(_competition, type_recompense, nombre_de_joueurs_a_retourner, id_conference);
                        break;
                    case 2://mvp jeune
                        liste = RechercherLesJoueursEnCourseJeuneAnnee(_competition, type_recompense, nombre_de_joueurs_a_retourner, id_conference);
                        break;
                    case 5://6 eme homme
                        liste = RechercherLesJoueursEnCourse6EmeHommeAnnee(_competition, type_recompense, nombre_de_joueurs_a_retourner, id_conference);
                        break;
                    case 6://meilleur defenseur
                        liste = RechercherLesJoueursEnCourseMeilleurDefenseurAnnee(_competition, type_recompense, nombre_de_joueurs_a_retourner, id_conference);
                        break;
                    // Types 0, 3 and 4 share one path; the yearly MVP repartition then decides,
                    // and types 3 and 4 only make a difference under repartition 40.
                    case 0://mvp
                    case 3:// nat
                    case 4:// inter
                        liste = RechercherLesJoueursEnCourseMVPAnnee(_competition, type_recompense, nombre_de_joueurs_a_retourner, id_conference);
                        break;
                }

            }
            catch (Exception ex)
            {
                LibTRANSVERSE.Helper.Monitoring.Exception(ex, "GererRecompensesJoueurs_SVC > " + MethodInfoHelper.GetCurrentMethod("RechercherLesJoueursEnCourse"), Partie_Memoire.DateActuelle);
            }


            return liste;
        }


        /// <summary>
        /// 4/6/2021
        /// </summary>
        /// <param name="_competition"></param>
        /// <param name="type_recompense"></param>
        /// <param name="nombre_de_joueurs_a_retourner"></param>
        /// <returns></returns>
        private List<int> RechercherLesJoueursEnCourseMVPAnnee(Competition _competition, byte type_recompense, int nombre_de_joueurs_a_retourner, int id_conference)
        {
            // Lists MVP candidates under the yearly repartition: 1 for the whole league, 2 for the
            // given conference, 40 for nationals (type 3) or non-nationals (type 4). Other
            // repartitions give an empty list.
            List<int> liste = new List<int>();
            // Phase order of the last phase in ListePhases, or 255 when there are no phases; 255
            // switches the phase filter off in GetMVP.
            byte ordre = _competition.Regles.ListePhases.Count > 0 ? _competition.Regles.ListePhases[_competition.Regles.ListePhases.Count - 1].Ordre : (byte)255;
            byte id_avancement = LibSVC.Competitions.Competitions_SVC.RechercherAvancementDeLaCompetition(_competition.Id);
            // The order is capped by the competition's current progress. With a last phase of
            // order 4 and progress 2, ordre becomes 2, so GetMVP keeps entries whose OrdrePhaseMax
            // is at least 2.
            if (ordre > id_avancement)
                ordre = id_avancement;
            switch (_competition.Regles.InformationsRecompenses.TypeRepartitionMVPAnnee)
            {
                case 1://mvp
                    liste = GetMVP(this._nombreDeMatchsAJouerPourEtreDansLesRecompenses, ordre, nombre_de_joueurs_a_retourner);
                    break;
                case 2://mvp conference
                    liste = GetMVPConference(this._nombreDeMatchsAJouerPourEtreDansLesRecompenses, id_conference, nombre_de_joueurs_a_retourner);
                    break;
                case 40://nat et internat
                    switch (type_recompense)
                    {
                        case 3://nat
                            // The same ordre is the upper bound on OrdrePhaseMax in
                            // GetMeilleursJoueursParNat's first pass, whereas GetMVP uses it as a
                            // lower bound.
                            liste = GetMeilleursJoueursParNat(_competition.ChampionnatPays, true, this._nombreDeMatchsAJouerPourEtreDansLesRecompenses, ordre, nombre_de_joueurs_a_retourner);
                            break;
                        case 4://inter
                            liste = GetMeilleursJoueursParNat(_competition.ChampionnatPays, false, this._nombreDeMatchsAJouerPourEtreDansLesRecompenses, ordre, nombre_de_joueurs_a_retourner);
                            break;
                    }
                    break;
            }
            return liste;
        }

        /// <summary>
        /// 4/6/2021
        /// </summary>
        /// <param name="_competition"></param>
        /// <param name="type_recompense"></param>
        /// <param name="nombre_de_joueurs_a_retourner"></param>
        /// <returns></returns>
        private List<int> RechercherLesJoueursEnCourseJeuneAnnee(Competition _competition, byte type_recompense, int nombre_de_joueurs_a_retourner, int id_conference)
        {
            // Lists young-player candidates using AgeMaxJeune, either across the league (1) or
            // within one conference (2).
            List<int> liste = new List<int>();
            switch (_competition.Regles.InformationsRecompenses.TypeRepartitionMVPJeuneAnnee)
            {
                case 1://mvp jeune
                    liste = GetMeilleurJeune(this._nombreDeMatchsAJouerPourEtreDansLesRecompenses, _competition.Regles.InformationsRecompenses.AgeMaxJeune, nombre_de_joueurs_a_retourner);
                    break;
                case 2://mvp jeune conference
                    liste = GetMeilleurJeuneConference(this._nombreDeMatchsAJouerPourEtreDansLesRecompenses, _competition.Regles.InformationsRecompenses.AgeMaxJeune, id_conference, nombre_de_joueurs_a_retourner);
                    break;
            }
            return liste;
        }

        /// <summary>
        /// 4/6/2021
        /// </summary>
        /// <param name="_competition"></param>
        /// <param name="type_recompense"></param>
        /// <param name="nombre_de_joueurs_a_retourner"></param>
        /// <returns></returns>
        private List<int> RechercherLesJoueursEnCourse6EmeHommeAnnee(Competition _competition, byte type_recompense, int nombre_de_joueurs_a_retourner, int id_conference)
        {
            // Lists sixth-man candidates; only repartition 1 returns ids, every other value
            // returns an empty list.
            List<int> liste = new List<int>();
            switch (_competition.Regles.InformationsRecompenses.TypeRepartition6emeHommeAnnee)
            {
                case 1://6 eme homme
                    liste = GetMeilleur6Homme(this._nombreDeMatchsAJouerPourEtreDansLesRecompenses, nombre_de_joueurs_a_retourner);
                    break;
                case 2:

                    break;
            }
            return liste;
        }

        /// <summary>
        /// 20/07/2021
        /// </summary>
        /// <param name="_competition"></param>
        /// <param name="type_recompense"></param>
        /// <param name="nombre_de_joueurs_a_retourner"></param>
        /// <returns></returns>
        private List<int> RechercherLesJoueursEnCourseMeilleurDefenseurAnnee(Competition _competition, byte type_recompense, int nombre_de_joueurs_a_retourner, int id_conference)
        {
            // Lists best-defender candidates ranked by NoteDefense; only repartition 1 returns
            // ids.
            List<int> liste = new List<int>();
            switch (_competition.Regles.InformationsRecompenses.TypeRepartitionDefenseurAnnee)
            {
                case 1://meilleur defenseur
                    liste = GetMeilleurDefenseur(this._nombreDeMatchsAJouerPourEtreDansLesRecompenses, nombre_de_joueurs_a_retourner);
                    break;
                case 2:

                    break;
            }
            return liste;
        }

        /// <summary>
        /// 4/6/2021
        /// </summary>
        /// <param name="_competition"></param>
        /// <param name="type_recompense"></param>
        /// <param name="nombre_de_joueurs_a_retourner"></param>
        /// <returns></returns>
        private List<int> RechercherLesJoueursEnCourseRookieAnnee(Competition _competition, byte type_recompense, int nombre_de_joueurs_a_retourner, int id_conference)
        {
            List<int> liste = new List<int>();
            // The rookie path reads TypeRepartitionMVPJeuneAnnee, the same setting the
            // young-player path uses, so one setting controls both.
            switch (_competition.Regles.InformationsRecompenses.TypeRepartitionMVPJeuneAnnee)
            {
                case 1://mvp rookie
                    liste = GetMeilleurRookie(this._nombreDeMatchsAJouerPourEtreDansLesRecompenses, nombre_de_joueurs_a_retourner);
                    break;
                case 2://mvp rookie conference
                    liste = GetMeilleurRookieConference(this._nombreDeMatchsAJouerPourEtreDansLesRecompenses, id_conference, nombre_de_joueurs_a_retourner);
                    break;
            }
            return liste;
        }

        #endregion


        #region recompenses

        /// <summary>
        /// Dispatches the all-star fives by periodicity, passed in as type; the phase periodicity
        /// (4) and any unknown value add no five.
        /// </summary>
        private void CreerLesRecompensesPourLesCinqsMajeurs(
          LibMETIER.Competitions.Regles.CompetitionInformationsRecompenses InformationsRecompenses,
          Competition competition, ref List<TupleIndivAwardPlayer> list, byte type)
        {
            //on serre le jeu avec les cinq majeurs
            switch (type)
            {
                case 0:
                    CreerLes5MajeursDeLaJournee(InformationsRecompenses, competition, ref list, type);
                    break;
                case 1:
                    CreerLes5MajeursDeLaSemaine(InformationsRecompenses, competition, ref list, type);
                    break;
                case 2:
                    CreerLes5MajeursDuMois(InformationsRecompenses, competition, ref list, type);
                    break;
                case 3:
                    CreerLes5MajeursDeLAnnee(InformationsRecompenses, competition, ref list, type);
                    break;
                case 4:
                    break;
            }
        }

        /// <summary>
        /// 27/03/2021
        /// </summary>
        /// <param name="InformationsRecompenses"></param>
        /// <param name="competition"></param>
        /// <param name="list"></param>
        private void CreerLes5MajeursDeLAnnee(
            LibMETIER.Competitions.Regles.CompetitionInformationsRecompenses InformationsRecompenses,
            Competition competition, ref List<TupleIndivAwardPlayer> list, byte type)
        {
            try
            {
                // recomps holds one award code per rank of five and recomps5Joueurs one per rank
                // of young five. The caps just below (3 and 2) keep recomps[a] and
                // recomps5Joueurs[a] inside these arrays.
                byte[] recomps = { 30, 31, 32 };
                byte[] recomps5Joueurs = { 33, 34 };
                // Starts empty so tab is defined even when neither switch case runs.
                int[] tab = new int[0];
                int nombre5 = InformationsRecompenses.Nombre5AGenererAnnee;
                if (nombre5 > 3)
                    nombre5 = 3;
                int nombre5Jeunes = InformationsRecompenses.Nombre5JeuneAGenererAnnee;
                if (nombre5Jeunes > 2)
                    nombre5Jeunes = 2;
                switch (InformationsRecompenses.Type5AGenererAnnee)
                {
                    case 1://nat
                        // The array holds nombre5 blocks of five ids; block a sits at indices 5a
                        // to 5a+4 and gets recomps[a]. With nombre5 = 2, indices 0 to 4 get 30 and
                        // 5 to 9 get 31.
                        tab = GetMeilleurs5(this._nombreDeMatchsAJouerPourEtreDansLesRecompenses, 0, 0, nombre5 * 5);
                        for (int a = 0; a < nombre5; a++)
                        {
                            int b = a * 5;
                            for (int c = b; c < (b + 5); c++)
                            {
                                this.addRecompense(ref list, tab[c], recomps[a], 0, 0);
                            }
                        }
                        break;
                    case 2:
                        // One set of fives per conference; the conference id is stored in each
                        // tuple so the awards can be told apart.
                        foreach (ConferenceChampionnat item in LibSVC.Competitions.Clubs.CompetitionsClubs_SVC.RechercherLesConferencesDuChampionnat(competition.Id))
                        {
                            // Passing the conference id makes GetMeilleurs5 keep only players
                            // whose team belongs to that conference.
                            tab = GetMeilleurs5(this._nombreDeMatchsAJouerPourEtreDansLesRecompenses, item.Id, 0, nombre5 * 5);
                            for (int a = 0; a < nombre5; a++)
                            {
                                int b = a * 5;
                                for (int c = b; c < (b + 5); c++)
                                {
                                    this.addRecompense(ref list, tab[c], recomps[a], item.Id, 0);
                                }
                            }
                        }
                        break;
                }
                switch (InformationsRecompenses.Type5JeuneAGenererAnnee)
                {
                    case 1://nat
                        // AgeMaxJeune goes in as nb_annees_max, which the rookie lists compare
                        // with AnneesEffectuees in the competition cursus.
                        tab = GetMeilleurs5Rookies(this._nombreDeMatchsAJouerPourEtreDansLesRecompenses, 0, 0, nombre5Jeunes * 5, InformationsRecompenses.AgeMaxJeune);
                        for (int a = 0; a < nombre5Jeunes; a++)
                        {
                            int b = a * 5;
                            for (int c = b; c < (b + 5); c++)
                            {
                                this.addRecompense(ref list, tab[c], recomps5Joueurs[a], 0, 0);
                            }
                        }
                        break;
                    case 2:
                        foreach (ConferenceChampionnat item in LibSVC.Competitions.Clubs.CompetitionsClubs_SVC.RechercherLesConferencesDuChampionnat(competition.Id))
                        {
                            // In the per-conference young fives, the array is refilled for each
                            // conference.
                            tab = GetMeilleurs5Rookies(this._nombreDeMatchsAJouerPourEtreDansLesRecompenses, item.Id, 0, nombre5Jeunes * 5, InformationsRecompenses.AgeMaxJeune);
                            for (int a = 0; a < nombre5Jeunes; a++)
                            {
                                int b = a * 5;
                                for (int c = b; c < (b + 5); c++)
                                {
                                    this.addRecompense(ref list, tab[c], recomps5Joueurs[a], item.Id, 0);
                                }
                            }
                        }
                        break;
                }
            }
            catch (Exception ex)
            {
                LibTRANSVERSE.Helper.Monitoring.Exception(ex, GetType().ToString() + " > " + MethodInfoHelper.GetCurrentMethod("CreerLes5MajeursDeLAnnee"), Partie_Memoire.DateActuelle);
            }

        }


        /// <summary>
        /// Monthly five: a single five under award code 54, league-wide or per conference depending
        /// on Type5AGenererMois.
        /// </summary>
        private void CreerLes5MajeursDuMois(
         LibMETIER.Competitions.Regles.CompetitionInformationsRecompenses InformationsRecompenses,
         Competition competition, ref List<TupleIndivAwardPlayer> list, byte type)
        {
            try
            {
                byte[] recomps = { 54 };
                int[] tab = new int[0];

                // Capped at 1 because recomps has only one code; 0 or a negative value produces no
                // five.
                int nombre5 = InformationsRecompenses.Nombre5AGenererMois;
                if (nombre5 > 1)
                    nombre5 = 1;

                switch (InformationsRecompenses.Type5AGenererMois)
                {
                    case 1://nat
                        // The minimum of 3 games is written here instead of coming from the field;
                        // the exterior and interior lists still lower it while fewer than 10
                        // players qualify.
                        tab = GetMeilleurs5(3, 0, 0, nombre5 * 5);
                        for (int a = 0; a < nombre5; a++)
                        {
                            int b = a * 5;
                            for (int c = b; c < (b + 5); c++)
                            {
                                this.addRecompense(ref list, tab[c], recomps[a], 0, 0);
                            }
                        }
                        break;
                    case 2:
                        foreach (ConferenceChampionnat item in LibSVC.Competitions.Clubs.CompetitionsClubs_SVC.RechercherLesConferencesDuChampionnat(competition.Id))
                        {
                            tab = GetMeilleurs5(3, item.Id, 0, nombre5 * 5);
                            for (int a = 0; a < nombre5; a++)
                            {
                                int b = a * 5;
                                for (int c = b; c < (b + 5); c++)
                                {
                                    this.addRecompense(ref list, tab[c], recomps[a], item.Id, 0);
                                }
                            }
                        }
                        break;
                }
            }
            catch (Exception ex)
            {
                LibTRANSVERSE.Helper.Monitoring.Exception(ex, GetType().ToString() + " > " + MethodInfoHelper.GetCurrentMethod("CreerLes5MajeursDuMois"), Partie_Memoire.DateActuelle);
            }

        }


        /// <summary>
        /// Weekly five: one five under award code 90 with a 2-game starting minimum.
        /// </summary>
        private void CreerLes5MajeursDeLaSemaine(
            LibMETIER.Competitions.Regles.CompetitionInformationsRecompenses InformationsRecompenses,
            Competition competition, ref List<TupleIndivAwardPlayer> list, byte type)
        {
            try
            {
                byte[] recomps = { 90 };
                int[] tab = new int[0];

                int nombre5 = InformationsRecompenses.Nombre5AGenererSemaine;
                if (nombre5 > 1)
                    nombre5 = 1;

                switch (InformationsRecompenses.Type5AGenererSemaine)
                {
                    case 1://nat
                        tab = GetMeilleurs5(2, 0, 0, nombre5 * 5);
                        for (int a = 0; a < nombre5; a++)
                        {
                            int b = a * 5;
                            for (int c = b; c < (b + 5); c++)
                            {
                                this.addRecompense(ref list, tab[c], recomps[a], 0, 0);
                            }
                        }
                        break;
                    case 2:
                        foreach (ConferenceChampionnat item in LibSVC.Competitions.Clubs.CompetitionsClubs_SVC.RechercherLesConferencesDuChampionnat(competition.Id))
                        {
                            tab = GetMeilleurs5(2, item.Id, 0, nombre5 * 5);
                            for (int a = 0; a < nombre5; a++)
                            {
                                int b = a * 5;
                                for (int c = b; c < (b + 5); c++)
                                {
                                    this.addRecompense(ref list, tab[c], recomps[a], item.Id, 0);
                                }
                            }
                        }
                        break;
                }
            }
            catch (Exception ex)
            {
                LibTRANSVERSE.Helper.Monitoring.Exception(ex, GetType().ToString() + " > " + MethodInfoHelper.GetCurrentMethod("CreerLes5MajeursDeLaSemaine"), Partie_Memoire.DateActuelle);
            }
        }


        /// <summary>
        /// Daily five: one five under award code 77 with a 1-game starting minimum.
        /// </summary>
        private void CreerLes5MajeursDeLaJournee(
            LibMETIER.Competitions.Regles.CompetitionInformationsRecompenses InformationsRecompenses,
            Competition competition, ref List<TupleIndivAwardPlayer> list, byte type)
        {
            try
            {
                byte[] recomps = { 77 };
                int[] tab = new int[0];

                int nombre5 = InformationsRecompenses.Nombre5AGenererJournee;
                if (nombre5 > 1)
                    nombre5 = 1;

                switch (InformationsRecompenses.Type5AGenererJournee)
                {
                    case 1://nat
                        tab = GetMeilleurs5(1, 0, 0, nombre5 * 5);
                        for (int a = 0; a < nombre5; a++)
                        {
                            int b = a * 5;
                            for (int c = b; c < (b + 5); c++)
                            {
                                this.addRecompense(ref list, tab[c], recomps[a], 0, 0);
                            }
                        }
                        break;
                    case 2:
                        foreach (ConferenceChampionnat item in LibSVC.Competitions.Clubs.CompetitionsClubs_SVC.RechercherLesConferencesDuChampionnat(competition.Id))
                        {
                            tab = GetMeilleurs5(1, item.Id, 0, nombre5 * 5);
                            for (int a = 0; a < nombre5; a++)
                            {
                                int b = a * 5;
                                for (int c = b; c < (b + 5); c++)
                                {
                                    this.addRecompense(ref list, tab[c], recomps[a], item.Id, 0);
                                }
                            }
                        }
                        break;
                }
            }
            catch (Exception ex)
            {
                LibTRANSVERSE.Helper.Monitoring.Exception(ex, GetType().ToString() + " > " + MethodInfoHelper.GetCurrentMethod("CreerLes5MajeursDeLaJournee"), Partie_Memoire.DateActuelle);
            }
        }

        /// <summary>
        /// 27/03/2021
        /// </summary>
        /// <param name="tableau"></param>
        /// <param name="idj"></param>
        /// <returns></returns>
        private bool IsPresent(int[] tableau, int idj)
        {
            // Linear scan of the ids already placed, so one player cannot fill two slots across
            // the five blocks.
            for (int a = 0; a < tableau.Length; a++)
            {
                if (tableau[a] == idj) return true;
            }
            return false;
        }

        /// <summary>
        /// 27/03/2021 recup les 5 majeurs
        /// </summary>
        /// <param name="nb"></param>
        /// <param name="id_conference"></param>
        /// <param name="groupe"></param>
        /// <param name="nombre_joueurs"></param>
        /// <returns></returns>
        public int[] GetMeilleurs5(int nb, int id_conference, int groupe, int nombre_joueurs)
        {
            // Builds nombre_joueurs ids in blocks of five, three from the exterior list and two
            // from the interior list. Callers pass a multiple of five. When either list is too
            // short the array is returned unfilled, and addRecompense drops those slots, so no
            // five is awarded.
            int[] idj = new int[nombre_joueurs];
            try
            {
                // Both lists are filtered on aptitude of at least 80 and sorted by NoteMVP
                // descending. A player with high exterior and interior aptitudes can appear in
                // both, which is why each pick checks the whole array.
                List<StatistiquesMoyennes> listext = GetMeilleursExterieurs(nb);
                List<StatistiquesMoyennes> listint = GetMeilleursInterieurs(nb);
                // The conference filter runs after the lists were built, so their fallback to 10
                // players counts the whole league, and a conference can end up below the minimum
                // below.
                if (id_conference != 0)
                {
                    listext = listext.Where(u => u.EquipeObjet.Conference == id_conference).ToList();
                    listint = listint.Where(u => u.EquipeObjet.Conference == id_conference).ToList();
                }
                int NbJoueursInseres = 0;
                int ia = 0, ii = 0;
                // At least 15 exterior and 10 interior players are required. That is enough for
                // three fives if no id has to be skipped: 3 fives use 9 exterior and 6 interior
                // players.
                if (listext.Count >= 15 && listint.Count >= 10)
                {
                    // Each pass fills one block and carries ia and ii on, so the second five
                    // starts where the first stopped. For three fives with no skips: exterior
                    // ranks 0-2, 3-5 and 6-8, interior ranks 0-1, 2-3 and 4-5.
                    while (NbJoueursInseres < nombre_joueurs)
                    {
                        //meneur
                        while (IsPresent(idj, listext[ia].Id_joueur)) ia++;
                        // Sequence for the exterior slots: skip ids already placed, write the next
                        // one, then step past it.
                        idj[NbJoueursInseres] = listext[ia].Id_joueur;
                        ia++;
                        //arriere
                        while (IsPresent(idj, listext[ia].Id_joueur)) ia++;
                        idj[NbJoueursInseres + 1] = listext[ia].Id_joueur;
                        ia++;
                        //ailier
                        while (IsPresent(idj, listext[ia].Id_joueur)) ia++;
                        idj[NbJoueursInseres + 2] = listext[ia].Id_joueur;
                        ia++;
                        //inter
                        while (IsPresent(idj, listint[ii].Id_joueur)) ii++;
                        idj[NbJoueursInseres + 3] = listint[ii].Id_joueur;
                        ii++;
                        //pivot
                        while (IsPresent(idj, listint[ii].Id_joueur)) ii++;
                        idj[NbJoueursInseres + 4] = listint[ii].Id_joueur;
                        ii++;
                        // Moves to the next block of five; the loop ends once nombre_joueurs slots
                        // are written.
                        NbJoueursInseres += 5;
                    }
                }
            }
            catch (Exception ex)
            {
                // If skipping runs past the end of a list, the index exception is logged here and
                // the array is returned with the blocks written so far.
                LibTRANSVERSE.Helper.Monitoring.Exception(ex, GetType().ToString() + " > " + MethodInfoHelper.GetCurrentMethod("GetMeilleurs5"), Partie_Memoire.DateActuelle);
            }
            return idj;
        }


        /// <summary>
        /// 27/03/2021 recup les 5 majeurs
        /// </summary>
        /// <param name="nb"></param>
        /// <param name="id_conference"></param>
        /// <param name="groupe"></param>
        /// <param name="nombre_joueurs"></param>
        /// <returns></returns>
        public int[] GetMeilleurs5Rookies(int nb, int id_conference, int groupe, int nombre_joueurs, int nb_annees_max)
        {
            // Same block-of-five build as GetMeilleurs5, but the lists only hold players whose
            // AnneesEffectuees in this competition is at most nb_annees_max, which requires
            // _competition to be set.
            int[] idj = new int[nombre_joueurs];
            try
            {
                // Rookie lists call the cursus lookup for every entry on every retry pass, so they
                // cost more than the plain lists.
                List<StatistiquesMoyennes> listext = GetMeilleursExterieursRookies(nb, nb_annees_max);
                List<StatistiquesMoyennes> listint = GetMeilleursInterieursRookies(nb, nb_annees_max);
                if (id_conference != 0)
                {
                    listext = listext.Where(u => u.EquipeObjet.Conference == id_conference).ToList();
                    listint = listint.Where(u => u.EquipeObjet.Conference == id_conference).ToList();
                }
                int NbJoueursInseres = 0;
                int ia = 0, ii = 0;
                if (listext.Count >= 15 && listint.Count >= 10)
                {
                    while (NbJoueursInseres < nombre_joueurs)
                    {
                        //meneur
                        while (IsPresent(idj, listext[ia].Id_joueur)) ia++;
                        idj[NbJoueursInseres] = listext[ia].Id_joueur;
                        ia++;
                        //arriere
                        while (IsPresent(idj, listext[ia].Id_joueur)) ia++;
                        idj[NbJoueursInseres + 1] = listext[ia].Id_joueur;
                        ia++;
                        //ailier
                        while (IsPresent(idj, listext[ia].Id_joueur)) ia++;
                        idj[NbJoueursInseres + 2] = listext[ia].Id_joueur;
                        ia++;
                        //inter
                        while (IsPresent(idj, listint[ii].Id_joueur)) ii++;
                        idj[NbJoueursInseres + 3] = listint[ii].Id_joueur;
                        ii++;
                        //pivot
                        while (IsPresent(idj, listint[ii].Id_joueur)) ii++;
                        idj[NbJoueursInseres + 4] = listint[ii].Id_joueur;
                        ii++;
                        NbJoueursInseres += 5;
                    }

                }
            }
            catch (Exception ex)
            {
                LibTRANSVERSE.Helper.Monitoring.Exception(ex, GetType().ToString() + " > " + MethodInfoHelper.GetCurrentMethod("GetMeilleurs5Rookies"), Partie_Memoire.DateActuelle);
            }
            return idj;
        }

        /// <summary>
        /// 27/03/2021
        /// </summary>
        /// <param name="journee"></param>
        /// <param name="id_phase"></param>
        /// <param name="annee"></param>
        /// <param name="ret"></param>
        /// <param name="type_repartition_mvp"></param>
        /// <param name="periodicite"></param>
        /// <param name="valeur_mvp"></param>
        private void CreerRecompenseMVP(int journee, int id_phase, Int16 annee, ref List<TupleIndivAwardPlayer> ret
            , byte type_repartition_mvp, byte periodicite, byte valeur_mvp)
        {
            // Gives the MVP-style awards for one period: repartition 1 is one league MVP, 2 is one
            // MVP per conference and 40 is a national and a non-national award for the annual
            // periodicity only; other values add nothing.
            try
            {
                // The phase order only applies to the annual periodicity; every other period
                // passes 255, which turns the phase filter off in GetMVP.
                byte phase_max = _competition.Regles.ListePhases.Count > 0 && periodicite == (int)EnumPeriodicite.Annuel ? _competition.Regles.ListePhases[_competition.Regles.ListePhases.Count - 1].Ordre : (byte)255;
                switch (type_repartition_mvp)
                {
                    case 1:
                        // Indexing [0] works because the selectors return either at least one id
                        // or the placeholder {0} when asked for one player.
                        this.addRecompense(ref ret, GetMVP(this._nombreDeMatchsAJouerPourEtreDansLesRecompenses, phase_max, 1)[0], valeur_mvp, 0, 0);
                        break;
                    case 2:
                        // Conferences are fetched for _competition, so CreerRecompenses must have
                        // set it, which it does before dispatching.
                        var _conferences = LibSVC.Competitions.Clubs.CompetitionsClubs_SVC.RechercherLesConferencesDuChampionnat(this._competition.Id);
                        for (int a = 0; a < _conferences.Count; a++)
                        {
                            // Each conference gets its own MVP, tagged with the conference id; a
                            // conference with no players gives 0, which is skipped.
                            this.addRecompense(ref ret, GetMVPConference(this._nombreDeMatchsAJouerPourEtreDansLesRecompenses, _conferences[a].Id, 1)[0], valeur_mvp, _conferences[a].Id, 0);
                        }
                        break;
                    case 40:
                        if (periodicite == (int)EnumPeriodicite.Annuel)
                        {
                            // Under repartition 40 the codes are written directly: 4 for
                            // non-nationals (p false) and 3 for nationals, the same codes
                            // RechercherLesJoueursEnCourse uses; valeur_mvp is not used here.
                            this.addRecompense(ref ret, GetMeilleursJoueursParNat(_competition.ChampionnatPays, false, _nombreDeMatchsAJouerPourEtreDansLesRecompenses, phase_max, 1)[0], 4, 0, 0);
                            this.addRecompense(ref ret, GetMeilleursJoueursParNat(_competition.ChampionnatPays, true, _nombreDeMatchsAJouerPourEtreDansLesRecompenses, phase_max, 1)[0], 3, 0, 0);
                        }
                        break;
                }
            }
            catch (Exception ex)
            {
                LibTRANSVERSE.Helper.Monitoring.Exception(ex, GetType().ToString() + " > " + MethodInfoHelper.GetCurrentMethod("CreerRecompenseMVP"), Partie_Memoire.DateActuelle);
            }
        }

        /// <summary>
        /// Rookie award: repartition 1 gives one league-wide rookie, 2 gives one per conference;
        /// rookies are players with no completed year in the competition.
        /// </summary>
        private void CreerRecompenseMVPRookie(int journee, byte phase, Int16 annee, ref List<TupleIndivAwardPlayer> ret, byte type_repartition_mvp, byte periodicite
            , byte valeur_mvp)
        {
            try
            {
                switch (type_repartition_mvp)
                {
                    case 1:
                        this.addRecompense(ref ret, GetMeilleurRookie(this._nombreDeMatchsAJouerPourEtreDansLesRecompenses, 1)[0], valeur_mvp, 0, 0);
                        break;
                    case 2:
                        var _conferences = LibSVC.Competitions.Clubs.CompetitionsClubs_SVC.RechercherLesConferencesDuChampionnat(this._competition.Id);
                        for (int a = 0; a < _conferences.Count; a++)
                        {
                            this.addRecompense(ref ret, GetMeilleurRookieConference(this._nombreDeMatchsAJouerPourEtreDansLesRecompenses, _conferences[a].Id, 1)[0], valeur_mvp, _conferences[a].Id, 0);
                        }
                        break;
                }
            }
            catch (Exception ex)
            {
                LibTRANSVERSE.Helper.Monitoring.Exception(ex, GetType().ToString() + " > " + MethodInfoHelper.GetCurrentMethod("CreerRecompenseMVPRookie"), Partie_Memoire.DateActuelle);
            }
        }

        /// <summary>
        /// Young-player award by age limit age_max: one league-wide (1) or one per conference (2).
        /// </summary>
        private void CreerRecompenseMVPJeune(int journee, byte phase, Int16 annee, ref List<TupleIndivAwardPlayer> ret, byte type_repartition_mvp, byte periodicite
            , byte valeur_mvp, byte age_max)
        {
            try
            {
                switch (type_repartition_mvp)
                {
                    case 1:
                        this.addRecompense(ref ret, GetMeilleurJeune(this._nombreDeMatchsAJouerPourEtreDansLesRecompenses, age_max, 1)[0], valeur_mvp, 0, 0);
                        break;
                    case 2:
                        var _conferences = LibSVC.Competitions.Clubs.CompetitionsClubs_SVC.RechercherLesConferencesDuChampionnat(this._competition.Id);
                        for (int a = 0; a < _conferences.Count; a++)
                        {
                            this.addRecompense(ref ret, GetMeilleurJeuneConference(this._nombreDeMatchsAJouerPourEtreDansLesRecompenses, age_max, _conferences[a].Id, 1)[0], valeur_mvp, _conferences[a].Id, 0);
                        }
                        break;
                }
            }
            catch (Exception ex)
            {
                LibTRANSVERSE.Helper.Monitoring.Exception(ex, GetType().ToString() + " > " + MethodInfoHelper.GetCurrentMethod("CreerRecompenseMVPJeune"), Partie_Memoire.DateActuelle);
            }
        }

        /// <summary>
        /// Sixth-man award; only repartition 1 produces a winner.
        /// </summary>
        private void CreerRecompense6emeHomme(int journee, byte phase, Int16 annee, ref List<TupleIndivAwardPlayer> ret, byte type_repartition_mvp, byte periodicite
            , byte valeur_mvp)
        {
            try
            {
                switch (type_repartition_mvp)
                {
                    case 1:
                        this.addRecompense(ref ret, GetMeilleur6Homme(this._nombreDeMatchsAJouerPourEtreDansLesRecompenses, 1)[0], valeur_mvp, 0, 0);
                        break;
                }
            }
            catch (Exception ex)
            {
                LibTRANSVERSE.Helper.Monitoring.Exception(ex, GetType().ToString() + " > " + MethodInfoHelper.GetCurrentMethod("CreerRecompense6emeHomme"), Partie_Memoire.DateActuelle);
            }
        }

        /// <summary>
        /// Best-defender award ranked by NoteDefense; only repartition 1 produces a winner.
        /// </summary>
        private void CreerRecompenseMeilleurDefenseur(int journee, byte phase, Int16 annee, ref List<TupleIndivAwardPlayer> ret, byte type_repartition_mvp, byte periodicite
            , byte valeur_mvp)
        {
            try
            {
                switch (type_repartition_mvp)
                {
                    case 1:
                        this.addRecompense(ref ret, GetMeilleurDefenseur(this._nombreDeMatchsAJouerPourEtreDansLesRecompenses, 1)[0], valeur_mvp, 0, 0);
                        break;
                }
            }
            catch (Exception ex)
            {
                LibTRANSVERSE.Helper.Monitoring.Exception(ex, GetType().ToString() + " > " + MethodInfoHelper.GetCurrentMethod("CreerRecompenseMeilleurDefenseur"), Partie_Memoire.DateActuelle);
            }
        }

        #endregion

        #region trouver joueurs

        /// <summary>
        /// Best rookies by NoteMVP: players with zero AnneesEffectuees in _competition and at least
        /// nb games. When nobody qualifies, nb drops by one until someone does or it reaches 0.
        /// With nb = 12 and the best rookie at 9 games, passes at 11 and 10 find nothing and the
        /// pass at 9 succeeds.
        /// </summary>
        public List<int> GetMeilleurRookie(int nb, int nb_joueurs_a_renvoyer = 1)
        {
            try
            {
                List<StatistiquesMoyennes> t = new List<StatistiquesMoyennes>();
                for (int a = 0; a < this.liste.Count; a++)
                {
                    if (this.liste[a].Joueur.RechercherLeCursusDuJoueurDansLaCompetition(this._competition.Id, true).AnneesEffectuees == 0)
                        if (this.liste[a].Nb_match >= nb)
                            t.Add(this.liste[a]);
                }
                // This loop only runs while t is empty, so each pass refills an empty list; at nb
                // = 0 every rookie passes the games condition.
                while (t.Count == 0 && nb > 0)
                {
                    nb = nb - 1;
                    for (int a = 0; a < this.liste.Count; a++)
                    {
                        if (this.liste[a].Joueur.RechercherLeCursusDuJoueurDansLaCompetition(this._competition.Id, true).AnneesEffectuees == 0)
                            if (this.liste[a].Nb_match >= nb)
                                t.Add(this.liste[a]);
                    }
                }
                // Descending NoteMVP, so Take below returns the top-ranked ids first.
                t.Sort(TrierJoueursParMVPDesc);
                //on retourne le meilleur du tableau
                if (t.Count == 0)
                {
                    // The placeholder 0 keeps [0] indexing in the callers working; addRecompense
                    // then drops it.
                    return new List<int>() { 0 };
                }
                return t
                    .Select(u => u.Id_joueur)
                    .Take(nb_joueurs_a_renvoyer)
                    .ToList();

            }
            catch (Exception ex)
            {
                // A failed cursus lookup or a missing Joueur is logged and answered with the
                // placeholder, so callers see the same result as "nobody found".
                LibTRANSVERSE.Helper.Monitoring.Exception(ex, "GererRecompensesJoueurs_SVC > " + MethodInfoHelper.GetCurrentMethod("GetMeilleurRookie") + " > ");
                return new List<int>() { 0 };
            }
        }

        /// <summary>
        /// Same as GetMeilleurRookie limited to teams of one conference, but without its own try
        /// block, so errors reach the caller's handler.
        /// </summary>
        public List<int> GetMeilleurRookieConference(int nb, int id_conference, int nb_joueurs_a_renvoyer = 1)
        {
            List<StatistiquesMoyennes> t = new List<StatistiquesMoyennes>();
            for (int a = 0; a < this.liste.Count; a++)
            {
                if (this.liste[a].EquipeObjet.Conference == id_conference)
                    if (this.liste[a].Joueur.RechercherLeCursusDuJoueurDansLaCompetition(this._competition.Id, true).AnneesEffectuees == 0)
                        if (this.liste[a].Nb_match >= nb)
                            t.Add(this.liste[a]);
            }
            while (t.Count == 0 && nb > 0)
            {
                nb = nb - 1;
                for (int a = 0; a < this.liste.Count; a++)
                {
                    if (this.liste[a].EquipeObjet.Conference == id_conference)
                        if (this.liste[a].Joueur.RechercherLeCursusDuJoueurDansLaCompetition(this._competition.Id, true).AnneesEffectuees == 0)
                            if (this.liste[a].Nb_match >= nb)
                                t.Add(this.liste[a]);
                }
            }
            t.Sort(TrierJoueursParMVPDesc);
            //on retourne le meilleur du tableau
            if (t.Count == 0)
            {
                return new List<int>() { 0 };
            }

            return t
                .Select(u => u.Id_joueur)
                .Take(nb_joueurs_a_renvoyer)
                .ToList();
        }

        /// <summary>
        /// Best young players: age at most age_max and at least nb games, lowering nb until someone
        /// qualifies; the result is ranked by NoteMVP.
        /// </summary>
        private List<int> GetMeilleurJeune(int nb, byte age_max, int nb_joueurs_a_renvoyer = 1)
        {
            List<StatistiquesMoyennes> t = new List<StatistiquesMoyennes>();
            for (int a = 0; a < this.liste.Count; a++)
            {
                if (this.liste[a].Joueur.EtatCivil.Age <= age_max)
                    if (this.liste[a].Nb_match >= nb)
                        t.Add(this.liste[a]);
            }
            while (t.Count == 0 && nb > 0)
            {
                nb = nb - 1;
                for (int a = 0; a < this.liste.Count; a++)
                {
                    if (this.liste[a].Joueur.EtatCivil.Age <= age_max)
                        if (this.liste[a].Nb_match >= nb)
                            t.Add(this.liste[a]);
                }
            }
            t.Sort(TrierJoueursParMVPDesc);
            //on retourne le meilleur du tableau
            if (t.Count == 0)
            {
                return new List<int>() { 0 };
            }

            return t
                .Select(u => u.Id_joueur)
                .Take(nb_joueurs_a_renvoyer)
                .ToList();

        }

        /// <summary>
        /// Same age-based search limited to teams whose EquipeObjet.Conference equals
        /// id_conference.
        /// </summary>
        public List<int> GetMeilleurJeuneConference(int nb, byte age_max, int id_conference, int nb_joueurs_a_renvoyer = 1)
        {
            List<StatistiquesMoyennes> t = new List<StatistiquesMoyennes>();
            for (int a = 0; a < this.liste.Count; a++)
            {
                if (this.liste[a].EquipeObjet.Conference == id_conference)
                    if (this.liste[a].Joueur.EtatCivil.Age <= age_max)
                        if (this.liste[a].Nb_match >= nb)
                            t.Add(this.liste[a]);
            }
            while (t.Count == 0 && nb > 0)
            {
                nb = nb - 1;
                for (int a = 0; a < this.liste.Count; a++)
                {
                    if (this.liste[a].EquipeObjet.Conference == id_conference)
                    if (this.liste[a].Joueur.EtatCivil.Age <= age_max)
                        if (this.liste[a].Nb_match >= nb)
                            t.Add(this.liste[a]);
                }
            }
            t.Sort(TrierJoueursParMVPDesc);
            //on retourne le meilleur du tableau
            if (t.Count == 0)
            {
                return new List<int>() { 0 };
            }

            return t
                .Select(u => u.Id_joueur)
                .Take(nb_joueurs_a_renvoyer)
                .ToList();
        }

        /// <summary>
        /// Sorts the shared list by points descending and returns its first id; liste must not be
        /// empty, which CreerRecompenses guarantees before the yearly builder runs.
        /// </summary>
        private int GetMeilleursMarqueurs()
        {
            liste.Sort(TrierJoueursParPointsDesc);
            //on retourne le meilleur du tableau
            return liste[0].Id_joueur;
        }

        /// <summary>
        /// Same pattern ranked by Evaluation.
        /// </summary>
        private int GetMeilleursEval()
        {
            liste.Sort(TrierJoueursParEvalDesc);
            //on retourne le meilleur du tableau
            return liste[0].Id_joueur;
        }

        /// <summary>
        /// Same pattern ranked by assists (PassesDecisives).
        /// </summary>
        private int GetMeilleursPasseurs()
        {
            liste.Sort(TrierJoueursParPdDesc);
            //on retourne le meilleur du tableau
            return liste[0].Id_joueur;
        }

        /// <summary>
        /// Same pattern ranked by blocks (Contres); it runs last among the yearly leaders, so its
        /// order is the one liste keeps afterwards.
        /// </summary>
        private int GetMeilleursContreurs()
        {
            liste.Sort(TrierJoueursParContreDesc);
            //on retourne le meilleur du tableau
            return liste[0].Id_joueur;
        }

        private int GetMeilleursBP()
        {
            liste.Sort(TrierJoueursParBPDesc);
            //on retourne le meilleur du tableau
            return liste[0].Id_joueur;
        }

        /// <summary>
        /// Same pattern ranked by the sum of defensive and offensive rebounds.
        /// </summary>
        private int GetMeilleursRebondeur()
        {
            liste.Sort(TrierJoueursParRebondsDesc);
            //on retourne le meilleur du tableau
            return liste[0].Id_joueur;
        }

        /// <summary>
        /// Same pattern ranked by steals (Interceptions).
        /// </summary>
        private int GetMeilleursIntercepteur()
        {
            liste.Sort(TrierJoueursParInterceptionsDesc);
            //on retourne le meilleur du tableau
            return liste[0].Id_joueur;
        }


        /// <summary>
        /// 25/03/2021
        /// </summary>
        /// <returns></returns>
        private List<int> GetMVP(int nb, byte phase_finale = 255, int nb_joueurs_a_renvoyer = 1)
        {
            // First pass keeps players with at least nb games and, unless phase_finale is 255, an
            // OrdrePhaseMax of at least phase_finale.
            List<StatistiquesMoyennes> t = liste
                .Where(u => u.Nb_match >= nb && (phase_finale == 255 || u.OrdrePhaseMax >= phase_finale))
                .ToList();
            // The starting threshold is saved so the second fallback can begin again from it.
            int origine = nb;
            // First fallback lowers nb with the phase filter kept. Once nb reaches 0 the games
            // condition holds for everyone, so only the phase filter can still leave t empty.
            while (t.Count == 0 && nb > 0)
            {
                nb = nb - 1;
                t = liste
                   .Where(u => u.Nb_match >= nb && (phase_finale == 255 || u.OrdrePhaseMax >= phase_finale))
                   .ToList();
            }
            // Second fallback starts again from the original nb with the phase condition dropped.
            // With nb = 12 and no player reaching phase_finale, it retries from 11 for all phases.
            nb = origine;
            while (t.Count == 0 && nb > 0)
            {
                nb = nb - 1;
                t = liste
                   .Where(u => u.Nb_match >= nb)
                   .ToList();
            }
            t.Sort(TrierJoueursParMVPDesc);
            //on retourne le meilleur du tableau
            if (t.Count == 0)
            {
                return new List<int>() { 0 };
            }

            return t
                .Select(u => u.Id_joueur)
                .Take(nb_joueurs_a_renvoyer)
                .ToList();
        }

        /// <summary>
        /// Conference MVP: players of that conference with at least nb games, lowering nb until
        /// someone qualifies, ranked by NoteMVP.
        /// </summary>
        private List<int> GetMVPConference(int nb, int id_conference, int nb_joueurs_a_renvoyer = 1)
        {
            List<StatistiquesMoyennes> t = new List<StatistiquesMoyennes>();
            for (int a = 0; a < this.liste.Count; a++)
            {
                if (this.liste[a].EquipeObjet.Conference == id_conference)
                    if (this.liste[a].Nb_match >= nb)
                        t.Add(this.liste[a]);
            }
            while (t.Count == 0 && nb > 0)
            {
                nb = nb - 1;
                for (int a = 0; a < this.liste.Count; a++)
                {
                    if (this.liste[a].EquipeObjet.Conference == id_conference)
                        if (this.liste[a].Nb_match >= nb)
                            t.Add(this.liste[a]);
                }
            }
            t.Sort(TrierJoueursParMVPDesc);
            //on retourne le meilleur du tableau
            if (t.Count == 0)
            {
                return new List<int>() { 0 };
            }

            return t
                .Select(u => u.Id_joueur)
                .Take(nb_joueurs_a_renvoyer)
                .ToList();
        }



        /// <summary>
        /// 25/03/2021
        /// </summary>
        /// <returns></returns>
        private List<int> GetMeilleurDefenseur(int nb, int nb_joueurs_a_renvoyer = 1)
        {
            // Best defenders: at least nb games, lowering nb while nobody qualifies, ranked by
            // NoteDefense rather than NoteMVP.
            List<StatistiquesMoyennes> t = liste
                .Where(u => u.Nb_match >= nb)
                .ToList();
            while (t.Count == 0 && nb > 0)
            {
                nb = nb - 1;
                t = liste
                   .Where(u => u.Nb_match >= nb)
                   .ToList();
            }

            t.Sort(TrierJoueursParDefenseDesc);
            //on retourne le meilleur du tableau
            if (t.Count == 0)
            {
                return new List<int>() { 0 };
            }

            return t
                .Select(u => u.Id_joueur)
                .Take(nb_joueurs_a_renvoyer)
                .ToList();
        }

        /// <summary>
        /// 25/03/2021
        /// </summary>
        /// <returns></returns>
        private List<StatistiquesMoyennes> GetMeilleursExterieurs(int nb)
        {
            // Exterior pool for the fives: players with an aptitude of at least 80 as meneur,
            // arriere or ailier and at least nb games; entries without a Joueur are left out.
            List<StatistiquesMoyennes> ret = new List<StatistiquesMoyennes>();
            for (int a = 0; a < liste.Count; a++)
            {

                if (liste[a].Joueur != null && liste[a].Nb_match >= nb)
                    if (liste[a].Joueur.Aptitudes.Aptitude_meneur >= 80 || liste[a].Joueur.Aptitudes.Aptitude_arriere >= 80 || liste[a].Joueur.Aptitudes.Aptitude_ailier >= 80)
                        ret.Add(liste[a]);
            }
            // Unlike the MVP selectors, this retries while fewer than 10 players are found, not
            // only when none are, and stops at nb = 0, so the result can still hold fewer than 10.
            while (ret.Count < 10 && nb > 0)
            {
                nb = nb - 1;
                for (int a = 0; a < liste.Count; a++)
                {
                    if (liste[a].Joueur != null && liste[a].Nb_match >= nb)
                        if (liste[a].Joueur.Aptitudes.Aptitude_meneur >= 80 || liste[a].Joueur.Aptitudes.Aptitude_arriere >= 80 || liste[a].Joueur.Aptitudes.Aptitude_ailier >= 80)
                            ret.Add(liste[a]);
                }
            }
            // Sorted by NoteMVP so GetMeilleurs5 takes the best-rated exterior players first.
            ret.Sort(TrierJoueursParMVPDesc);
            return ret;
        }


        /// <summary>
        /// 25/03/2021
        /// </summary>
        /// <returns></returns>
        private List<StatistiquesMoyennes> GetMeilleursInterieurs(int nb)
        {
            // Interior pool: aptitude of at least 80 as interieur or pivot, with the same
            // 10-player fallback as the exterior pool.
            List<StatistiquesMoyennes> ret = new List<StatistiquesMoyennes>();
            for (int a = 0; a < liste.Count; a++)
            {
                if (liste[a].Joueur != null && liste[a].Nb_match >= nb)
                    if (liste[a].Joueur.Aptitudes.Aptitude_interieur >= 80 || liste[a].Joueur.Aptitudes.Aptitude_pivot >= 80)
                        ret.Add(liste[a]);
            }
            while (ret.Count < 10 && nb > 0)
            {
                nb = nb - 1;
                for (int a = 0; a < liste.Count; a++)
                {
                    if (liste[a].Joueur != null && liste[a].Nb_match >= nb)
                        if (liste[a].Joueur.Aptitudes.Aptitude_interieur >= 80 || liste[a].Joueur.Aptitudes.Aptitude_pivot >= 80)
                            ret.Add(liste[a]);
                }
            }
            ret.Sort(TrierJoueursParMVPDesc);
            return ret;
        }

        /// <summary>
        /// Exterior pool limited to players whose AnneesEffectuees in _competition is at most
        /// nb_annees_max_ligue.
        /// </summary>
        private List<StatistiquesMoyennes> GetMeilleursExterieursRookies(int nb, int nb_annees_max_ligue)
        {
            List<StatistiquesMoyennes> ret = new List<StatistiquesMoyennes>();
            for (int a = 0; a < liste.Count; a++)
            {

                if (liste[a].Joueur != null && liste[a].Joueur.RechercherLeCursusDuJoueurDansLaCompetition(this._competition.Id, true).AnneesEffectuees <= nb_annees_max_ligue && liste[a].Nb_match >= nb)
                    if (liste[a].Joueur.Aptitudes.Aptitude_meneur >= 80 || liste[a].Joueur.Aptitudes.Aptitude_arriere >= 80 || liste[a].Joueur.Aptitudes.Aptitude_ailier >= 80)
                        ret.Add(liste[a]);
            }
            while (ret.Count < 10 && nb > 0)
            {
                nb = nb - 1;
                for (int a = 0; a < liste.Count; a++)
                {
                    if (liste[a].Joueur != null && liste[a].Joueur.RechercherLeCursusDuJoueurDansLaCompetition(this._competition.Id, true).AnneesEffectuees <= nb_annees_max_ligue && liste[a].Nb_match >= nb)
                        if (liste[a].Joueur.Aptitudes.Aptitude_meneur >= 80 || liste[a].Joueur.Aptitudes.Aptitude_arriere >= 80 || liste[a].Joueur.Aptitudes.Aptitude_ailier >= 80)
                            ret.Add(liste[a]);
                }
            }
            ret.Sort(TrierJoueursParMVPDesc);
            return ret;
        }


        /// <summary>
        /// 25/03/2021
        /// </summary>
        /// <returns></returns>
        private List<StatistiquesMoyennes> GetMeilleursInterieursRookies(int nb, int nb_annees_max_ligue)
        {
            // Interior pool with the same limit on years in the competition.
            List<StatistiquesMoyennes> ret = new List<StatistiquesMoyennes>();
            for (int a = 0; a < liste.Count; a++)
            {
                if (liste[a].Joueur != null && liste[a].Joueur.RechercherLeCursusDuJoueurDansLaCompetition(this._competition.Id, true).AnneesEffectuees <= nb_annees_max_ligue && liste[a].Nb_match >= nb)
                    if (liste[a].Joueur.Aptitudes.Aptitude_interieur >= 80 || liste[a].Joueur.Aptitudes.Aptitude_pivot >= 80)
                        ret.Add(liste[a]);
            }
            while (ret.Count < 10 && nb > 0)
            {
                nb = nb - 1;
                for (int a = 0; a < liste.Count; a++)
                {
                    if (liste[a].Joueur != null && liste[a].Joueur.RechercherLeCursusDuJoueurDansLaCompetition(this._competition.Id, true).AnneesEffectuees <= nb_annees_max_ligue && liste[a].Nb_match >= nb)
                        if (liste[a].Joueur.Aptitudes.Aptitude_interieur >= 80 || liste[a].Joueur.Aptitudes.Aptitude_pivot >= 80)
                            ret.Add(liste[a]);
                }
            }
            ret.Sort(TrierJoueursParMVPDesc);
            return ret;
        }

        /// <summary>
        /// Sixth-man candidates: CinqMajeurMoyen at most 0.22 and at least nb games. There is no
        /// fallback here, so a threshold nobody reaches gives the placeholder 0 and no award.
        /// </summary>
        private List<int> GetMeilleur6Homme(int nb, int nb_joueurs_a_renvoyer = 1)
        {
            List<StatistiquesMoyennes> t = new List<StatistiquesMoyennes>();
            for (int a = 0; a < this.liste.Count; a++)
            {
                if (this.liste[a].CinqMajeurMoyen <= 0.22)
                    if (this.liste[a].Nb_match >= nb)
                        t.Add(this.liste[a]);
            }

            t.Sort(TrierJoueursParMVPDesc);
            //on retourne le meilleur du tableau
            if (t.Count == 0)
            {
                return new List<int>() { 0 };

            }

            return t
                .Select(u => u.Id_joueur)
                .Take(nb_joueurs_a_renvoyer)
                .ToList();
        }


        /// <summary>
        /// 28/02/2021
        /// </summary>
        /// <param name="nat"></param>
        /// <param name="p"></param>
        /// <param name="nb"></param>
        /// <param name="phase_finale"></param>
        /// <param name="nb_joueurs_a_renvoyer"></param>
        /// <returns></returns>
        private List<int> GetMeilleursJoueursParNat(int nat, bool p, int nb, byte phase_finale = 255, int nb_joueurs_a_renvoyer = 1)
        {
            // Ranks nationals (p true, Nationalite equal to nat) or non-nationals (p false) by
            // NoteMVP.
            List<StatistiquesMoyennes> t = new List<StatistiquesMoyennes>();
            List<StatistiquesMoyennes> temp = new List<StatistiquesMoyennes>();
            //ici on separe les statistiques des nationaux des etrangers avant de trier
            try
            {
                for (int a = 0; a < liste.Count; a++)
                {
                    // Entries are split before any games filter, so an empty t means nobody of
                    // that group is in the statistics at all.
                    if (p && this.liste[a].Joueur.EtatCivil.Nationalite == nat)
                    {
                        t.Add(this.liste[a]);
                    }
                    else if (!p && this.liste[a].Joueur.EtatCivil.Nationalite != nat)
                    {
                        t.Add(this.liste[a]);
                    }
                }

                // First pass needs at least nb games and an OrdrePhaseMax no higher than
                // phase_finale; the default 255 lets every byte value through.
                temp = t
                    .Where(u => u.Nb_match >= nb && u.OrdrePhaseMax <= phase_finale)
                    .ToList();
                if (t.Count != 0)
                {
                    // Retries drop the phase condition and lower nb until someone qualifies; if t
                    // was empty, none of this runs and the placeholder is returned.
                    while (temp.Count == 0 && nb > 0)
                    {
                        nb = nb - 1;
                        temp = t
                            .Where(u => u.Nb_match >= nb)
                            .ToList();
                    }
                    temp.Sort(TrierJoueursParMVPDesc);
                }
            }
            catch (Exception ex)
            {
                // Logged without rethrowing; the code below still returns whatever temp holds, or
                // the placeholder 0 when it is empty.
                Monitoring.Exception(ex, "GererRecompensesJoueurs_SVC > " + MethodInfoHelper.GetCurrentMethod("GetMeilleursJoueursParNat"), Partie_Memoire.DateActuelle);
            }
            //on retourne le meilleur du tableau
            if (temp.Count == 0)
            {
                return new List<int>() { 0 };

            }

            return temp
                .Select(u => u.Id_joueur)
                .Take(nb_joueurs_a_renvoyer)
                .ToList();
        }




        #endregion

        #region static

        /// <summary>
        /// Each comparison negates CompareTo so List.Sort orders from highest to lowest. List.Sort
        /// is not stable, so players with equal values can come out in any order.
        /// </summary>
        private static Comparison<StatistiquesMoyennes> TrierJoueursParPointsDesc = (StatistiquesMoyennes p1, StatistiquesMoyennes p2) => { int r = p1.Points.CompareTo(p2.Points); return (-1) * r; };
        private static Comparison<StatistiquesMoyennes> TrierJoueursParPdDesc = (StatistiquesMoyennes p1, StatistiquesMoyennes p2) => { int r = p1.PassesDecisives.CompareTo(p2.PassesDecisives); return (-1) * r; };
        /// <summary>
        /// Rebounds are ranked by the sum of defensive and offensive rebounds.
        /// </summary>
        private static Comparison<StatistiquesMoyennes> TrierJoueursParRebondsDesc = (StatistiquesMoyennes p1, StatistiquesMoyennes p2) => { int r = (p1.RebondsDef + p1.RebondsOff).CompareTo(p2.RebondsDef + p2.RebondsOff); return (-1) * r; };
        private static Comparison<StatistiquesMoyennes> TrierJoueursParEvalDesc = (StatistiquesMoyennes p1, StatistiquesMoyennes p2) => { int r = (p1.Evaluation).CompareTo(p2.Evaluation); return (-1) * r; };
        private static Comparison<StatistiquesMoyennes> TrierJoueursParContreDesc = (StatistiquesMoyennes p1, StatistiquesMoyennes p2) => { int r = p1.Contres.CompareTo(p2.Contres); return (-1) * r; };
        private static Comparison<StatistiquesMoyennes> TrierJoueursParInterceptionsDesc = (StatistiquesMoyennes p1, StatistiquesMoyennes p2) => { int r = (p1.Interceptions).CompareTo(p2.Interceptions); return (-1) * r; };
        private static Comparison<StatistiquesMoyennes> TrierJoueursParBPDesc = (StatistiquesMoyennes p1, StatistiquesMoyennes p2) => { int r = (p1.BallesPerdues).CompareTo(p2.BallesPerdues); return (-1) * r; };//ordre decroissant en fonction du nombre de balles perdues
        /// <summary>
        /// NoteMVP is the ranking used by the MVP, rookie, young, sixth-man and nationality
        /// selectors and by the five-player pools.
        /// </summary>
        private static Comparison<StatistiquesMoyennes> TrierJoueursParMVPDesc = (StatistiquesMoyennes p1, StatistiquesMoyennes p2) => { int r = (p1.NoteMVP).CompareTo(p2.NoteMVP); return (-1) * r; };
        /// <summary>
        /// NoteDefense ranks only the best-defender selection.
        /// </summary>
        private static Comparison<StatistiquesMoyennes> TrierJoueursParDefenseDesc = (StatistiquesMoyennes p1, StatistiquesMoyennes p2) => { int r = (p1.NoteDefense).CompareTo(p2.NoteDefense); return (-1) * r; };

        #endregion

        #region accesseurs

        /// <summary>
        /// Returns the internal list itself, not a copy, so its order reflects the last in-place
        /// sort and changes made through it affect later selections.
        /// </summary>
        public List<StatistiquesMoyennes> ListeStatistiques
        {
            get { return liste; }
        }

        #endregion


    }
}
