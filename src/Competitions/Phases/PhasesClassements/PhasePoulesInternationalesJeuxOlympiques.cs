using LibCONSTANTES.Classements;
using LibMEMOIRE.Partie;
using LibMETIER.Calendrier;
using LibMETIER.Competitions;
using LibMETIER.Competitions.Nationales;
using LibMETIER.Compteurs;
using LibSVC.Competitions.Nationales;
using LibTRANSVERSE.Helper;
using System.Data.SQLite;
using LibLOCA;
using LibSVC.Competitions.Calendriers.DetailCreationJourneeCoupe;
using LibSVC.Competitions.Calendriers;

namespace LibSVC.Competitions.Phases.PhasesClassements
{
    /// <summary>
    /// Classe PhasePoulesInternationalesJeuxOlympiques
    /// </summary>
    public class PhasePoulesInternationalesJeuxOlympiques : PhasePoulesInternationales
    {


        #region Accesseurs

        #endregion Accesseurs

        #region Constructeurs

        /// <summary>
        /// Constructeur
        /// </summary>
        /// <param name="r"></param>
        public PhasePoulesInternationalesJeuxOlympiques(SQLiteDataReader r) : base(r) { }

        #endregion Constructeurs

    }
}
