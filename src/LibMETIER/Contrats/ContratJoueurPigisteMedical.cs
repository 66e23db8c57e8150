namespace LibMETIER.Contrats
{
    /// <summary>
    /// A short contract signed to replace an injured player (contract type PigisteMedical).
    /// </summary>
    public class ContratJoueurPigisteMedical : ContratJoueurSimple
    {
        /// <summary>Id of the injured player being replaced.</summary>
        public int IdJoueurBlesse { get; set; }

        public ContratJoueurPigisteMedical()
        {
            TypeContrat = (byte)LibMETIER.Contrats.TypeContrat.PigisteMedical;
        }
    }
}
