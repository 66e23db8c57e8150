using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using LibBDD;

namespace LibDAO
{
    /// <summary>
    /// Runs one SQL statement on the current save (or on a given connection). Parameters come from the properties of
    /// an object (new { id = 3 } gives @id); an int list property expands "@ids" to "@ids0,@ids1,..." (for IN lists).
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

        private static T Executer<T>(SQLiteConnection connexion, string sql, object parametres, Func<SQLiteCommand, T> action)
        {
            DatabaseInfos infos = connexion == null ? Connexion_Bdd.getCurrentSQLiteConnection() : null;
            try
            {
                using (var cmd = new SQLiteCommand(connexion ?? infos.Item1))
                {
                    cmd.CommandText = Preparer(cmd, sql, parametres);
                    return action(cmd);
                }
            }
            finally
            {
                if (infos != null && infos.Item2)
                    Connexion_Bdd.resetCurrentSQLiteConnection();
            }
        }

        private static string Preparer(SQLiteCommand cmd, string sql, object parametres)
        {
            if (parametres == null)
                return sql;
            foreach (PropertyInfo propriete in parametres.GetType().GetProperties())
            {
                string nom = "@" + propriete.Name;
                object valeur = propriete.GetValue(parametres);
                if (valeur is IEnumerable liste && !(valeur is string))
                {
                    List<object> valeurs = liste.Cast<object>().ToList();
                    var noms = new List<string>();
                    for (int i = 0; i < valeurs.Count; i++)
                    {
                        noms.Add(nom + i);
                        cmd.Parameters.AddWithValue(nom + i, valeurs[i]);
                    }
                    // an empty list gives "IN (NULL)", which matches nothing
                    sql = Regex.Replace(sql, Regex.Escape(nom) + @"\b", noms.Count > 0 ? string.Join(",", noms) : "NULL");
                }
                else
                {
                    cmd.Parameters.AddWithValue(nom, valeur is DateTime date ? LibMETIER.Dates.DateMetier.RechercherNombreSecondesDansLaDate(date) : valeur ?? DBNull.Value);
                }
            }
            return sql;
        }
    }
}
