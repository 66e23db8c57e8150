using System;

namespace LibMETIER.Recompenses
{
    /// <summary>
    /// An individual award won by a coach: coach id, award type, conference and group.
    /// </summary>
    public class TupleIndivAwardCoach : Tuple<int, byte, int, int>
    {
        public TupleIndivAwardCoach(int idCoach, byte recompense, int idConference, int groupe)
            : base(idCoach, recompense, idConference, groupe)
        {
        }
    }
}
