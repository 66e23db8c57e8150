namespace LibMETIER.Competitions
{
    /// <summary>Competition linked to another one (its youth league, its qualifiers...), with the kind of link.</summary>
    public class CompetitionAssociee
    {
        public CompetitionAssociee(int idCompetition, byte typeAssociation)
        {
            IdCompetition = idCompetition;
            TypeAssociation = typeAssociation;
        }

        public int IdCompetition { get; set; }
        /// <summary>1 = youth (espoirs) competition of the league.</summary>
        public byte TypeAssociation { get; set; }
    }
}
