using System.Collections.Generic;
using System.Linq;

namespace LibMEMOIRE.Championnats
{
    /// <summary>Per competition: whether its standings must be redone, and the matchdays played whose awards are pending.</summary>
    public static class Competitions_Memoire
    {
        private static readonly object _verrou = new object();
        private static readonly Dictionary<int, bool> _classementsAFaire = new Dictionary<int, bool>();
        private static readonly Dictionary<int, List<CompetitionJourneeARecompenser>> _journeesARecompenser = new Dictionary<int, List<CompetitionJourneeARecompenser>>();

        /// <summary>Forgets every competition (before the competitions are loaded again).</summary>
        public static void InitialiserClassementsAFaire()
        {
            lock (_verrou)
            {
                _classementsAFaire.Clear();
                _journeesARecompenser.Clear();
            }
        }

        /// <summary>Registers a loaded competition, standings up to date and no matchday pending.</summary>
        public static void AjouterChampionnat(int idCompetition)
        {
            lock (_verrou)
            {
                _classementsAFaire[idCompetition] = false;
                if (!_journeesARecompenser.ContainsKey(idCompetition))
                    _journeesARecompenser.Add(idCompetition, new List<CompetitionJourneeARecompenser>());
            }
        }

        /// <summary>A match of the competition was played: its standings must be redone.</summary>
        public static void DemanderAFaireLeClassement(int idCompetition)
        {
            lock (_verrou)
            {
                _classementsAFaire[idCompetition] = true;
            }
        }

        public static bool DoitOnFaireLeClassementDeCetteCompetition(int idCompetition)
        {
            lock (_verrou)
            {
                return _classementsAFaire.TryGetValue(idCompetition, out bool aFaire) && aFaire;
            }
        }

        public static void LeClassementAEteFait(int idCompetition)
        {
            lock (_verrou)
            {
                if (_classementsAFaire.ContainsKey(idCompetition)) _classementsAFaire[idCompetition] = false;
            }
        }

        /// <summary>Records that a matchday of a phase was played (once per matchday and phase) so its awards get generated.</summary>
        public static void SetJourneeChampionnat(int idCompetition, int journee, int idPhase)
        {
            lock (_verrou)
            {
                if (!_journeesARecompenser.TryGetValue(idCompetition, out var journees))
                {
                    journees = new List<CompetitionJourneeARecompenser>();
                    _journeesARecompenser.Add(idCompetition, journees);
                }
                if (!journees.Any(u => u.Journee == journee && u.IdPhase == idPhase))
                    journees.Add(new CompetitionJourneeARecompenser(journee, idPhase));
            }
        }

        /// <summary>The competition's pending matchdays: the stored list itself (SetRecompensesFaites removes from it); null for an unknown competition.</summary>
        public static List<CompetitionJourneeARecompenser> RechercherLesJourneesPhaseChampionnat(int idCompetition)
        {
            lock (_verrou)
            {
                return _journeesARecompenser.TryGetValue(idCompetition, out var journees) ? journees : null;
            }
        }

        /// <summary>The matchday's awards were given: it leaves the pending list.</summary>
        public static void SetRecompensesFaites(int idCompetition, int journee, int idPhase)
        {
            lock (_verrou)
            {
                if (_journeesARecompenser.TryGetValue(idCompetition, out var journees))
                    journees.RemoveAll(u => u.Journee == journee && u.IdPhase == idPhase);
            }
        }
    }
}
