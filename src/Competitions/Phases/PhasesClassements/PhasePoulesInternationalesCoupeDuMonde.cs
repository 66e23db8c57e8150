using LibCONSTANTES.Competitions;
using LibDAO.Competitions;
using LibMEMOIRE.Partie;
using LibMETIER.Calendrier;
using LibMETIER.Competitions;
using LibMETIER.Competitions.Nationales;
using LibMETIER.Competitions.Phases;
using LibMETIER.Equipes;
using LibMETIER.Evenements;
using LibMETIER.Joueurs;
using LibSVC.Competitions.Clubs;
using LibSVC.Competitions.Nationales;
using LibSVC.Equipes;
using LibTRANSVERSE;
using LibTRANSVERSE.Helper;
using System.Data.SQLite;
using LibLOCA;

namespace LibSVC.Competitions.Phases.PhasesClassements
{
    /// <summary>
    /// Classe PhasePoulesInternationalesCoupeDuMonde
    /// </summary>
    public class PhasePoulesInternationalesCoupeDuMonde : PhasePoulesInternationales
    {



        #region Constructeurs

        /// <summary>
        /// Constructeur
        /// </summary>
        /// <param name="r"></param>
        public PhasePoulesInternationalesCoupeDuMonde(SQLiteDataReader r) : base(r) { }


        #endregion Constructeurs



    }
}
