namespace LibCONSTANTES
{
    /// <summary>How a competition's matches are simulated (Competition.TypeDeSimulation; 0 = not playable, nothing simulated).</summary>
    public static class SimulationBooleen
    {
        /// <summary>Full match simulation.</summary>
        public const byte Rapide = 1;
        /// <summary>Score only; full simulation anyway in the user's competitions.</summary>
        public const byte ByPoints = 2;
        /// <summary>Quick score-only simulation.</summary>
        public const byte ByPointsRapide = 3;
        /// <summary>No simulation, the standings and matchday are still updated.</summary>
        public const byte Defaite = 4;
    }
}
