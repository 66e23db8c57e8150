/*
 * Simulates the calendar's matches, stores their results and then asks for the standings to be
 * recalculated. SimulerMatch handles one match: it finds the competition, chooses a mode from its
 * TypeDeSimulation and hands the match to SimulationNormale, which builds and stores a MatchSimule
 * and times the run in shared static counters. CorrigerMatchsAvant simulates every calendar row
 * dated up to the day before the game date that has no result yet, and routineThreadMatch
 * simulates a given list inside one transaction; both then update all standings.
 * EnvoyerResumeMatch reads a finished match's stored statistics to send a summary message. All
 * state is static, so every caller shares the same Stopwatch, totals and flags.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Diagnostics;
using System.Threading;
using LibBDD;
using LibCONSTANTES;
using LibDAO.Calendriers;
using LibLOCA;
using LibMEMOIRE.Championnats;
using LibMEMOIRE.Partie;
using LibMETIER;
using LibMETIER.Calendrier;
using LibMETIER.Classements;
using LibMETIER.Competitions;
using LibMETIER.Competitions.Clubs;
using LibMETIER.Competitions.Nationales;
using LibMETIER.Dates;
using LibMETIER.Equipes.Clubs;
using LibMETIER.Equipes.Nationales;
using LibMETIER.Joueurs;
using LibMETIER.Matchs;
using LibMETIER.Matchs.Simule;
using LibSVC.Classements;
using LibSVC.Competitions;
using LibSVC.Competitions.Clubs;
using LibSVC.Competitions.Nationales;
using LibSVC.Equipes;
using LibSVC.Joueurs;
using LibSVC.Matchs;
using LibSVC.Messageries;
using LibTRANSVERSE.Helper;

namespace LibSVC.Simulations {
	public class simulation {
		#region Variables privées
		const string nomClasse = "simulation"; //Contient le nom de la classe courante
		public static string tempsSimulation = "";
		/// <summary>
		/// routineThreadMatch sets this to 0 just before passing it to
		/// MettreAJourTousLesClassements.
		/// </summary>
		public static int CalculClassements = 0;
		public static Mutex MutexMatchs = new Mutex();
		/// <summary>
		/// Set to true when routineThreadMatch starts its batch and back to false after the
		/// standings update; if the standings update throws, the outer catch skips that reset and
		/// the flag stays true.
		/// </summary>
		public static bool SimulationsEncours = false;
		/// <summary>
		/// totalElapsed and totalGames grow on every SimulationNormale call; dividing them gives
		/// the mean time per match, e.g. 1200 ms over 40 games is 30 ms.
		/// </summary>
		static double totalElapsed = 0;
		static int totalGames = 0;
		static double pointsTotal = 0;
		/// <summary>
		/// Reset and restarted for each match in SimulationNormale, so it only ever holds one
		/// match's duration.
		/// </summary>
		static Stopwatch watch = new Stopwatch();

		public static Thread thread1;
		public static Thread thread2;
		public static Thread thread3;
		public static Thread thread4;
		public static CalendrierMatch match_equipe;

		#endregion

		#region Methodes publiques

		public static void SimulerMatch(CalendrierMatch cm) {
			try {
				Competition comp = Competitions_SVC.RechercherCompetitionDepuisLesParametres(cm.IdCompetition, cm.Type_competition, cm.Pays_id, Equipes_SVC.RechercherSexeEquipe(cm.EquipeHome));
				// Rapide always runs the full simulation; Defaite simulates nothing, but the
				// standings request below still runs for it.
				switch (comp.TypeDeSimulation) {
					case SimulationBooleen.Rapide:
					SimulationNormale(cm, (byte)SimulationBooleen.Rapide);
					break;
					case SimulationBooleen.ByPoints:
					// This list is filled in CorrigerMatchsAvant and routineThreadMatch before
					// they call SimulerMatch; ByPoints competitions that include the player's team
					// get the full Rapide simulation, all others the quicker ByPointsRapide mode.
					if (Simulations_MEMOIRE.ListeDesCompetitionsDansLesquellesNotreEquipeEstEngagee.Contains(comp.Id))
						SimulationNormale(cm, (byte)SimulationBooleen.Rapide);
					else
						SimulationNormale(cm, (byte)SimulationBooleen.ByPointsRapide);
					break;
					case SimulationBooleen.ByPointsRapide:
					SimulationNormale(cm, (byte)SimulationBooleen.ByPointsRapide);
					break;
					case SimulationBooleen.Defaite:
					break;
				}


				// Only matches with a positive competition id that are not Internationale_equipe
				// mark their competition for a new ranking and record the round and phase just
				// played.
				if (cm.IdCompetition > 0 && cm.Type_competition != TypeCompetition.Internationale_equipe) {
					Competitions_Memoire.DemanderAFaireLeClassement(cm.IdCompetition);
					Competitions_Memoire.SetJourneeChampionnat(cm.IdCompetition, cm.Journee, cm.IdPhase);
				}


			}
			catch (Exception ex) {
				// Errors are logged with the current game date and not rethrown, so one failing
				// match does not stop the callers' loops.
				Monitoring.Exception(ex, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod(), Partie_Memoire.DateActuelle);
			}
		}


		private static void SimulationNormale(CalendrierMatch cm, byte typeSimulation) {
			try {
				// These default rules stay in place when no competition or shared championship is
				// found.
				ReglesCompetition ReglesCompetition = new ReglesCompetition();
				if (cm.IdCompetition > 0) {
					ReglesCompetition = Competitions_SVC.RechercherCompetitionParId(cm.IdCompetition).Regles;
				}
				else if (cm.Type_competition == TypeCompetition.Internationale_equipe) {
					if (cm.IdCompetition > 0) {
						ReglesCompetition = (CompetitionsClubs_SVC.RechercherCompetitionParId(cm.IdCompetition) as Competition).Regles;
					}
					else {
						// With a home id below 50000, both teams are loaded as club teams; if they
						// share the same positive ChampionnatId, that championship's rules are
						// used.
						if (cm.EquipeHome < 50000) {
							EquipeClub tmpEHome = EquipesClubs_SVC.RechercherEquipeParId(cm.EquipeHome);
							EquipeClub tmpEAway = EquipesClubs_SVC.RechercherEquipeParId(cm.EquipeAway);
							if (tmpEHome.ChampionnatId == tmpEAway.ChampionnatId && tmpEHome.ChampionnatId > 0) {
								ReglesCompetition = (CompetitionsClubs_SVC.RechercherCompetitionParId(tmpEHome.ChampionnatId) as Competition).Regles;
							}
						}
					}
				}

				int idLieuCarac = 0;
				// Only competitions with an id of 10000 or more get a venue, looked up for their
				// latest year; all others pass 0.
				if (cm.IdCompetition >= 10000) {
					idLieuCarac = CompetitionsNationales_SVC.RechercherLeLieuDeLaCompetition(cm.IdCompetition, Classements_SVC.GetLatestYearFromCompetitionOrYearStart(cm.IdCompetition));
				}

				//TEMPS DE SIMULATION
				watch.Reset();
				watch.Start();
				//TEMPS DE SIMULATION


				MatchSimule mSimul = new MatchSimule(cm, ReglesCompetition, Partie_Memoire.random, idLieuCarac);
				Matchs_SVC.CreateMatchSimule(mSimul);
				Matchs_SVC.MAJResultat(mSimul);

				//TEMPS DE SIMULATION
				watch.Stop();
				totalElapsed += watch.Elapsed.TotalMilliseconds;
				totalGames++;
				//TEMPS DE SIMULATION
			}
			catch (Exception ex) {
				Monitoring.Exception(ex, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod(), Partie_Memoire.DateActuelle);
			}
		}

		private static void SimulationPasNormale(CalendrierMatch cm) {
			try {
				int _equipe1_id = cm.EquipeHome;
				int _equipe2_id = cm.EquipeAway;

				//On va essayer de trouver les équipes qui ont le plus de joueurs dans leur effectif. Ils ont donc plus de chance de gagner ! :)
				int aleaScore = Partie_Memoire.random.Next(1, 6);
				int aleaScore2 = 0;
				// A team with fewer than 5 players loses outright through strengths of 0 against
				// 30; home is checked first, so if both are short the away side wins.
				if (Joueurs_SVC.RechercherJoueursIdEquipe(_equipe1_id).Count < 5) {
					aleaScore = 0;
					aleaScore2 = 30;
				}
				else if (Joueurs_SVC.RechercherJoueursIdEquipe(_equipe2_id).Count < 5) {
					aleaScore = 30;
					aleaScore2 = 0;
				}
				else {
					// The average is cast before multiplying, e.g. 14.6 becomes 14, giving 70 plus
					// noise of -6 to 5; the home side also keeps its 1 to 5 head start.
					aleaScore += (int)Equipes_SVC.RechercherMoyenneEquipe(_equipe1_id) * 5 + Partie_Memoire.random.Next(-6, 6);
					aleaScore2 += (int)Equipes_SVC.RechercherMoyenneEquipe(_equipe2_id) * 5 + Partie_Memoire.random.Next(-6, 6);
				}

				int score_home = 0;
				int score_away = 0;
				int equipe_vic_id = 0; //L'équipe gagnante
				int equipe_def_id = 0; //L'équipe perdante

				Competitions_Memoire.DemanderAFaireLeClassement(cm.IdCompetition);
				Competitions_Memoire.SetJourneeChampionnat(cm.IdCompetition, cm.Journee, cm.IdPhase);

				// Competition 44 draws the winning score from 85 to 119, others from 68 to 89; a
				// tie in strength goes to the home side.
				if (cm.IdCompetition == 44) {
					if (aleaScore2 > aleaScore) {
						score_away = Partie_Memoire.random.Next(85, 120);
						// The loser ends 2 to 23 points lower, e.g. 80 - 4 - 7 = 69.
						score_home = score_away - Partie_Memoire.random.Next(1, 10) - Partie_Memoire.random.Next(1, 15);
						equipe_vic_id = _equipe2_id;
						equipe_def_id = _equipe1_id;
					}
					else {
						score_home = Partie_Memoire.random.Next(85, 120);
						score_away = score_home - Partie_Memoire.random.Next(1, 10) - Partie_Memoire.random.Next(1, 15);
						equipe_vic_id = _equipe1_id;
						equipe_def_id = _equipe2_id;
					}
				}
				else {
					if (aleaScore2 > aleaScore) {
						score_away = Partie_Memoire.random.Next(68, 90);
						score_home = score_away - Partie_Memoire.random.Next(1, 10) - Partie_Memoire.random.Next(1, 15);
						equipe_vic_id = _equipe2_id;
						equipe_def_id = _equipe1_id;
					}
					else {
						score_home = Partie_Memoire.random.Next(68, 90);
						score_away = score_home - Partie_Memoire.random.Next(1, 10) - Partie_Memoire.random.Next(1, 15);
						equipe_vic_id = _equipe1_id;
						equipe_def_id = _equipe2_id;
					}
				}

				// Both team objects, winner, loser and scores are handed to FinMatchs; the two
				// false flags are passed as they stand.
				Competitions_SVC.FinMatchs(cm,
				                     Equipes_SVC.RechercherEquipeParId(cm.EquipeHome),
				                     Equipes_SVC.RechercherEquipeParId(cm.EquipeAway),
				                     equipe_vic_id, equipe_def_id, score_home, score_away,
				                     false, false);

				// Scores fit in Int16 since they never exceed 119; the remaining statistics are
				// passed as zeros and null.
				Matchs_SVC.InsererResultat(cm, Convert.ToInt16(score_home), Convert.ToInt16(score_away), 0, 0, 0, null);
			}
			catch (Exception ex) {
				Monitoring.Exception(ex, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod(), Partie_Memoire.DateActuelle);
			}
		}


		/// <summary>
		/// Correction des matchs de la saison qui doivent être simulés
		/// </summary>
		public static void CorrigerMatchsAvant() {
			try {
				DatabaseInfos dbInfos = Connexion_Bdd.getCurrentSQLiteConnection();
				Simulations_MEMOIRE.ListeDesCompetitionsDansLesquellesNotreEquipeEstEngagee = DeterminerLesEquipesDansLesquellesNotreEquipeEstEngagee();

				// Matches up to yesterday are taken, so today's matches stay for the regular daily
				// simulation.
				DateTime maVeilleDate = Partie_Memoire.DateActuelle.AddDays(-1);
				// Picks calendar rows at or before the cutoff whose match_id has no row in
				// DYN_resultat, so a rerun never simulates a match twice.
				using (SQLiteCommand cmd = new SQLiteCommand("SELECT * FROM DYN_calendrier WHERE date<=@date AND DYN_calendrier.match_id NOT IN (SELECT id_match FROM DYN_resultat)", dbInfos.Item1)) {
					cmd.Prepare();
					SQLiteParameter param = new SQLiteParameter("@date", DbType.Int32);
					// Dates are stored as a count of seconds, so the cutoff is converted the same
					// way before comparing.
					param.Value = DateMetier.RechercherNombreSecondesDansLaDate(maVeilleDate);
					cmd.Parameters.Add(param);
					using (SQLiteDataReader drCalendrier = cmd.ExecuteReader()) {
						while (drCalendrier.Read()) {
							// Each match is simulated while the reader is still open on the same
							// connection.
							SimulerMatch(new CalendrierMatch(drCalendrier));
						}
						drCalendrier.Close();
					}
				}
				// Standings are recalculated once, after all matches have been simulated.
				Classements_SVC.MettreAJourTousLesClassements(0);

				// The connection is reset only when Item2 of the returned info is true.
				if (dbInfos.Item2) {
					Connexion_Bdd.resetCurrentSQLiteConnection();
				}

			}
			catch (Exception ex) {
				Monitoring.Exception(ex, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod(), Partie_Memoire.DateActuelle);
			}
		}

		public static void routineThreadMatch(object outValue) {
			try {
				List<ParametresThreadSimulations> ListeMatchs = (List<ParametresThreadSimulations>)outValue;
				SimulationsEncours = true;
				Simulations_MEMOIRE.ListeDesCompetitionsDansLesquellesNotreEquipeEstEngagee = DeterminerLesEquipesDansLesquellesNotreEquipeEstEngagee();

				// One transaction covers the whole batch; the finally commits it even if the loop
				// throws, so matches already simulated are kept.
				SQLiteTransaction trans = Connexion_Bdd.CommencerTransaction();
				try {
					int nbSimul = ListeMatchs.Count;
					for (int i = 0; i < nbSimul; i++) {
						// SimulerMatch logs its own errors, so a bad match is skipped and the loop
						// carries on.
						SimulerMatch(ListeMatchs[i]._cm);
					}
				}
				catch (Exception ex) {
					Monitoring.Exception(ex, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod());
				}
				finally {
					Connexion_Bdd.CommiterTransaction(trans);
				}

				CalculClassements = 0;
				Classements_SVC.MettreAJourTousLesClassements(CalculClassements);

				SimulationsEncours = false;
			}
			catch (Exception ex) {
				Monitoring.Exception(ex, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod(), Partie_Memoire.DateActuelle);
			}
		}

		private static List<int> DeterminerLesEquipesDansLesquellesNotreEquipeEstEngagee() {
			List<int> listEquipeIds = new List<int>();
			if (Partie_Memoire.Equipe_id > 0) {
				listEquipeIds.Add(Partie_Memoire.Equipe_id);
			}
			if (Partie_Memoire.EquipeNationaleId > 0) {
				listEquipeIds.Add(Partie_Memoire.EquipeNationaleId);
			}
			// Gathers the player's club and national team ids when set; with neither, the list
			// passed to the DAO is empty.
			return Calendrier_DAO.DeterminerLesCompetitionsDansLesquellesNotreEquipeEstEngagee(listEquipeIds);
		}

		public static void EnvoyerResumeMatch(CalendrierMatch cm, int id_vic, int id_def, int score_home, int score_away) {
			try {
				DatabaseInfos dbInfos = Connexion_Bdd.getCurrentSQLiteConnection();
				// This ends up naming the other team: if the player's team lost, the winner is
				// shown; if it won or is absent, the loser is shown.
				int equipeGagnante = id_def;
				if (id_def == Partie_Memoire.Equipe_id || id_def == Partie_Memoire.EquipeNationaleId)
					equipeGagnante = id_vic;
				int iduser = 0;

				// With no result row, ExecuteScalar returns null and Convert.ToInt32 turns it into
				// 0.
				using (SQLiteCommand cmd = new SQLiteCommand("SELECT homme_match FROM DYN_resultat WHERE id_match=" + cm.IdMatch.ToString(), dbInfos.Item1))
					iduser = Convert.ToInt32(cmd.ExecuteScalar());

				int id3 = 0; int id2 = 0; int id1 = 0;
				int pts1 = 0;
				int passde2 = 0; int rebond2 = 0;
				int evaluation = 0;
				int equipeid4 = 0; int equipeid3 = 0; int equipeid2 = 0; int equipeid1 = 0;

				using (SQLiteCommand cmd2 = new SQLiteCommand("SELECT * FROM DYN_stat WHERE match_id=" + cm.IdMatch.ToString() + " AND id_joueur=" + iduser.ToString(), dbInfos.Item1))
				using (SQLiteDataReader dr2 = cmd2.ExecuteReader()) {
					// If several rows match, the last one read wins.
					while (dr2.Read()) {
						evaluation = Convert.ToInt32(dr2["evaluation"]);
						equipeid4 = Convert.ToInt32(dr2["id_equipe"]);
					}
					dr2.Close();
				}
				int i = 0;
				// LIMIT 1 keeps the top scorer; players tied on points come back in no fixed
				// order.
				using (SQLiteCommand cmd2 = new SQLiteCommand("SELECT * FROM DYN_stat WHERE match_id=" + cm.IdMatch.ToString() + " ORDER BY points DESC LIMIT 1", dbInfos.Item1))
				using (SQLiteDataReader dr2 = cmd2.ExecuteReader()) {
					i = 0;
					while (dr2.Read()) {
						if (i == 0) {
							pts1 = Convert.ToInt32(dr2["points"]);
							id1 = Convert.ToInt32(dr2["id_joueur"]);
							equipeid1 = Convert.ToInt32(dr2["id_equipe"]);
						}
						i++;
					}
					dr2.Close();
				}

				// Rebounds are ranked on defensive plus offensive; only the first row is kept
				// through the i counter, though all rows are read.
				using (SQLiteCommand cmd2 = new SQLiteCommand("SELECT DYN_stat.*, (rebond_def+rebond_off) AS SUM_COUNT FROM DYN_stat WHERE match_id=" + cm.IdMatch.ToString() + " ORDER BY SUM_COUNT DESC", dbInfos.Item1))
				using (SQLiteDataReader dr2 = cmd2.ExecuteReader()) {
					i = 0;
					while (dr2.Read()) {
						if (i == 0) {
							rebond2 = Convert.ToInt32(dr2["rebond_def"]) + Convert.ToInt32(dr2["rebond_off"]);
							id2 = Convert.ToInt32(dr2["id_joueur"]);
							equipeid2 = Convert.ToInt32(dr2["id_equipe"]);
						}
						i++;
					}
					dr2.Close();
				}

				using (SQLiteCommand cmd2 = new SQLiteCommand("SELECT * FROM DYN_stat WHERE match_id=" + cm.IdMatch.ToString() + " ORDER BY passe_decisive DESC", dbInfos.Item1))
				using (SQLiteDataReader dr2 = cmd2.ExecuteReader()) {
					i = 0;
					while (dr2.Read()) {
						if (i == 0) {
							passde2 = Convert.ToInt32(dr2["passe_decisive"]);
							id3 = Convert.ToInt32(dr2["id_joueur"]);
							equipeid3 = Convert.ToInt32(dr2["id_equipe"]);
						}
						i++;
					}
					dr2.Close();
				}

				string sujet = Localisation.GetStringFromResources("TITRE_LIGUE");
				string message = Localisation.GetStringFromResources("SUJET_MESSAGE_74_0_1").Replace("#t1", Equipes_SVC.RechercherEquipeParId(equipeGagnante).NomCourtEquipe);
				// Four "player;value;team" groups joined by "|": best player with evaluation, top
				// scorer with points, top rebounder with rebounds, top passer with assists, e.g.
				// "12;25;3|7;31;3|9;14;5|4;11;3".
				string details = iduser.ToString() + ";" + evaluation.ToString() + ";" + equipeid4.ToString() + "|" +
								id1.ToString() + ";" + pts1.ToString() + ";" + equipeid1.ToString() + "|" +
								id2.ToString() + ";" + rebond2.ToString() + ";" + equipeid2.ToString() + "|" +
								id3.ToString() + ";" + passde2.ToString() + ";" + equipeid3.ToString();

				// Sent as message type 74 dated on the match day, with the same figures also
				// passed as separate values.
				Messagerie_SVC.envoyerEmail(cm.DateDuMatch, sujet, message, 74, details, cm.IdMatch, evaluation, id1, pts1, id2, rebond2, id3, passde2);

				if (dbInfos.Item2) {
					Connexion_Bdd.resetCurrentSQLiteConnection();
				}

			}
			catch (Exception ex) {
				Monitoring.Exception(ex, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod(), Partie_Memoire.DateActuelle);
			}
		}
		#endregion
	}
}
