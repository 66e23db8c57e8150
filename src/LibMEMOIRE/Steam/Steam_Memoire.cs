namespace LibMEMOIRE.Steam
{
    /// <summary>Outcome of the Steam start-up check.</summary>
    public static class Steam_Memoire
    {
        public static bool IsJeuSteamInitialized;

        /// <summary>Set when the start-up check finds a tampered install.</summary>
        public static bool IsJeuSteamCrackedInitialized;
    }
}
