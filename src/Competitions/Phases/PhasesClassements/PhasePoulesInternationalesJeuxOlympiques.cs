using LibMEMOIRE.Partie;
using LibMETIER.Calendrier;
using LibMETIER.Competitions;
using LibMETIER.Competitions.Nationales;
using LibSVC.Competitions.Nationales;
using LibTRANSVERSE.Helper;
using System.Data.SQLite;
using LibLOCA;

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
