namespace LibMETIER.Contrats.ContratsNBA
{
    /// <summary>
    /// A player contract in the NBA-style league, signed under the salary-cap rules.
    /// </summary>
    public class ContratJoueurNBA : ContratJoueur
    {
    }
}
