namespace LibMETIER.Contrats.RaisonsRefus
{
    /// <summary>
    /// The team itself does not attract the player.
    /// </summary>
    public class RaisonRefusPasInteresseParLEquipe : RaisonRefus
    {
        public RaisonRefusPasInteresseParLEquipe(byte importance) : base(importance)
        {
        }
    }
}
