using System.Collections.Generic;
using LibMETIER.Statistiques;

namespace LibMETIER.Calendrier
{
    /// <summary>
    /// One team's part of a <see cref="ListOfGameAndResult"/>: its games won and lost and, by player id, its players' match lines.
    /// </summary>
    public class TeamGamesAndStats
    {
        public int IdTeam { get; private set; }
        public List<TupleGameAndResult> Games { get; private set; }
        public List<TupleGameAndResult> Wins { get; private set; }
        public List<TupleGameAndResult> Losses { get; private set; }
        public Dictionary<int, List<StatistiquesJoueur>> Players { get; private set; }

        public TeamGamesAndStats(int idTeam)
        {
            IdTeam = idTeam;
            Games = new List<TupleGameAndResult>();
            Wins = new List<TupleGameAndResult>();
            Losses = new List<TupleGameAndResult>();
            Players = new Dictionary<int, List<StatistiquesJoueur>>();
        }
    }
}
