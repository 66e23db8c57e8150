using LibMEMOIRE.Partie;
using LibSVC.Evenements;
using LibSVC.Geographie;
using LibTRANSVERSE.Helper;
using System;
using System.Data.SQLite;
using System.Linq;

namespace LibSVC.Competitions.Phases.PhasesClassements
{
    public class Phase2N1France : PhasePoules
    {
        private int _nombreConference = 2;
        public Phase2N1France(SQLiteDataReader r) : base(r)
        {
        }

        public override int RechercherLeNombreDeJourneesTotalesDansLaPhase()
        {
            int total = 0;
            // Brackets with IndexMatch 1 count the teams in one group. For example, 8 such
            // brackets with _nombreMatchs 2 give (8-1)*2 = 14 matchdays.
            total = (_listeBrackets.Where(u => u.IndexMatch == 1).Count() - 1) * _nombreMatchs;

            return total;
        }
    }
}
