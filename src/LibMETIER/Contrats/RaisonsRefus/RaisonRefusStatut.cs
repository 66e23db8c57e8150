namespace LibMETIER.Contrats.RaisonsRefus
{
    /// <summary>
    /// The squad role offered is too low for the player.
    /// </summary>
    [System.Serializable]
    public class RaisonRefusStatut : RaisonRefus
    {
        public RaisonRefusStatut(byte importance) : base(importance)
        {
        }
    }
}
