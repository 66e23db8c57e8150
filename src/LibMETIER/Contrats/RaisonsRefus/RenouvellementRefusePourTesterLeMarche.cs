namespace LibMETIER.Contrats.RaisonsRefus
{
    /// <summary>
    /// The player turns down his club's renewal to see what other clubs offer.
    /// </summary>
    [System.Serializable]
    public class RenouvellementRefusePourTesterLeMarche : RaisonRefus
    {
    }
}
