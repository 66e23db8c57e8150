/*
 * Keeps the loaded countries in one public static list shared program-wide.
 */
using System.Collections.Generic;
using LibMETIER.Geographie;

namespace LibMEMOIRE.Geographie
{
    /// <summary>Countries (DYN_pays) in memory.</summary>
    public static class Pays_Memoire
    {
        public static List<Pays> ListePays = new List<Pays>();
    }
}
