using System.Collections.Generic;
using System.Linq;
using LibMETIER.Calendrier;

namespace LibMETIER.Classements
{
    /// <summary>Conference line of a college team with the games it played and its RPI rating.</summary>
    public class ClassementConferenceNCAA : ClassementConference
    {
        public ClassementConferenceNCAA(ClassementConference classement, List<TupleGameAndResult> listeResultats)
            : base(classement)
        {
            ListeResultats = listeResultats;
        }

        /// <summary>The team's games of the phase (played or not).</summary>
        public List<TupleGameAndResult> ListeResultats { get; set; }

        /// <summary>Number of games of ListeResultats that have a result.</summary>
        public int MatchsJoues => ListeResultats.Count(u => u.Result != null);

        public double WinningPercentage { get; set; }
        public double OpponentsWinningPercentage { get; set; }
        public double OpponentsOpponentsWinningPercentage { get; set; }
        public double Rpi { get; private set; }

        /// <summary>RPI = 25 % own winning percentage + 50 % opponents' + 25 % opponents' opponents'.</summary>
        public void CalculerRPI()
        {
            Rpi = 0.25 * WinningPercentage + 0.5 * OpponentsWinningPercentage + 0.25 * OpponentsOpponentsWinningPercentage;
        }
    }
}
