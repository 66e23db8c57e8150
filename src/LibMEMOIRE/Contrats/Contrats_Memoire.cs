using System.Collections.Generic;
using LibMETIER.Contrats;

namespace LibMEMOIRE.Contrats
{
    /// <summary>Working lists of the AI market: teams whose roster changed, teams to analyse, open needs by id.</summary>
    public static class Contrats_Memoire
    {
        private static readonly object _verrou = new object();
        private static Dictionary<int, BesoinJoueurEquipe> _besoins = new Dictionary<int, BesoinJoueurEquipe>();

        /// <summary>Teams whose players changed (signing, release) and whose needs must be updated, each once.</summary>
        public static readonly List<int> ListeDesEquipesAMettreAJour = new List<int>();

        /// <summary>Teams for which a new needs analysis must be created.</summary>
        public static readonly List<int> ListeDesEquipesQuiOntBesoinDUneAnalyse = new List<int>();

        /// <summary>Empties every list (career loaded).</summary>
        public static void InitAllList()
        {
            lock (_verrou)
            {
                ListeDesEquipesAMettreAJour.Clear();
                ListeDesEquipesQuiOntBesoinDUneAnalyse.Clear();
                _besoins = new Dictionary<int, BesoinJoueurEquipe>();
            }
        }

        /// <summary>Queues the team once for a needs update; with demanderUneAnalyse it is also queued once for an analysis.</summary>
        public static void AddDistinctMAJequipeJoueur(int idEquipe, bool demanderUneAnalyse)
        {
            lock (_verrou)
            {
                if (!ListeDesEquipesAMettreAJour.Contains(idEquipe)) ListeDesEquipesAMettreAJour.Add(idEquipe);
                if (demanderUneAnalyse && !ListeDesEquipesQuiOntBesoinDUneAnalyse.Contains(idEquipe)) ListeDesEquipesQuiOntBesoinDUneAnalyse.Add(idEquipe);
            }
        }

        /// <summary>Replaces the open needs (those still searching), keyed by their id.</summary>
        public static void SetAllNeeds(IEnumerable<BesoinJoueurEquipe> besoins)
        {
            var parId = new Dictionary<int, BesoinJoueurEquipe>();
            foreach (var besoin in besoins) parId[besoin.Id] = besoin;
            lock (_verrou)
            {
                _besoins = parId;
            }
        }

        /// <summary>The open need with this id, null when it is not (or no longer) open.</summary>
        public static BesoinJoueurEquipe GetNeed(int idBesoin)
        {
            lock (_verrou)
            {
                return _besoins.TryGetValue(idBesoin, out var besoin) ? besoin : null;
            }
        }
    }
}
