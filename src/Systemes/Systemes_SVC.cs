/*
 * Handles tactical systems (plays): it sets their folders, loads them from the DAO into a shared
 * in-memory list, reads from that list, and runs two repair passes that rewrite rows of the
 * DYN_systemes table. ChargerTouslesSystemes fills Systemes_MEMOIRE.SystemesEnMemoire;
 * RechercherTousLesSystemes() and RechercherSystemParId read whatever list it last put there, so
 * they only show the database once it has run. The overloads that take a protection byte go to
 * Systemes_DAO on every call and skip the cache. Most methods log exceptions through Monitoring
 * and swallow them, returning an empty or unchanged result; PersisterUnSysteme and the
 * protection-based lookups let exceptions through.
 */
using LibBDD;
using LibCONSTANTES.Options;
using LibCONSTANTES.Systemes;
using LibDAO.Systemes;
using LibMEMOIRE.Partie;
using LibMEMOIRE.Systemes;
using LibMETIER.Systemes;
using LibMETIER.Systemes.ElementsSystemes.Attaque;
using LibTRANSVERSE.Helper;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.SQLite;
using System.IO;
using System.Linq;

namespace LibSVC.Systemes
{
    public class Systemes_SVC
    {
        private const string nomClasse = "Systemes_SVC";

        #region public
        /// <summary>
        /// Sets both folder constants, which are static and writable, so later code that reads them
        /// depends on this call having run first.
        /// </summary>
        public static void InitialiserLeDossierDesSystemes()
        {
            try
            {
                Systemes_CONSTANTES.DOSSIER_SYSTEMES_LOCAL = Path.Combine(Utils.RechercherLePathDeLApplication(), @"Includes/plays");
                Systemes_CONSTANTES.DOSSIER_SYSTEMES_LOCAL_CUSTOM = Path.Combine(Options_CONSTANTES.dossierMesDocuments, @"Tactics");

                var systemesFolder = Systemes_CONSTANTES.DOSSIER_SYSTEMES_LOCAL_CUSTOM;
                // Only the custom folder under the user's documents is created, and GrantAccess
                // runs only when this call creates it. The local Includes/plays folder is expected
                // to exist already.
                if (!Directory.Exists(systemesFolder))
                {
                    Directory.CreateDirectory(systemesFolder);
                    Files.GrantAccess(systemesFolder);
                }
            }
            catch (Exception e)
            {
                Monitoring.Exception(e, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod(), Partie_Memoire.DateActuelle);
            }
        }

        private static void VerifierLaPresenceDesSystemes(BackgroundWorker worker, double minPercentage, double maxPercentage)
        {

        }

        // ================= SYSTEMES ================== //
        public static void ChargerTouslesSystemes()
        {
            try
            {
                // The list is replaced before the DAO query, so if the query throws, the cache is
                // left empty or only partly filled rather than keeping the previous set.
                Systemes_MEMOIRE.SystemesEnMemoire = new List<DatabaseSystem>();

                var systemes = Systemes_DAO.RechercherTousLesSystemes();
                for (int i = 0; i < systemes.Count; i++)
                {
                    // Null entries are skipped, and so is any system with JoueurQuiTire of 0 or
                    // below; for example, a system with JoueurQuiTire = 0 never reaches the cache.
                    if (systemes[i] != null
                        && systemes[i].JoueurQuiTire > 0)
                    {
                        Systemes_MEMOIRE.SystemesEnMemoire.Add(systemes[i]);
                    }
                }
            }
            catch (Exception e)
            {
                Monitoring.Exception(e, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod(), Partie_Memoire.DateActuelle);
            }
        }

        /// <summary>
        /// Repair pass: for each row, ordered by name, it rebuilds the play from its file,
        /// finalises it, and writes six columns back under the same id.
        /// </summary>
        public static void FixAllSystems()
        {
            try
            {
                // One connection serves both the open reader and the UPDATE commands issued while
                // the rows are still being read.
                SQLiteConnection sqliteConnection = Connexion_Bdd.Provisoire("BM_database");

                using (SQLiteCommand sqliteGetSystems = new SQLiteCommand("SELECT * FROM DYN_systemes ORDER BY nom ASC", sqliteConnection))
                using (SQLiteDataReader readerSystems = sqliteGetSystems.ExecuteReader())
                {

                    while (readerSystems.Read())
                    {
                        DatabaseSystem systeme = new DatabaseSystem(readerSystems);
                        // The play is reloaded from the file named in NomFichier, so the row's
                        // content column is overwritten with what is on disk.
                        systeme.Play = Systeme.GetXMLForDatabase(systeme.NomFichier);
                        systeme.FinaliserLeChargementDuSysteme();

                        using (SQLiteCommand command = new SQLiteCommand("UPDATE DYN_systemes SET nom=@nom, " +
                            "formation_depart=@formation_depart, " +
                            "defense=@defense, " +
                            "type=@type, " +
                            "player_shooting=@player_shooting, " +
                            "content=@content WHERE id=@id", sqliteConnection))
                        {
                            command.Prepare();
                            command.Parameters.Add(new SQLiteParameter("@nom", System.Data.DbType.String) { Value = systeme.Nom });
                            // Enum-like fields are stored as their Int32 values through
                            // Convert.ToInt32.
                            command.Parameters.Add(new SQLiteParameter("@formation_depart", System.Data.DbType.Int32) { Value = Convert.ToInt32(systeme.FormationDepart) });
                            command.Parameters.Add(new SQLiteParameter("@defense", System.Data.DbType.Int32) { Value = Convert.ToInt32(systeme.TypeDefense) });
                            command.Parameters.Add(new SQLiteParameter("@type", System.Data.DbType.Int32) { Value = Convert.ToInt32(systeme.TypeDeFinDuSysteme) });
                            command.Parameters.Add(new SQLiteParameter("@player_shooting", System.Data.DbType.Int32) { Value = systeme.JoueurQuiTire });
                            // The content column takes the XML produced by the system after
                            // FinaliserLeChargementDuSysteme has run.
                            command.Parameters.Add(new SQLiteParameter("@content", System.Data.DbType.String) { Value = systeme.GetXMLForDatabase() });
                            command.Parameters.Add(new SQLiteParameter("@id", System.Data.DbType.Int32) { Value = systeme.IdSysteme });
                            command.ExecuteNonQuery();
                        }
                    }

                    readerSystems.Close();
                }
                sqliteConnection.Close();
                sqliteConnection.Dispose();
            }
            catch (Exception e)
            {
                Monitoring.Exception(e, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod(), Partie_Memoire.DateActuelle);
            }
        }

        /// <summary>
        /// Repair pass that changes only the type column, and only for systems whose last objective
        /// for the shooting player is a Penetration. All other rows are left as they are.
        /// </summary>
        public static void FixAllDrives()
        {
            try
            {
                SQLiteConnection sqliteConnection = Connexion_Bdd.Provisoire("BM_database");

                using (SQLiteCommand sqliteGetSystems = new SQLiteCommand("SELECT * FROM DYN_systemes ORDER BY nom ASC", sqliteConnection))
                using (SQLiteDataReader readerSystems = sqliteGetSystems.ExecuteReader())
                {
                    while (readerSystems.Read())
                    {
                        DatabaseSystem systeme = new DatabaseSystem(readerSystems);
                        // GetLastObjectif can return null, which the next check covers.
                        LibMETIER.Systemes.ElementsSystemes.ObjectifARealiser LastObjectif = systeme.GetLastObjectif(systeme.JoueurQuiTire);
                        if (LastObjectif != null && LastObjectif.ElementDESystemeAAccomplir is Penetration)
                        {
                            using (SQLiteCommand command = new SQLiteCommand("UPDATE DYN_systemes SET " +
                                "type=@type " +
                                "WHERE id=@id", sqliteConnection))
                            {
                                command.Prepare();
                                // Writes the integer value of TypeEndingPlay.Penetration, so the
                                // stored ending type matches that final objective.
                                command.Parameters.Add(new SQLiteParameter("@type", System.Data.DbType.Int32) { Value = Convert.ToInt32(Systemes_CONSTANTES.TypeEndingPlay.Penetration) });
                                command.Parameters.Add(new SQLiteParameter("@id", System.Data.DbType.Int32) { Value = systeme.IdSysteme });
                                command.ExecuteNonQuery();
                            }
                        }
                    }

                    readerSystems.Close();
                }
                sqliteConnection.Close();
                sqliteConnection.Dispose();

            }
            catch (Exception e)
            {
                Monitoring.Exception(e, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod(), Partie_Memoire.DateActuelle);
            }
        }

        /// <summary>
        /// Returns the cached list instance itself, so a caller that adds or removes items changes
        /// the shared cache.
        /// </summary>
        public static List<DatabaseSystem> RechercherTousLesSystemes()
        {
            return Systemes_MEMOIRE.SystemesEnMemoire;
        }

        public static DatabaseSystem RechercherSystemParId(int id)
        {
            // Searches the cache in order and returns the first system with this id, or null if
            // none matches.
            return Systemes_MEMOIRE.SystemesEnMemoire.Where(u => u.IdSysteme == id).FirstOrDefault();
        }

        /// <summary>
        /// Goes to the DAO on every call; the results are not taken from or stored in the cache.
        /// </summary>
        public static List<DatabaseSystem> RechercherTousLesSystemes(byte protection)
        {
            return new Systemes_DAO().RechercherTousLesSystemes(protection);
        }

        /// <summary>
        /// Returns the cached list, or a new empty list if reading it throws.
        /// </summary>
        public static List<DatabaseSystem> RechercherTousLesObjetsSystemes()
        {
            List<DatabaseSystem> LesObjetsSystemes = new List<DatabaseSystem>();

            try
            {
                LesObjetsSystemes = RechercherTousLesSystemes();
            }
            catch (Exception e)
            {
                Monitoring.Exception(e, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod(), Partie_Memoire.DateActuelle);
            }

            return LesObjetsSystemes;
        }

        public static List<DatabaseSystem> RecherchesTouslesObjetsSystemesEditables()
        {
            // Protection 0 is the editable set; RecherchesTouslesObjetsSystemesVisualisables adds
            // set 1 to it.
            return RechercherTousLesSystemes(0);
        }

        public static List<DatabaseSystem> RecherchesTouslesObjetsSystemesVisualisables()
        {
            List<DatabaseSystem> LesObjetsSystemes = new List<DatabaseSystem>();

            try
            {
                // Two DAO queries run. The protection-1 systems are appended to the protection-0
                // list, so editable systems come first in the result.
                List<DatabaseSystem> LesObjetsSystemesEditables = RechercherTousLesSystemes(0);
                List<DatabaseSystem> LesObjetsSystemesNonEditables = RechercherTousLesSystemes(1);
                LesObjetsSystemesEditables.AddRange(LesObjetsSystemesNonEditables);
                return LesObjetsSystemesEditables;
            }
            catch (Exception e)
            {
                Monitoring.Exception(e, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod(), Partie_Memoire.DateActuelle);
            }

            // Reached only when one of the queries throws; the caller then gets an empty list, not
            // a partial one.
            return LesObjetsSystemes;
        }

        public static void PersisterUnSysteme(DatabaseSystem _systeme)
        {
            // Has no try/catch, so a DAO failure reaches the caller, unlike deletion.
            new Systemes_DAO().PersisterUnSysteme(_systeme);
        }

        public static Position GetPositionEstimatedZonePlayEditor(int poste)
        {
            // The editor's post number starts at 1, but GetWantedPosition takes a 0-based index:
            // post 1 maps to index 0, post 5 to index 4.
            return LibMETIER.Systemes.ElementsSystemes.Defense.DefenseDeZone.GetWantedPosition(poste - 1);
        }

        public static void SupprimerSysteme(DatabaseSystem systeme)
        {
            try
            {
                // Only the DAO is called; this method does not change SystemesEnMemoire, and
                // failures are logged and not rethrown.
                Systemes_DAO.SupprimerUnSysteme(systeme);
            }
            catch (Exception e)
            {
                Monitoring.Exception(e, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod(), Partie_Memoire.DateActuelle);
            }
        }

        #endregion
    }
}
