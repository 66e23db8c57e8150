namespace LibMETIER.Contrats.ContratsNBA
{
    /// <summary>
    /// An NBA contract offered to a player who already played in the league.
    /// </summary>
    public class Contrat_Normal_AncienJoueur : ContratJoueurNBA
    {
        public Contrat_Normal_AncienJoueur()
        {
            TypeContrat = (byte)LibMETIER.Contrats.TypeContrat.NBA_Normal;
        }
    }
}
