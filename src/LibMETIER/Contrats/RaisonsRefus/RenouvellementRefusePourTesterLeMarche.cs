namespace LibMETIER.Contrats.RaisonsRefus
{
    /// <summary>
    /// The player turns down his club's renewal to see what other clubs offer.
    /// </summary>
    public class RenouvellementRefusePourTesterLeMarche : RaisonRefus
    {
    }
}
