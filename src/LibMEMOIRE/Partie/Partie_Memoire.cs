using System;

namespace LibMEMOIRE.Partie
{
    /// <summary>State of the career being played: date, user's coach and teams, career settings (DYN_param_partie).</summary>
    public static class Partie_Memoire
    {
        public static DateTime DateActuelle;

        /// <summary>The one random generator shared by the whole game.</summary>
        public static Random random = new Random();

        /// <summary>Name of the save (database) being played.</summary>
        public static string info_db = string.Empty;

        public static int Coach_id;
        public static int Equipe_id;
        public static int EquipeNationaleId;
        public static int LigueJoueur;

        public static bool EntrainementOn;
        public static bool DisplayImportantMessages;

        /// <summary>Autosave setting: 1 every 15 days, 2 every 30 days, anything else never.</summary>
        public static byte FrequenceAutoSave;
        public static int DaysSinceLastAutoSave;

        public static bool IgnorerOffresClubs;
        public static bool IgnorerOffresInternationales;

        /// <summary>Folder of the mod tied to the career, empty when none.</summary>
        public static string PATH_FOLDER_MODDING = string.Empty;
        public static string ID_MOD = string.Empty;

        public static bool IsDataEditor;

        /// <summary>Set when a contract change asks the screens to refresh.</summary>
        public static bool MiseAJourInterface;
    }
}
