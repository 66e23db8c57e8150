namespace LibMETIER.Competitions.Clubs
{
    /// <summary>Level band of a youth competition (looked up by reputation, sex and age).</summary>
    public class CompetitionNiveauMoyenEspoir : CompetitionNiveauMoyen
    {
    }
}
