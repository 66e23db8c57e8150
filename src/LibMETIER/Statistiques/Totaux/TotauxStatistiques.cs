/*
 * Base class for leader boards of cumulated totals in one competition and phase, holding one list
 * of (player, total) pairs per statistic. Derived classes choose through the constructor whether
 * every list starts empty or stays null until assigned.
 */
using System.Collections.Generic;

namespace LibMETIER.Statistiques.Totaux
{
    /// <summary>
    /// Leader boards of cumulated totals (player id, total) for one competition and phase (255: all phases).
    /// </summary>
    public abstract class TotauxStatistiques
    {
        public int IdCompetition { get; set; }
        public int IdPhase { get; set; }
        public List<TupleStatJoueur> MatchsJoues { get; set; }
        /// <summary>
        /// Time played, counted in seconds.
        /// </summary>
        public List<TupleStatJoueur> NbSecondes { get; set; }
        public List<TupleStatJoueur> NbPoints { get; set; }
        public List<TupleStatJoueur> NbTirsTentes { get; set; }
        public List<TupleStatJoueur> NbTirsReussis { get; set; }
        public List<TupleStatJoueur> Nb3ptsTentes { get; set; }
        public List<TupleStatJoueur> Nb3ptsReussis { get; set; }
        public List<TupleStatJoueur> NbLfTentes { get; set; }
        public List<TupleStatJoueur> NbLfReussis { get; set; }
        /// <summary>
        /// A board of its own, not derived from the offensive and defensive boards.
        /// </summary>
        public List<TupleStatJoueur> NbRebonds { get; set; }
        public List<TupleStatJoueur> NbRebondsOffensifs { get; set; }
        public List<TupleStatJoueur> NbRebondsDefensifs { get; set; }
        public List<TupleStatJoueur> NbPasses { get; set; }
        public List<TupleStatJoueur> NbInterceptions { get; set; }
        public List<TupleStatJoueur> NbContres { get; set; }
        public List<TupleStatJoueur> NbBallesPerdues { get; set; }
        public List<TupleStatJoueur> NbFautes { get; set; }
        public List<TupleStatJoueur> NbFautesProvoquees { get; set; }

        /// <summary>With initialiserLesListes every board starts empty instead of null.</summary>
        protected TotauxStatistiques(int idCompetition, int idPhase, bool initialiserLesListes)
        {
            IdCompetition = idCompetition;
            IdPhase = idPhase;
            // Without initialisation every list stays null, so each must be assigned before it is
            // read or added to.
            if (!initialiserLesListes)
                return;
            // Each board gets its own new empty list.
            MatchsJoues = new List<TupleStatJoueur>();
            NbSecondes = new List<TupleStatJoueur>();
            NbPoints = new List<TupleStatJoueur>();
            NbTirsTentes = new List<TupleStatJoueur>();
            NbTirsReussis = new List<TupleStatJoueur>();
            Nb3ptsTentes = new List<TupleStatJoueur>();
            Nb3ptsReussis = new List<TupleStatJoueur>();
            NbLfTentes = new List<TupleStatJoueur>();
            NbLfReussis = new List<TupleStatJoueur>();
            NbRebonds = new List<TupleStatJoueur>();
            NbRebondsOffensifs = new List<TupleStatJoueur>();
            NbRebondsDefensifs = new List<TupleStatJoueur>();
            NbPasses = new List<TupleStatJoueur>();
            NbInterceptions = new List<TupleStatJoueur>();
            NbContres = new List<TupleStatJoueur>();
            NbBallesPerdues = new List<TupleStatJoueur>();
            NbFautes = new List<TupleStatJoueur>();
            NbFautesProvoquees = new List<TupleStatJoueur>();
        }
    }
}
