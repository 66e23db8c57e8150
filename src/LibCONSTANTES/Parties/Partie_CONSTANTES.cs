using System;

namespace LibCONSTANTES.Parties
{
    /// <summary>Calendar of a game season.</summary>
    public static class Partie_CONSTANTES
    {
        /// <summary>End of the season (27 June, the day of the end-of-season routine); only day and month are used.</summary>
        public static readonly DateTime DATE_FIN_SAISON = new DateTime(2000, 6, 27);
    }
}
