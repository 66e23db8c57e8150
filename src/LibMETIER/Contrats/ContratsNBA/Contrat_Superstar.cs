namespace LibMETIER.Contrats.ContratsNBA
{
    /// <summary>
    /// An NBA contract for a star, a raise on his previous salary.
    /// </summary>
    public class Contrat_Superstar : ContratJoueurNBA
    {
        public Contrat_Superstar()
        {
            TypeContrat = (byte)LibMETIER.Contrats.TypeContrat.NBA_Superstar;
        }
    }
}
