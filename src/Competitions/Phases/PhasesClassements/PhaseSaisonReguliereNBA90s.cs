using LibMETIER.Competitions.Clubs;
using LibMETIER.Evenements;
using LibMEMOIRE.Partie;
using LibSVC.Classements;
using LibSVC.Equipes;
using LibTRANSVERSE.Helper;
using System.Data.SQLite;

namespace LibSVC.Competitions.Phases.PhasesClassements
{
    public class PhaseSaisonReguliereNBA90s : PhaseSaisonReguliereNBA
    {
        public PhaseSaisonReguliereNBA90s(SQLiteDataReader r) : base(r)
        {
        }

        public override int RechercherLeNombreDeJourneesTotalesDansLaPhase()
        {
            // Fixed at 82 matchdays, whatever the team count.
            return 82;
        }

        protected override string GetPathXMLFile(int annee)
        {
            // The suffix is always empty, so every year loads the same 1990–91 file.
            var sup = string.Empty;
            return @"Database/USA_1990_1991/USA" + sup + ".xml";
        }
    }
}
