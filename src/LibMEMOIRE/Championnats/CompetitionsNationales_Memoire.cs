using System.Collections;
using System.Collections.Generic;
using LibMEMOIRE.Partie;
using LibMETIER.Competitions.Nationales;

namespace LibMEMOIRE.Championnats
{
    /// <summary>International competitions in memory (DYN_championnat_international) with the id → list index map.</summary>
    public static class CompetitionsNationales_Memoire
    {
        public static List<CompetitionInternationale> ListeCompetitionsInternationales = new List<CompetitionInternationale>();

        /// <summary>Competition id → index in ListeCompetitionsInternationales.</summary>
        public static Hashtable CorrespondanceIdCompetitionsInternationales = new Hashtable();

        /// <summary>Id of an international competition drawn at random, 0 when none is loaded.</summary>
        public static int RechercherCompetitionAuHasard()
        {
            var competitions = ListeCompetitionsInternationales;
            if (competitions == null || competitions.Count == 0) return 0;
            return competitions[Partie_Memoire.random.Next(0, competitions.Count)].Id;
        }
    }
}
