using System;
using System.Data;
using System.Data.SQLite;
using System.IO;
using LibCONSTANTES.Options;

namespace LibBDD
{
    /// <summary>
    /// Access to the databases. The reference databases lie in FOLDER_LOCAL_DATABASE; a career is saved in
    /// FOLDER_SAVES as "name.pbmsave" with its statistics in "name_stats.pbmsave". The game runs on working copies of
    /// both (the statistics attached to the main connection as "stats"), written back to the save by SauvegarderPartie.
    /// </summary>
    public static class Connexion_Bdd
    {
        public static string FOLDER_LOCAL_DATABASE = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Database");

        public static string FOLDER_SAVES
        {
            get { return Path.Combine(Options_CONSTANTES.dossierMesDocuments, "Saves"); }
        }

        private static readonly object _verrou = new object();
        private static string _nomPartie;
        private static SQLiteConnection _connexion;
        private static SQLiteTransaction _transaction;
        private static int _profondeurTransaction;
        private static bool _connexionOuverteParLaTransaction;

        private static string CheminSauvegarde(string nomPartie)
        {
            return Path.Combine(FOLDER_SAVES, nomPartie + ".pbmsave");
        }

        private static string CheminSauvegardeStats(string nomPartie)
        {
            return Path.Combine(FOLDER_SAVES, nomPartie + "_stats.pbmsave");
        }

        private static string CheminCopieDeTravail(string chemin)
        {
            return Path.Combine(FOLDER_SAVES, ".work", Path.GetFileName(chemin));
        }

        private static SQLiteConnection Ouvrir(string chemin, bool doitExister = false)
        {
            var connexion = new SQLiteConnection("Data Source=" + chemin + ";Version=3;" + (doitExister ? "FailIfMissing=True;" : ""));
            connexion.Open();
            return connexion;
        }

        /// <summary>
        /// Creates the save of a new career from a reference database and its statistics database (the default
        /// ones of FOLDER_LOCAL_DATABASE or a mod's), replacing a save of the same name.
        /// </summary>
        public static void CreerUneSauvegarde(string cheminBase, string cheminStats, string nomPartie)
        {
            Directory.CreateDirectory(FOLDER_SAVES);
            File.Copy(cheminBase, CheminSauvegarde(nomPartie), true);
            File.Copy(cheminStats, CheminSauvegardeStats(nomPartie), true);
        }

        /// <summary>
        /// Selects the save that every later connection opens, and starts its working copies from the saved files.
        /// </summary>
        public static void MettreString(string nomPartie)
        {
            lock (_verrou)
            {
                FermerLaConnexion();
                string sauvegarde = CheminSauvegarde(nomPartie);
                Directory.CreateDirectory(Path.GetDirectoryName(CheminCopieDeTravail(sauvegarde)));
                File.Copy(sauvegarde, CheminCopieDeTravail(sauvegarde), true);
                string stats = CheminSauvegardeStats(nomPartie);
                if (File.Exists(stats))
                    File.Copy(stats, CheminCopieDeTravail(stats), true);
                _nomPartie = nomPartie;
            }
        }

        public static bool IsPartieLoaded()
        {
            return _nomPartie != null;
        }

        /// <summary>
        /// The connection to the current save; Item2 tells that this call opened it and that the caller closes it.
        /// </summary>
        public static DatabaseInfos getCurrentSQLiteConnection()
        {
            lock (_verrou)
            {
                if (_nomPartie == null)
                    throw new InvalidOperationException("No career is selected (Connexion_Bdd.MettreString).");
                if (_connexion != null && _connexion.State == ConnectionState.Open)
                    return new DatabaseInfos(_connexion, false);
                // Callers may close the connection themselves (Item1.Close() when Item2 says they opened it).
                if (_connexion != null)
                    FermerLaConnexion();

                _connexion = Ouvrir(CheminCopieDeTravail(CheminSauvegarde(_nomPartie)));
                string stats = CheminCopieDeTravail(CheminSauvegardeStats(_nomPartie));
                if (File.Exists(stats))
                {
                    using (var cmd = new SQLiteCommand("ATTACH DATABASE @chemin AS stats", _connexion))
                    {
                        cmd.Parameters.AddWithValue("@chemin", stats);
                        cmd.ExecuteNonQuery();
                    }
                }
                return new DatabaseInfos(_connexion, true);
            }
        }

        /// <summary>
        /// Closes the shared connection, unless a transaction still runs on it (it is closed when that ends).
        /// </summary>
        public static void resetCurrentSQLiteConnection()
        {
            lock (_verrou)
            {
                if (_transaction == null)
                    FermerLaConnexion();
            }
        }

        private static void FermerLaConnexion()
        {
            if (_transaction != null && _connexion.State == ConnectionState.Open)
                _transaction.Commit();
            _transaction = null;
            _profondeurTransaction = 0;
            if (_connexion != null)
            {
                _connexion.Close();
                _connexion.Dispose();
                _connexion = null;
            }
        }

        /// <summary>
        /// Begins a transaction on the shared connection. A transaction begun while another runs joins it: the
        /// work is committed when the outermost one is.
        /// </summary>
        public static SQLiteTransaction CommencerTransaction()
        {
            lock (_verrou)
            {
                if (_transaction == null)
                {
                    _connexionOuverteParLaTransaction = getCurrentSQLiteConnection().Item2;
                    _transaction = _connexion.BeginTransaction();
                }
                _profondeurTransaction++;
                return _transaction;
            }
        }

        public static void CommiterTransaction(SQLiteTransaction transaction)
        {
            lock (_verrou)
            {
                if (transaction == null || transaction != _transaction)
                    return;
                _profondeurTransaction--;
                if (_profondeurTransaction > 0)
                    return;
                _transaction.Commit();
                _transaction = null;
                if (_connexionOuverteParLaTransaction)
                    FermerLaConnexion();
            }
        }

        /// <summary>
        /// The statistics database is attached to the shared connection, so its transaction is the same one.
        /// </summary>
        public static SQLiteTransaction CommencerTransactionStats()
        {
            return CommencerTransaction();
        }

        public static void CommiterTransactionStats(SQLiteTransaction transaction)
        {
            CommiterTransaction(transaction);
        }

        /// <summary>
        /// Writes the working copies of the current career back to its save files.
        /// </summary>
        public static void SauvegarderPartie()
        {
            lock (_verrou)
            {
                DatabaseInfos infos = getCurrentSQLiteConnection();
                Copier(infos.Item1, "main", CheminSauvegarde(_nomPartie));
                if (File.Exists(CheminCopieDeTravail(CheminSauvegardeStats(_nomPartie))))
                    Copier(infos.Item1, "stats", CheminSauvegardeStats(_nomPartie));
                if (infos.Item2)
                    FermerLaConnexion();
            }
        }

        private static void Copier(SQLiteConnection source, string nomBase, string destination)
        {
            using (SQLiteConnection cible = Ouvrir(destination))
                source.BackupDatabase(cible, "main", nomBase, -1, null, 0);
        }

        /// <summary>
        /// A connection of its own to a reference database of FOLDER_LOCAL_DATABASE; the caller disposes it.
        /// </summary>
        public static SQLiteConnection Provisoire(string nomBase)
        {
            return Ouvrir(Path.Combine(FOLDER_LOCAL_DATABASE, nomBase + ".pbmsave"));
        }

        /// <summary>
        /// A connection of its own to a saved career (not its working copy); the caller disposes it. A save that does
        /// not exist is not created: opening it throws.
        /// </summary>
        public static SQLiteConnection ProvisoireDocument(string nomPartie)
        {
            return Ouvrir(CheminSauvegarde(nomPartie), true);
        }

        /// <summary>
        /// A save whose names are stored compressed (String_Utils.DecompressString) says so with user_version 1.
        /// </summary>
        public static bool IsDatabaseCrypted(SQLiteConnection connexion)
        {
            using (var cmd = new SQLiteCommand("PRAGMA user_version", connexion))
                return Convert.ToInt32(cmd.ExecuteScalar()) == 1;
        }
    }
}
