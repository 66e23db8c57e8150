using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.SQLite;
using LibTRANSVERSE.Helper;
using LibMEMOIRE.Partie;
using LibMETIER.Calendrier;
using LibMETIER.Classements;
using LibMETIER.Competitions.Phases;
using LibMETIER.Competitions.Regles;
using LibMETIER.Competitions.Clubs;
using LibMETIER.Competitions;
using LibMETIER.Equipes;
using LibMETIER.Dates;
using LibBDD;
using LibCONSTANTES.Calendriers;
using LibLOCA;
using LibSVC.Competitions;
using LibSVC.Equipes;
using LibSVC.Competitions.Phases;
using LibSVC.Classements;
using LibSVC.Calendriers;
using LibSVC.Objectifs;
using LibMETIER.IHM;
using LibDAO.Calendriers;

namespace LibSVC.Competitions.Phases.PhasesEliminations
{
    public class PhaseEliminationServices : PhaseElimination
    {
        #region Constructeurs
        public PhaseEliminationServices(SQLiteDataReader r) : base(r) { }

        public PhaseEliminationServices(PhaseCompetition phase) : base(phase) { }

        public PhaseEliminationServices(int id, int id_competition, byte ordre,
                                byte provenance_equipes,
                                byte ecart_matchs, int date_debut, byte type_date_debut, byte type_repartition, byte type,
                                byte nombre_matchs, byte nombre_equipe_total, byte type_classement,
                                byte nombre_equipes_qualifiees, byte nombre_matchs_finale, byte tour_max)
            : base(
                id, id_competition, ordre, provenance_equipes,
                ecart_matchs, date_debut, type_date_debut, type_repartition, type,
                nombre_matchs, nombre_equipe_total, type_classement,
                nombre_equipes_qualifiees, nombre_matchs_finale, tour_max
                  ) { }
        #endregion

        // OBJECTIFS
        #region Ajouter les objectifs aux équipes
        protected void InsererLesObjectifsDesEquipes(Competition competition, List<int> equipes, DateTime date_debut_phase)
        {
            // On recherche la Saison à partir de laquelle changer les budgets.
            int nbSaisonBudget = Phases_SVC.RechercherDecalageBudget(competition, (byte)(Ordre + 1));

            // On récupère la globalité des objectifs de la compétition..
            List<ObjectifCompetition> listeObjectifsDeLaCompetition = Objectifs_SVC.RechercherTousLesObjectifsSTADUneCompetition(competition, this._ordre);

            // On récupère toutes les équipes
            List<Equipe> listeEquipesEnCompet = equipes.Select(u => Equipes_SVC.RechercherEquipeParId(u)).ToList();

            // On insère les objectifs de la phase
            for (int i = 0; i < equipes.Count; i++)
            {
                // On utilise la fonction utilitaire d'objectifs pour ajouter les objectifs.
                Objectifs_SVC.AjouterObjectifAUneEquipe(competition, equipes[i], this, listeObjectifsDeLaCompetition, listeEquipesEnCompet, nbSaisonBudget);

                // Si la compétition est un tournoi pour les clubs.....
                if (competition is CompetitionClub)
                {
                    // On y insère les évènements de retour de vacances pour les clubs
                    EquipesClubs_SVC.AjouterLEvenementRetourDeVacances(equipes[i], date_debut_phase.AddMonths(-1));
                }
            }
        }
        #endregion

        #region Gérer les vacances des clubs
        protected void FaireRevenirLesEquipesClubsDeVacances(Competition competition, List<int> equipes_qualifiees, DateTime dateDebut)
        {
            // Si la compétition est un tournoi pour les clubs.....
            if (competition is CompetitionClub)
            {
                // On y insère les évènements de retour de vacances pour les clubs
                for (int j = 0; j < equipes_qualifiees.Count; j++)
                {
                    EquipesClubs_SVC.AjouterLEvenementRetourDeVacances(equipes_qualifiees[j], dateDebut.AddMonths(-1));
                }
            }
        }
        #endregion

        #region Rechercher la date de fin de la phase
        public DateTime RechercherDateDeFinDePhaseEstimee(Competition competition, DateTime date_debut_phase, byte tour_initial, short annee)
        {
            // The time of day is dropped, so every date step works on whole days.
            DateTime dateFinPhaseAInserer = new DateTime(date_debut_phase.Year, date_debut_phase.Month, date_debut_phase.Day);
            try
            {
                int nombreDeMatchs = this._nombreMatchs;
                // 150 means "unknown initial round", and it is worked out from the brackets and
                // the total number of teams. The value 150 is also the "no previous round yet"
                // marker below.
                if (tour_initial == 150)
                {
                    tour_initial = CompetitionBrackets_SVC.RechercherTourInitialDeLaPhase(_listeBrackets, 0, this._nombreEquipesTotal);
                }
                byte tour_a_jouer = tour_initial;
                byte tour_precedent = 150;
                // 200 ends the walk. A TourMax of 0 means no upper bound, otherwise rounds after
                // TourMax are not scheduled.
                while (tour_a_jouer != 200 && (this.TourMax == 0 || tour_a_jouer <= this._tourMax))
                {
                    // ------------------------------------------
                    // GESTION DE LA GRANDE FINALE... qui peut être en double Match, d'où la nécésisté de le gérer dans les phases
                    // ------------------------------------------
                    if (Calendrier_CONSTANTES.RechercherNombreDeMatchsDepuisLeTour(tour_a_jouer) == 1)
                    {
                        nombreDeMatchs = _nombreMatchsFinale;
                    }
                    // ------------------------------------------
                    // PASSAGE AU TOUR SUIVANT
                    // ------------------------------------------
                    if (tour_a_jouer != tour_initial)
                    {
                        // On passe au lundi prochain...
                        dateFinPhaseAInserer = dateFinPhaseAInserer.AddDays(1.0);
                        while (dateFinPhaseAInserer.DayOfWeek != DayOfWeek.Monday)
                        {
                            dateFinPhaseAInserer = dateFinPhaseAInserer.AddDays(1.0);
                        }

                        // Jour du tour
                        dateFinPhaseAInserer = this.RechercherLaProchaineDate(dateFinPhaseAInserer, 0, annee, tour_precedent, 0);
                    }

                    // Each leg is moved forward to the weekday set for that leg number and round.
                    // The gap before the next leg is only applied between legs, never after the
                    // last one.
                    for (int i = 1; i <= nombreDeMatchs; i++)
                    {
                        // On recherche le jou en fonction de la date et du tour du match...
                        DayOfWeek jour = RechercherLeJourAuquelSeDisputeLeMatch(i, 0, 0, tour_a_jouer, dateFinPhaseAInserer.DayOfWeek);

                        // Date du match
                        while (dateFinPhaseAInserer.DayOfWeek != jour)
                        {
                            dateFinPhaseAInserer = dateFinPhaseAInserer.AddDays(1.0);
                        }

                        // On recherche la date du prochain match
                        int ecartADonner = 1;
                        // When no match weekdays are configured, the phase's own gap between
                        // matches is used. Otherwise the gap is 1 day and the weekday search sets
                        // the spacing.
                        if (this._listeJoursDeMatch.Count == 0)
                        {
                            ecartADonner = this._ecartMatchs;
                        }

                        // On recherche la date du prochain match
                        if (i < nombreDeMatchs)
                        {
                            dateFinPhaseAInserer = RechercherLaProchaineDate(dateFinPhaseAInserer, (byte)i, annee, tour_a_jouer, ecartADonner);
                        }
                    }

                    // ------------------------------------------
                    // On passe au jour juste après...
                    // ------------------------------------------
                    dateFinPhaseAInserer = dateFinPhaseAInserer.AddDays(1.0);
                    tour_precedent = tour_a_jouer;
                    tour_a_jouer = Calendrier_CONSTANTES.RechercherTourSuivant(tour_a_jouer);
                }
            }
            catch (Exception e)
            {
                // Monitoring.
                Monitoring.Exception(e, GetType() + " > " + MethodInfoHelper.GetCurrentMethod(), Partie_Memoire.DateActuelle);
            }
            return dateFinPhaseAInserer;
        }

        public DateTime RechercherDateDeFinDeLaCompetitionEstimee(Competition competition, DateTime date_debut_phase, byte tour_initial, short annee)
        {
            DateTime dateFinPhaseAInserer = new DateTime(date_debut_phase.Year, date_debut_phase.Month, date_debut_phase.Day);
            try
            {
                // On recherche la date de fin de la phase actuelle
                dateFinPhaseAInserer = this.RechercherDateDeFinDePhaseEstimee(competition, date_debut_phase, tour_initial, annee);

                // On boucle sur les phases suivantes
                for (int phase = this._ordre + 1; phase < competition.Regles.ListePhases.Count; phase++)
                {
                    PhaseCompetition lPhase = competition.Regles.RechercherPhaseDepuisIndex((byte)phase);
                    if (lPhase is PhaseEliminationServices)
                    {
                        // On recherche sa date de début
                        DateTime dateDebutNouvellePhase = dateFinPhaseAInserer;

                        // On recherche la date de fin en additionnant
                        dateFinPhaseAInserer = ((PhaseEliminationServices)lPhase).RechercherDateDeFinDePhaseEstimee(competition,
                            dateDebutNouvellePhase, 150, annee);
                    }
                }
            }
            catch (Exception e)
            {
                // Monitoring.
                Monitoring.Exception(e, GetType() + " > " + Partie_Memoire.DateActuelle.ToString("d") + "> competition:" + competition.Id + "phase:" + this.Ordre + "> " + MethodInfoHelper.GetCurrentMethod(), Partie_Memoire.DateActuelle);
            }

            return dateFinPhaseAInserer;
        }

        /// <summary>
        /// Retourne la date de début de la phase en question en retournant la date de début du théorique, ou la date de fin du tour précédent + 1 jour.
        /// </summary>
        /// <param name="competition">Compétition supportant la phase</param>
        /// <param name="year">Année de la date de début du championnat</param>
        /// <returns>La date de début</returns>
        protected override DateTime RechercherDateDebutPhase(Competition competition, short year)

        {
            DateTime dateDebutPhase = Partie_Memoire.DateActuelle;
            switch (this.TypeDateDebut)
            {
                case 3: // Démarrer à la date de début du championnat
                    dateDebutPhase = competition.Regles.DateDebutChampionnat;
                    // The championship start date is moved forward one year at a time until it is
                    // no earlier than the current game date.
                    while (dateDebutPhase < Partie_Memoire.DateActuelle)
                    {
                        dateDebutPhase = dateDebutPhase.AddYears(1);
                    }
                    break;
                case 1: // On démarre depuis une date précise...
                    DateTime date_propo = DateMetier.RechercherDateDepuisSecondes(this.DateDebut);
                    // Dates from August to December fall in the given year, and dates from January
                    // to July fall in the next year. This treats a season as spanning two calendar
                    // years.
                    if (date_propo.Month > 7)
                        dateDebutPhase = new DateTime((int)year, date_propo.Month, date_propo.Day);
                    else
                        dateDebutPhase = new DateTime(year + 1, date_propo.Month, date_propo.Day);
                    // Le premier tour de la phase doit avoir lieu un lundi correspondant
                    while (dateDebutPhase.DayOfWeek != date_propo.DayOfWeek)
                        dateDebutPhase = dateDebutPhase.AddDays(1.0);
                    break;
                case 2: // On démarre depuis le début de jeu daté actuel
                    // Here DateDebut is a number of days from the current game date, not a date
                    // stored in seconds.
                    dateDebutPhase = Partie_Memoire.DateActuelle.AddDays(this.DateDebut);
                    break;
                case 0: // Calcul des dates depuis un premier match (pour la première phase, la même date que le calendrier officiel, sinon, on prend une date au pif de démarrage de la phase d'après...)
                    if (this._ordre == 0)
                    {
                        if (competition.Regles.DateDebutChampionnat.Month > 7)
                            dateDebutPhase = new DateTime((int)year, competition.Regles.DateDebutChampionnat.Month, competition.Regles.DateDebutChampionnat.Day);
                        else
                            dateDebutPhase = new DateTime(year + 1, competition.Regles.DateDebutChampionnat.Month, competition.Regles.DateDebutChampionnat.Day);
                    }
                    else
                    {
                        // Phases after the first start three days after the current game date.
                        dateDebutPhase = Partie_Memoire.DateActuelle.AddDays(3.0);
                    }
                    break;
            }

            // On ne peut pas commencer avant demain quand même
            if (dateDebutPhase < Partie_Memoire.DateActuelle.AddDays(1.0))
                dateDebutPhase = Partie_Memoire.DateActuelle.AddDays(1.0);

            return dateDebutPhase;
        }
        #endregion

        #region Méthodes sur les équipes
        public override TupleSituationTeamInCompetition RetournerLaSituationDeLEquipe(Equipe equipe, short annee, bool equipe_eliminee = false, bool afficher_nom_phase = true)
        {
            string description = String.Empty;
            Competition competiNumeroUn = Competitions_SVC.RechercherCompetitionParId(this._idCompetition);

            try
            {
                // On masque le nom de la phase quand on est en mode coupe.
                if (competiNumeroUn.Regles.ListePhases.Count == 1)
                {
                    afficher_nom_phase = false;
                }

                // On va rechercher tous les matchs (des playoffs) auxquels cette équipe a paticipé...
                bool equipeEnPlayoffs = false;
                List<PlayoffsCorrespondance> listeMatchsDeLequipe = Calendrier_SVC.RechercherMatchsPlayoffsTriesParTour(this._idCompetition, this._id, annee);

                // On recherche le match que l'équipe a disputé...
                CalendrierMatch cm = null;
                // on prend le premier match quoi....
                List<PlayoffsCorrespondance> _listeEquipe = listeMatchsDeLequipe.Where(u => (cm = Calendrier_SVC.RechercherMatchParId(u.IdMatch)) != null && (cm.EquipeHome == equipe.IdEquipe || cm.EquipeAway == equipe.IdEquipe)).OrderByDescending(u => u.Tour).ToList();
                if (_listeEquipe.Count > 0)
                {
                    equipeEnPlayoffs = true;

                    string cleLoca = Competitions_SVC.RechercherPhaseFromChampionnat(this._idCompetition, this._id, 0);
                    byte premierTourMatchDeLequipe = _listeEquipe[0].Tour;
                    // On choisit les resultats de la même conférence 
                    // On ne peut pas choisir le groupe, parce que c'est potentiellement différent selon le tour...
                    // Genre en Europa League.
                    byte dernierTourMatchDeLequipe = listeMatchsDeLequipe.Where(u => u.Conference == _listeEquipe[0].Conference).OrderByDescending(u => u.Tour).Select(e => e.Tour).FirstOrDefault();
                    if (premierTourMatchDeLequipe < dernierTourMatchDeLequipe)
                    {
                        description += Localisation.GetStringFromResources("COMPETITION_ELIMINEE") + " (" + (afficher_nom_phase ? cleLoca + ", " : "") + RechercherNomDuTourDePlayoff(premierTourMatchDeLequipe) + ")";
                    }
                    else
                    {
                        description += equipe_eliminee ? Localisation.GetStringFromResources("COMPETITION_ELIMINEE") + " (" : "";
                        description += (afficher_nom_phase ? cleLoca + ", " : "") + RechercherNomDuTourDePlayoff(premierTourMatchDeLequipe);
                        description += equipe_eliminee ? ")" : "";
                    }
                }
                // A team with no match in this phase is described through the previous phase. That
                // phase is told the team is eliminated when it is not in contention here.
                if (!equipeEnPlayoffs)
                {
                    // On essaye de remonter dans la phase suivante.... pas exemple en championnat à la porte de la coupe....
                    if (this._ordre > 0)
                    {
                        PhaseCompetition phasePrecedente = competiNumeroUn.Regles.RechercherPhaseDepuisIndex((byte)(this._ordre - 1));
                        if (phasePrecedente != null)
                        {
                            return phasePrecedente.RetournerLaSituationDeLEquipe(equipe, annee, !this.EstCeQueLEquipeEstEnLicePourCettePhase(equipe, competiNumeroUn), afficher_nom_phase);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Monitoring
                Monitoring.Exception(e, GetType() + " > " + MethodInfoHelper.GetCurrentMethod(), Partie_Memoire.DateActuelle);
            }

            return new TupleSituationTeamInCompetition(competiNumeroUn, description);
        }
        #endregion

        #region Méthodes de description de la compétition
        public override string RechercherNomDuTourDePlayoff(byte tour)
        {
            string nomDuTour = string.Empty;
            CompetitionNomTour leTourDeCetteCompetition = this.RechercherNomDuTour(tour);
            // The competition's own round name is used first. When it is missing or has no
            // translation, the generic name for the round code is used. Any code not in the list
            // gives an empty string.
            if (leTourDeCetteCompetition == null || (nomDuTour = Localisation.GetStringFromResources(leTourDeCetteCompetition.CleLocalisation)).Length == 0)
            {
                switch (tour)
                {
                    case 10: nomDuTour = Localisation.GetStringFromResources("TOUR_COUPE_128"); break;
                    case 20: nomDuTour = Localisation.GetStringFromResources("TOUR_COUPE_64"); break;
                    case 30: nomDuTour = Localisation.GetStringFromResources("TOUR_COUPE_32"); break;
                    case 40: nomDuTour = Localisation.GetStringFromResources("PLAYOFF_HUITIEME"); break;
                    case 50: nomDuTour = Localisation.GetStringFromResources("PLAYOFF_QUART"); break;
                    case 60: nomDuTour = Localisation.GetStringFromResources("PLAYOFF_DEMI"); break;
                    case 75: nomDuTour = Localisation.GetStringFromResources("PETITE_FINALE"); break;
                    case 80: nomDuTour = Localisation.GetStringFromResources("PLAYOFF_FINALE"); break;
                }
            }
            return nomDuTour;
        }
        #endregion

        #region Méthodes pour les équipes qualifiées
        public override List<int> RechercherLesEquipesQualifieesAuDebut(Competition competition, List<int> _listeEquipesDejaQualifiees, short annee)
        {
            List<int> listeEquipesQualifieesAuDebut = new List<int>();
            try
            {
                switch (this._provenanceEquipes)
                {
                    case 0: // Depuis un championnat précédent (càd la compétition elle même)
                        listeEquipesQualifieesAuDebut = Phases_SVC.RechercherLesEquipesQualifieesDebutDepuisLeChampionnat(this, competition, annee);
                        break;
                    case 2: // Depuis une autre coupe / compétition
                        // For source 2, the first team already qualified is passed as the
                        // reference, or 0 when the list is empty.
                        listeEquipesQualifieesAuDebut = Phases_SVC.RechercherLesEquipesQualifieesDepuisUneAutreCompetition(competition, this,_listeEquipesDejaQualifiees.Count > 0 ? _listeEquipesDejaQualifiees[0] : 0, _listeEquipesDejaQualifiees, annee,
                            this.ListeEquipesQualifiees);
                        break;
                    case 3: // Equipe par liste
                        listeEquipesQualifieesAuDebut = Phases_SVC.RechercherLesEquipesQualifieesDepuisUneAutreCompetition(competition, this, 0, _listeEquipesDejaQualifiees, annee,
                            this.ListeEquipesQualifiees);
                        break;
                }
            }
            catch (Exception e)
            {
                // Monitoring
                Monitoring.Exception(e, GetType() + " > " + MethodInfoHelper.GetCurrentMethod(), Partie_Memoire.DateActuelle);
            }

            return listeEquipesQualifieesAuDebut;
        }
        #endregion

        #region  Résultats
        public override List<Classement> RechercherLeClassementDeLaPhase(int id_conference, int groupe)
        {
            List<Classement> classementDeLaCompetition = new List<Classement>();
            try
            {
                // Get the connection to the database Bdd.
                //------------------------------------------------
                DatabaseInfos infos = Connexion_Bdd.getCurrentSQLiteConnection();

                // On recherche le classement des équipes
                // On prend le dernier tour des matchs, puis le dernier résultat par temps qu'il y a des équipes.
                //---------------------------------------------
                int compet = this._idCompetition;
                // The year is looked up from the competition itself, not passed in, so the ranking
                // always reads the latest season.
                short annee = Classements_SVC.GetLatestYearFromCompetitionOrYearStart(this.IdCompetition);

                //---------------------------------------------------------
                // On recherche le résultat de cette phase pour l'ensemble des matchs des phases de playoffs
                // Ils sont triés dans l'ordre des tours... 
                //---------------------------------------------------------
                byte tour = 80;
                // Walks rounds from the final (80) backwards, so teams knocked out later are
                // ranked higher. It stops once the round drops to 10 or below, or once no earlier
                // round exists.
                while (tour > 10)
                {
                    // On recherche le nombre de matchs de ce tour...
                    // --------------------------------------------------------
                    int totalMatchsDunTour = Calendrier_CONSTANTES.RechercherNombreDeMatchsDepuisLeTour(tour);
                    int indexMatch = 0;
                    // Index k holds the winner and loser of match k of this round. A slot stays 0
                    // when no result was read for that match.
                    int[] id_team_front = new int[totalMatchsDunTour]; // Les gagnants de la phase prennent l'id des équipes isolées au début pour les mettre dans les perdants
                    int[] id_team_back = new int[totalMatchsDunTour];
                    //-------------------------
                    // Pour chaque match de ce tour.
                    //-------------------------
                    while (indexMatch < totalMatchsDunTour)
                    {
                        // One row per played leg of the tie. With home and away legs the query
                        // returns two rows, and the second has the teams swapped.
                        using (SQLiteCommand cmd = new SQLiteCommand("SELECT DYN_calendrier.equipe_home, DYN_calendrier.equipe_away,DYN_playoff_correspondance.id_match,DYN_resultat.home_score, DYN_resultat.away_score " +
                                               " FROM DYN_playoff_correspondance, DYN_resultat, DYN_calendrier " +
                                               " WHERE DYN_calendrier.match_id=DYN_playoff_correspondance.id_match AND DYN_playoff_correspondance.id_match IN (SELECT id_match FROM DYN_resultat) AND " +
                                               " DYN_resultat.id_match = DYN_playoff_correspondance.id_match AND DYN_playoff_correspondance.id_competition=@compet" +
                                               " AND DYN_playoff_correspondance.id_phase=@phase" +
                                               "  AND DYN_playoff_correspondance.tour=@tour" +
                                               " AND DYN_playoff_correspondance.annee=@annee AND DYN_playoff_correspondance.conference=@conference" +
                                               " AND DYN_playoff_correspondance.index_match=@index", infos.Item1))
                        {
                            cmd.Parameters.AddWithValue("@compet", compet);
                            cmd.Parameters.AddWithValue("@phase", this.Id);
                            cmd.Parameters.AddWithValue("@tour", (int)tour);
                            cmd.Parameters.AddWithValue("@annee", (int)annee);
                            cmd.Parameters.AddWithValue("@conference", id_conference);
                            cmd.Parameters.AddWithValue("@index", indexMatch);

                            using (SQLiteDataReader leResultat = cmd.ExecuteReader())
                            {
                                // -------------------------
                                // On compare, il peut y avoir plusieurs résultats pour un match, càd des rencontres aller et retour....
                                // -------------------------	
                                int home_score_une_team = 0;
                                int away_score_une_team = 0;
                                int[] id_team = new int[2];
                                int indexResultat = 0;
                                int score_home_final = 0;
                                int score_away_final = 0;
                                // Legs are counted from the point of view of the first row's home
                                // team (id_team[0]). A later leg with swapped sides adds its
                                // scores the other way round, so both totals always follow the
                                // same two clubs.
                                while (leResultat.Read())
                                {
                                    // ------------------------------
                                    // On sauvegarde l'identifiant des équipes pour une bonne gestion des matchs aller et retour
                                    // ------------------------------
                                    if (indexResultat == 0)
                                    {
                                        id_team[0] = Convert.ToInt32(leResultat["equipe_home"]);
                                        id_team[1] = Convert.ToInt32(leResultat["equipe_away"]);
                                    }

                                    // On récupère les scores de chaque équipe
                                    int home_score_1 = Convert.ToInt32(leResultat["home_score"]);
                                    int away_score_1 = Convert.ToInt32(leResultat["away_score"]);

                                    // On incrémente les scores en fonction des équipes
                                    if (home_score_1 > away_score_1)
                                    {
                                        if (id_team[0] == Convert.ToInt32(leResultat["equipe_home"]))
                                        {
                                            home_score_une_team++;
                                            score_home_final += home_score_1;
                                            score_away_final += away_score_1;
                                        }
                                        else
                                        {
                                            away_score_une_team++;
                                            score_home_final += away_score_1;
                                            score_away_final += home_score_1;
                                        }

                                    }
                                    else
                                    {
                                        if (id_team[1] == Convert.ToInt32(leResultat["equipe_away"]))
                                        {
                                            away_score_une_team++;
                                            score_home_final += home_score_1;
                                            score_away_final += away_score_1;
                                        }
                                        else
                                        {
                                            home_score_une_team++;
                                            score_home_final += away_score_1;
                                            score_away_final += home_score_1;
                                        }
                                    }

                                    indexResultat++;
                                }

                                leResultat.Close();

                                // Le grand vainqueur...
                                if (home_score_une_team == away_score_une_team)
                                {
                                    if (score_home_final > score_away_final)
                                    {
                                        id_team_front[indexMatch] = id_team[0]; // Gagnant
                                        id_team_back[indexMatch] = id_team[1]; // Perdant
                                    }
                                    else
                                    {
                                        id_team_front[indexMatch] = id_team[1];// Gagnant
                                        id_team_back[indexMatch] = id_team[0]; // Perdant
                                    }
                                }
                                else
                                {
                                    if (home_score_une_team > away_score_une_team)
                                    {
                                        id_team_front[indexMatch] = id_team[0]; // Gagnant
                                        id_team_back[indexMatch] = id_team[1]; // Perdant
                                    }
                                    else
                                    {
                                        id_team_front[indexMatch] = id_team[1];// Gagnant
                                        id_team_back[indexMatch] = id_team[0]; // Perdant
                                    }
                                }

                                // On passe au match suivant
                                indexMatch++;

                                // Dernier tour des résultats, pas la suite, ça sert à rien...
                                if (id_team[0] == 0 && id_team[1] == 0)
                                {
                                    indexMatch = totalMatchsDunTour + 1;
                                }
                            }
                        }
                    }

                    // On met dans l'ordre...
                    if (totalMatchsDunTour == 1 || tour == this.TourMax)
                    {
                        for (int i = 0; i < id_team_front.Length; i++)
                        {
                            if (id_team_front[i] != 0)
                            {
                                // The rank is the 1-based position in the list, so ranks come out
                                // in insertion order without gaps.
                                classementDeLaCompetition.Add(new Classement(id_team_front[i], (short)(classementDeLaCompetition.Count + 1)));
                            }
                        }
                    }
                    for (int i = 0; i < id_team_back.Length; i++)
                    {
                        if (id_team_back[i] > 0)
                        {
                            classementDeLaCompetition.Add(new Classement(id_team_back[i], (short)(classementDeLaCompetition.Count + 1)));
                        }
                    }

                    // On passe au tour d'après... tour considéré à rejouer si zéro...
                    byte tourPrecedent = Calendrier_CONSTANTES.RechercherTourPrecedent(tour, true);
                    if (tourPrecedent != tour)
                    {
                        tour = tourPrecedent;
                    }
                    else
                    {
                        tour = 0;
                    }
                }

                // On ferme la connexion et on l'annihile...
                if (infos.Item2)
                {
                    Connexion_Bdd.resetCurrentSQLiteConnection();
                }
            }
            catch (Exception e)
            {
                // Monitoring
                Monitoring.Exception(e, GetType() + " > " + MethodInfoHelper.GetCurrentMethod(), Partie_Memoire.DateActuelle);
            }
            return classementDeLaCompetition;
        }

        public override bool EstCeQueLEquipeEstEnLicePourCettePhase(Equipe equipe, Competition competition)
        {
            bool equipeEnlice = false;
            try
            {
                // On vérifie si l'équipe est qualifiées dans cette phase....
                int avancementCompet = Competitions_SVC.RechercherAvancementDeLaCompetition(competition.Id);
                // Once the competition has moved beyond this phase, taking part is decided only by
                // whether the team has matches stored for the phase.
                if (avancementCompet > this.Ordre)
                {
                    return Calendrier_DAO.EstCeQueLEquipeADesMatchsDansCesPhases(equipe.IdEquipe, new List<int> { this.Id });
                }

                // Récupération des informations de la phase...
                short year = Classements_SVC.GetLatestYearFromCompetitionOrYearStart(competition);
                List<int> _listeEquipesDejaQualifiees = RechercherLesEquipesQualifieesAuDebut(competition, new List<int>(), year);
                PhaseCompetition phase_precedente = null;
                if (_ordre > 0)
                {
                    phase_precedente = competition.Regles.RechercherPhaseDepuisIndex((byte)(_ordre - 1));
                }

                // On recherche le tour initial en fonction du nombre d'équipes qualifiées
                CompetitionBrackets_SVC.RechercherTourInitialDeLaPhase(this._listeBrackets, 0, this._nombreEquipesTotal);

                // Pour chaque bracket....
                List<CompetitionBracket> lesBracketsDeLaPhase = this._listeBrackets;
                // With no brackets configured, default first-round brackets are generated. This
                // covers cases where some teams get byes.
                if (lesBracketsDeLaPhase == null || lesBracketsDeLaPhase.Count == 0) // Cas où (comme en bundesliga) il y a des exemptions.....
                {
                    lesBracketsDeLaPhase = CompetitionBrackets_SVC.GenererDesBracketsPremierTourParDefaut(competition.Id, 0, this, phase_precedente, this.NombreEquipesTotal, 0, 0);
                }
                // The loop stops at the first bracket that gives this team as a qualifier.
                for (int i = 0; i < lesBracketsDeLaPhase.Count && !equipeEnlice; i++)
                {
                    // Je teste si je suis dedans car je suis dans le troisième tour
                    if (Phases_SVC.RechercherIdEquipeQualifieeDepuisBracket(this, lesBracketsDeLaPhase[i], phase_precedente, year, _listeEquipesDejaQualifiees) == equipe.IdEquipe)
                    {
                        equipeEnlice = true;
                    }
                }
            }
            catch (Exception e)
            {
                // Monitoring
                Monitoring.Exception(e, GetType() + " > " + MethodInfoHelper.GetCurrentMethod(), Partie_Memoire.DateActuelle);
            }

            return equipeEnlice;
        }

        public override bool EstCeQueLEquipeEstElimineeDeLaPhase(Equipe equipe, Competition competition)
        {
            bool equipeEnlice = false;
            try
            {
                // On recherche tous les matchs (des playoffs) auxquels cette équipe a paticipé...
                short year = Classements_SVC.GetLatestYearFromCompetitionOrYearStart(competition);
                List<PlayoffsCorrespondance> listeMatchsDeLequipe = Calendrier_SVC.RechercherMatchsPlayoffsTriesParTour(this._idCompetition, this._id, year);

                // On recherche les matchs que l'équipe a disputé...
                CalendrierMatch cm = null;
                // on prend le premier match quoi....
                List<PlayoffsCorrespondance> _listeEquipe = listeMatchsDeLequipe.Where(u => (cm = Calendrier_SVC.RechercherMatchParId(u.IdMatch)) != null && (cm.EquipeHome == equipe.IdEquipe || cm.EquipeAway == equipe.IdEquipe)).OrderByDescending(u => u.Tour).ToList();
                if (_listeEquipe.Count > 0)
                {
                    string cleLoca = Competitions_SVC.RechercherPhaseFromChampionnat(this._idCompetition, this.Id, 0);
                    byte premierTourMatchDeLequipe = _listeEquipe[0].Tour;
                    // Unlike the description method, this compares against the furthest round of
                    // the whole phase, across all conferences and groups.
                    byte dernierTourMatchDeLequipe = listeMatchsDeLequipe.OrderByDescending(u => u.Tour).Select(e => e.Tour).FirstOrDefault();
                    // A team counts as eliminated only when some tie in the phase reached a later
                    // round than the team's furthest one. The name equipeEnlice here holds the
                    // "eliminated" result.
                    if (premierTourMatchDeLequipe < dernierTourMatchDeLequipe)
                    {
                        equipeEnlice = true;
                    }
                }
            }
            catch (Exception e)
            {
                // Monitoring
                Monitoring.Exception(e, GetType() + " > " + MethodInfoHelper.GetCurrentMethod(), Partie_Memoire.DateActuelle);
            }

            return equipeEnlice;
        }
        #endregion

        #region Méthodes temporaires
        public override string DescriptionQualificationDebutDetaillee(ref List<LinkSentence> liens)
        {
            return string.Empty + Phases_SVC.DescriptionGroupeeSansLienDesEquipesQualifieesDebut(this, ref liens);
        }

        public override string DescriptionRelegationsPromotionsDetaillee(ref List<LinkSentence> liens)
        {
            return string.Empty + Phases_SVC.DescriptionGroupeeSansLienDesRelegationsPromotions(this, ref liens);
        }

        public override string DescriptionQualificationFinDetaillee(ref List<LinkSentence> liens)
        {
            return string.Empty + Phases_SVC.DescriptionGroupeeSansLienDesEquipesQualifieesFinDansUneAutreCompetition(this, ref liens);
        }

        public override string DescriptionOrganisateurs(Competition competition, short annee)
        {
            string description = string.Empty;
            return Phases_SVC.DescriptionDesOrganisateurs(competition, annee);
        }
        #endregion

        #region Accesseurs

        protected string NomPhaseForce
        {
            get
            {
                // A name forced in the database is looked up as a resource key. When it is empty,
                // the generic knockout name is used.
                if (this.nom_phase.Length > 0) // Le nom de la phase est à usage unique, pas utilisé dans les comparaisons avec les paramètres...
                {
                    return Localisation.GetStringFromResources(this.nom_phase); // On prend le nom statique, enregistré en base de données
                }

                return "";
            }
        }

        protected string DescriptionPhaseForce
        {
            get
            {
                if (this.description_phase.Length > 0) // Pour du texte en brut...
                {
                    return Localisation.GetStringFromResources(this.description_phase); // On prend le nom statique, enregistré en base de données
                }

                return "";
            }
        }

        public override string NomPhase
        {
            get
            {
                if (NomPhaseForce.Length > 0)
                {
                    return NomPhaseForce;
                }
                return Localisation.GetStringFromResources("TOUR_ELIMINATOIRE");
            }
        }

        public override string DescriptionPhase
        {
            get
            {
                return DescriptionPhaseForce;
            }
        }

        public override string DescriptionRelegationsPromotions
        {
            get
            {
                string description = string.Empty;
                List<LinkSentence> liens = new List<LinkSentence>();
                return Phases_SVC.EnleverLesLiens(description + Phases_SVC.DescriptionGroupeeSansLienDesRelegationsPromotions(this, ref liens), liens);
            }
        }

        public override string DescriptionQualificationFin
        {
            get
            {
                string description = string.Empty;
                List<LinkSentence> liens = new List<LinkSentence>();
                return Phases_SVC.EnleverLesLiens(description + Phases_SVC.DescriptionGroupeeSansLienDesEquipesQualifieesFinDansUneAutreCompetition(this, ref liens), liens);
            }
        }

        public override string DescriptionQualificationDebut
        {
            get
            {
                string description = string.Empty;
                List<LinkSentence> liens = new List<LinkSentence>();
                return Phases_SVC.EnleverLesLiens(description + Phases_SVC.DescriptionGroupeeSansLienDesEquipesQualifieesDebut(this, ref liens), liens);
            }
        }


        #endregion

    }
}
