namespace LibMETIER.Matchs
{
    /// <summary>
    /// Points scored by each side in one quarter (or overtime period) of a match, numbered from 1.
    /// </summary>
    public class ScoreQT
    {
        public byte QuartTemps { get; set; }
        public short ScoreHome { get; set; }
        public short ScoreAway { get; set; }

        public ScoreQT(byte quartTemps, short scoreHome, short scoreAway)
        {
            QuartTemps = quartTemps;
            ScoreHome = scoreHome;
            ScoreAway = scoreAway;
        }
    }
}
