using LibMETIER.Competitions;

namespace LibCONSTANTES.Calendriers
{
    /// <summary>Season-year helper reached under this name by Classements_SVC; the rule lives in LibSVC.Calculs.</summary>
    public static class Calculs
    {
        /// <summary>First calendar year of the competition's current season (see LibSVC.Calculs.GetAnneeDebut).</summary>
        public static short GetAnneeDebut(Competition competition)
        {
            return LibSVC.Calculs.GetAnneeDebut(competition);
        }
    }
}
