/*
 * Runs the host-facing services against ServeursLocaux.Brancher, whose ServeursDuJeu object
 * records what the game sends. Assertions read what arrived there: accounts, careers, matches,
 * trophies, successes, metrics and version requests. The Steam test changes the working directory
 * and static Steam state and puts them back in finally. The metrics test does the same with the
 * server's latest version.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using GameServers;
using LibMEMOIRE.Options;
using LibMEMOIRE.Steam;
using LibMETIER.Achievements;
using LibMETIER.Matchs;
using LibMETIER.Online;
using LibMETIER.Online.OffLineStorage;
using LibSVC.Achievements;
using LibSVC.Metrics;
using LibSVC.Online;
using LibSVC.Steam;
using LibTRANSVERSE.Helper;
using Xunit;
using static LibSVC.Online.OnlineStandings_SVC;

namespace LibSVC.Tests
{
    /// <summary>The hosts' jobs: Steam and achievements, online standings, metrics and version check.</summary>
    [Collection("Carriere")]
    public class HotesTests
    {
        [Fact]
        public void LeControleSteamSignaleLeJeuEtLesSuccesVontAuClientSteam()
        {
            ServeursLocaux.Brancher();
            string dossierJeu = Utils.RechercherLePathDeLApplication(), courant = Environment.CurrentDirectory;
            string dll = Path.Combine(dossierJeu, "steam_api.dll");
            Environment.CurrentDirectory = dossierJeu; // the game runs from its folder
            try
            {
                // The flag is cleared first so that the next call alone decides its value.
                Steam_Memoire.IsJeuSteamCrackedInitialized = false;
                Steam_SVC.InitialiserSteam();
                Assert.False(Steam_Memoire.IsJeuSteamCrackedInitialized); // no Steam dll, no check

                // A Steam dll is there, but nothing decodes the names the check compares with: it fails closed.
                File.WriteAllBytes(dll, new byte[] { 77, 90, 144, 0 });
                Steam_SVC.InitialiserSteam();
                Assert.True(Steam_Memoire.IsJeuSteamCrackedInitialized);
                // The dll is removed at once so the rest of the test runs without it; finally
                // removes it again in case an assertion failed first.
                File.Delete(dll);

                // The local success.db is made from the shipped one and read; each award goes to the Steam host.
                string local = Path.Combine(Carriere.Documents, "Achievements", "success.db");
                // The local success database must exist before the lookups below can read it.
                Achievements_SVC.CreerLesAchievementsEnLocal();
                Assert.True(File.Exists(local));
                List<Achievement> succes = Achievements_SVC.RechercherTousLesAchievements();
                Assert.Contains(succes, a => a.Cle == "VICTOIRE_MATCH");
                Assert.Equal("First win", Achievements_SVC.GetNomDeLAchievement("VICTOIRE_MATCH"));
                Achievement titres = succes.Single(a => a.Cle == "CHAMPIONNAT_VICTOIRES_3");
                // For an Achievement the lookup returns both its name and its description.
                Assert.Equal(new[] { "3 titles", "Win 3 championships." }, Achievements_SVC.GetNomDeLAchievement(titres));
                // Item1 of the image sources is a file path that must exist.
                Assert.True(File.Exists(Achievements_SVC.GetSourcesImageFromAchievement(titres).Item1));

                var cles = new List<string>();
                // The Steam call is replaced by a hook that records each key and reports success.
                Steam_SVC.Call_Add_Achievement = cle => { cles.Add(cle); return true; };
                Achievements_SVC.AjouterAchievmentNouveauTrophe(2, 1, 1, 0);
                // The trophy unlocks two keys in this order: the one for competition 2 first, then
                // the generic championship key.
                Assert.Equal(new[] { "VICTOIRE_CHAMP_2", "VICTOIRE_CHAMPIONNAT" }, cles);
                Assert.Equal("Champion of Ligue Pro B", Achievements_SVC.GetNomDeLAchievement("VICTOIRE_CHAMP_2"));
            }
            finally
            {
                // Restores every piece of shared state, so later tests in the collection see no
                // dll, no flag, no hook and the original working directory.
                File.Delete(dll);
                Steam_Memoire.IsJeuSteamCrackedInitialized = false;
                Steam_SVC.Call_Add_Achievement = null;
                Environment.CurrentDirectory = courant;
            }
        }

        [Fact]
        public void CompteCarriereMatchsTropheesEtSuccesArriventAuServeur()
        {
            ServeursDuJeu serveur = ServeursLocaux.Brancher();
            Assert.True(Directory.Exists(Path.Combine(Carriere.Documents, "Parameters")));
            InitialiserLesClassementsEnLigne(null, null);
            // A random eight-character suffix keeps the nickname unused on each run.
            string pseudo = "coach_" + Guid.NewGuid().ToString("N").Substring(0, 8), email = pseudo + "@example.org";

            var connexions = new List<TYPE_ERREUR_CONNEXION>();
            ConnecterLUtilisateur(pseudo, "secret", connexions.Add); // no account yet
            var inscriptions = new List<TYPE_ERREUR_INSCRIPTION>();
            // The first registration succeeds, the same nickname is then refused as existing, and
            // "x!" is refused as an invalid nickname.
            InscrireLUtilisateur(pseudo, "secret", email, 1, inscriptions.Add);
            InscrireLUtilisateur(pseudo, "other", "other@example.org", 1, inscriptions.Add);
            InscrireLUtilisateur("x!", "other", "other@example.org", 1, inscriptions.Add);
            Assert.Equal(new List<TYPE_ERREUR_INSCRIPTION> { TYPE_ERREUR_INSCRIPTION.SUCCESS, TYPE_ERREUR_INSCRIPTION.EXISTING_USERNAME, TYPE_ERREUR_INSCRIPTION.INVALID_NICKNAME }, inscriptions);

            // Not logged in: a success, the career and a match wait in the offline queue, which the next start reads back.
            AjouterUnSucces(false, "VICTOIRE_MATCH");
            CreerUnePartie(false, "hotes", 1, 1, 0);
            // Among the arguments, 70 and 82 reach the server as score_equipe_autre and
            // score_equipe_joueur, and the last 1 as is_match_simule.
            AjouterInformationEchouee(new AjoutResultatMatch(true, 7, 1, 2, true, 60.5, 61, 40, 45, 70, 82, 1));
            SauvegarderLesInformationsEchouees();
            InitialiserLesClassementsEnLigne(null, null);

            // Logging in sends the queue in order.
            ConnecterLUtilisateur(pseudo, "secret", connexions.Add);
            // The first login failed because the account did not exist yet; the second succeeds.
            Assert.Equal(new List<TYPE_ERREUR_CONNEXION> { TYPE_ERREUR_CONNEXION.WRONG_LOGIN_PASS, TYPE_ERREUR_CONNEXION.SUCCESS }, connexions);
            int id = GetUser().id;
            Assert.Single(serveur.Succes, s => s.IdCompte == id && s.Parametres["cle_succes"] == "VICTOIRE_MATCH");
            ServeursDuJeu.Partie partie = Assert.Single(serveur.Parties, p => p.IdCompte == id);
            Assert.Equal("hotes", partie.Nom);
            ServeursDuJeu.Envoi match = Assert.Single(serveur.Matchs, m => m.IdCompte == id);
            // The match's id_partie equals the server's career id, so the queued match was linked
            // to the career sent in the same flush.
            Assert.Equal(new[] { partie.Id.ToString(), "82", "70", "1" },
                new[] { "id_partie", "score_equipe_joueur", "score_equipe_autre", "is_match_simule" }.Select(c => match.Parametres[c]));

            // Queued while logged in, the trophy goes out as soon as the queue is sent.
            AjouterInformationEchouee(new AjoutTrophee(1, 1, 1, 14, 2025, partie.Id));
            EnvoyerLesInformationsEchouees();
            Assert.Single(serveur.Trophees, t => t.IdCompte == id && t.Parametres["position_equipe"] == "1");

            // Ending the session closes the career on the server; loading it by name reopens it
            // and returns its id.
            Assert.Contains("\"result\":1", TerminerSession(false));
            Assert.False(serveur.Parties.Single(p => p.Id == partie.Id).Ouverte);
            Assert.Contains("\"id\":" + partie.Id, ChargerUnePartie(false, "hotes"));
            Assert.True(serveur.Parties.Single(p => p.Id == partie.Id).Ouverte);
            Assert.StartsWith(serveur.Adresse + "/getBPM.php?type=rank", GetLinkClassement(new OnlineStanding { page = 1 }, false));

            var resets = new List<TYPE_ERREUR_RESET_PASSWORD>();
            // A known email resets successfully, and an unknown one gets WRONG_EMAIL.
            ResetPassword(email, resets.Add);
            ResetPassword("nobody@example.org", resets.Add);
            Assert.Equal(new List<TYPE_ERREUR_RESET_PASSWORD> { TYPE_ERREUR_RESET_PASSWORD.SUCCESS, TYPE_ERREUR_RESET_PASSWORD.WRONG_EMAIL }, resets);
        }

        [Fact]
        public void MetriquesEnvoyeesEtReponseDuControleDeVersion()
        {
            ServeursDuJeu serveur = ServeursLocaux.Brancher();
            // Metrics already recorded are skipped, so only this test's metrics are counted.
            int avant = serveur.Metriques.Count;
            Options_Memoire.Params.rapport_erreur = true;
            Metrics_SVC.InitialiserLaSession("1920x1080", "steam-42");
            Metrics_SVC.EnvoyerUneMetricALaCreationDePartie(3, true, 1, 1, "BM_database");

            // Metrics are sent asynchronously.
            List<ServeursDuJeu.Metrique> recues = null;
            // Polls up to 100 times at 50 ms each, about five seconds in all, until three new
            // metrics arrive; recues keeps the last snapshot even if fewer arrived.
            for (int i = 0; i < 100 && (recues = serveur.Metriques.Skip(avant).ToList()).Count < 3; i++)
                Thread.Sleep(50);
            Assert.Contains(recues, m => m.Type == 4 && m.Champs["data"].Contains("\"steam-42\""));
            Assert.Contains(recues, m => m.Type == 6 && m.Champs["data"].Contains("\"1920x1080\""));
            // The creation metric's data is a JSON array of strings, with the true flag sent as
            // "1".
            Assert.Contains(recues, m => m.Type == 1 && m.Champs["data"] == "[\"3\",\"1\",\"1\",\"1\",\"BM_database\"]");

            int derniere = serveur.DerniereVersion;
            // With the server at 2023, a 2022 game gets "1", the version and the update message,
            // while a 2023 game gets "0", "2023" and an empty message; the id travels as idu.
            serveur.DerniereVersion = 2023;
            try
            {
                Metrics_SVC.VerifierQueLeJeuEstAJour(2022, "steam-42");
                Assert.Equal(new[] { "1", "2023", serveur.MessageMiseAJour }, Metrics_SVC.RetourServer);
                Assert.Equal("steam-42", serveur.DemandesDeVersion.Last()["idu"]);
                Assert.Equal(new[] { "0", "2023", "" }, Metrics_SVC.EstCeQueLeJeuEstAJour(2023, "steam-42"));
            }
            finally
            {
                serveur.DerniereVersion = derniere;
            }
        }
    }
}
