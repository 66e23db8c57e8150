using LibMETIER.Contrats.RaisonsRefus;

namespace LibMETIER.Contrats
{
    /// <summary>
    /// The coach or staff member does not want the job offered.
    /// </summary>
    [System.Serializable]
    public class RaisonRefusPasInteresseParLeJob : RaisonRefus
    {
        public RaisonRefusPasInteresseParLeJob(byte importance) : base(importance)
        {
        }
    }
}
