using System.Collections;
using System.Collections.Generic;
using LibMETIER.Equipes.Clubs;

namespace LibMEMOIRE.Equipes
{
    /// <summary>Club teams in memory with the id → list index map (slot 0 is a placeholder team, id 0).</summary>
    public static class EquipesClubs_Memoire
    {
        public static List<EquipeClub> ListeEquipe = new List<EquipeClub>();

        /// <summary>Team id → index in ListeEquipe.</summary>
        public static Hashtable CorrespondanceIdEquipe = new Hashtable();
    }
}
