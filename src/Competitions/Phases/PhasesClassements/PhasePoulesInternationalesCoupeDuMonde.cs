using LibCONSTANTES.Joueurs;
using LibCONSTANTES.Competitions;
using LibCONSTANTES.Match;
using LibDAO.Competitions;
using LibDAO.Competitions.Phases;
using LibMEMOIRE.Club;
using LibMEMOIRE.Journees;
using LibMEMOIRE.Partie;
using LibMETIER.Calendrier;
using LibMETIER.Competitions;
using LibMETIER.Competitions.Nationales;
using LibMETIER.Competitions.Phases;
using LibMETIER.Equipes;
using LibMETIER.Evenements;
using LibMETIER.Compteurs;
using LibMETIER.Joueurs;
using LibMETIER.Simulation;
using LibSVC.Competitions.Calendriers.DetailCreationJourneeCoupe;
using LibSVC.Competitions.Clubs;
using LibSVC.Competitions.Nationales;
using LibSVC.Equipes;
using LibSVC.Match;
using LibSVC.StatistiquesGlobales;
using LibTRANSVERSE;
using LibTRANSVERSE.CONSTANTES;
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
