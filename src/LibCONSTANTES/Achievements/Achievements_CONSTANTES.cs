using System.IO;
using LibCONSTANTES.Options;

namespace LibCONSTANTES.Achievements
{
    /// <summary>Achievement keys, their resource keys and the local achievements database.</summary>
    public static class Achievements_CONSTANTES
    {
        private const string DOSSIER_ACHIEVEMENTS = "Achievements";
        private const string FICHIER_ACHIEVEMENTS = "success.db";

        /// <summary>Key of the "n league titles in a row" achievement, e.g. CHAMPIONNAT_VICTOIRES_3.</summary>
        public static string GetAchievementRepeat(int nombre_titres)
        {
            return "CHAMPIONNAT_VICTOIRES_" + nombre_titres;
        }

        /// <summary>Resource key of an achievement's name (ACHIEVEMENT_NAME_&lt;key&gt;) or description (ACHIEVEMENT_&lt;key&gt;).</summary>
        public static string GetClePourLaLocalisation(string cle, bool nom)
        {
            return (nom ? "ACHIEVEMENT_NAME_" : "ACHIEVEMENT_") + cle;
        }

        /// <summary>Folder of the local achievements database, under the user's game folder.</summary>
        public static string GetDossierAchievements()
        {
            return Path.Combine(Options_CONSTANTES.dossierMesDocuments, DOSSIER_ACHIEVEMENTS);
        }

        /// <summary>Path of the local achievements database (a copy of Database/success.db).</summary>
        public static string GetLienAchievements()
        {
            return Path.Combine(GetDossierAchievements(), FICHIER_ACHIEVEMENTS);
        }
    }
}
