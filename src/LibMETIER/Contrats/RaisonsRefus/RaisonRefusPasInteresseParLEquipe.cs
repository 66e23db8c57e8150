namespace LibMETIER.Contrats.RaisonsRefus
{
    /// <summary>
    /// The team itself does not attract the player.
    /// </summary>
    [System.Serializable]
    public class RaisonRefusPasInteresseParLEquipe : RaisonRefus
    {
        public RaisonRefusPasInteresseParLEquipe(byte importance) : base(importance)
        {
        }
    }
}
