using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using LibBDD;
using LibCONSTANTES.Competitions.Clubs;
using LibCONSTANTES.Options;
using LibMEMOIRE.Partie;
using LibMETIER.Competitions.Clubs;
using LibSVC.Competitions.Clubs;
using LibSVC.Partie;

namespace LibSVC.Tests
{
    /// <summary>
    /// Test helper: one documents folder for the run, bare saves made from the shipped reference databases, and one
    /// career started as the front end starts it with the club <see cref="IdClub"/>, loaded in memory.
    /// </summary>
    internal static class Carriere
    {
        public const int IdClub = 101;
        public const string NomCarriere = "carriere";
        private const string NomDepart = "carriere_depart";
        private static bool _demarree;

        // Days simulated report to the online standings: their addresses point at the stand-in from the start.
        static Carriere()
        {
            Options_CONSTANTES.dossierMesDocuments = Path.Combine(Path.GetTempPath(), "libsvc-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(Options_CONSTANTES.dossierMesDocuments, "Parameters"));
            ServeursLocaux.Brancher();
        }

        /// <summary>The documents folder of the run (settings, saves, mods, achievements).</summary>
        public static string Documents => Options_CONSTANTES.dossierMesDocuments;

        /// <summary>A new save of the reference world, selected, with nothing loaded in memory.</summary>
        public static string Nouvelle(string nom)
        {
            Connexion_Bdd.CreerUneSauvegarde(Path.Combine(Connexion_Bdd.FOLDER_LOCAL_DATABASE, "BM_database.pbmsave"),
                Path.Combine(Connexion_Bdd.FOLDER_LOCAL_DATABASE, "BM_database_stats.pbmsave"), nom);
            Partie_Memoire.info_db = nom;
            Connexion_Bdd.MettreString(nom);
            return nom;
        }

        /// <summary>
        /// The career of the run as it stood once started (new save, creation, loading, choice of the club, which
        /// simulates the first day and saves): started once, then, at every later call, its save put back as it was
        /// then and loaded again, so that every test begins from the same game. The game's draws (free agents' choices,
        /// simulated matches) start from a set seed each time, so that a run gives the same result every time.
        /// </summary>
        public static void Demarree()
        {
            if (!_demarree)
            {
                Partie_Memoire.random = new Random(1);
                Nouvelle(NomCarriere);
                NouvellePartie_SVC.ValiderLaCreationDeLaPartie(0, NomCarriere, 0, false, null, 0, 100);
                Charger_SVC.InitialiserLaPartie(true);
                List<CompetitionClub> competitions = CompetitionsClubs_SVC.RechercherToutesLesCompetitions(false);
                NouvellePartie_SVC.DeterminerLesCompetitionsJouables(IdClub, competitions, competitions);
                NouvellePartie_SVC.ValiderLeChoixDeLEquipe(null, "Coach", "Test", 1, 1, 1980, 0, IdClub, 0, 1,
                    competitions.Select(c => Tuple.Create(c.Id, c.CetteCompetitionPeutElleEtreJouable ? Convert.ToByte(Type_simulation.simulé) : c.TypeDeSimulation)).ToList(), 0, 0, 0, 0);
                Connexion_Bdd.CreerUneSauvegarde(Sauvegarde(NomCarriere), Sauvegarde(NomCarriere + "_stats"), NomDepart);
                _demarree = true;
            }
            else
            {
                Connexion_Bdd.CreerUneSauvegarde(Sauvegarde(NomDepart), Sauvegarde(NomDepart + "_stats"), NomCarriere);
                Partie_Memoire.info_db = NomCarriere;
                Connexion_Bdd.MettreString(NomCarriere);
                Charger_SVC.InitialiserLaPartie(false);
            }
            Partie_Memoire.random = new Random(1);
        }

        /// <summary>A command on the connection, its values given as parameters (new { id = 3 } gives @id).</summary>
        public static SQLiteCommand Commande(string sql, object parametres, SQLiteConnection connexion)
        {
            var commande = new SQLiteCommand(sql, connexion);
            foreach (var propriete in parametres?.GetType().GetProperties() ?? new System.Reflection.PropertyInfo[0])
                commande.Parameters.AddWithValue("@" + propriete.Name, propriete.GetValue(parametres));
            return commande;
        }

        private static string Sauvegarde(string nom)
        {
            return Path.Combine(Connexion_Bdd.FOLDER_SAVES, nom + ".pbmsave");
        }

        /// <summary>
        /// Simulates the run's career day by day until the given date and saves it, so that its save and memory agree.
        /// </summary>
        public static void Simuler(DateTime jusquAu)
        {
            while (Partie_Memoire.DateActuelle.Date < jusquAu.Date)
                Partie_SVC.SimulerUnJourWorker(null, null);
            Connexion_Bdd.SauvegarderPartie();
        }
    }
}
