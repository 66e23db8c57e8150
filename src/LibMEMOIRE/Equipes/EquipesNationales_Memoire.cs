using System.Collections;
using System.Collections.Generic;
using LibMETIER.Equipes.Nationales;

namespace LibMEMOIRE.Equipes
{
    /// <summary>National teams in memory with the id → list index map.</summary>
    public static class EquipesNationales_Memoire
    {
        public static List<EquipeNationale> ListeEquipe = new List<EquipeNationale>();

        /// <summary>Team id → index in ListeEquipe.</summary>
        public static Hashtable CorrespondanceIdEquipe = new Hashtable();
    }
}
