using System.Collections.Generic;
using LibMETIER.Calendrier;

namespace LibMETIER.Statistiques.Advanced
{
    /// <summary>
    /// A team's per-game averages and pace (possessions per 48 minutes), with its players.
    /// </summary>
    public class AdvancedStatisticsTeam
    {
        public int IdTeam { get; private set; }
        public StatistiquesMoyennes AverageStats { get; set; }
        public double TeamPace { get; private set; }
        public List<AdvancedStatisticsPlayer> StatsPlayers { get; } = new List<AdvancedStatisticsPlayer>();

        public AdvancedStatisticsTeam(int idTeam)
        {
            IdTeam = idTeam;
        }

        public void AddStatsPlayer(AdvancedStatisticsPlayer player)
        {
            StatsPlayers.Add(player);
        }

        /// <summary>Computes the pace from the team's per-game averages (games and phases are those the averages came from).</summary>
        public void CalculateStatsTeam(StatistiquesMoyennes averageStats, ListOfGameAndResult gamesAndStats, List<int> idPhases, bool calculateStatsPlayers)
        {
            AverageStats = averageStats;
            TeamPace = Possessions(averageStats) * 48.0 / MinutesParJoueurSurLeTerrain(averageStats);
        }

        /// <summary>Estimated possessions: shots minus offensive rebounds plus turnovers and trips to the line.</summary>
        internal static double Possessions(StatistiquesMoyennes s)
        {
            return s.Tir_tentes - s.RebondsOff + s.BallesPerdues + 0.44 * s.Lf_tentes;
        }

        // Team minutes divided by the five players on the court; a regulation game when minutes are unknown.
        private static double MinutesParJoueurSurLeTerrain(StatistiquesMoyennes s)
        {
            return s.Minutes > 0 ? s.Minutes / 5.0 : 40.0;
        }
    }
}
