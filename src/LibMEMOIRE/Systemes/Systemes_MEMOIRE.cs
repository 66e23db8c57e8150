/*
 * Keeps the loaded plays library in one static list shared by every caller.
 */
using System.Collections.Generic;
using LibMETIER.Systemes;

namespace LibMEMOIRE.Systemes
{
    /// <summary>The plays library in memory.</summary>
    public static class Systemes_MEMOIRE
    {
        public static List<DatabaseSystem> SystemesEnMemoire = new List<DatabaseSystem>();
    }
}
