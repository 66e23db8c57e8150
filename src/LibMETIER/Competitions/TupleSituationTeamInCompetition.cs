using System;

namespace LibMETIER.Competitions
{
    /// <summary>A competition and the text describing where a team stands in it.</summary>
    public class TupleSituationTeamInCompetition : Tuple<Competition, string>
    {
        public TupleSituationTeamInCompetition(Competition competition, string situation) : base(competition, situation)
        {
        }
    }
}
