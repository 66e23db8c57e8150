namespace LibMETIER.Competitions.Amicaux
{
    /// <summary>Friendly game "competition" (id 0), optionally played under the rules of another competition.</summary>
    public class CompetitionAmicale : Competition
    {
        public CompetitionAmicale()
        {
            TypeCompetition = Competitions.TypeCompetition.Amical;
            NomCompetition = LibLOCA.Localisation.GetStringFromResources("AMICAL");
        }

        /// <summary>Friendly played with the rules, sex and age category of competition.</summary>
        public CompetitionAmicale(Competition competition) : this()
        {
            if (competition != null)
            {
                Regles = competition.Regles;
                Sexe = competition.Sexe;
                CategorieAgeCalendrier = competition.CategorieAgeCalendrier;
                ChampionnatPays = competition.ChampionnatPays;
            }
        }
    }
}
