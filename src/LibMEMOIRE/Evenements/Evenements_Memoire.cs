using System.Collections.Generic;
using LibMETIER.Evenements;

namespace LibMEMOIRE.Evenements
{
    /// <summary>Scheduled game events (DYN_evenement) in memory.</summary>
    public static class Evenements_Memoire
    {
        public static List<IEvenement> ListeEvenements = new List<IEvenement>();
    }
}
