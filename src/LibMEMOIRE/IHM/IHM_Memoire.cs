using System;
using System.Collections.Generic;
using LibMETIER.Messagerie;
using LibMETIER.Simulations;

namespace LibMEMOIRE.IHM
{
    /// <summary>What the simulation leaves for the screens: ticker items, tolerated messages, refresh flags, controls to show.</summary>
    public static class IHM_Memoire
    {
        /// <summary>Number of ticker buckets: one per priority, 0 to 10.</summary>
        public const int NOMBRE_PRIORITES = 11;

        /// <summary>Ticker items waiting to be shown, one bucket per priority (index = SimulationInformation.Priorite).</summary>
        public static readonly List<SimulationInformation>[] InformationsSimulees = CreerLesPriorites();

        /// <summary>Important messages the user chose to leave unread without stopping the simulation.</summary>
        public static List<MessageEmail> ListeDesMessagesToleres = new List<MessageEmail>();

        /// <summary>1 when the league view must be refreshed.</summary>
        public static byte Ligue_a_change;

        /// <summary>1 when the calendar view must be refreshed.</summary>
        public static byte Calendrier_a_change;

        /// <summary>1 when the ranking of the player's league must be refreshed.</summary>
        public static byte Classement_a_change;

        /// <summary>Screens to open, in request order: control name and its argument (an id, a match...).</summary>
        public static readonly List<Tuple<string, object>> ControlesAAfficher = new List<Tuple<string, object>>();

        public static void AjouterUnControleAAfficher(string nomControle, object argument)
        {
            lock (ControlesAAfficher)
            {
                ControlesAAfficher.Add(new Tuple<string, object>(nomControle, argument));
            }
        }

        /// <summary>Snapshot of the screens still waiting to be shown.</summary>
        public static List<Tuple<string, object>> GetControlesAAfficher()
        {
            lock (ControlesAAfficher)
            {
                return new List<Tuple<string, object>>(ControlesAAfficher);
            }
        }

        private static List<SimulationInformation>[] CreerLesPriorites()
        {
            var buckets = new List<SimulationInformation>[NOMBRE_PRIORITES];
            for (int i = 0; i < buckets.Length; i++) buckets[i] = new List<SimulationInformation>();
            return buckets;
        }
    }
}
