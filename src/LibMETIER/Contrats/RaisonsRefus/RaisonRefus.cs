namespace LibMETIER.Contrats.RaisonsRefus
{
    /// <summary>
    /// A reason why a player or coach turns an offer down, with its weight (up to 255).
    /// </summary>
    [System.Serializable]
    public class RaisonRefus
    {
        /// <summary>How strongly this reason counts in the refusal.</summary>
        public byte Importance { get; set; }

        public RaisonRefus()
        {
        }

        public RaisonRefus(byte importance)
        {
            Importance = importance;
        }
    }
}
