using System.Collections.Generic;

namespace LibMEMOIRE.Championnats
{
    /// <summary>What the match simulation keeps between matches.</summary>
    public static class Simulations_MEMOIRE
    {
        /// <summary>Ids of the competitions the user's teams play in (they get the full simulation).</summary>
        public static List<int> ListeDesCompetitionsDansLesquellesNotreEquipeEstEngagee = new List<int>();
    }
}
