using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Linq;
using System.Text.RegularExpressions;
using LibBDD;

namespace LibDAO
{
    /// <summary>
    /// Runs one SQL statement on the current save (or on a given connection). Parameters come from the properties of
    /// an object (new { id = 3 } gives @id) or from a name/value dictionary (Parametres); a list property expands
    /// "@ids" to "@ids0,@ids1,..." (for IN lists). Dates are stored as seconds, booleans as 0/1, null as NULL.
    /// </summary>
    internal static class Requete
    {
        public static List<T> Lire<T>(string sql, object parametres, Func<SQLiteDataReader, T> lire, SQLiteConnection connexion = null)
        {
            return Executer(connexion, sql, parametres, cmd =>
            {
                var retour = new List<T>();
                using (SQLiteDataReader reader = cmd.ExecuteReader())
                {
                    while (reader.Read())
                        retour.Add(lire(reader));
                }
                return retour;
            });
        }

        /// <summary>First row read, or default (null) when there is none.</summary>
        public static T Premier<T>(string sql, object parametres, Func<SQLiteDataReader, T> lire, SQLiteConnection connexion = null)
        {
            return Lire(sql, parametres, lire, connexion).FirstOrDefault();
        }

        /// <summary>Value of the first column of the first row, null when there is no row or the value is NULL.</summary>
        public static object Valeur(string sql, object parametres, SQLiteConnection connexion = null)
        {
            return Executer(connexion, sql, parametres, cmd =>
            {
                object valeur = cmd.ExecuteScalar();
                return valeur == DBNull.Value ? null : valeur;
            });
        }

        public static int Entier(string sql, object parametres, SQLiteConnection connexion = null)
        {
            object valeur = Valeur(sql, parametres, connexion);
            return valeur == null ? 0 : Convert.ToInt32(valeur);
        }

        /// <summary>Value of the first column of the first row as a double, 0 when there is no row or the value is NULL.</summary>
        public static double Reel(string sql, object parametres, SQLiteConnection connexion = null)
        {
            object valeur = Valeur(sql, parametres, connexion);
            return valeur == null ? 0 : Convert.ToDouble(valeur);
        }

        public static int Modifier(string sql, object parametres, SQLiteConnection connexion = null)
        {
            return Executer(connexion, sql, parametres, cmd => cmd.ExecuteNonQuery());
        }

        /// <summary>Runs an INSERT and returns the rowid of the new row.</summary>
        public static int Inserer(string sql, object parametres, SQLiteConnection connexion = null)
        {
            return Executer(connexion, sql, parametres, cmd =>
            {
                cmd.ExecuteNonQuery();
                return (int)cmd.Connection.LastInsertRowId;
            });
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

        /// <summary>The parameters of several objects (or dictionaries) in one dictionary, the later ones winning.</summary>
        public static Dictionary<string, object> Parametres(params object[] objets)
        {
            var parametres = new Dictionary<string, object>();
            foreach (object objet in objets)
            {
                foreach (KeyValuePair<string, object> paire in Paires(objet))
                    parametres[paire.Key] = paire.Value;
            }
            return parametres;
        }

        /// <summary>
        /// Dates are stored as seconds (LibMETIER.Dates.DateMetier), as the first-commit SQL stores them; no date
        /// (DateTime.MinValue) is stored as 0, as Date reads it.
        /// </summary>
        public static int DateVersEntier(DateTime date)
        {
            if (date == DateTime.MinValue)
                return 0;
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

        private static T Executer<T>(SQLiteConnection connexion, string sql, object parametres, Func<SQLiteCommand, T> action)
        {
            if (connexion == null)
                return Executer(cnx => Executer(cnx, sql, parametres, action));
            using (var cmd = new SQLiteCommand(connexion))
            {
                cmd.CommandText = Preparer(cmd, sql, parametres);
                return action(cmd);
            }
        }

        private static string Preparer(SQLiteCommand cmd, string sql, object parametres)
        {
            foreach (KeyValuePair<string, object> paire in Paires(parametres))
            {
                string nom = "@" + paire.Key;
                // Only the parameters that the statement names are bound, so one object can serve several statements.
                if (!Regex.IsMatch(sql, Regex.Escape(nom) + @"\b"))
                    continue;
                object valeur = paire.Value;
                if (valeur is IEnumerable liste && !(valeur is string))
                {
                    List<object> valeurs = liste.Cast<object>().ToList();
                    var noms = new List<string>();
                    for (int i = 0; i < valeurs.Count; i++)
                    {
                        noms.Add(nom + i);
                        cmd.Parameters.AddWithValue(nom + i, Convertir(valeurs[i]));
                    }
                    // an empty list gives "IN (NULL)", which matches nothing
                    sql = Regex.Replace(sql, Regex.Escape(nom) + @"\b", noms.Count > 0 ? string.Join(",", noms) : "NULL");
                }
                else
                {
                    cmd.Parameters.AddWithValue(nom, Convertir(valeur));
                }
            }
            return sql;
        }

        /// <summary>Name (without @) and value of each parameter: the entries of a dictionary or the properties of an object.</summary>
        private static IEnumerable<KeyValuePair<string, object>> Paires(object parametres)
        {
            if (parametres == null)
                return Enumerable.Empty<KeyValuePair<string, object>>();
            if (parametres is IDictionary<string, object> dictionnaire)
                return dictionnaire;
            return parametres.GetType().GetProperties().Select(p => new KeyValuePair<string, object>(p.Name, p.GetValue(parametres)));
        }

        // Booleans are stored as 0/1, dates as seconds (DateVersEntier), null as NULL.
        private static object Convertir(object valeur)
        {
            if (valeur is bool b)
                return b ? 1 : 0;
            if (valeur is DateTime d)
                return DateVersEntier(d);
            return valeur ?? DBNull.Value;
        }
    }
}
