using System.Collections.Generic;

namespace LibMETIER.Statistiques.Advanced
{
    /// <summary>
    /// Advanced statistics of a competition: every team, every player and the league-average team.
    /// </summary>
    public class AdvancedStatisticsResults
    {
        public List<AdvancedStatisticsTeam> Teams { get; } = new List<AdvancedStatisticsTeam>();
        public List<AdvancedStatisticsPlayer> Players { get; } = new List<AdvancedStatisticsPlayer>();
        public StatistiquesMoyennes AverageStats { get; } = new StatistiquesMoyennes();
    }
}
