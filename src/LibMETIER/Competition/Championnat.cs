using LibMETIER.Competitions.Clubs;

namespace LibMETIER.Competition
{
    /// <summary>A club league seen through its reputation; any CompetitionClub converts to it.</summary>
    public class Championnat
    {
        public Championnat(int id, byte reputation)
        {
            Id = id;
            Reputation = reputation;
        }

        public int Id { get; }
        /// <summary>Reputation of the league (0-100).</summary>
        public byte Reputation { get; }

        /// <summary>The league of a club competition; null stays null.</summary>
        public static implicit operator Championnat(CompetitionClub competition)
            => competition == null ? null : new Championnat(competition.Id, competition.Reputation);
    }
}
