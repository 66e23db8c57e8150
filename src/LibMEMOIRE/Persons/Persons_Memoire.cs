using System.Collections;
using System.Collections.Generic;
using System.Linq;
using LibMETIER.Persons;

namespace LibMEMOIRE.Persons
{
    /// <summary>Coaches and staff in memory, the id → list index map, and the free agents (no club and no national team).</summary>
    public static class Persons_Memoire
    {
        public static List<Person> ListPersons = new List<Person>();

        /// <summary>Person id → index in ListPersons.</summary>
        public static Hashtable CorrespondanceIdPersons = new Hashtable();

        private static readonly object _verrou = new object();
        private static readonly List<Person> _freeAgents = new List<Person>();
        private static readonly List<Person> _coachesFreeAgents = new List<Person>();

        /// <summary>Empties the free-agent lists (before the persons are loaded again).</summary>
        public static void InitFreeAgentLists()
        {
            lock (_verrou)
            {
                _freeAgents.Clear();
                _coachesFreeAgents.Clear();
            }
        }

        /// <summary>Adds the person once; those who want a head or assistant coach job also go to the coaches list.</summary>
        public static void AddFreeAgent(Person person)
        {
            if (person == null) return;
            lock (_verrou)
            {
                if (_freeAgents.Contains(person)) return;
                _freeAgents.Add(person);
                if (EstCoach(person)) _coachesFreeAgents.Add(person);
            }
        }

        public static void RemoveFreeAgent(Person person)
        {
            if (person == null) return;
            lock (_verrou)
            {
                _freeAgents.Remove(person);
                _coachesFreeAgents.Remove(person);
            }
        }

        /// <summary>A copy of the free coaches, retired ones left out.</summary>
        public static List<Person> GetCoachesFreeAgents()
        {
            lock (_verrou)
            {
                return _coachesFreeAgents.Where(u => u.Retraite == 0).ToList();
            }
        }

        // Same test as the coach offers (ContratChoixCoachInternational): a preference above 1 means the job interests the person.
        private static bool EstCoach(Person person) =>
            person.JobPreferences != null && (person.JobPreferences.PreferenceCoach > 1 || person.JobPreferences.PreferenceAssistantCoach > 1);
    }
}
