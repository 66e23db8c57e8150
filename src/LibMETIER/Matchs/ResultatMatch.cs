using System.Collections.Generic;
using LibMETIER.Calendrier;

namespace LibMETIER.Matchs
{
    /// <summary>
    /// Final result of a match (table DYN_resultat), with its biggest leads and quarter scores.
    /// </summary>
    public class ResultatMatch
    {
        public int IdMatch { get; set; }
        public short ScoreHome { get; set; }
        public short ScoreAway { get; set; }
        /// <summary>Player id of the man of the match; 0 when none was chosen.</summary>
        public int HommeDuMatch { get; set; }
        public short AvanceMaxHome { get; set; }
        public short AvanceMaxAway { get; set; }
        public List<ScoreQT> ScoresQT { get; set; }

        public ResultatMatch(int idMatch, short scoreHome, short scoreAway, int hommeDuMatch, short avanceMaxHome, short avanceMaxAway, List<ScoreQT> scoresQT)
        {
            IdMatch = idMatch;
            ScoreHome = scoreHome;
            ScoreAway = scoreAway;
            HommeDuMatch = hommeDuMatch;
            AvanceMaxHome = avanceMaxHome;
            AvanceMaxAway = avanceMaxAway;
            ScoresQT = scoresQT ?? new List<ScoreQT>();
        }

        /// <summary>Score as shown between the two team names, home side first: "85 - 79".</summary>
        public string ScoreStr
        {
            get { return ScoreHome + " - " + ScoreAway; }
        }
    }
}
