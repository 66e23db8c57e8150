using System;

namespace LibMETIER.Calendrier
{
    /// <summary>
    /// An individual award won by a player: player id, award type, conference and group.
    /// </summary>
    public class TupleIndivAwardPlayer : Tuple<int, byte, int, int>
    {
        public TupleIndivAwardPlayer(int idJoueur, byte recompense, int idConference, int groupe)
            : base(idJoueur, recompense, idConference, groupe)
        {
        }
    }
}
