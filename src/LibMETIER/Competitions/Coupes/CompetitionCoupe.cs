namespace LibMETIER.Competitions.Coupes
{
    /// <summary>National cup of a country for one sex (competition type 50), used when looking a cup up by country.</summary>
    public class CompetitionCoupe : Competition
    {
        public const byte TYPE_COUPE_NATIONALE = 50;

        public CompetitionCoupe(int paysId, byte sexe)
        {
            TypeCompetition = TYPE_COUPE_NATIONALE;
            ChampionnatPays = paysId;
            Sexe = sexe;
        }
    }
}
