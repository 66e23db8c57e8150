/*
 * Reads a language's id and name from the current row of a reader.
 */
using System;
using System.Data.SQLite;

namespace LibMETIER.Geographie
{
    /// <summary>
    /// A language (table DYN_langue).
    /// </summary>
    public class Langue
    {
        public int Id { get; set; }
        public string Nom { get; set; }

        public Langue(SQLiteDataReader reader, SQLiteConnection connev)
        {
            // Convert.ToInt32 throws on a NULL (DBNull) id.
            Id = Convert.ToInt32(reader["id"]);
            Nom = Convert.ToString(reader["nom"]);
        }
    }
}
