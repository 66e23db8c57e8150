using System;

namespace LibCONSTANTES.Contrats
{
    /// <summary>Contract rules: default transfer windows, promised playing time, budget-based recruitment level.</summary>
    public static class Contrats_CONSTANTES
    {
        // Only the day and month of these dates are used. The default main window runs from the summer
        // start to the winter end; the late window (at most 2 signings) from the winter start to 30 June.
        /// <summary>Opening of the default main window (1 July).</summary>
        public static readonly DateTime DateDebutRecrutementEstival = new DateTime(2000, 7, 1);
        /// <summary>Opening of the default late window (1 February).</summary>
        public static readonly DateTime DateDebutRecrutementHivernal = new DateTime(2000, 2, 1);
        /// <summary>Close of the default main window (31 January).</summary>
        public static readonly DateTime DateFinRecrutementHivernal = new DateTime(2000, 1, 31);

        /// <summary>Minutes per match that a contract promise (ContratJoueur.Promesse, 1 to 6) guarantees; 0 for no promise.</summary>
        public static int RechercherLeNombreDeMinutesPromises(byte promesse)
        {
            switch (promesse)
            {
                case 1: return 5;
                case 2: return 10;
                case 3: return 15;
                case 4: return 20;
                case 5: return 28;
                case 6: return 34;
                default: return 0;
            }
        }

        /// <summary>Reputation (0-100) of the professional level a club can recruit from with this initial budget.</summary>
        public static int RechercherReputationRecrutementFromBudget(double budget_initial)
        {
            if (budget_initial >= 40000000) return 95;
            if (budget_initial >= 20000000) return 85;
            if (budget_initial >= 10000000) return 75;
            if (budget_initial >= 5000000) return 65;
            if (budget_initial >= 2000000) return 55;
            if (budget_initial >= 1000000) return 45;
            if (budget_initial >= 500000) return 35;
            if (budget_initial >= 200000) return 25;
            return 15;
        }
    }
}
