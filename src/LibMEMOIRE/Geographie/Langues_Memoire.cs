/*
 * Keeps the loaded languages in one public static list shared across the program.
 */
using System.Collections.Generic;
using LibMETIER.Geographie;

namespace LibMEMOIRE.Geographie
{
    /// <summary>Languages (DYN_langue) in memory.</summary>
    public static class Langues_Memoire
    {
        public static List<Langue> ListeLangues = new List<Langue>();
    }
}
