namespace LibMETIER.Contrats.RaisonsRefus
{
    /// <summary>
    /// The player is unlikely to agree to play in this competition.
    /// </summary>
    [System.Serializable]
    public class RefusDeJouerDansCetteCompetitionPeuDeChances : RaisonRefus
    {
        public int IdCompetition { get; set; }

        public RefusDeJouerDansCetteCompetitionPeuDeChances(int id_competition)
        {
            IdCompetition = id_competition;
        }
    }
}
