/*
 * Reads and writes the game date kept in DYN_date through the connection given by
 * Connexion_Bdd.getCurrentSQLiteConnection. After each call, when the second item of that result
 * is true, the connection is reset.
 */
using System;
using System.Data.SQLite;
using LibBDD;

namespace LibDAO
{
    /// <summary>
    /// The game date of the current career: the single row of DYN_date (date_jour, date_mois, date_annee).
    /// </summary>
    public class Date_DAO
    {
        public void MiseAJourDeLaDate(byte date_jour, byte date_mois, short date_annee)
        {
            DatabaseInfos infos = Connexion_Bdd.getCurrentSQLiteConnection();
            // There is no WHERE clause, so every row of DYN_date gets the new day, month and year.
            using (var cmd = new SQLiteCommand("UPDATE DYN_date SET date_jour=@jour, date_mois=@mois, date_annee=@annee", infos.Item1))
            {
                cmd.Parameters.AddWithValue("@jour", date_jour);
                cmd.Parameters.AddWithValue("@mois", date_mois);
                cmd.Parameters.AddWithValue("@annee", date_annee);
                cmd.ExecuteNonQuery();
            }
            if (infos.Item2)
                Connexion_Bdd.resetCurrentSQLiteConnection();
        }

        /// <summary>The stored date at 01:00, the time that Date_SVC keeps in memory for the game date.</summary>
        public DateTime RecupererLaDate()
        {
            DatabaseInfos infos = Connexion_Bdd.getCurrentSQLiteConnection();
            try
            {
                using (var cmd = new SQLiteCommand("SELECT date_jour, date_mois, date_annee FROM DYN_date", infos.Item1))
                using (SQLiteDataReader reader = cmd.ExecuteReader())
                {
                    reader.Read();
                    // Columns are read by name and converted to int for the DateTime constructor,
                    // so stored byte or short values both fit. An impossible day or month makes
                    // the constructor throw, and the finally block still resets the connection.
                    return new DateTime(Convert.ToInt32(reader["date_annee"]), Convert.ToInt32(reader["date_mois"]), Convert.ToInt32(reader["date_jour"]), 1, 0, 0);
                }
            }
            finally
            {
                if (infos.Item2)
                    Connexion_Bdd.resetCurrentSQLiteConnection();
            }
        }
    }
}
