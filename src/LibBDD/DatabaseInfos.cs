using System;
using System.Data.SQLite;

namespace LibBDD
{
    /// <summary>
    /// The shared connection to the current save (Item1) and whether the call that returned it opened it (Item2),
    /// in which case the caller closes it again with Connexion_Bdd.resetCurrentSQLiteConnection.
    /// </summary>
    public class DatabaseInfos : Tuple<SQLiteConnection, bool>
    {
        public DatabaseInfos(SQLiteConnection connexion, bool ouverteParCetAppel) : base(connexion, ouverteParCetAppel)
        {
        }
    }
}
