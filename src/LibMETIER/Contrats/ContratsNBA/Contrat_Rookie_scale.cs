namespace LibMETIER.Contrats.ContratsNBA
{
    /// <summary>
    /// An NBA first-round draft pick's contract, paid from the rookie scale.
    /// </summary>
    public class Contrat_Rookie_scale : ContratJoueurNBA
    {
        public Contrat_Rookie_scale()
        {
            TypeContrat = (byte)LibMETIER.Contrats.TypeContrat.NBA_Rookie;
        }
    }
}
