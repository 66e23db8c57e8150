using System;
using System.IO;
using LibBDD;
using LibCONSTANTES.Options;

namespace LibSVC.Tests
{
    /// <summary>
    /// Test helper: a documents folder of its own and a new career saved from the shipped reference databases.
    /// </summary>
    internal static class Carriere
    {
        public static readonly object Verrou = new object();

        // Days simulated report to the online standings: their addresses point at the stand-in from the start.
        static Carriere()
        {
            ServeursLocaux.Brancher();
        }

        public static string Nouvelle(string nom)
        {
            Options_CONSTANTES.dossierMesDocuments = Path.Combine(Path.GetTempPath(), "libsvc-tests-" + Guid.NewGuid().ToString("N"));
            Connexion_Bdd.CreerUneSauvegarde(Path.Combine(Connexion_Bdd.FOLDER_LOCAL_DATABASE, "BM_database.pbmsave"),
                Path.Combine(Connexion_Bdd.FOLDER_LOCAL_DATABASE, "BM_database_stats.pbmsave"), nom);
            Connexion_Bdd.MettreString(nom);
            return nom;
        }
    }
}
