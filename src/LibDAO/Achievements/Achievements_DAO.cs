using System.Collections.Generic;
using System.Data.SQLite;
using System.Linq;
using LibCONSTANTES.Achievements;
using LibMETIER.Achievements;

namespace LibDAO.Achievements
{
    /// <summary>
    /// The achievements list (table achievement of the player's local copy of success.db, made by
    /// Achievements_SVC.CreerLesAchievementsEnLocal).
    /// </summary>
    public class Achievements_DAO
    {
        public static List<Achievement> RechercherTousLesAchievements()
        {
            return Lire("SELECT * FROM achievement ORDER BY type_achievement, cle", null);
        }

        /// <summary>The achievement of that key (null when unknown).</summary>
        public static Achievement RechercherAchievementDepuisLaCle(string cle)
        {
            return Lire("SELECT * FROM achievement WHERE cle=@cle", cle).FirstOrDefault();
        }

        private static List<Achievement> Lire(string sql, string cle)
        {
            using (var connexion = new SQLiteConnection("Data Source=" + Achievements_CONSTANTES.GetLienAchievements() + ";Version=3;"))
            {
                connexion.Open();
                return Requete.Lire(sql, new { cle = cle ?? string.Empty }, r => new Achievement(r), connexion);
            }
        }
    }
}
