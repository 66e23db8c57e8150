/*
 * Holds the injury catalogue, which InitialiserListeBlessures swaps in as a new list.
 */
using System.Collections.Generic;
using LibMETIER.Joueurs.Blessures;

namespace LibMEMOIRE.Joueurs
{
    /// <summary>The injury catalogue, read once from the database.</summary>
    public static class Blessures_Memoire
    {
        public static List<Blessure> Blessures = new List<Blessure>();

        public static void InitialiserListeBlessures(IEnumerable<Blessure> blessures)
        {
            // Copying means later additions to the passed sequence never reach the catalogue.
            Blessures = new List<Blessure>(blessures);
        }
    }
}
