using System.Collections.Generic;
using LibMETIER.Tutoriels;

namespace LibMEMOIRE.Tutoriels
{
    /// <summary>Tutorials in memory; null until loaded (pages then have no tutorial).</summary>
    public static class Tutoriels_Memoire
    {
        public static List<Tutoriel> _listeTutorielsMemoire;
    }
}
