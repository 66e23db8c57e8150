using LibMETIER.Calendrier;
using LibMETIER.Competitions;

namespace LibMETIER.Matchs
{
    /// <summary>
    /// Common base of a played and a simulated match: sides are ranked 0 (home) and 1 (away).
    /// </summary>
    public abstract class Match
    {
        /// <summary>Rank of the side the user controls (0 or 1), or 10 when neither.</summary>
        public byte UserId { get; set; }
        /// <summary>Rank of the side that actually plays at home, -1 on neutral ground.</summary>
        public int EquipeQuiJoueADomicile { get; set; } = -1;
        public CalendrierMatch ObjetMatch { get; set; }
        public Competitions.Competition CompetitionDuMatch { get; set; }

        /// <summary>Rank of the opponent of the side of rank <paramref name="rank"/>.</summary>
        public static byte GetRankOtherTeam(byte rank)
        {
            return (byte)(rank == 0 ? 1 : 0);
        }
    }
}
