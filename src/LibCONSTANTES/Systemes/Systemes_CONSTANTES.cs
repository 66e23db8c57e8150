namespace LibCONSTANTES.Systemes
{
    /// <summary>Plays library folders (set by Systemes_SVC.InitialiserLeDossierDesSystemes) and play vocabulary.</summary>
    public static class Systemes_CONSTANTES
    {
        /// <summary>Plays shipped with the game (&lt;application&gt;/Includes/plays).</summary>
        public static string DOSSIER_SYSTEMES_LOCAL = string.Empty;

        /// <summary>Plays made by the player (&lt;documents folder&gt;/Tactics).</summary>
        public static string DOSSIER_SYSTEMES_LOCAL_CUSTOM = string.Empty;

        /// <summary>How a play ends (DYN_systemes.type); 0 is a plain shot.</summary>
        public enum TypeEndingPlay
        {
            Penetration = 1
        }
    }
}
