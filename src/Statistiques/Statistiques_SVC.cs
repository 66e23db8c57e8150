/*
 * Serves player, team and competition statistics, mostly by passing calls straight to the
 * statistics and calendar DAOs. The methods that do more work aggregate data. TrierParEquipe turns
 * per-match rows into per-team averages, and the two competition lookups rely on it.
 * CalculateAdvancedStats builds team and player objects, then a league average and pace, then
 * scaled player ratings. ArchiverToutesLesStatistiques archives player stats and single-game team
 * and competition records, then deletes every stored statistic. The wrapped methods log exceptions
 * through Monitoring with the current game date and return whatever result they have reached.
 */
using System;
using System.Linq;
using System.Collections.Generic;

using LibMEMOIRE;
using LibMETIER;
using LibMETIER.Statistiques;
using LibMETIER.Calendrier;
using LibMETIER.Statistiques.Advanced;
using LibDAO.Calendriers;
using LibDAO.Statistiques;
using LibMETIER.Equipes;
using LibSVC.Calendriers;
using LibTRANSVERSE.Helper;

namespace LibSVC.Statistiques
{
	public class Statistiques_SVC
	{
		/// <summary>
		/// Prefix for the method name in every Monitoring log entry written by this class.
		/// </summary>
		const string nameClass = "Statistiques_SVC";

		public static List<TupleStatsAndDatePlayer> RechercherToutesLesStatistiquesDUnJoueur(int id_joueur)
		{
			return LibDAO.Statistiques.Statistiques_DAO.RechercherLesStatistiquesDUnJoueur(id_joueur);
		}

		public static bool EstCeQueLeJoueurADesStatistiques(int id_joueur)
		{
			return Statistiques_DAO.EstCeQueLeJoueurADesStatistiques(id_joueur);
		}

		public static List<StatistiquesJoueur> RechercherLesStatistiquesDesJoueursDUneEquipe(int _id_equipe, List<int> _listeJoueurs)
		{
			return Statistiques_DAO.RechercherLesStatistiquesDesJoueursDUneEquipe(_id_equipe, _listeJoueurs);
		}

		public static List<StatistiquesJoueur> RechercherLesStatistiquesDUnMatch(int id_match)
		{
			return Statistiques_DAO.RechercherLesStatistiquesDUnMatch(id_match);
		}

		public static List<StatistiquesJoueur> RechercherLesStatistiquesDesMatchs(List<int> ids_match)
		{
			return Statistiques_DAO.RechercherLesStatistiquesDesMatchs(ids_match);
		}

		public static StatistiquesJoueur RechercherLesStatistiquesDUnMatchPourUnJoueur(int id_match, int id_joueur)
		{
			return Statistiques_DAO.RechercherLesStatistiquesDUnMatchPourUnJoueur(id_match, id_joueur);
		}

		public static List<StatistiquesJoueur> RechercherToutesLesStatistiquesDUneCompetition(int id_championnat, bool includeFriendlyGames, List<int> liste_joueurs_a_inclure = null)
		{
			return Statistiques_DAO.RechercherLesStatistiquesDUnChampionnat(id_championnat, includeFriendlyGames, liste_joueurs_a_inclure);
		}

		/// <summary>
		/// Adds each row from the list overload to the caller's result through AddStats and returns
		/// that same instance, so the object passed in is changed. Result must not be null whenever
		/// at least one row is found.
		/// </summary>
		public static ListOfGameAndResult RechercherToutesLesStatistiquesDUneCompetition(int id_championnat, bool includeFriendlyGames, ListOfGameAndResult result
			, List<int> liste_joueurs_a_inclure = null)
		{
			foreach (var stat in RechercherToutesLesStatistiquesDUneCompetition(id_championnat, includeFriendlyGames, liste_joueurs_a_inclure))
			{
				result.AddStats(stat);
			}
			return result;
		}

		/// <summary>
		/// Reads the matches of the competition described by cm, builds stat rows for them and
		/// collapses the rows into one average per team. If an exception occurs, it is logged and
		/// the list assigned before the failure is returned, which is empty if the first steps
		/// failed.
		/// </summary>
		public static List<StatistiquesMoyennes> RechercherLesStatsdeLEquipe(CalendrierMatch cm)
		{
			var listStat = new List<StatistiquesMoyennes>();
			try
			{
				var listeMatchs = Calendrier_SVC.RechercherMatchParChampionnat(cm);
				listStat = GererRecompenses_DAO.InitialisationListStatAvecToutesLesStats(listeMatchs);
				listStat = TrierParEquipe(listStat);
			}
			catch (Exception ex)
			{
				Monitoring.Exception(ex, nameClass + " > " + MethodInfoHelper.GetCurrentMethod("RechercherLesStatsdeLEquipe"), LibMEMOIRE.Partie.Partie_Memoire.DateActuelle);
			}
			return listStat;
		}

		/// <summary>
		/// Same flow as RechercherLesStatsdeLEquipe, but the match list comes straight from
		/// Calendrier_DAO by competition id.
		/// </summary>
		public static List<StatistiquesMoyennes> RechercherLesStatsdeLaCompetition(int id_competition)
		{
			var listStat = new List<StatistiquesMoyennes>();
			try
			{
				var listeMatchs = Calendrier_DAO.RechercherMatchParChampionnat(id_competition);
				listStat = GererRecompenses_DAO.InitialisationListStatAvecToutesLesStats(listeMatchs);
				listStat = TrierParEquipe(listStat);
			}
			catch (Exception ex)
			{
				Monitoring.Exception(ex, nameClass + " > " + MethodInfoHelper.GetCurrentMethod("RechercherLesStatsdeLaCompetition"), LibMEMOIRE.Partie.Partie_Memoire.DateActuelle);
			}
			return listStat;
		}

		/// <summary>
		/// Returns null when the DAO call throws, so callers must handle null.
		/// </summary>
		public static StatistiquesEquipe RechercherLesStatsdeLEquipePourUnMatch(int id_match, int id_equipe)
		{
			StatistiquesEquipe stats = null;
			try
			{
				stats = LibDAO.Statistiques.Statistiques_DAO.RechercherLesStatsdeLEquipePourUnMatch(id_match, id_equipe);
			}
			catch (Exception ex)
			{
				Monitoring.Exception(ex, nameClass + " > " + MethodInfoHelper.GetCurrentMethod("RechercherLesStatsdeLEquipePourUnMatch"), LibMEMOIRE.Partie.Partie_Memoire.DateActuelle);
			}
			return stats;
		}

		public static StatistiquesJoueur RechercherStatistiquesJoueurMatch(int id_joueur, int id_match)
		{
			return Statistiques_DAO.RechercherStatistiquesJoueurMatch(id_joueur, id_match);
		}

		public static List<StatistiquesJoueur> RechercherStatistiquesEquipeMatch(int id_equipe, int id_match)
		{
			return Statistiques_DAO.RechercherStatistiquesEquipeMatch(id_equipe, id_match);
		}

		public static List<TupleStatJoueurDouble> RechercherLesStatistiquesPointsAPartirDeLaComposition(List<CompositionEquipe> list, int id_competition, byte type_competition, int pays_id)
		{
			return Statistiques_DAO.RechercherLesStatistiquesPointsAPartirDeLaComposition(list, id_competition, type_competition, pays_id);
		}

		public static List<TupleStatJoueurDouble> RechercherLesStatistiquesEvaluationAPartirDeLaComposition(List<CompositionEquipe> list, int id_competition, byte type_competition, int pays_id)
		{
			return Statistiques_DAO.RechercherLesStatistiquesEvaluationAPartirDeLaComposition(list, id_competition, type_competition, pays_id);
		}

		/// <summary>
		/// Divides total bench points by matches played: 240 points over 12 matches gives 20. With
		/// zero matches, the raw total is returned instead of dividing by zero.
		/// </summary>
		public static double RechercherLeNombreDePointsInscritsParLeBancParMatch(int id_competition, int id_equipe)
		{
			var nbPoints = Statistiques_DAO.RechercherLeNombreDePointsMarquesParLeBanc(id_competition, id_equipe);
			var nbMatchs = Calendrier_DAO.RechercherLeNombreDeMatchsJouesParLEquipe(id_competition, id_equipe);
			if (nbMatchs > 0)
			{
				nbPoints /= nbMatchs;
			}
			return nbPoints;
		}

		/// <summary>
		/// Works in three passes that must stay in order. The first creates team objects and, if
		/// asked, player objects from DictionaryTeams. The second computes team averages and team
		/// stats and builds the league average. The third computes player stats, which need the
		/// finished team stats, league pace and league average. On any exception, the partly filled
		/// result is returned.
		/// </summary>
		public static AdvancedStatisticsResults CalculateAdvancedStats(ListOfGameAndResult gamesAndStats, List<int> idPhases, bool calculateStatsPlayers)
		{
			var advancedStats = new AdvancedStatisticsResults();
			try
			{
				foreach (var team in gamesAndStats.DictionaryTeams)
				{
					var advTeam = new AdvancedStatisticsTeam(team.Key);

					if (calculateStatsPlayers)
					{
						foreach (var stat in team.Value.Players)
						{
							var advPlayer = new AdvancedStatisticsPlayer(stat.Key, team.Key);
							advTeam.AddStatsPlayer(advPlayer);

							advancedStats.Players.Add(advPlayer);
						}
					}

					advancedStats.Teams.Add(advTeam);
				}

				// Only teams with at least one match enter the league average. Three such teams
				// are summed, then divided by 3.
				var nbTeams = 0;
				foreach (var team in advancedStats.Teams)
				{
					team.AverageStats = gamesAndStats.GetTeamAverages(team.IdTeam
						, true, true, true, true, true, idPhases);

					team.CalculateStatsTeam(team.AverageStats, gamesAndStats, idPhases, calculateStatsPlayers);

					if (team.AverageStats.Nb_match > 0)
					{
						advancedStats.AverageStats.AjouterStatistiques(team.AverageStats, false);
						nbTeams++;
					}
				}

				if (nbTeams > 0)
				{
					advancedStats.AverageStats.Diviser(nbTeams);
				}

				// League pace is the mean TeamPace of teams that played. Average throws when no
				// team played; the catch below logs it and player stats are left uncomputed.
				var perPace = (from u in advancedStats.Teams
											 where u.AverageStats != null && u.AverageStats.Nb_match > 0
											 select u.TeamPace).Average();

				if (calculateStatsPlayers)
				{
					foreach (var team in advancedStats.Teams)
					{
						foreach (var adv_player in team.StatsPlayers)
						{
							// Each player is scored from their own averages together with their
							// team object, league pace and league average, all filled in by the
							// earlier passes.
							adv_player.CalculateStatsPlayers(gamesAndStats.GetPlayerAverages(adv_player.IdPlayer, adv_player.IdTeam,
								true, true, true, true, true, idPhases), team, gamesAndStats, idPhases, perPace, advancedStats.AverageStats);
						}
					}

					//Computing player Stat Score
					var aPER = advancedStats.Players.Average(u => u.aPER);

					// Rescales every player so the mean PER becomes 15. If the mean aPER is 5, the
					// factor is 3, so a player with aPER 8 gets PER 24. An empty player list makes
					// Average throw, which the catch logs.
					foreach (var player in advancedStats.Players)
					{
						player.PER = player.aPER * (15 / aPER);
					}
				}
			}
			catch (Exception ex)
			{
				Monitoring.Exception(ex, nameClass + " > " + MethodInfoHelper.GetCurrentMethod("CalculateAdvancedStats"), LibMEMOIRE.Partie.Partie_Memoire.DateActuelle);
			}
			return advancedStats;
		}

		/// <summary>
		/// Stamps the team and match ids on the caller's stats object before saving, so the object
		/// itself carries them afterwards.
		/// </summary>
		public static void AjouterStatistiqueJoueur(StatistiquesJoueur stats, int match_id, int id_joueur, int id_equipe, 
			int id_championnat, byte type_competition, int pays_id, byte cinq_majeur, int id_phase, bool save_changes)
		{
			stats.IdEquipe = id_equipe;
			stats.IdMatch = match_id;

			Statistiques_DAO.AjouterStatistiqueJoueur(stats, match_id, id_joueur, id_equipe, id_championnat, type_competition, pays_id, cinq_majeur, id_phase, save_changes);
		}

		/// <summary>
		/// Reads every statistic once, then archives per player, updates single-game records per
		/// team and per competition, and finally deletes all statistics.
		/// </summary>
		public static void ArchiverToutesLesStatistiques()
		{
			try
			{
				var backup = Statistiques_DAO.RechercherToutesLesStatistiques();

				// Player archives use every row, including friendly matches and rows without a
				// competition.
				var players = (from u in backup
											 group u by u.Item1.IdJoueur into grp
											 select new { PlayerId = grp.Key, ListStats = grp.ToList() }).ToList();

				for (int i = 0; i < players.Count; i++)
				{
					// DateTime.MaxValue is passed as the date for every player's archive call.
					StatistiquesArchivesJoueurs_SVC.CalculerLesStatistiquesAArchiver(players[i].PlayerId, true, DateTime.MaxValue,
						players[i].ListStats, true, true);
				}

				//Mise à jour Records MatchTeam
				var teams = (from u in backup
										 where u.Item1.IdCompetition > 0 && u.Item1.TypeCompetition != (byte)LibCONSTANTES.ConstantesType.TYPE_COMPETITION.MATCH_AMICAL
										 group u by u.Item1.IdEquipe into grp
										 select new { TeamId = grp.Key, ListStats = grp.ToList() }).ToList();

				// Existing team records are loaded once before the loop. A team with no stored
				// records is compared against an empty list.
				var dicoRecordsBackup = Records_Equipes_DAO.RechercherLesRecordsSurUnMatchParEquipe();
				for (int i = 0; i < teams.Count; i++)
				{
					Records_Equipes_SVC.ArchiverLesRecordsSurUnMatchDeLaSaisonEnCours(teams[i].TeamId, teams[i].ListStats,
						dicoRecordsBackup.ContainsKey(teams[i].TeamId) ? dicoRecordsBackup[teams[i].TeamId] : new List<StatistiquesRecordJoueur>());
				}

				// Existing competition records are fetched once before the loop; competition ids
				// are filtered with the same rule as team records.
				var dico_records_competitions_prev = Records_Competitions_DAO.RechercherLesRecordsSurUnMatchParCompetition();
				var comp = (from u in backup
										where u.Item1.IdCompetition > 0 && u.Item1.TypeCompetition != (byte)LibCONSTANTES.ConstantesType.TYPE_COMPETITION.MATCH_AMICAL
										group u by u.Item1.IdCompetition into grp
										select new { CompId = grp.Key, ListStats = grp.ToList() }).ToList();

				for (int i = 0; i < comp.Count; i++)
				{
					Records_Competitions_SVC.ArchiverLesRecordsSurUnMatchDeLaSaisonEnCours(comp[i].CompId, comp[i].ListStats,
						dico_records_competitions_prev.ContainsKey(comp[i].CompId) ? dico_records_competitions_prev[comp[i].CompId] : new List<StatistiquesRecordJoueur>());
				}

				//Suppression
				SupprimerToutesLesStatistiques();
			}
			catch (Exception ex)
			{
				// Deletion still runs after a failure, so whatever had not been archived before
				// the exception is lost.
				Monitoring.Exception(ex, nameClass + " > " + MethodInfoHelper.GetCurrentMethod("ArchiverToutesLesStatistiques"), LibMEMOIRE.Partie.Partie_Memoire.DateActuelle);
				//On supprime quand meme
				SupprimerToutesLesStatistiques();
			}
		}

		public static void SupprimerToutesLesStatistiques()
		{
			Statistiques_DAO.SupprimerToutesLesStatistiques();
		}

		/// <summary>
		/// Groups rows by team, then by match. Every row of a team is summed, and the sum is
		/// divided by the number of distinct matches. Three rows spread over two matches are summed
		/// and divided by 2. On an exception, the teams finished so far are returned.
		/// </summary>
		public static List<StatistiquesMoyennes> TrierParEquipe(List<StatistiquesMoyennes> stats)
		{
			var listStatsBase = new List<StatistiquesMoyennes>();
			try
			{
				var donnees = (from u in stats
											 group u by u.Id_equipe into grp
											 select new { IdEquipe = grp.Key, Liste = grp.ToList() }).ToList();

				for (int i = 0; i < donnees.Count; i++)
				{
					var new_donnees = (from u in donnees[i].Liste
														 group u by u.Match_id into grp
														 select new { Match_id = grp.Key, Liste = grp.ToList() }).ToList();
					var new_stat = new StatistiquesMoyennes();
					new_stat.Id_equipe = donnees[i].IdEquipe;
					for (int j = 0; j < new_donnees.Count; j++)
					{
						for (int k = 0; k < new_donnees[j].Liste.Count; k++)
						{
							new_stat.AjouterStatistiques(new_donnees[j].Liste[k], false);
						}
					}
					// The divisor is the count of distinct matches, not rows, so several rows for
					// one match add into a single game.
					new_stat.Diviser(new_donnees.Count);

					listStatsBase.Add(new_stat);
				}
			}
			catch (Exception ex)
			{
				Monitoring.Exception(ex, nameClass + " > " + MethodInfoHelper.GetCurrentMethod("TrierParEquipe"), LibMEMOIRE.Partie.Partie_Memoire.DateActuelle);
			}
			return listStatsBase;
		}
	}
}
