using System;
using System.Data.SQLite;
using LibMETIER.Classements;

namespace LibMETIER.Competitions.Regles
{
    /// <summary>
    /// Promotion or relegation rule of a league (table STA_competition_relegation_promotion): the team at
    /// Position (negative = counted from the bottom) of phase OrdrePhase (255 = final ranking) moves to
    /// IdCompetitionFuture.
    /// </summary>
    public class CompetitionRelegationPromotion
    {
        public CompetitionRelegationPromotion()
        {
        }

        public CompetitionRelegationPromotion(SQLiteDataReader r)
        {
            Id = Convert.ToInt32(r["id"]);
            IdCompetition = Convert.ToInt32(r["id_competition"]);
            Type = Convert.ToByte(r["type"]);
            OrdrePhase = Convert.ToByte(r["ordre_phase"]);
            Position = Convert.ToInt16(r["position"]);
            IdCompetitionFuture = Convert.ToInt32(r["id_competition_future"]);
            IdConference = Convert.ToInt16(r["id_conference"]);
            Groupe = Convert.ToByte(r["groupe"]);
        }

        public int Id { get; set; }
        public int IdCompetition { get; set; }
        /// <summary>TypeRelegationPromotion value.</summary>
        public byte Type { get; set; }
        public byte OrdrePhase { get; set; }
        public short Position { get; set; }
        public int IdCompetitionFuture { get; set; }
        public short IdConference { get; set; }
        public byte Groupe { get; set; }

        /// <summary>
        /// Position the rule reads in a ranking of nbEquipes teams. Each new attempt (a team that may not move)
        /// takes the next team: lower for a promotion, higher for a relegation.
        /// </summary>
        public short RechercherPosition(int nbEquipes, int tentative)
        {
            int position = Position > 0 ? Position : nbEquipes + Position + 1;
            position += Type == (byte)TypeRelegationPromotion.Promotion ? tentative : -tentative;
            return (short)position;
        }
    }
}
