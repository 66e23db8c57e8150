/*
 * Builds the game schedule for a best-of-seven final between the two teams that qualify from the
 * previous phase, and later reads the results back to rank the winner and the loser. The schedule
 * entry point creates the games only when it is given the round marker 150. It then writes seven
 * calendar games and their playoff links, adds a playoff-check event after each of games 4 to 7,
 * adds a phase-end event, and moves the competition's progress to this phase's order. The ranking
 * method counts each team's wins and appends the winner, then the loser.
 */
using LibBDD;
using LibCONSTANTES.Calendriers;
using LibLOCA;
using LibMEMOIRE.Partie;
using LibMETIER.Calendrier;
using LibMETIER.Competitions;
using LibMETIER.Competitions.Phases;
using LibMETIER.Equipes.Clubs;
using LibMETIER.Evenements;
using LibSVC.Calendriers;
using LibSVC.Classements;
using LibSVC.Equipes;
using LibSVC.Evenements;
using LibTRANSVERSE.Helper;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Linq;

namespace LibSVC.Competitions.Phases.PhasesEliminations
{
    /// <summary>
    /// Final phase of a playoff. The inherited fields (_listeBrackets, _ordre, _nombreEquipesTotal,
    /// _idCompetition, _id) supply the brackets, position and ids used when scheduling.
    /// </summary>
    public class PhaseFinaleNBA : PhasePlayoffs
    {
        /// <summary>
        /// The base class builds the phase from the current database row. This type adds no state
        /// of its own.
        /// </summary>
        public PhaseFinaleNBA(SQLiteDataReader r)
            : base(r)
        { }

        /// <summary>
        /// Creates the whole series at once rather than game by game. Any exception is logged and
        /// not rethrown, so the caller gets no sign that scheduling failed.
        /// </summary>
        public void CreerFinaleNBA(Competition competition)
        {
            try
            {
                short annee = Classements_SVC.GetLatestYearFromCompetitionOrYearStart(competition);
                DateTime date_fin = new DateTime();
                // The round number comes from the phase's total team count. It is stored on every
                // game and playoff link.
                byte tour = Calendrier_CONSTANTES.RechercherTourEnFonctionDuNombreDEquipe(_nombreEquipesTotal);
                // The previous phase is found by order minus one. The qualified teams and their
                // rankings are looked up in that phase.
                PhaseCompetition phase_precedente = competition.Regles.RechercherPhaseDepuisIndex((byte)(_ordre - 1));
                // Candidate dates start the day after the current game date. DeterminerDateMatch
                // may change the date it is given.
                DateTime date = Partie_Memoire.DateActuelle.AddDays(1);
                Competitions_SVC.RechercherAvancementDeLaCompetition(competition.Id);
                int nb_match = 7;
                DatabaseInfos db_infos = Connexion_Bdd.getCurrentSQLiteConnection();
                DeterminerDateMatch dat_match = new DeterminerDateMatch(new List<int>(), -3, 7, true);
                List<CompetitionBracket> bracket_rencontre = _listeBrackets.Where(u => u.IndexMatch == 0).OrderBy(u => u.Id).ToList();
                // Games are created only when exactly two brackets have match index 0. Ordering
                // them by Id fixes which team is treated as home and which as away in what
                // follows.
                if (bracket_rencontre != null && bracket_rencontre.Count == 2)
                {
                    int id_equipe_home = Phases_SVC.RechercherIdEquipeQualifieeDepuisBracket(this, bracket_rencontre[0], phase_precedente, annee, new List<int>());
                    int id_equipe_away = Phases_SVC.RechercherIdEquipeQualifieeDepuisBracket(this, bracket_rencontre[1], phase_precedente, annee, new List<int>());
                    EquipeClub club_dom = EquipesClubs_SVC.RechercherEquipeParId(id_equipe_home);
                    EquipeClub club_ext = EquipesClubs_SVC.RechercherEquipeParId(id_equipe_away);
                    Phases_SVC.EnvoyerUnEmailPourLaQualificationLEquipe(competition, this, id_equipe_home);
                    Phases_SVC.EnvoyerUnEmailPourLaQualificationLEquipe(competition, this, id_equipe_away);

                    DateTime date_connexion = date;
                    // A lower ranking value decides who hosts. That team becomes h1 and hosts
                    // games 1, 2, 5 and 7. On equal rankings the away-bracket team takes h1.
                    short classement_dom = Classements_SVC.RechercherClassementEquipe(phase_precedente, id_equipe_home, annee);
                    int classement_ext = Classements_SVC.RechercherClassementEquipe(phase_precedente, id_equipe_away, annee);
                    int h2_id_equipe1 = 0, h2_id_equipe2 = 0, h1_id_equipe1 = 0, h1_id_equipe2 = 0;
                    if (classement_dom < classement_ext)
                    {
                        h1_id_equipe1 = id_equipe_home; h1_id_equipe2 = id_equipe_away;
                        h2_id_equipe1 = id_equipe_away; h2_id_equipe2 = id_equipe_home;
                    }
                    else
                    {
                        h1_id_equipe1 = id_equipe_away; h1_id_equipe2 = id_equipe_home;
                        h2_id_equipe1 = id_equipe_home; h2_id_equipe2 = id_equipe_away;
                    }
                    for (int index_match = 1; index_match <= nb_match; index_match++)
                    {
                        int id_equipe1 = h1_id_equipe1;
                        int id_equipe2 = h1_id_equipe2;
                        // Games 3, 4 and 6 swap hosts, which gives a 2-2-1-1-1 home pattern. For
                        // example, if the home-bracket team ranks 1 and the other ranks 4, the
                        // home-bracket team hosts games 1, 2, 5 and 7.
                        if (index_match == 3 || index_match == 4 || index_match == 6)
                        {
                            id_equipe1 = h2_id_equipe1;
                            id_equipe2 = h2_id_equipe2;
                        }
                        // The arena belongs to whichever of the two clubs hosts this game.
                        int id_salle_match = id_equipe1 == id_equipe_home ? club_dom.IdSalle : club_ext.IdSalle;
                        DateTime date_connexion1 = date_connexion;

                        CalendrierMatch rencontre = new CalendrierMatch(_idCompetition, id_equipe1, id_equipe2, id_salle_match, date_connexion1, competition.ChampionnatPays, 0, 0, competition.TypeCompetition, (int)tour, 0, _id, 0);
                        dat_match.DeterminerDateDuMatch(rencontre);
                        // date_fin keeps the latest game date after any change by
                        // DeterminerDateDuMatch. The phase-end event is placed from it.
                        if (date_fin.CompareTo(rencontre.DateDuMatch) < 0)
                            date_fin = rencontre.DateDuMatch;
                        Calendrier_SVC.PersisterUnMatch(rencontre);
                        // IdMatch is read only after the game is saved. The playoff link and the
                        // check event both need this id.
                        int id_match = rencontre.IdMatch;

                        // The playoff link records the game's place in the series, 1 to 7, under
                        // this competition, round, year and phase.
                        Calendrier_SVC.AjouterPlayoffsCorrespondance(_idCompetition, id_match, (byte)index_match, 0, tour, annee, 0, 0, _id);

                        double moitie_nb_matchs = nb_match / 2.0;
                        // With 7 games the half is 3.5, so games 4 to 7 each get a VerifierPlayoff
                        // event the day after the game. A series can first be decided from game 4
                        // on.
                        if (index_match > moitie_nb_matchs && nb_match > 1)//le nombre de match doit absolument être supérieur à 1 pour faire des matchs retours.
                        {
                            DateTime date_match_retour = rencontre.DateDuMatch.AddDays(1);
                            Evenements_SVC.AjouterEvenement(0, date_match_retour.Day, date_match_retour.Month, date_match_retour.Year, new VerifierPlayoff(), _idCompetition, 0, (int)tour, id_match, 0, Id, 0, 0, 1, "");
                        }

                        // The next candidate date is two days after the previous candidate, not
                        // after the adjusted game date.
                        date_connexion = date_connexion.AddDays(2);
                    }
                }
                // The phase-end event is set two days after the last game. It and the progress
                // update run even when no games were created.
                date_fin = date_fin.AddDays(2);
                Evenements_SVC.AjouterEvenement(0, date_fin.Day, date_fin.Month, date_fin.Year, new FinPhase(), competition.Id, Id, 0, 0, 0, 0, 0, 0, 0, "");
                Competitions_SVC.UpdateAvancementChampionnat(competition.Id, Ordre);
                // The connection is reset only when Item2 of the connection info is true.
                if (db_infos.Item2)
                    Connexion_Bdd.resetCurrentSQLiteConnection();
            }
            catch (Exception e)
            {
                Monitoring.Exception(e, GetType().ToString() + " > " + MethodInfoHelper.GetCurrentMethod("CreerFinaleNBA"), Partie_Memoire.DateActuelle);
            }
        }

        /// <summary>
        /// A full phase schedule is the same as the follow-up round with marker 150 and no
        /// conference.
        /// </summary>
        public override void CreerCalendrierPhase(Competition competition)
        {
            CreerCalendrierTourSuivant(competition, 150, 0);
        }

        public override void CreerCalendrierTourSuivant(Competition competition, byte tour_termine, int id_conference)
        {
            try
            {
                // Only the marker 150 creates the final. Any other finished round does nothing in
                // this phase.
                if (tour_termine == 150)
                {
                    CreerFinaleNBA(competition);
                }
            }
            catch (Exception e)
            {
                Monitoring.Exception(e, GetType().ToString() + " > " + MethodInfoHelper.GetCurrentMethod("CreerCalendrierTourSuivant"), Partie_Memoire.DateActuelle);
            }
        }

        /// <summary>
        /// Appends this phase's winner, then its loser, to the ranking it is given and returns that
        /// same list. On an exception the list comes back as it was.
        /// </summary>
        public override List<int> RetournerLeClassementFinalDeLaPhase(List<int> classement)
        {
            try
            {
                DatabaseInfos infos = Connexion_Bdd.getCurrentSQLiteConnection();
                // The query selects rows for round 80 and match index 0 in this competition, phase
                // and year. Only games that already have a result row are included.
                int tour = 80;
                short annee = Classements_SVC.GetLatestYearFromCompetitionOrYearStart(IdCompetition);
                int id_competition = _idCompetition;
                int index_match = 0;

                int bo_w = 0, bo_l = 0;
                using (SQLiteCommand command = new SQLiteCommand("SELECT DYN_calendrier.equipe_home, DYN_calendrier.equipe_away,DYN_playoff_correspondance.id_match,DYN_resultat.home_score, DYN_resultat.away_score " +
                                                                 " FROM DYN_playoff_correspondance, DYN_resultat, DYN_calendrier WHERE DYN_calendrier.match_id=DYN_playoff_correspondance.id_match " +
                                                                 " AND DYN_playoff_correspondance.id_match IN (SELECT id_match FROM DYN_resultat) " +
                                                                 " AND DYN_resultat.id_match = DYN_playoff_correspondance.id_match " +
                                                                 " AND DYN_playoff_correspondance.id_competition=@id_competition " +
                                                                 " AND DYN_playoff_correspondance.id_phase = @id_phase " +
                                                                 " AND DYN_playoff_correspondance.tour=@tour " +
                                                                 " AND DYN_playoff_correspondance.annee=@annee " +
                                                                 " AND DYN_playoff_correspondance.index_match=@index_match", infos.Item1))
                {
                    command.Parameters.AddWithValue("@id_competition", id_competition);
                    command.Parameters.AddWithValue("@id_phase", Id);
                    command.Parameters.AddWithValue("@tour", tour);
                    command.Parameters.AddWithValue("@annee", annee);
                    command.Parameters.AddWithValue("@index_match", index_match);
                    using (SQLiteDataReader reader = command.ExecuteReader())
                    {
                        int nb_win_home = 0;
                        int nb_win_away = 0;
                        int[] equipe_reference = new int[2];
                        int numero_match = 0;
                        while (reader.Read())
                        {
                            // The first row sets the reference pair. Slot 0 holds that game's home
                            // team and slot 1 its away team, whoever hosts later games.
                            if (numero_match == 0)
                            {
                                equipe_reference[0] = Convert.ToInt32(reader["equipe_home"]);
                                equipe_reference[1] = Convert.ToInt32(reader["equipe_away"]);
                            }
                            int home_score = Convert.ToInt32(reader["home_score"]);
                            int away_score = Convert.ToInt32(reader["away_score"]);
                            // A home win is credited to the reference team playing at home in that
                            // row. For example, with A and B as reference, if B hosts and wins
                            // 100-90, the win goes to B's count (nb_win_away).
                            if (home_score > away_score)
                            {
                                if (equipe_reference[0] == Convert.ToInt32(reader["equipe_home"]))
                                    nb_win_home++;
                                else
                                    nb_win_away++;
                            }
                            else
                            {
                                // Any other result, including a tie, is treated as an away win and
                                // credited to the reference team playing away in that row.
                                if (equipe_reference[1] == Convert.ToInt32(reader["equipe_away"]))
                                    nb_win_away++;
                                else
                                    nb_win_home++;
                            }
                            numero_match++;
                        }
                        reader.Close();

                        // If the win counts are equal, the second reference team is ranked first.
                        // With no rows both slots are still 0, so two zeros are appended.
                        if (nb_win_home > nb_win_away)
                        {
                            bo_w = equipe_reference[0];
                            bo_l = equipe_reference[1];
                        }
                        else
                        {
                            bo_w = equipe_reference[1];
                            bo_l = equipe_reference[0];
                        }

                        classement.Add(bo_w);
                        classement.Add(bo_l);
                    }
                }
                // As when scheduling, the connection is reset only when Item2 is set.
                if (infos.Item2)
                    Connexion_Bdd.resetCurrentSQLiteConnection();
            }
            catch (Exception e)
            {
                Monitoring.Exception(e, GetType().ToString() + " > " + MethodInfoHelper.GetCurrentMethod("RetournerLeClassementFinalDeLaPhase"), Partie_Memoire.DateActuelle);
            }

            return classement;
        }

        #region Getter
        /// <summary>
        /// Each text below is a localized resource string looked up by its key on every read.
        /// </summary>
        public override string NomPhase => Localisation.GetStringFromResources("PLAYOFF_FINALE");

        public override string DescriptionFormat => Localisation.GetStringFromResources("PHASE_NBA_PLAYOFFS_FORMAT");

        public override string DescriptionPhase => Localisation.GetStringFromResources("PHASE_NBA_FINALE_DESCRIPTION");

        public override string DescriptionQualificationDebut => Localisation.GetStringFromResources("PHASE_NBA_PLAYOFFS_FINALE_DEBUT");

        public override string DescriptionQualificationFin => Localisation.GetStringFromResources("PHASE_NBA_PLAYOFFS_FINALE_FIN");

#endregion
    }
}
