using System.Data.SQLite;

namespace LibMETIER.Competitions.Clubs.Europe
{
    /// <summary>Continental club cup (row of DYN_championnat with no country).</summary>
    public class CompetitionEuropeenne : CompetitionClub
    {
        public CompetitionEuropeenne(SQLiteDataReader r, SQLiteConnection connexion, bool crypte, bool chargerEquipes = false)
            : base(r, connexion, crypte, chargerEquipes)
        {
        }
    }
}
