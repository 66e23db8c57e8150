/*
 * Keeps the loaded continents in one public static list shared across the program.
 */
using System.Collections.Generic;
using LibMETIER.Geographie;

namespace LibMEMOIRE.Geographie
{
    /// <summary>Continents (STA_continent) in memory.</summary>
    public static class Continents_Memoire
    {
        public static List<Continent> ListeContinents = new List<Continent>();
    }
}
