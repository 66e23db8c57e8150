using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GameServers;
using LibBDD;
using LibCONSTANTES.Competitions.Clubs;
using LibCONSTANTES.Options;
using LibMEMOIRE.IHM;
using LibMEMOIRE.Partie;
using LibMETIER.Calendrier;
using LibMETIER.Classements;
using LibMETIER.Competitions.Clubs;
using LibMETIER.Equipes.Clubs;
using LibSVC;
using LibSVC.Achievements;
using LibSVC.Calendriers;
using LibSVC.Classements;
using LibSVC.Competitions.Clubs;
using LibSVC.Equipes;
using LibSVC.Metrics;
using LibSVC.Modding;
using LibSVC.Online;
using LibSVC.Options;
using LibSVC.Partie;
using LibSVC.Simulations;
using LibSVC.Steam;
using LibSVC.Systemes;

namespace Exemple
{
    /// <summary>
    /// Plays the front end's part, and no more: sets up what the screens set up, starts a new career with the club
    /// given on the command line, simulates days printing each day's results and the league table, saves, and
    /// loads the save again. Usage: Exemple.exe [club id] [days] [documents folder]
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            int idClub = args.Length > 0 ? int.Parse(args[0]) : 101;
            int jours = args.Length > 1 ? int.Parse(args[1]) : 30;
            if (args.Length > 2)
                Options_CONSTANTES.dossierMesDocuments = Path.GetFullPath(args[2]);

            // The hosts: the game's web servers (a stand-in on 127.0.0.1) and Steam (records the achievements' keys).
            var serveurs = new ServeursDuJeu();
            OnlineStandings_SVC._urlAPI = serveurs.AdresseApi;
            OnlineStandings_SVC.UrlSite = OnlineStandings_SVC.UrlTestConnexion = serveurs.Adresse;
            Metrics_SVC.url_metric = serveurs.AdresseMetrics;
            Metrics_SVC.url_server_version = serveurs.AdresseVersion;
            var succes = new List<string>();
            Steam_SVC.Call_Add_Achievement = cle => { succes.Add(cle); return true; };

            // What the front end does at start-up, from the game's folder.
            Environment.CurrentDirectory = AppDomain.CurrentDomain.BaseDirectory;
            Directory.CreateDirectory(Path.Combine(Options_CONSTANTES.dossierMesDocuments, "Parameters"));
            Options_SVC.ChargerLesParametres();
            Options_SVC.ChargerLesOptions();
            Systemes_SVC.InitialiserLeDossierDesSystemes();
            Steam_SVC.InitialiserSteam();
            Achievements_SVC.CreerLesAchievementsEnLocal();
            Modding_SVC.CopierLeModParDefautDansMesDocuments(Path.Combine(Options_CONSTANTES.dossierMesDocuments, "Mods", "Default"));

            // A new career on the default reference database.
            string nomBase = NouvellePartie_SVC.RechercherToutesLesBasesLocales().First(b => b[1] == "BM_database")[1];
            string nomPartie = "exemple";
            Connexion_Bdd.CreerUneSauvegarde(Path.Combine(Connexion_Bdd.FOLDER_LOCAL_DATABASE, nomBase + ".pbmsave"),
                Path.Combine(Connexion_Bdd.FOLDER_LOCAL_DATABASE, "BM_database_stats.pbmsave"), nomPartie);
            if (NouvellePartie_SVC.ValiderLaCreationDeLaPartie(0, nomPartie, 0, false, null, 0, 100) != 0)
                return Echec("the career could not be created");
            Charger_SVC.InitialiserLaPartie(true);

            EquipeClub club = EquipesClubs_SVC.RechercherEquipeParId(idClub);
            List<CompetitionClub> competitions = CompetitionsClubs_SVC.RechercherToutesLesCompetitions(false);
            NouvellePartie_SVC.DeterminerLesCompetitionsJouables(idClub, competitions, competitions);
            // The screen's check boxes: every competition that can be played is ticked "simulated".
            var choix = competitions.Select(c => Tuple.Create(c.Id, c.CetteCompetitionPeutElleEtreJouable ? Convert.ToByte(Type_simulation.simulé) : c.TypeDeSimulation)).ToList();
            NouvellePartie_SVC.ValiderLeChoixDeLEquipe(null, "Coach", "Example", 1, 1, 1980, 0, idClub, 0, club.PaysId, choix, 0, 0, 0, 0);
            Console.WriteLine("New career: " + club.NomEquipe + " (" + Partie_Memoire.DateActuelle.ToString("yyyy-MM-dd") + ")");

            // One day at a time.
            for (int i = 0; i < jours; i++)
            {
                Partie_SVC.SimulerUnJourWorker(null, null);
                // The screen where the user plays his match is the engine host's: this front end has it simulated.
                foreach (var controle in IHM_Memoire.GetControlesAAfficher().Where(c => c.Item1 == "JouerUnMatch"))
                {
                    var transaction = Connexion_Bdd.CommencerTransaction();
                    simulation.SimulerMatch((CalendrierMatch)controle.Item2);
                    Connexion_Bdd.CommiterTransaction(transaction);
                    // Then the standings of the day, as after the simulated matches.
                    Classements_SVC.MettreAJourTousLesClassements(0);
                }
                IHM_Memoire.ControlesAAfficher.Clear();
                DateTime jour = Partie_Memoire.DateActuelle.AddDays(-1);
                Console.WriteLine("== " + jour.ToString("yyyy-MM-dd"));
                foreach (CalendrierMatch match in Calendrier_SVC.RechercherMatchParDate(jour))
                {
                    int[] score = Calendrier_SVC.RechercherResultatMatch(match.IdMatch);
                    Console.WriteLine("   " + Nom(match.EquipeHome) + " " + score[0] + " - " + score[1] + " " + Nom(match.EquipeAway));
                }
                CalendrierMatch matchDuClub = Calendrier_SVC.RechercherMatchParDateEtCompetition(jour, club.ChampionnatId).FirstOrDefault();
                if (matchDuClub != null)
                    foreach (Classement ligne in Classements_SVC.RechercherLeClassementDeLaCompetition(club.ChampionnatId, matchDuClub.IdPhase))
                        Console.WriteLine("   " + ligne.Position + ". " + Nom(ligne.IdEquipe) + " " + ligne.Victoires + "-" + ligne.Defaites);
            }

            // Save.
            ParametresPartie_SVC.MettreAJourTousLesParametres();
            Connexion_Bdd.SauvegarderPartie();

            // Load the save again.
            var infos = Charger_SVC.RechercherLesInformationsDeLaPartie(nomPartie);
            Partie_Memoire.info_db = nomPartie;
            Connexion_Bdd.MettreString(nomPartie);
            Charger_SVC.InitialiserLaPartie(false);
            Console.WriteLine("Loaded: " + infos.NomCoach + ", " + infos.NomEquipe + ", " + Partie_Memoire.DateActuelle.ToString("yyyy-MM-dd"));
            Console.WriteLine("Achievements: " + string.Join(", ", succes));
            return 0;
        }

        private static string Nom(int idEquipe)
        {
            return Equipes_SVC.RechercherEquipeParId(idEquipe).NomEquipe;
        }

        private static int Echec(string message)
        {
            Console.Error.WriteLine(message);
            return 1;
        }
    }
}
