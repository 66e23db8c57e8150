/*
 * Provides NCAA schedule queries and rankings. RechercherMatchNCAASR reads one round of the
 * NCAASouth schedule from SQLite for a one-year window, optionally filtered by conference. The
 * conference standings method takes rows from Classements_SVC and overwrites their conference
 * records with counts from Calendrier_SVC. CalculerLesRPI computes three values for every team of
 * the competition from its games and results: winning percentage, opponents' percentage, and
 * opponents' opponents' percentage. It then keeps only the teams of the given standings. Errors
 * are logged through Monitoring, and the methods return whatever was built before the error.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LibBDD;
using LibMETIER.Calendrier;
using LibMETIER.Classements;
using LibDAO.Competitions.Clubs;
using LibMEMOIRE.Partie;
using LibMETIER.Dates;
using LibSVC.Calendriers;
using LibSVC.Classements;
using LibTRANSVERSE.Helper;

namespace LibSVC.Competitions.Clubs
{
    public class Ncaa_SVC
    {
        private const string nomClasse = "Ncaa_SVC";
        /// <summary>
        /// Returns the matches of round journee in the season that starts on July 1 of annee_debut.
        /// A conference of -1 or lower disables the conference filter, and after an error the
        /// matches read so far are returned.
        /// </summary>
        public static List<CalendrierMatch> RechercherMatchNCAASR(int journee, int annee_debut, int id_phase, int conference)
        {
            List<CalendrierMatch> list = new List<CalendrierMatch>();
            try
            {
                DatabaseInfos databaseInfosAndStatus = Connexion_Bdd.getCurrentSQLiteConnection();
                DateTime debut = new DateTime(annee_debut, 7, 1);
                // The default query only checks the conference of the home team.
                using (System.Data.SQLite.SQLiteCommand cmd = new System.Data.SQLite.SQLiteCommand("SELECT DISTINCT DYN_calendrier.* FROM DYN_calendrier,DYN_classement_divisions WHERE idt=equipe_home " + (conference > -1 ? " AND conf=@conference" : "") + " AND journe=@journee AND competition_id=" + (int)Competitions_Competitions_id.NCAASouth + " AND DYN_calendrier.id_phase=@id_phase AND ( (date>=@date1) AND (date<@date2))", databaseInfosAndStatus.Item1))
                {
                    // For rounds up to 12 the query is replaced by one that joins the standings
                    // twice. A match is then kept when either the home or the away team is in the
                    // conference. Round 5 uses both sides; round 13 checks the home team only.
                    if (journee <= 12)
                    {
                        cmd.CommandText = "SELECT DISTINCT DYN_calendrier.* FROM DYN_calendrier,DYN_classement_divisions as cl1 ON cl1.idt=equipe_home, DYN_classement_divisions as cl2 ON cl2.idt=equipe_away WHERE  " + (conference > -1 ? "(cl1.conf=@conference OR cl2.conf=@conference) AND " : "") + " journe=@journee AND competition_id=" + (int)Competitions_Competitions_id.NCAASouth + " AND DYN_calendrier.id_phase=@id_phase  AND ( (date>=@date1) AND (date<@date2))";
                    }
                    cmd.Prepare();
                    System.Data.SQLite.SQLiteParameter param;
                    // @conference is bound only when the SQL text contains it.
                    if (conference > -1)
                    {
                        param = new System.Data.SQLite.SQLiteParameter("@conference", System.Data.DbType.Int32);
                        param.Value = conference;
                        cmd.Parameters.Add(param);
                    }

                    param = new System.Data.SQLite.SQLiteParameter("@journee", System.Data.DbType.Int32);
                    param.Value = journee;
                    cmd.Parameters.Add(param);

                    param = new System.Data.SQLite.SQLiteParameter("@id_phase", System.Data.DbType.Int32);
                    param.Value = id_phase;
                    cmd.Parameters.Add(param);

                    // Dates are stored as seconds, so both bounds are converted. A start year N
                    // gives July 1 of N inclusive to July 1 of N+1 exclusive.
                    param = new System.Data.SQLite.SQLiteParameter("@date1", System.Data.DbType.Int32);
                    param.Value = DateMetier.RechercherNombreSecondesDansLaDate(debut);
                    cmd.Parameters.Add(param);

                    param = new System.Data.SQLite.SQLiteParameter("@date2", System.Data.DbType.Int32);
                    param.Value = DateMetier.RechercherNombreSecondesDansLaDate(debut.AddMonths(12));
                    cmd.Parameters.Add(param);

                    using (System.Data.SQLite.SQLiteDataReader rs = cmd.ExecuteReader())
                    {
                        while (rs.Read())
                        {
                            list.Add(new CalendrierMatch(rs));
                        }
                        rs.Close();
                    }
                }
                // When the connection info flags it, the shared connection is reset after the
                // command and reader are disposed.
                if (databaseInfosAndStatus.Item2)
                {
                    Connexion_Bdd.resetCurrentSQLiteConnection();
                }
            }
            catch (Exception e)
            {
                Monitoring.Exception(e,"Ncaa_SVC > " + MethodInfoHelper.GetCurrentMethod("RechercherMatchNCAASR"),Partie_Memoire.DateActuelle);
            }
            return list;
        }

        /// <summary>
        /// Gets one conference's standings from Classements_SVC. Each team's conference wins and
        /// losses are then replaced by entries 0 and 1 of the counts from Calendrier_SVC. There is
        /// no catch here, so errors reach the caller.
        /// </summary>
        public static List<ClassementConference> RechercherLesClassementsConferencesOrderByPositionConfAsc(int id_competition, short annee, short conference, int id_phase)
        {
            List<ClassementConference> list_classement_conference = Classements_SVC.RechercherLesClassementsConferencesOrderByPositionConfAsc(id_competition, annee, conference, id_phase);

            for (int i = 0; i < list_classement_conference.Count; i++)
            {
                int[] div_res = Calendrier_SVC.RechercherResultatsMatchsConference(id_competition, list_classement_conference[i].IdEquipe, id_phase, conference);
                list_classement_conference[i].VictoiresConference = div_res[0];
                list_classement_conference[i].DefaitesConference = div_res[1];
            }
            return list_classement_conference;
        }

        /// <summary>
        /// Returns RPI entries for the teams of the given standings. All teams use the competition
        /// and phase of its first entry, and an empty input gives an empty result.
        /// </summary>
        public static List<ClassementConferenceNCAA> CalculerLesRPI(List<ClassementConference> classement)
        {
            List<ClassementConferenceNCAA> classement_ncaa = new List<ClassementConferenceNCAA>();
            try
            {
                if (classement.Count > 0)
                {
                    // Standings for the whole competition are loaded (conference -1, latest year),
                    // because opponents may sit outside the given conference.
                    List<ClassementConference> classement_toute_ncaa = Classements_SVC.RechercherLesClassementsConferencesOrderByPositionConfAsc(classement[0].IdCompetition, Classements_SVC.GetLatestYearFromCompetitionOrYearStart(classement[0].IdCompetition), -1, classement[0].IdPhase);
                    ListOfGameAndResult gamesAndResults = Calendrier_SVC.RechercherMatchSelonCompetition(classement[0].IdCompetition, classement[0].IdPhase, 0);
                    for (int i = 0; i < classement_toute_ncaa.Count; i++)
                    {
                        List<TupleGameAndResult> list_of_games = gamesAndResults.Games.Where(u => u.Game.EquipeHome == classement_toute_ncaa[i].IdEquipe || u.Game.EquipeAway == classement_toute_ncaa[i].IdEquipe).ToList();
                        ClassementConferenceNCAA pass = new ClassementConferenceNCAA(classement_toute_ncaa[i], list_of_games);
                        // Wins are counted per side, and a tie or an unplayed game counts as no
                        // win. For example, 4 home wins and 3 away wins over 10 games played give
                        // 0.7.
                        double homeWins = list_of_games.Count(u => u.Result != null && (u.Game.EquipeHome == pass.IdEquipe && u.Result.ScoreHome > u.Result.ScoreAway));
                        double awayWins = list_of_games.Count(u => u.Result != null && (u.Game.EquipeAway == pass.IdEquipe && u.Result.ScoreAway > u.Result.ScoreHome));
                        // MatchsJoues comes from the ClassementConferenceNCAA constructor. Zero
                        // games gives 0 instead of a division by zero.
                        pass.WinningPercentage = (pass.MatchsJoues > 0 ? (homeWins + awayWins) / pass.MatchsJoues : 0);

                        double opponentsWinningPercentage = 0;
                        for (int j = 0; j < list_of_games.Count; j++)
                        {
                            if (list_of_games[j].Result != null)
                            {
                                int id_equipe_a_chercher = list_of_games[j].Game.EquipeHome;
                                if (list_of_games[j].Game.EquipeHome == pass.IdEquipe)
                                {
                                    id_equipe_a_chercher = list_of_games[j].Game.EquipeAway;
                                }
                                // Uses the other team's Pourcentage from the standings; a team
                                // missing from the standings adds 0.
                                opponentsWinningPercentage += classement_toute_ncaa.Where(u => u.IdEquipe == id_equipe_a_chercher).FirstOrDefault()?.Pourcentage ?? 0;
                            }
                        }
                        // The sum covers played games and is divided by games played. Opponents at
                        // 0.5 and 0.7 over 2 games give 0.6.
                        pass.OpponentsWinningPercentage = (pass.MatchsJoues > 0 ? opponentsWinningPercentage / pass.MatchsJoues : 0);

                        classement_ncaa.Add(pass);
                    }

                    // A second pass is needed because each team's opponents must first get their
                    // OpponentsWinningPercentage in the loop above.
                    for (int i = 0; i < classement_ncaa.Count; i++)
                    {
                        double totalOpponentsWinningPercentage = 0;
                        for (int j = 0; j < classement_ncaa[i].ListeResultats.Count; j++)
                        {
                            if (classement_ncaa[i].ListeResultats[j].Result != null)
                            {
                                int id_equipe_a_chercher = classement_ncaa[i].ListeResultats[j].Game.EquipeHome;
                                if (classement_ncaa[i].ListeResultats[j].Game.EquipeHome == classement_ncaa[i].IdEquipe)
                                {
                                    id_equipe_a_chercher = classement_ncaa[i].ListeResultats[j].Game.EquipeAway;
                                }
                                // Opponents are looked up in the computed list, so a team absent
                                // from it adds 0.
                                totalOpponentsWinningPercentage +=
                                        classement_ncaa.Where(u => u.IdEquipe == id_equipe_a_chercher).FirstOrDefault()
                                            ?.OpponentsWinningPercentage ?? 0;
                            }
                        }
                        classement_ncaa[i].OpponentsOpponentsWinningPercentage = (classement_ncaa[i].MatchsJoues > 0 ? totalOpponentsWinningPercentage / classement_ncaa[i].MatchsJoues : 0);
                        // CalculerRPI runs only once all three components of this team are set.
                        classement_ncaa[i].CalculerRPI();
                    }
                }
            }
            catch (Exception e)
            {
                Monitoring.Exception(e, "Ncaa_SVC > " + MethodInfoHelper.GetCurrentMethod("CalculerLesRPI"), Partie_Memoire.DateActuelle);
            }
            // This filter runs outside the try, so after an error the teams processed before it
            // are still returned, limited to the given standings.
            List<ClassementConferenceNCAA> classement_conf_ncaa = classement_ncaa.Where(u => classement.Where(i => i.IdEquipe == u.IdEquipe).Count() > 0).ToList();
            return classement_conf_ncaa;
        }

        /// <summary>
        /// Divides renomee by 5, then applies a quadratic. For example, renomee 50 gives 10, then
        /// 0.1165 + 0.5277 + 7.4667 ≈ 8.11.
        /// </summary>
        private static double getMoyenneFromRenomee(float renomee)
        {
            try
            {
                float moyenne23minutes = renomee / 5;
                return 0.001165237 * Math.Pow(moyenne23minutes, 2) + 0.052770021 * moyenne23minutes + 7.4667272;
            }
            catch (Exception e)
            {
                Monitoring.Exception(e, "Ncaa_SVC > " + MethodInfoHelper.GetCurrentMethod("getMoyenneFromRenomee"),Partie_Memoire.DateActuelle);
            }
            // Fallback value of 8 when the computation throws.
            return 8;
        }
    }
}
