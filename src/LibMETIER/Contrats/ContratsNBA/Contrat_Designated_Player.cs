namespace LibMETIER.Contrats.ContratsNBA
{
    /// <summary>
    /// An NBA extension for the team's designated player.
    /// </summary>
    public class Contrat_Designated_Player : ContratJoueurNBA
    {
        public Contrat_Designated_Player()
        {
            TypeContrat = (byte)LibMETIER.Contrats.TypeContrat.NBA_Designed;
        }
    }
}
