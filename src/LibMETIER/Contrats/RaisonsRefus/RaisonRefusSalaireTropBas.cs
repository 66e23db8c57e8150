namespace LibMETIER.Contrats.RaisonsRefus
{
    /// <summary>
    /// The salary offered is below what the player asks.
    /// </summary>
    [System.Serializable]
    public class RaisonRefusSalaireTropBas : RaisonRefus
    {
        public RaisonRefusSalaireTropBas(byte importance) : base(importance)
        {
        }
    }
}
