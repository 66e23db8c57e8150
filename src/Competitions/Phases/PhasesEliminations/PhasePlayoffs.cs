/*
 * Schedules a knockout playoff phase one round at a time and builds the phase's final ranking from
 * stored results. CreerCalendrierTourSuivant is the entry point. A round value of 150 sends it to
 * CreerPremierTour; any other value is mapped to the following round and passed to
 * CreerTourSuivant. Both builders pair teams from the phase's brackets and save each leg as a
 * match, with a playoff correspondence row and a check event for the next day. They then queue an
 * end-of-round or end-of-phase event after the latest leg, temporarily shortening the shared
 * _ecartMatchs field when the round would run past the season threshold.
 * RetournerLeClassementFinalDeLaPhase reads legs back per round and pairing, settles each tie, and
 * appends finalist and losers to the ranking.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LibBDD;
using System.Data.SQLite;
using LibMETIER.Calendrier;
using LibMEMOIRE.Partie;
using LibMETIER.Competitions.Phases;
using LibSVC.Equipes;
using LibSVC.Calendriers;
using LibLOCA;
using LibCONSTANTES.Calendriers;
using LibMETIER.Competitions;
using LibSVC.Competitions;
using LibCONSTANTES.Parties;
using LibSVC.Classements;
using LibSVC.Evenements;

namespace LibSVC.Competitions.Phases.PhasesEliminations
{
    /// <summary>
    /// Playoff variant of an elimination phase: the base class holds the settings and bracket list
    /// this class reads (_listeBrackets, _nombreMatchs, _nombreMatchsFinale, _tourMax,
    /// _ecartMatchs, _listeJoursDeMatch), and this class turns them into rounds of legs.
    /// </summary>
    public class PhasePlayoffs : PhaseEliminationServices
    {
        #region constructeurs

        /// <summary>
        /// Builds the phase from a database row; all field mapping happens in the base constructor.
        /// </summary>
        public PhasePlayoffs(SQLiteDataReader r) : base(r) { }

        /// <summary>
        /// Passes every setting to the base constructor unchanged; nombre_matchs is the leg count
        /// for ordinary rounds and nombre_matchs_finale the leg count used when a group has a
        /// single pairing.
        /// </summary>
        public PhasePlayoffs(int id, int id_competition, byte ordre, byte provenance_equipes, byte ecart_matchs, int date_debut, byte type_date_debut, byte type_repartition,
            byte type, byte nombre_matchs, byte nombre_equipe_total, byte type_classement, byte nombre_equipes_qualifiees, byte nombre_matchs_finale, byte tour_max) : base(id, id_competition, ordre, provenance_equipes, ecart_matchs, date_debut, type_date_debut,
            type_repartition, type, nombre_matchs, nombre_equipe_total, type_classement, nombre_equipes_qualifiees, nombre_matchs_finale, tour_max)
        {
        }

        #endregion

        #region methodes des phases

        /// <summary>
        /// Méthode permettant de créer des matchs en fonction du nombre d'équipes présentes en playoffs
        /// </summary>
        /// <param name="competition"></param>
        public override void CreerCalendrierPhase(Competition competition)
        {
            // 150 is the sentinel that CreerCalendrierTourSuivant treats as "no round finished
            // yet", so this call always schedules the first round; the conference argument is not
            // used on that path.
            CreerCalendrierTourSuivant(competition, 150, 0);
        }

        /// <summary>
        /// Méthode permettant de créer le calendrier du playoff. On joue tour par tour, afin d'avoir un déterminisme de l'adversaire lors du tour suivant, en fonction des résultats du tour précédent.
        /// </summary>
        /// <param name="competition">competition concernée</param>
        /// <param name="tour_termine"></param>
        public override void CreerCalendrierTourSuivant(Competition competition, byte tour_termine, int id_conference)
        {
            // Any failure while scheduling is logged with the current game date and swallowed, so
            // the caller gets no signal that no round was created.
            try
            {
                //si le tour est 150, c'est que c'est le premier tour de la phase, donc on le lance
                //150 permet de différencier le premier tour des autres tour.
                if (tour_termine == 150)
                {
                    // The first round is built from the qualified entrants and the previous
                    // phase's standings, which needs different inputs from later rounds.
                    CreerPremierTour(competition);
                }
                else
                {
                    // RechercherTourSuivant returns 200 when no round follows, which the next test
                    // uses to stop.
                    byte tour = Calendrier_CONSTANTES.RechercherTourSuivant(tour_termine);
                    //S'il y a un autre tour et que cet autre tour est dans l'ensemble des tours disputés
                    if (tour != 200 && (TourMax == 0 || tour <= _tourMax))
                    {
                        // Runs only when a next round exists and either TourMax is 0 (no cap) or
                        // the next round does not exceed _tourMax; otherwise nothing is scheduled
                        // and the phase ends through the FinPhase event queued earlier.
                        CreerTourSuivant(competition, tour, tour_termine);
                    }
                }
            }
            catch (Exception ex)
            {
                // Logging uses the runtime type name plus the method name so subclasses are
                // distinguishable in the monitoring output.
                LibTRANSVERSE.Helper.Monitoring.Exception(ex, GetType()?.ToString() + " > " + LibTRANSVERSE.Helper.MethodInfoHelper.GetCurrentMethod("CreerCalendrierTourSuivant"), Partie_Memoire.DateActuelle);
            }
        }
        #endregion

        /// <summary>
        /// Méthode permettant de récupérer le classement final de la phase
        /// </summary>
        /// <returns>List<int> classement des équipes à la fin de la phase</returns>
        public override List<int> RetournerLeClassementFinalDeLaPhase(List<int> classement)
        {
            // The ranking list passed in is appended to and returned, even after an exception;
            // teams it already contains are never added twice.
            try
            {
                // The tuple's first item is the open connection; its second item decides at the
                // end whether the current connection is reset.
                var cSQLite = Connexion_Bdd.getCurrentSQLiteConnection();

                int id_competition = _idCompetition;

                // The year selects which season's correspondence rows are read, so rankings from
                // earlier seasons of the same competition are ignored.
                var latestYear = Classements_SVC.GetLatestYearFromCompetitionOrYearStart(IdCompetition);
                //On travaille dans l'ordre décroissant des tours
                byte tour = 80;
                // Rounds are walked from 80 downward through RechercherTourPrecedent, so teams
                // that went further are appended before teams knocked out earlier; the loop ends
                // once the round value is 10 or less or no earlier round exists.
                while (tour > 10)
                {
                    // Number of pairings in this round, which sizes both result arrays; each slot
                    // m holds the winner and loser of pairing index m.
                    int nb_matchs = Calendrier_CONSTANTES.RechercherNombreDeMatchsDepuisLeTour(tour);
                    // Pairing index, matching the index_match stored for each leg when the round
                    // was scheduled.
                    int matcheur = 0;
                    int[] qualifies = new int[nb_matchs];
                    int[] elimines = new int[nb_matchs];

                    // One query per pairing returns every played leg of that pairing; legs without
                    // a row in DYN_resultat are excluded by the IN clause and the join.
                    while (matcheur < nb_matchs)
                    {
                        // Joins the correspondence row to the calendar entry for the team ids and
                        // to the result for the scores, filtered on competition, phase, round,
                        // season and pairing index.
                        using (SQLiteCommand sqlc = new SQLiteCommand("SELECT DYN_calendrier.equipe_home, DYN_calendrier.equipe_away,DYN_playoff_correspondance.id_match,DYN_resultat.home_score, DYN_resultat.away_score " +
                            " FROM DYN_playoff_correspondance, DYN_resultat, DYN_calendrier " +
                            " WHERE DYN_calendrier.match_id=DYN_playoff_correspondance.id_match " +
                            " AND DYN_playoff_correspondance.id_match IN (SELECT id_match FROM DYN_resultat) " +
                            " AND DYN_resultat.id_match = DYN_playoff_correspondance.id_match " +
                            " AND DYN_playoff_correspondance.id_competition=@id_competition " +
                            " AND DYN_playoff_correspondance.id_phase=@id_phase " +
                            " AND DYN_playoff_correspondance.tour=@tour " +
                            " AND DYN_playoff_correspondance.annee=@annee " +
                            " AND DYN_playoff_correspondance.index_match=@index_match ", cSQLite.Item1))
                        {
                            sqlc.Parameters.AddWithValue("@id_competition", id_competition);
                            sqlc.Parameters.AddWithValue("@id_phase", Id);
                            sqlc.Parameters.AddWithValue("@tour", tour);
                            sqlc.Parameters.AddWithValue("@annee", latestYear);
                            sqlc.Parameters.AddWithValue("@index_match", matcheur);
                            // Each row read is one played leg of the same two teams, possibly with
                            // home and away swapped between legs.
                            using (SQLiteDataReader dr = sqlc.ExecuteReader())
                            {
                                // gagnant counts legs won by equipes[0] and gagnant2 legs won by
                                // equipes[1]; score_equipe1 and score_equipe2 are their aggregate
                                // goals across all legs.
                                int gagnant = 0;
                                int gagnant2 = 0;
                                int[] equipes = new int[2];
                                // ctrl only marks the first row, whose home and away teams fix
                                // which side is equipes[0] for the whole tie.
                                int ctrl = 0;
                                int score_equipe1 = 0;
                                int score_equipe2 = 0;

                                while (dr.Read())
                                {
                                    //On stocke l'identifiant des deux équipes impliquées
                                    if (ctrl == 0)
                                    {
                                        equipes[0] = Convert.ToInt32(dr["equipe_home"]);
                                        equipes[1] = Convert.ToInt32(dr["equipe_away"]);
                                    }
                                    // on récupère les scores
                                    int scorehome = Convert.ToInt32(dr["home_score"]);
                                    int scoreaway = Convert.ToInt32(dr["away_score"]);
                                    // Each leg is credited from the point of view of equipes[0]:
                                    // if it is home in this row it gets the home score, otherwise
                                    // the away score. A leg with equal scores falls into the else
                                    // branch and counts as a win for that row's away team.
                                    if (scorehome > scoreaway)
                                    {
                                        if (equipes[0] == Convert.ToInt32(dr["equipe_home"]))
                                        {
                                            gagnant++;
                                            score_equipe1 += scorehome;
                                            score_equipe2 += scoreaway;
                                        }
                                        else
                                        {
                                            gagnant2++;
                                            score_equipe1 += scoreaway;
                                            score_equipe2 += scorehome;
                                        }
                                    }
                                    else
                                    {
                                        // Example: equipes = {7, 9}, a second leg with 9 at home
                                        // losing 1-2. The home side did not win, equipes[1]=9 is
                                        // not the away team here, so gagnant++ credits team 7,
                                        // score_equipe1 gets 2 and score_equipe2 gets 1.
                                        if (equipes[1] == Convert.ToInt32(dr["equipe_away"]))
                                        {
                                            gagnant2++;
                                            score_equipe1 += scorehome;
                                            score_equipe2 += scoreaway;
                                        }
                                        else
                                        {
                                            gagnant++;
                                            score_equipe1 += scoreaway;
                                            score_equipe2 += scorehome;
                                        }
                                    }
                                    ctrl++;
                                }
                                // The reader is closed before the next pairing's command runs on
                                // the same connection.
                                dr.Close();
                                // The tie goes to the team with more legs won; only when legs won
                                // are level is it decided on aggregate score, and a level aggregate
                                // goes to the second team, equipes[1].
                                if (gagnant == gagnant2)
                                {
                                    if (score_equipe1 > score_equipe2)
                                    {
                                        qualifies[matcheur] = equipes[0];
                                        elimines[matcheur] = equipes[1];
                                    }
                                    else
                                    {
                                        qualifies[matcheur] = equipes[1];
                                        elimines[matcheur] = equipes[0];
                                    }
                                }
                                else
                                {
                                    if (gagnant > gagnant2)
                                    {
                                        qualifies[matcheur] = equipes[0];
                                        elimines[matcheur] = equipes[1];
                                    }
                                    else
                                    {
                                        qualifies[matcheur] = equipes[1];
                                        elimines[matcheur] = equipes[0];
                                    }
                                }
                                // Advances to the next pairing whether or not any leg was found.
                                matcheur++;
                                // When no row came back, both ids stay 0, meaning this pairing and
                                // all later ones have no results yet. Setting matcheur to
                                // nb_matchs ends the scan of this round, and the zero entries are
                                // skipped when building the ranking.
                                if (equipes[0] == 0 && equipes[1] == 0)
                                {
                                    matcheur = nb_matchs;
                                }
                            }
                        }
                    }
                    // A round with a single pairing adds its winner before its loser, so when
                    // round 80 has one pairing the list starts with that winner and then the
                    // runner-up.
                    if (nb_matchs == 1)
                    {
                        if (qualifies[0] != 0 && !classement.Contains(qualifies[0]))
                        {
                            classement.Add(qualifies[0]);
                        }
                    }
                    // Losers are added in pairing-index order; entries of 0 (unplayed pairings)
                    // are skipped.
                    for (int i = 0; i < elimines.Length; i++)
                    {
                        if (elimines[i] > 0 && !classement.Contains(elimines[i]))
                        {
                            classement.Add(elimines[i]);
                        }
                    }
                    // The second argument to RechercherTourPrecedent is passed as true; when no
                    // earlier round exists the same value comes back, which the test below turns
                    // into 0 to leave the loop.
                    byte tour_precedent = Calendrier_CONSTANTES.RechercherTourPrecedent(tour, true);

                    //On dépile dans l'ordre les tours. Donc le premier tour en premier, puis le second, puis le troisième, ...
                    //S'il n'y a plus de tour, il renvoie la valeur actuelle, on finit la boucle avec cette valeur de tour
                    if (tour_precedent != tour)
                    {
                        tour = tour_precedent;
                    }
                    else
                    {
                        //Si on sort avec le même tour, ça veut dire qu'il n'existe pas de tour, on le set à 0 pour sortir de la boucle
                        tour = 0;
                    }
                }
                // The connection is reset only on the normal path, after all rounds have been
                // read.
                if (cSQLite.Item2)
                {
                    Connexion_Bdd.resetCurrentSQLiteConnection();
                }
            }
            catch (Exception ex)
            {
                LibTRANSVERSE.Helper.Monitoring.Exception(ex, GetType()?.ToString() + " > " + LibTRANSVERSE.Helper.MethodInfoHelper.GetCurrentMethod("RetournerLeClassementFinalDeLaPhase"), Partie_Memoire.DateActuelle);
            }
            // Returned even on failure, holding whatever was appended before the exception.
            return classement;
        }

        /// <summary>
        /// Builds every leg of the phase's opening round. Dates start from the phase's computed
        /// start date, teams come from the qualified entrants, and a FinTourPhase or FinPhase event
        /// is queued afterwards.
        /// </summary>
        private void CreerPremierTour(Competition competition)
        {
            // Tracks the latest leg date across all groups; it starts at DateTime.MinValue so the
            // first match always replaces it.
            var igmax = new DateTime();

            try
            {
                byte tour_actuel;
                int id_competition = competition.Id;

                // The same season year is used for the standings lookups, the correspondence rows
                // and the season-end threshold.
                var latestYear = Classements_SVC.GetLatestYearFromCompetitionOrYearStart(competition);

                PhaseCompetition phase = null;
                // With _ordre 0 there is no earlier phase, so phase stays null and is passed on as
                // null to the bracket and standings helpers.
                if (_ordre > 0)
                {
                    phase = competition.Regles.RechercherPhaseDepuisIndex((byte)(_ordre - 1));
                }

                DateTime date_proposee = RechercherDateDebutPhase(competition, latestYear);

                // Starts from an empty exclusion list; the teams found here are also the set that
                // new bracket teams are compared against below.
                List<int> liste_inscrits = RechercherLesEquipesQualifieesAuDebut(competition, new List<int>(), latestYear);
                List<int> nouveaux = new List<int>();

                //Il faut mixer la liste des équipes
                if (this.TypeRepartition == 0)
                {
                    // A TypeRepartition of 0 means random pairing, so the entrants are shuffled
                    // before the brackets draw from them.
                    liste_inscrits.Shuffle();
                }

                int nb_equipes_total = _nombreEquipesTotal;
                int nb_matchs = _nombreMatchs;
                // Becomes 1 when a group has a single pairing; it is passed to every check event
                // and to the closing event so they can tell a final apart.
                int jeu_de_finales = 0;

                //On va créer le tour
                tour_actuel = CompetitionBrackets_SVC.RechercherTourInitialDeLaPhase(_listeBrackets, 0, nb_equipes_total);

                //Récupération de la liste des bracckets par groupe
                var listGroupByBrackets = _listeBrackets.Where(u => u.Tour == tour_actuel)
                    .GroupBy(u => u.IdGroupe).Select(u => new BracketsDuGroupe<byte, List<CompetitionBracket>>(u.Key, u.ToList())).ToList();

                //Lorsque la liste est vide
                //Génération d'un bracket pour la phase souhaitée
                if (listGroupByBrackets == null || listGroupByBrackets.Count == 0)
                {
                    // With no configured brackets for this round, default ones are generated for
                    // the whole phase size and grouped the same way.
                    listGroupByBrackets = CompetitionBrackets_SVC.GenererDesBracketsPremierTourParDefaut(competition.Id, tour_actuel, this,
                        phase, NombreEquipesTotal, 0, 0
                        ).GroupBy(u => u.IdGroupe).Select(u => new BracketsDuGroupe<byte, List<CompetitionBracket>>(u.Key, u.ToList())).ToList();
                }

                //Permet de calculer des dates correctes, et voir s'il n'y aurait pas de possibilités qu'il y a des matchs en décalage de dates à la fin
                DateTime estimatedEnddate = RechercherDateDeFinDeLaCompetitionEstimee(competition, date_proposee, tour_actuel, latestYear);
                // Season-end threshold: four days before the end-of-season day and month, in the
                // year after latestYear.
                DateTime seuilAbsoluFinSaison = new DateTime(latestYear + 1, Partie_CONSTANTES.DATE_FIN_SAISON.Month, Partie_CONSTANTES.DATE_FIN_SAISON.Day).AddDays(-4);

                // When the round would end past the threshold and the start is more than three
                // days away, the whole round is pulled forward so it starts three days from today.
                // Example: start 10 days ahead gives decalage = 10 - 3 = 7, so both the start and
                // the estimated end move 7 days earlier.
                if (estimatedEnddate >= seuilAbsoluFinSaison && ((date_proposee - Partie_Memoire.DateActuelle) > TimeSpan.FromDays(3)))
                {
                    int decalage = Convert.ToInt32(Math.Round((date_proposee - Partie_Memoire.DateActuelle).TotalDays)) - 3;
                    date_proposee = date_proposee.AddDays(-decalage);
                    estimatedEnddate = estimatedEnddate.AddDays(-decalage);
                }

                // The gap is restored from this copy at the end of the method, so the shortening
                // below applies to this round only.
                var save_ecart_matchs = _ecartMatchs;
                // Si l'écart des matchs est auto, et avec une date de fin d'estimation > date limite à cause
                //de brackets chevauchement de saisons
                if ((_ecartMatchs >= 2) && (estimatedEnddate >= seuilAbsoluFinSaison))
                {
                    //On réduit l'écart des matchs en fonction de trop grandes distances
                    if (estimatedEnddate - seuilAbsoluFinSaison > TimeSpan.FromDays(10) && _ecartMatchs > 2)
                    {
                        _ecartMatchs -= 2;
                    }
                    else if ((estimatedEnddate - seuilAbsoluFinSaison > TimeSpan.FromDays(4)) && (_ecartMatchs > 3))
                    {
                        _ecartMatchs -= 2;
                    }
                    else
                    {
                        _ecartMatchs--;
                    }
                }

                // Every match built below is passed to this helper before being saved; the date
                // read back from the match afterwards is the one used for igmax and the follow-up
                // event. The last argument is true when the gap is now 1 day or less.
                DeterminerDateMatch ddm = new DeterminerDateMatch(liste_inscrits, -3, 15, _ecartMatchs <= 1);

                for (int x = 0; x < listGroupByBrackets.Count; x++)
                {
                    var list = listGroupByBrackets[x].Liste;
                    var brackets_groupe = listGroupByBrackets[x].Groupe;

                    // Pairings in a group are numbered from 0, so the highest IndexMatch plus one
                    // is the pairing count; an empty group list would make FirstOrDefault return
                    // null here.
                    int nb_jeu_matchs_final = list.OrderByDescending(u => u.IndexMatch).FirstOrDefault().IndexMatch + 1;

                    tour_actuel = list[0].Tour;
                    //Si on a qu'un seul match de playoffs dans la phase, alors
                    if (nb_jeu_matchs_final == 1)
                    {
                        nb_matchs = _nombreMatchsFinale;
                        jeu_de_finales = 1;
                    }

                    //On va générer les matchs
                    for (int m = 0; m < nb_jeu_matchs_final; m++)
                    {
                        // Each pairing is a pair of brackets sharing IndexMatch, ordered by Id so
                        // the first one always supplies team a.
                        List<CompetitionBracket> liste_match = list.Where(u => u.IndexMatch == m).OrderBy(u => u.Id).ToList();

                        // Pairings that do not have exactly two brackets are skipped without
                        // creating any match.
                        if (liste_match != null && liste_match.Count == 2)
                        {
                            // The entrant list is passed in so the bracket lookup can resolve a
                            // team from it; a or b may be a team that is not among the entrants.
                            int a = Phases_SVC.RechercherIdEquipeQualifieeDepuisBracket(this, liste_match[0], phase, latestYear, liste_inscrits);
                            int b = Phases_SVC.RechercherIdEquipeQualifieeDepuisBracket(this, liste_match[1], phase, latestYear, liste_inscrits);

                            var ea = Equipes_SVC.RechercherEquipeParId(a);
                            var eb = Equipes_SVC.RechercherEquipeParId(b);
                            int id_conference = liste_match[0].IdConference;

                            // Teams that come from a bracket but were not among the entrants are
                            // collected separately and appended after all groups, so the Contains
                            // checks in later pairings still see the original list.
                            if (!liste_inscrits.Contains(a))
                            {
                                nouveaux.Add(a);
                            }
                            if (!liste_inscrits.Contains(b))
                            {
                                nouveaux.Add(b);
                            }

                            Phases_SVC.EnvoyerUnEmailPourLaQualificationLEquipe(competition, this, a);
                            Phases_SVC.EnvoyerUnEmailPourLaQualificationLEquipe(competition, this, b);

                            DateTime date = date_proposee;

                            //Recherche du classement des 2 équipes en fonction des derniers classements

                            int classementA = 1;
                            int classementB = 2;
                            if (liste_match[0].TypeProvenanceEquipes == 0 || liste_match[0].TypeProvenanceEquipes == 2 || liste_match[0].TypeProvenanceEquipes == 1)
                            {
                                classementA = Classements_SVC.RechercherClassementEquipe(phase, a, latestYear);
                                classementB = Classements_SVC.RechercherClassementEquipe(phase, b, latestYear);
                            }

                            //On vas set les matchs en aller/retour en fonction du classement des deux équipes
                            int AA = 0;
                            int BA = 0;
                            int AR = 0;
                            int BR = 0;

                            //Si A a un meilleur classement que B
                            if (classementA < classementB)
                            {
                                AA = a;
                                BA = b;
                                BR = b;
                                AR = a;

                            }
                            else //sinon
                            {
                                AA = b;
                                BA = a;
                                BR = a;
                                AR = b;
                            }
                            for (int i = 1; i <= nb_matchs; i++)
                            {
                                var home_a = AA;
                                var away_b = BA;
                                //Si le numéro de match est pair, on inverse les matchs
                                if (i % 2 == 0)
                                {
                                    home_a = BR;
                                    away_b = AR;
                                }

                                // The home team's object drives the arena lookup; eb is the
                                // default, replaced by ea when ea is the side hosting this leg.
                                var equipe_home = eb;
                                if (home_a == ea.IdEquipe)
                                {
                                    equipe_home = ea;
                                }

                                // The date is moved forward, at most six days, to the weekday on
                                // which this leg number of this round is played.
                                DayOfWeek jour_du_match = RechercherLeJourAuquelSeDisputeLeMatch(i, 0, 0, tour_actuel, date.DayOfWeek);
                                while (date.DayOfWeek != jour_du_match)
                                {
                                    date = date.AddDays(1);
                                }

                                CalendrierMatch match = new CalendrierMatch(id_competition, home_a, away_b,
                                    Phases_SVC.GetArenaIDForGame(competition, this, latestYear,
                                    equipe_home, away_b, 0), date, competition.ChampionnatPays,
                                    0, 0, competition.TypeCompetition, tour_actuel, 0,
                                    _id, brackets_groupe);

                                // Must run before PersisterUnMatch so the saved match carries the
                                // final date.
                                ddm.DeterminerDateDuMatch(match);
                                if (igmax.CompareTo(match.DateDuMatch) < 0)
                                {
                                    igmax = match.DateDuMatch;
                                }
                                Calendrier_SVC.PersisterUnMatch(match);
                                // The match id is taken after saving; the correspondence row and
                                // the check event both refer to it.
                                int id_du_match = match.IdMatch;
                                //Il faut ajouter cette qualification dans la correspondance des playoffs
                                Calendrier_SVC.AjouterPlayoffsCorrespondance(id_competition, id_du_match,
                                    (byte)i, (byte)m, tour_actuel, latestYear, id_conference, brackets_groupe, _id);

                                var next = match.DateDuMatch.AddDays(+1);
                                // A check event is queued for the day after each leg, with
                                // jeu_de_finales marking a final.
                                Evenements_SVC.AjouterEvenement(0, next.Day, next.Month, next.Year, new VerifierPlayoff(), id_competition, m, tour_actuel, id_du_match,
                                    id_conference, Id, brackets_groupe, 0, jeu_de_finales, "");
                                // With fixed match days configured the next leg starts searching
                                // from the following day; otherwise it is pushed by the possibly
                                // shortened gap.
                                int decalage_jour = 1;
                                if (_listeJoursDeMatch.Count == 0)
                                {
                                    decalage_jour = _ecartMatchs;
                                }
                                date = RechercherLaProchaineDate(date, i, latestYear, tour_actuel, decalage_jour);
                            }
                        }
                    }
                }

                // Bracket-only teams join the entrants so that objectives are inserted for every
                // team that plays in the phase.
                liste_inscrits.AddRange(nouveaux);

                InsererLesObjectifsDesEquipes(competition, liste_inscrits, date_proposee);

                // The closing event fires the day after the latest leg of any group.
                igmax = igmax.AddDays(+1);
                // The round used is the one from the last group processed, which the group loop
                // overwrote from its brackets.
                byte tour_suivant = Calendrier_CONSTANTES.RechercherTourSuivant(tour_actuel);
                // FinPhase is queued when no round follows or the next one exceeds a non-zero
                // TourMax; otherwise FinTourPhase carries the round just scheduled so the next one
                // can be created from it.
                if (tour_suivant == 200 || ((TourMax != 0) && tour_suivant > TourMax))
                {
                    Evenements_SVC.AjouterEvenement(0, igmax.Day, igmax.Month, igmax.Year, new FinPhase(),
                        id_competition, Id, 0, 0, 0, 0, 0, 0, jeu_de_finales, "");
                }
                else
                {
                    Evenements_SVC.AjouterEvenement(0, igmax.Day, igmax.Month, igmax.Year, new FinTourPhase(), id_competition, (int)tour_actuel, Id, 0, 0,
                        0, 0, 0, jeu_de_finales, "");
                }

                // Records that the competition has reached this phase's order.
                Competitions_SVC.UpdateAvancementChampionnat(id_competition, Ordre);

                _ecartMatchs = save_ecart_matchs;
            }
            catch (System.Exception ex)
            {
                // On failure _ecartMatchs keeps any shortened value, because the restore above is
                // skipped.
                LibTRANSVERSE.Helper.Monitoring.Exception(ex, GetType()?.ToString() + " > " + LibTRANSVERSE.Helper.MethodInfoHelper.GetCurrentMethod("CreerPremierTour"), Partie_Memoire.DateActuelle);
            }
        }

        /// <summary>
        /// Builds the round that follows ancien_tour after that round's results are in. Teams come
        /// from the brackets rather than from an entrant list, and dates start from the next
        /// Monday.
        /// </summary>
        private void CreerTourSuivant(Competition competition, byte tour, byte ancien_tour)
        {
            try
            {
                var latestYear = Classements_SVC.GetLatestYearFromCompetitionOrYearStart(competition);

                // Unlike the first round there is no check on _ordre, so index _ordre - 1 is
                // always requested.
                PhaseCompetition phase = competition.Regles.RechercherPhaseDepuisIndex((byte)(_ordre - 1));
                DateTime igmax = new DateTime();

                int id_competition = competition.Id;

                // For later rounds the pairing count comes from the round value itself, not from
                // the highest bracket index.
                int nb_matchs = Calendrier_CONSTANTES.RechercherNombreDeMatchsDepuisLeTour(tour);

                // Leg count for ordinary rounds; it is replaced by the finale count when the round
                // has a single pairing.
                int nb_matchs_init = _nombreMatchs;
                int jeu_de_finales = 0;
                //On va créer le tour

                DateTime date_proposee = Partie_Memoire.DateActuelle.AddDays(1);
                // Ne pas générer de match durant le week-end.
                while (date_proposee.DayOfWeek != DayOfWeek.Monday)
                {
                    // Starts the search from tomorrow, so if tomorrow is Monday it is used as is;
                    // otherwise the next Monday after it.
                    date_proposee = date_proposee.AddDays(1);
                }

                // Leg number 0 and a gap of 0 with the previous round's value give the first
                // usable date after that Monday.
                date_proposee = RechercherLaProchaineDate(date_proposee, 0, latestYear, ancien_tour, 0);

                //Récupération de la liste des bracckets par groupe
                var listGroupByBrackets = _listeBrackets.Where(u => u.Tour == tour)
                    .GroupBy(u => u.IdGroupe).Select(u => new BracketsDuGroupe<byte, List<CompetitionBracket>>(u.Key, u.ToList())).ToList();

                //Si la liste des brackets est vide
                //Génération d'un bracket pour la phase souhaitée
                if (listGroupByBrackets == null || listGroupByBrackets.Count == 0)
                {
                    // Default brackets for a later round are built from the previous round's value
                    // and the pairing count, so winners of ancien_tour feed the new pairings.
                    listGroupByBrackets = CompetitionBrackets_SVC.GenererDesBracketsTourSuivantParDefaut(competition.Id,
                       tour, this, phase, nb_matchs, ancien_tour, 0, 0).GroupBy(u => u.IdGroupe)
                       .Select(u => new BracketsDuGroupe<byte, List<CompetitionBracket>>(u.Key, u.ToList())).ToList();
                }

                //Calcul de la date de fin de saison estimée 
                DateTime estimatedEnddate = RechercherDateDeFinDeLaCompetitionEstimee(competition, date_proposee, tour, latestYear);
                // Same threshold and same pull-forward rule as in CreerPremierTour; see the worked
                // numbers there.
                DateTime seuilAbsoluFinSaison = new DateTime(latestYear + 1, Partie_CONSTANTES.DATE_FIN_SAISON.Month, Partie_CONSTANTES.DATE_FIN_SAISON.Day).AddDays(-4);

                if (estimatedEnddate >= seuilAbsoluFinSaison && ((date_proposee - Partie_Memoire.DateActuelle) > TimeSpan.FromDays(3)))
                {
                    int decalage = Convert.ToInt32(Math.Round((date_proposee - Partie_Memoire.DateActuelle).TotalDays)) - 3;
                    date_proposee = date_proposee.AddDays(-decalage);
                    estimatedEnddate = estimatedEnddate.AddDays(-decalage);
                }

                // Restored at the end so the shortening below applies only to this round.
                var save_ecart_matchs = _ecartMatchs;

                // Si l'écart des matchs est auto, et avec une date de fin d'estimation > date limite à cause
                //de brackets chevauchement de saisons
                if ((_ecartMatchs >= 2) && (estimatedEnddate >= seuilAbsoluFinSaison))
                {
                    //On réduit l'écart des matchs en fonction de trop grandes distances
                    if (estimatedEnddate - seuilAbsoluFinSaison > TimeSpan.FromDays(10) && _ecartMatchs > 2)
                    {
                        _ecartMatchs -= 2;
                    }
                    else if ((estimatedEnddate - seuilAbsoluFinSaison > TimeSpan.FromDays(4)) && (_ecartMatchs > 3))
                    {
                        _ecartMatchs -= 2;
                    }
                    else
                    {
                        _ecartMatchs--;
                    }
                }

                // No entrant list is given here, since later rounds draw only on teams already in
                // the phase.
                DeterminerDateMatch ddm = new DeterminerDateMatch(new List<int>(), -3, 15, _ecartMatchs <= 1);

                for (int x = 0; x < listGroupByBrackets.Count; x++)
                {
                    var list = listGroupByBrackets[x].Liste;
                    var brackets_groupe = listGroupByBrackets[x].Groupe;

                    // This depends only on the round's pairing count, so every group of a
                    // one-pairing round is treated as a final and its events flagged with
                    // jeu_de_finales.
                    if (nb_matchs == 1)
                    {
                        nb_matchs_init = _nombreMatchsFinale;
                        jeu_de_finales = 1;
                    }

                    // The round value is taken from the group's brackets, and the last group's
                    // value is the one used for the closing event.
                    tour = list[0].Tour;
                    //On va générer les matchs
                    for (int m = 0; m < nb_matchs; m++)
                    {
                        // Only pairings with exactly two brackets are scheduled, as in the first
                        // round.
                        List<CompetitionBracket> liste_match = list.Where(u => u.IndexMatch == m).OrderBy(u => u.Id).ToList();

                        if (liste_match != null && liste_match.Count == 2)
                        {
                            // An empty list is passed, so teams are resolved from the brackets and
                            // earlier results alone.
                            int a = Phases_SVC.RechercherIdEquipeQualifieeDepuisBracket(this, liste_match[0], phase, latestYear, new List<int>());
                            int b = Phases_SVC.RechercherIdEquipeQualifieeDepuisBracket(this, liste_match[1], phase, latestYear, new List<int>());

                            var ea = Equipes_SVC.RechercherEquipeParId(a);
                            var eb = Equipes_SVC.RechercherEquipeParId(b);

                            int id_conference = liste_match[0].IdConference;

                            DateTime date = date_proposee;

                            //Recherche du classement des 2 équipes en fonction des derniers classements

                            int classementA = Classements_SVC.RechercherClassementEquipe(phase, a, latestYear);
                            int classementB = Classements_SVC.RechercherClassementEquipe(phase, b, latestYear);

                            //On vas set les matchs en aller/retour en fonction du classement des deux équipes
                            int AA = 0;
                            int BA = 0;
                            int AR = 0;
                            int BR = 0;

                            //Si A a un meilleur classement que B
                            if (classementA < classementB)
                            {
                                AA = a;
                                BA = b;
                                BR = b;
                                AR = a;

                            }
                            else //sinon
                            {
                                AA = b;
                                BA = a;
                                BR = a;
                                AR = b;
                            }
                            // Home alternates by leg parity exactly as in the first round: odd
                            // legs at the better-ranked side, even legs at the other.
                            for (int i = 1; i <= nb_matchs_init; i++)
                            {
                                var home_a = AA;
                                var away_b = BA;
                                //Si le numéro de match est pair, on inverse les matchs
                                if (i % 2 == 0)
                                {
                                    home_a = BR;
                                    away_b = AR;
                                }

                                var equipe_home = eb;
                                if (home_a == ea.IdEquipe)
                                {
                                    equipe_home = ea;
                                }

                                // Moves the date to this leg's weekday; later legs continue from
                                // the date returned by RechercherLaProchaineDate.
                                DayOfWeek jour_du_match = RechercherLeJourAuquelSeDisputeLeMatch(i, 0, 0, tour, date.DayOfWeek);
                                while (date.DayOfWeek != jour_du_match)
                                {
                                    date = date.AddDays(1);
                                }

                                CalendrierMatch match = new CalendrierMatch(id_competition, home_a, away_b,
                                    Phases_SVC.GetArenaIDForGame(competition, this, latestYear,
                                     equipe_home, away_b, 0), date, competition.ChampionnatPays,
                                    0, 0, competition.TypeCompetition, tour, 0,
                                    _id, brackets_groupe);

                                // Sets the final date before saving, and that date is what igmax
                                // and the check event use.
                                ddm.DeterminerDateDuMatch(match);
                                if (igmax.CompareTo(match.DateDuMatch) < 0)
                                {
                                    igmax = match.DateDuMatch;
                                }
                                Calendrier_SVC.PersisterUnMatch(match);
                                int id_du_match = match.IdMatch;
                                //Il faut ajouter cette qualification dans la correspondance des playoffs
                                Calendrier_SVC.AjouterPlayoffsCorrespondance(id_competition, id_du_match,
                                    (byte)i, (byte)m, tour, latestYear, id_conference, brackets_groupe, _id);

                                var next = match.DateDuMatch.AddDays(+1);
                                Evenements_SVC.AjouterEvenement(0, next.Day, next.Month, next.Year, new VerifierPlayoff(), id_competition, m, tour, id_du_match,
                                    id_conference, Id, brackets_groupe, 0, jeu_de_finales, "");
                                // As in the first round: next day when fixed match days exist,
                                // otherwise the current gap.
                                int decalage_jour = 1;
                                if (_listeJoursDeMatch.Count == 0)
                                {
                                    decalage_jour = _ecartMatchs;
                                }
                                date = RechercherLaProchaineDate(date, i, latestYear, tour, decalage_jour);
                            }
                        }
                    }
                }
                // The end-of-round event is placed one day after the latest leg across all groups.
                igmax = igmax.AddDays(+1);
                byte tour_suivant = Calendrier_CONSTANTES.RechercherTourSuivant(tour);
                // Ends the phase when there is no next round or it is past a non-zero TourMax;
                // otherwise FinTourPhase hands this round to the next call of
                // CreerCalendrierTourSuivant.
                if (tour_suivant == 200 || ((TourMax != 0) && tour_suivant > TourMax))
                {
                    Evenements_SVC.AjouterEvenement(0, igmax.Day, igmax.Month, igmax.Year, new FinPhase(),
                        id_competition, Id, 0, 0, 0, 0, 0, 0, jeu_de_finales, "");
                }
                else
                {
                    Evenements_SVC.AjouterEvenement(0, igmax.Day, igmax.Month, igmax.Year, new FinTourPhase(), id_competition, (int)tour, Id, 0, 0,
                        0, 0, 0, jeu_de_finales, "");
                }

                Competitions_SVC.UpdateAvancementChampionnat(id_competition, Ordre);

                _ecartMatchs = save_ecart_matchs;
            }
            catch (System.Exception ex)
            {
                // As in CreerPremierTour, the gap is not restored when an exception is caught
                // here.
                LibTRANSVERSE.Helper.Monitoring.Exception(ex, GetType()?.ToString() + " > " + LibTRANSVERSE.Helper.MethodInfoHelper.GetCurrentMethod("CreerTourSuivant"), Partie_Memoire.DateActuelle);
            }
        }

        
        /// <summary>
        /// nom de la phase affichée à l'utilisateur
        /// </summary>
        /// <value>The name of the phase.</value>
        public override string NomPhase
        {
            get
            {
                // A non-empty forced name always wins; otherwise the localized playoff label is
                // shown.
                if (NomPhaseForce.Length > 0)
                {
                    return NomPhaseForce;
                }
                else
                {
                    return Localisation.GetStringFromResources("PLAYOFFS");
                }
            }
        }

        public override string DescriptionFormat
        {
            get
            {
                // Picks the wording by leg count: 1 and 2 have their own resources, and any other
                // count fills #nb with the number.
                string value = string.Empty;
                if (_nombreMatchs == 1)
                {
                    value = Localisation.GetStringFromResources("PHASE_PLAYOFFS_FORMAT_1");
                }
                else if (_nombreMatchs == 2)
                {
                    value = Localisation.GetStringFromResources("PHASE_PLAYOFFS_FORMAT_2");
                }
                else
                {
                    value = Localisation.GetStringFromResources("PHASE_PLAYOFFS_FORMAT_X").Replace("#nb", _nombreMatchs.ToString());
                }
                // The finale line is added only when the final's leg count differs from the
                // ordinary one and the phase runs to its last round, with _tourMax 0 or 80;
                // otherwise the final is not described separately.
                if (_nombreMatchs != _nombreMatchsFinale)
                {
                    if (_tourMax == 0 || _tourMax == 80)
                    {
                        // The separator is an HTML line break, so the text is meant for an
                        // HTML-capable display.
                        value += "<BR> ";
                        if (_nombreMatchsFinale == 1)
                        {
                            value += Localisation.GetStringFromResources("PHASE_PLAYOFFS_FORMAT_1_FINALE");
                        }
                        else if (_nombreMatchsFinale == 2)
                        {
                            value += Localisation.GetStringFromResources("PHASE_PLAYOFFS_FORMAT_2_FINALE");
                        }
                        else
                        {
                            value += Localisation.GetStringFromResources("PHASE_PLAYOFFS_FORMAT_X_FINALE").Replace("#nb", _nombreMatchsFinale.ToString());
                        }
                    }
                }
                return value;
            }
        }
    }
}
