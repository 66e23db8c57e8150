using System.Collections;
using System.Collections.Generic;
using LibMETIER.Competitions.Clubs;

namespace LibMEMOIRE.Championnats
{
    /// <summary>Club competitions in memory (DYN_championnat) with the id → list index map, and the qualification caches.</summary>
    public static class CompetitionsClubs_Memoire
    {
        public static List<CompetitionClub> ListeChampionnatsClubs = new List<CompetitionClub>();

        /// <summary>Competition id → index in ListeChampionnatsClubs.</summary>
        public static Hashtable CorrespondanceChampionnat = new Hashtable();

        /// <summary>Team id → ids of the competitions above its own league it is qualified for; null until computed.</summary>
        public static Dictionary<int, List<int>> TeamsQualifiedForABetterCompetition;

        /// <summary>Competition id → ids of the teams qualified for it; null until computed.</summary>
        public static Dictionary<int, List<int>> CompetitionsListOfQualifiedTeams;

        /// <summary>The better competitions the team plays this season (empty when none or not computed yet).</summary>
        public static List<int> GetGoodCompetitionsPlayedByTheTeam(int idEquipe)
        {
            var qualifications = TeamsQualifiedForABetterCompetition;
            if (qualifications != null && qualifications.TryGetValue(idEquipe, out var competitions))
            {
                return new List<int>(competitions);
            }
            return new List<int>();
        }
    }
}
