/*
 * Computes a player's pace-adjusted efficiency rating from the per-game averages of the player,
 * his team and the league. The team's AverageStats and TeamPace are read here, so
 * AdvancedStatisticsTeam.CalculateStatsTeam must run on that team first. The league's possession
 * estimate comes from AdvancedStatisticsTeam.Possessions. A missing average or a zero divisor sets
 * aPER to 0.
 */
using System.Collections.Generic;
using LibMETIER.Calendrier;

namespace LibMETIER.Statistiques.Advanced
{
    /// <summary>
    /// A player's player efficiency rating: aPER is the pace-adjusted rating, PER its value
    /// scaled so that the league average is 15.
    /// </summary>
    public class AdvancedStatisticsPlayer
    {
        public int IdPlayer { get; private set; }
        public int IdTeam { get; private set; }
        public double aPER { get; set; }
        public double PER { get; set; }

        public AdvancedStatisticsPlayer(int idPlayer, int idTeam)
        {
            IdPlayer = idPlayer;
            IdTeam = idTeam;
        }

        /// <summary>Hollinger's unadjusted PER from per-game averages, then adjusted to the league pace.</summary>
        public void CalculateStatsPlayers(StatistiquesMoyennes p, AdvancedStatisticsTeam team, ListOfGameAndResult gamesAndStats, List<int> idPhases, double leaguePace, StatistiquesMoyennes lg)
        {
            StatistiquesMoyennes tm = team.AverageStats;
            // Zero minutes, or a zero league total for made shots, free throws, fouls or rebounds,
            // would divide by zero below, so the rating falls back to 0.
            if (p == null || tm == null || lg == null || p.Minutes <= 0 || lg.Tir_reussis <= 0 || lg.Lf_reussis <= 0 || lg.Fautes <= 0 || lg.Rebonds <= 0)
            {
                aPER = 0;
                return;
            }

            // Weights made shots against assists. For example, a league with 20 assists, 40 makes
            // and 20 free throws made gives 2/3 - (0.5*0.5)/(2*2) = 0.667 - 0.0625 = 0.604.
            double factor = 2.0 / 3 - (0.5 * (lg.PassesDecisives / lg.Tir_reussis)) / (2 * (lg.Tir_reussis / lg.Lf_reussis));
            // Value of a possession: league points per estimated possession.
            double vop = lg.Points / AdvancedStatisticsTeam.Possessions(lg);
            // Share of the league's rebounds that are defensive.
            double drbPct = (lg.Rebonds - lg.RebondsOff) / lg.Rebonds;
            // Share of the team's made shots that were assisted, or 0 when the team made none.
            double tmAstFg = tm.Tir_reussis > 0 ? tm.PassesDecisives / tm.Tir_reussis : 0;

            // Per-minute value where made shots, assists, free throws, rebounds, steals and blocks
            // add, and misses, turnovers and fouls subtract. Most terms are weighted by vop.
            double uPER = (1 / p.Minutes) * (
                p.Trois_pts_reussis
                + (2.0 / 3) * p.PassesDecisives
                + (2 - factor * tmAstFg) * p.Tir_reussis
                + p.Lf_reussis * 0.5 * (1 + (1 - tmAstFg) + (2.0 / 3) * tmAstFg)
                - vop * p.BallesPerdues
                - vop * drbPct * (p.Tir_tentes - p.Tir_reussis)
                - vop * 0.44 * (0.44 + 0.56 * drbPct) * (p.Lf_tentes - p.Lf_reussis)
                + vop * (1 - drbPct) * p.RebondsDef
                + vop * drbPct * p.RebondsOff
                + vop * p.Interceptions
                + vop * drbPct * p.Contres
                - p.Fautes * (lg.Lf_reussis / lg.Fautes - 0.44 * (lg.Lf_tentes / lg.Fautes) * vop));

            // Scaled by league pace over team pace, so league 95 and team 100 multiply by 0.95.
            // With no team pace the unadjusted value is kept.
            aPER = team.TeamPace > 0 ? uPER * leaguePace / team.TeamPace : uPER;
        }
    }
}
