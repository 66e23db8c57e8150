using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Text.RegularExpressions;
using LibBDD;

namespace LibDAO
{
    /// <summary>
    /// Runs parameterised SQL on the current career's connection (opened and closed as Connexion_Bdd says).
    /// Parameters are given as name/value pairs: "@id", 12, "@nom", "x".
    /// </summary>
    internal static class RequetesDAO
    {
        /// <summary>Runs an action on the shared connection, closing it afterwards when this call opened it.</summary>
        public static T Executer<T>(Func<SQLiteConnection, T> action)
        {
            DatabaseInfos infos = Connexion_Bdd.getCurrentSQLiteConnection();
            try
            {
                return action(infos.Item1);
            }
            finally
            {
                if (infos.Item2)
                    Connexion_Bdd.resetCurrentSQLiteConnection();
            }
        }

        public static SQLiteCommand Commande(SQLiteConnection connexion, string sql, object[] parametres)
        {
            var cmd = new SQLiteCommand(sql, connexion);
            // Only the parameters that the statement names are bound, so one set can serve several statements.
            for (int i = 0; i + 1 < parametres.Length; i += 2)
            {
                string nom = (string)parametres[i];
                if (Regex.IsMatch(sql, Regex.Escape(nom) + @"\b"))
                    cmd.Parameters.AddWithValue(nom, Valeur(parametres[i + 1]));
            }
            return cmd;
        }

        // Booleans are stored as 0/1 and dates as seconds (DateVersEntier).
        private static object Valeur(object valeur)
        {
            if (valeur is bool b)
                return b ? 1 : 0;
            if (valeur is DateTime d)
                return DateVersEntier(d);
            return valeur ?? DBNull.Value;
        }

        public static List<T> Lire<T>(string sql, Func<SQLiteDataReader, T> lecteur, params object[] parametres)
        {
            return Executer(cnx => Lire(cnx, sql, lecteur, parametres));
        }

        public static List<T> Lire<T>(SQLiteConnection connexion, string sql, Func<SQLiteDataReader, T> lecteur, params object[] parametres)
        {
            var liste = new List<T>();
            using (SQLiteCommand cmd = Commande(connexion, sql, parametres))
            using (SQLiteDataReader reader = cmd.ExecuteReader())
            {
                while (reader.Read())
                    liste.Add(lecteur(reader));
            }
            return liste;
        }

        /// <summary>First row read, or default when none.</summary>
        public static T LireUn<T>(string sql, Func<SQLiteDataReader, T> lecteur, params object[] parametres)
        {
            List<T> liste = Lire(sql, lecteur, parametres);
            return liste.Count > 0 ? liste[0] : default(T);
        }

        public static object Scalaire(string sql, params object[] parametres)
        {
            return Executer(cnx =>
            {
                using (SQLiteCommand cmd = Commande(cnx, sql, parametres))
                    return cmd.ExecuteScalar();
            });
        }

        /// <summary>Scalar read as an int, 0 for NULL or no row.</summary>
        public static int Entier(string sql, params object[] parametres)
        {
            object valeur = Scalaire(sql, parametres);
            return valeur == null || valeur == DBNull.Value ? 0 : Convert.ToInt32(valeur);
        }

        public static double Reel(string sql, params object[] parametres)
        {
            object valeur = Scalaire(sql, parametres);
            return valeur == null || valeur == DBNull.Value ? 0 : Convert.ToDouble(valeur);
        }

        public static int Ecrire(string sql, params object[] parametres)
        {
            return Executer(cnx => Ecrire(cnx, sql, parametres));
        }

        public static int Ecrire(SQLiteConnection connexion, string sql, params object[] parametres)
        {
            using (SQLiteCommand cmd = Commande(connexion, sql, parametres))
                return cmd.ExecuteNonQuery();
        }

        /// <summary>Runs an INSERT and returns the rowid of the new row.</summary>
        public static int Inserer(string sql, params object[] parametres)
        {
            return Executer(cnx => Inserer(cnx, sql, parametres));
        }

        public static int Inserer(SQLiteConnection connexion, string sql, params object[] parametres)
        {
            using (SQLiteCommand cmd = Commande(connexion, sql, parametres))
            {
                cmd.ExecuteNonQuery();
                return (int)connexion.LastInsertRowId;
            }
        }

        /// <summary>Runs several writes in one transaction (joining the current one if any).</summary>
        public static void EnTransaction(Action<SQLiteConnection> action)
        {
            SQLiteTransaction transaction = Connexion_Bdd.CommencerTransaction();
            try
            {
                action(transaction.Connection);
            }
            finally
            {
                Connexion_Bdd.CommiterTransaction(transaction);
            }
        }

        /// <summary>Dates are stored as seconds (LibMETIER.Dates.DateMetier), as the first-commit SQL stores them.</summary>
        public static int DateVersEntier(DateTime date)
        {
            return LibMETIER.Dates.DateMetier.RechercherNombreSecondesDansLaDate(date);
        }

        /// <summary>Seconds column to a date (DateTime.MinValue for 0 or NULL).</summary>
        public static DateTime Date(object valeur)
        {
            if (valeur == null || valeur == DBNull.Value)
                return DateTime.MinValue;
            int v = Convert.ToInt32(valeur);
            if (v <= 0)
                return DateTime.MinValue;
            return LibMETIER.Dates.DateMetier.RechercherDateDepuisSecondes(v);
        }

        /// <summary>Date held in three columns (day, month, year), DateTime.MinValue when the year is 0.</summary>
        public static DateTime Date(object jour, object mois, object annee)
        {
            int a = Convert.ToInt32(annee);
            if (a <= 0)
                return DateTime.MinValue;
            int m = Math.Min(12, Math.Max(1, Convert.ToInt32(mois)));
            int j = Math.Min(DateTime.DaysInMonth(a, m), Math.Max(1, Convert.ToInt32(jour)));
            return new DateTime(a, m, j);
        }

        public static bool Booleen(object valeur)
        {
            return valeur != DBNull.Value && Convert.ToInt32(valeur) != 0;
        }

        /// <summary>"@p0, @p1, ..." for an IN list, with the values appended to <paramref name="parametres"/>.</summary>
        public static string ListeIn<T>(IEnumerable<T> valeurs, string prefixe, List<object> parametres)
        {
            var noms = new List<string>();
            int i = 0;
            foreach (T valeur in valeurs)
            {
                string nom = "@" + prefixe + i++;
                noms.Add(nom);
                parametres.Add(nom);
                parametres.Add(valeur);
            }
            return noms.Count == 0 ? "NULL" : string.Join(", ", noms);
        }
    }
}
