using System;

namespace LibMETIER.Online.OffLineStorage
{
    /// <summary>
    /// Pending "career loaded" request.
    /// </summary>
    [Serializable]
    public class ChargerPartie : InformationEchouee
    {
        public string nomPartie;
        /// <summary>
        /// Start time is kept as a string; no format is enforced here.
        /// </summary>
        public string date_start;

        public ChargerPartie(string nomPartie, string date_start)
        {
            this.nomPartie = nomPartie;
            this.date_start = date_start;
        }
    }
}
