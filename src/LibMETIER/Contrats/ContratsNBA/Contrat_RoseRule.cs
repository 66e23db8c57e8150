namespace LibMETIER.Contrats.ContratsNBA
{
    /// <summary>
    /// An NBA rookie-scale extension for an outstanding young player (Rose rule).
    /// </summary>
    public class Contrat_RoseRule : ContratJoueurNBA
    {
        public Contrat_RoseRule()
        {
            TypeContrat = (byte)LibMETIER.Contrats.TypeContrat.NBA_Rose;
        }
    }
}
