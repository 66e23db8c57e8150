using LibMETIER.Calendrier;

namespace LibMETIER.Matchs
{
    /// <summary>
    /// One match handed to the simulation thread of the day.
    /// </summary>
    public class ParametresThreadSimulations
    {
        public CalendrierMatch _cm;

        public ParametresThreadSimulations(CalendrierMatch cm)
        {
            _cm = cm;
        }
    }
}
