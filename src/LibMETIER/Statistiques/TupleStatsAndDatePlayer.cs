using System;

namespace LibMETIER.Statistiques
{
    /// <summary>
    /// A match box score with the match date and the opponent (negative when the player's team was at home).
    /// </summary>
    public class TupleStatsAndDatePlayer : Tuple<StatistiquesJoueur, DateTime, int>
    {
        public TupleStatsAndDatePlayer(StatistiquesJoueur stats, DateTime date, int idEquipeContre)
            : base(stats, date, idEquipeContre)
        {
        }
    }
}
