using System.Collections.Generic;
using System.Linq;
using LibMETIER.Competitions;

namespace LibMETIER.Matchs.Joue
{
    /// <summary>
    /// Scoreboard of a played match: rules, quarter scores, the records and league logo shown beside the score,
    /// and the competition's shooting references.
    /// </summary>
    public class ScoreMatch
    {
        public ReglesCompetition ReglesDuMatch { get; private set; } = new ReglesCompetition();
        public byte NombreDeQuartsTemps => ReglesDuMatch.NbQuartTemps;
        /// <summary>Length of a quarter in minutes.</summary>
        public byte QuartTempsDureeMax => ReglesDuMatch.QuartTempsDuree;
        /// <summary>Time already played when the match starts (ms), 0 for a match played from the tip-off.</summary>
        public int TempsEcoule { get; private set; }
        /// <summary>First leg gap of a two-leg tie (visitors' score minus this home side's score in that leg).</summary>
        public int EcartMatchAller { get; private set; }
        /// <summary>Win-loss records of the two sides in the competition, empty for a friendly.</summary>
        public string BilanHome { get; set; } = string.Empty;
        public string BilanAway { get; set; } = string.Empty;
        public string LogoChamp { get; set; } = string.Empty;
        public InformationsTirsMatch InfosSurLesTirs { get; set; }
        public List<ScoreQT> ScoresParQT { get; } = new List<ScoreQT>();

        public void SetRegles(ReglesCompetition regles, int tempsEcoule, int ecartMatchAller)
        {
            ReglesDuMatch = regles ?? new ReglesCompetition();
            TempsEcoule = tempsEcoule;
            EcartMatchAller = ecartMatchAller;
        }

        /// <summary>Adds points to a side (rank 0 or 1) in a quarter numbered from 1 (overtimes follow the quarters).</summary>
        public void AjouterPoints(byte rangEquipe, short points, byte quartTemps)
        {
            while (ScoresParQT.Count < quartTemps)
                ScoresParQT.Add(new ScoreQT((byte)(ScoresParQT.Count + 1), 0, 0));
            ScoreQT score = ScoresParQT[quartTemps - 1];
            if (rangEquipe == 0)
                score.ScoreHome += points;
            else
                score.ScoreAway += points;
        }

        public int GetPointsHome()
        {
            return ScoresParQT.Sum(u => u.ScoreHome);
        }

        public int GetPointsAway()
        {
            return ScoresParQT.Sum(u => u.ScoreAway);
        }
    }
}
