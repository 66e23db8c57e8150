namespace LibMETIER.Contrats.RaisonsRefus
{
    /// <summary>
    /// The player will not play in this competition at all.
    /// </summary>
    [System.Serializable]
    public class RefusDeJouerDansCetteCompetitionAucuneChance : RaisonRefus
    {
        public int IdCompetition { get; set; }

        public RefusDeJouerDansCetteCompetitionAucuneChance(int id_competition)
        {
            IdCompetition = id_competition;
        }
    }
}
