using System;
using System.Data.SQLite;
using LibBDD;

namespace LibDAO
{
    /// <summary>
    /// Data kept for the whole game rather than a career (tutorials, plays): the loaded career's database, or the
    /// reference database BM_database when no career is loaded.
    /// </summary>
    internal static class BaseCourante
    {
        public static T Executer<T>(Func<SQLiteConnection, T> action)
        {
            if (!Connexion_Bdd.IsPartieLoaded())
            {
                using (SQLiteConnection connexion = Connexion_Bdd.Provisoire("BM_database"))
                    return action(connexion);
            }
            return Requete.Executer(action);
        }
    }
}
