using System;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using LibBDD;
using LibCONSTANTES.Competitions.Clubs;
using LibMEMOIRE.IHM;
using LibMEMOIRE.Joueurs;
using LibMEMOIRE.Options;
using LibMEMOIRE.Partie;
using LibMETIER.Calendrier;
using LibMETIER.Dates;
using LibMETIER.Partie;
using LibSVC.Classements;
using LibSVC.Competitions;
using LibSVC.Competitions.Resumes;
using LibSVC.Equipes;
using LibSVC.Partie;
using LibSVC.Simulations;
using LibTRANSVERSE.Helper;
using Xunit;

namespace LibSVC.Tests
{
    /// <summary>The career's jobs: new career, load, one day, save, season turn-over.</summary>
    [Collection("Carriere")]
    public class CarriereTests
    {
        [Fact]
        public void LaNouvelleCarriereEngageLeCoachEtPrepareLeMonde()
        {
            Assert.Contains(NouvellePartie_SVC.RechercherToutesLesBasesLocales(), b => b[1] == "BM_database");
            Carriere.Demarree();

            Assert.Equal(Carriere.IdClub, Partie_Memoire.Equipe_id);
            var parametres = new { club = Carriere.IdClub, accepte = (int)ApprobationContrat.accepté };
            string coach = "SELECT id_person FROM DYN_person WHERE attribut_controle_user=1 AND equipe_id=@club";
            Assert.Equal(Partie_Memoire.Coach_id, Sauvegarde(coach, parametres));
            Assert.Equal(1, Sauvegarde("SELECT COUNT(*) FROM DYN_contrat_person WHERE accepte=@accepte AND id_equipe=@club AND id_person=(" + coach + ")", parametres));
            // The first day was simulated and saved: the season's schedules are queued.
            Assert.Equal(new DateTime(2024, 7, 2), Partie_Memoire.DateActuelle.Date);
            Assert.Equal(702, Sauvegarde("SELECT date_mois*100+date_jour FROM DYN_date"));
            Assert.True(Sauvegarde("SELECT COUNT(*) FROM DYN_evenement WHERE fonction='calendrier_competition'") > 0);

            // Set up before the world is in memory: the picks of the 4 coming drafts of the 8 NBA teams, 2 rounds.
            Assert.Equal(64, Sauvegarde("SELECT COUNT(*) FROM DYN_draft_pick WHERE id_competition=44 AND annee BETWEEN 2025 AND 2028"));
            // Then the young players of the school year (free until the youth teams recruit), and a host for each
            // edition of the national teams' cup.
            Assert.True(Sauvegarde("SELECT COUNT(*) FROM DYN_joueur WHERE team_id=0") > Reference("SELECT COUNT(*) FROM DYN_joueur WHERE team_id=0"));
            Assert.Equal(7, Sauvegarde("SELECT COUNT(*) FROM DYN_lieu_competition WHERE id_competition=10001 AND annee BETWEEN 2024 AND 2030 AND id_pays IN (1, 2, 3)"));
            Assert.Equal(Carriere.NomCarriere, Options_Memoire.Params.LastCareerLoaded);
        }

        [Fact]
        public void LeChargementRemplitLaMemoireEtRattrapeLesMatchsEnRetard()
        {
            Carriere.Demarree();
            Partie_SVC.SimulerUnJourWorker(null, null); // the season's schedules are made
            Connexion_Bdd.SauvegarderPartie();
            using (SQLiteConnection cnx = Connexion_Bdd.ProvisoireDocument(Carriere.NomCarriere))
            using (var cmd = new SQLiteCommand("UPDATE DYN_date SET date_jour=29, date_mois=9, date_annee=2024", cnx))
                cmd.ExecuteNonQuery();

            ListePartie infos = Charger_SVC.RechercherLesInformationsDeLaPartie(Carriere.NomCarriere);
            Assert.Equal(new object[] { "Test Coach", Carriere.IdClub, new DateTime(2024, 9, 29) }, new object[] { infos.NomCoach, infos.IdEquipe, infos.DateActuelle.Date });
            Assert.Null(Charger_SVC.RechercherLesInformationsDeLaPartie("absente"));
            Assert.False(File.Exists(Path.Combine(Connexion_Bdd.FOLDER_SAVES, "absente.pbmsave")));
            // Selecting a save that does not exist fails and leaves the career selected.
            Assert.Equal(3, NouvellePartie_SVC.ValiderLaCreationDeLaPartie(0, "absente", 0, false, null, 0, 100));
            Assert.Equal(Carriere.NomCarriere, Partie_Memoire.info_db);
            Assert.Equal(Partie_Memoire.DateActuelle.Date, Date_SVC.RecupererLaDate().Date);

            Options_Memoire.Params.LastCareerLoaded = string.Empty;
            Partie_Memoire.info_db = Carriere.NomCarriere;
            Connexion_Bdd.MettreString(Carriere.NomCarriere);
            Charger_SVC.InitialiserLaPartie(false);

            Assert.True(Charger_SVC.IsLoadingDone);
            Assert.Equal(new DateTime(2024, 9, 29), Partie_Memoire.DateActuelle.Date);
            Assert.Equal(Carriere.IdClub, Partie_Memoire.Equipe_id);
            Assert.Equal(Valeur("SELECT COUNT(*) FROM DYN_joueur"), Joueurs_Memoire.ListeJoueurs.Count(j => j != null));
            Assert.Contains((int)Valeur("SELECT joueur_id FROM DYN_joueur WHERE team_id=@club LIMIT 1", new { club = Carriere.IdClub }), EquipesClubs_SVC.RechercherEquipeParId(Carriere.IdClub).ListeJoueurs);
            // Every match up to the day before was played on loading, the user's too.
            int veille = DateMetier.RechercherNombreSecondesDansLaDate(new DateTime(2024, 9, 29));
            Assert.True(Valeur("SELECT COUNT(*) FROM DYN_calendrier WHERE date<@veille", new { veille }) > 0);
            Assert.Equal(0, Valeur("SELECT COUNT(*) FROM DYN_calendrier WHERE date<@veille AND match_id NOT IN (SELECT id_match FROM DYN_resultat)", new { veille }));
            // The league's table ranks the matches caught up.
            var table = Classements_SVC.RechercherLeClassementDeLaCompetition(1, 1).OrderBy(c => c.Position).Select(c => (int)c.Victoires).ToList();
            Assert.Equal(table.OrderByDescending(v => v), table);
            Assert.Equal(Carriere.NomCarriere, Options_Memoire.Params.LastCareerLoaded);
        }

        [Fact]
        public void UnJourSimuleLanceLesEvenementsAvanceLaDateEtJoueLesMatchs()
        {
            Carriere.Demarree();
            DateTime jour = Partie_Memoire.DateActuelle.Date;
            Assert.Equal(0, Valeur("SELECT COUNT(*) FROM DYN_calendrier WHERE competition_id=1"));
            Partie_SVC.SimulerUnJourWorker(null, null);
            Assert.Equal(jour.AddDays(1), Partie_Memoire.DateActuelle.Date);
            Assert.Equal(jour.AddDays(1), Date_SVC.RecupererLaDate().Date);
            // The day's events made the league's schedule: 6 teams, each pair meeting 6 times.
            Assert.Equal(90, Valeur("SELECT COUNT(*) FROM DYN_calendrier WHERE competition_id=1"));

            DateTime premierMatch = DateMetier.RechercherDateDepuisSecondes((int)Valeur("SELECT MIN(date) FROM DYN_calendrier")).Date;
            while (Partie_Memoire.DateActuelle.Date <= premierMatch)
                Partie_SVC.SimulerUnJourWorker(null, null);
            string duJour = "SELECT COUNT(*) FROM DYN_calendrier WHERE date BETWEEN @debut AND @fin-1";
            var duJourParametres = new { debut = DateMetier.RechercherNombreSecondesDansLaDate(premierMatch), fin = DateMetier.RechercherNombreSecondesDansLaDate(premierMatch.AddDays(1)) };
            Assert.True(Valeur(duJour, duJourParametres) > 0);
            Assert.Equal(Valeur(duJour, duJourParametres), Valeur(duJour + " AND match_id IN (SELECT id_match FROM DYN_resultat WHERE home_score<>away_score)", duJourParametres));
        }

        [Fact]
        public void LaSauvegardeEcritLaPartieEtSesParametresEtLAutoSauvegardeSuitLaFrequence()
        {
            Carriere.Demarree();
            Partie_Memoire.FrequenceAutoSave = 1;
            Partie_Memoire.IgnorerOffresClubs = true;
            ParametresPartie_SVC.MettreAJourTousLesParametres();
            Assert.Equal(0, Sauvegarde("SELECT avoid_club_offers FROM DYN_param_partie"));
            Connexion_Bdd.SauvegarderPartie();
            Assert.Equal(new long[] { 1, 1, 1 }, new[] { Sauvegarde("SELECT COUNT(*) FROM DYN_param_partie"),
                Sauvegarde("SELECT frequence_auto_save FROM DYN_param_partie"), Sauvegarde("SELECT avoid_club_offers FROM DYN_param_partie") });

            // Every 15 days (setting 1) the day starts with a save of the game as it stands.
            DateTime jour = Partie_Memoire.DateActuelle.Date;
            Partie_Memoire.DaysSinceLastAutoSave = 14;
            Partie_SVC.SimulerUnJourWorker(null, null);
            Assert.Equal(jour.Day, Sauvegarde("SELECT date_jour FROM DYN_date"));
            Partie_SVC.SimulerUnJourWorker(null, null);
            Assert.Equal(jour.AddDays(1).Day, Sauvegarde("SELECT date_jour FROM DYN_date"));
            Assert.Equal(1, Partie_Memoire.DaysSinceLastAutoSave);

            // The settings come back with the game.
            Partie_Memoire.FrequenceAutoSave = 0;
            Partie_Memoire.IgnorerOffresClubs = false;
            Connexion_Bdd.MettreString(Carriere.NomCarriere);
            Charger_SVC.InitialiserLaPartie(false);
            Assert.Equal(1, Partie_Memoire.FrequenceAutoSave);
            Assert.True(Partie_Memoire.IgnorerOffresClubs);
        }

        [Fact]
        public void LaSaisonSeTermineEtLaSuivanteCommenceEnJuillet()
        {
            Carriere.Demarree();
            long debutLog = TailleDuLog();
            string emis = "SELECT COUNT(*) FROM DYN_contrat WHERE emission_annee=2025 AND emission_mois=6 AND emission_jour=";
            long offresAuxEspoirs = 0, renouvellements = 0;
            DateTime? draftAffichee = null;
            while (Partie_Memoire.DateActuelle.Date <= new DateTime(2025, 7, 2))
            {
                Partie_SVC.SimulerUnJourWorker(null, null);
                if (Partie_Memoire.DateActuelle.Date == new DateTime(2025, 6, 11))
                    offresAuxEspoirs = Valeur(emis + "10");
                else if (Partie_Memoire.DateActuelle.Date == new DateTime(2025, 6, 27))
                    renouvellements = Valeur(emis + "26");
                if (IHM_Memoire.ControlesAAfficher.Any(c => c.Item1 == "AfficherLaDraft"))
                    draftAffichee = Partie_Memoire.DateActuelle.Date.AddDays(-1);
                // The front end has the user's match played.
                foreach (var controle in IHM_Memoire.ControlesAAfficher.Where(c => c.Item1 == "JouerUnMatch"))
                    simulation.SimulerMatch((CalendrierMatch)controle.Item2);
                IHM_Memoire.ControlesAAfficher.Clear();
            }

            // 10 June: the clubs offer contracts to their young players; 26 June: the other clubs renew theirs.
            Assert.True(offresAuxEspoirs > 0 && renouvellements > 0, offresAuxEspoirs + " offers, " + renouvellements + " renewals");

            // The season was played to its end, then archived and cleaned on 27 June.
            int finSaison = DateMetier.RechercherNombreSecondesDansLaDate(new DateTime(2025, 6, 27));
            Assert.True(Valeur("SELECT COUNT(*) FROM DYN_calendrier WHERE date<@finSaison", new { finSaison }) > 500);
            Assert.Equal(0, Valeur("SELECT COUNT(*) FROM DYN_calendrier WHERE date<@finSaison AND (archive=0 OR match_id NOT IN (SELECT id_match FROM DYN_resultat))", new { finSaison }));
            Assert.Equal(0, Valeur("SELECT COUNT(*) FROM DYN_banque WHERE annee*10000+mois*100+jour<20250627"));
            // One club went up from Pro B, one down; the youth teams followed their clubs.
            Assert.Equal(new long[] { 6, 1, 4 }, new[] { Valeur("SELECT COUNT(*) FROM DYN_equipe WHERE championnat_id=1"),
                Valeur("SELECT COUNT(*) FROM DYN_equipe WHERE championnat_id=1 AND id_equipe BETWEEN 201 AND 204"), Valeur("SELECT COUNT(*) FROM DYN_equipe WHERE championnat_id=2") });
            Assert.Equal(0, Valeur("SELECT COUNT(*) FROM DYN_equipe e JOIN DYN_equipe p ON p.id_equipe=e.equipe_associee WHERE e.championnat_id=4 AND p.championnat_id<>1"));
            // The new season started on 1 July and made its schedules on the 2nd.
            Assert.Equal(90, Valeur("SELECT COUNT(*) FROM DYN_calendrier WHERE competition_id=1 AND date>@finSaison", new { finSaison }));
            // Every club on holiday has its return queued before its first phase; no past return stands in its place.
            Assert.Equal(0, Valeur("SELECT COUNT(*) FROM DYN_equipe WHERE en_vacances=1 AND championnat_id>0 AND id_equipe NOT IN"
                + " (SELECT arg_id FROM DYN_evenement WHERE fonction='retourDeVacances' AND date_annee*10000+date_mois*100+date_jour>20250702)"));
            // The national teams' cup is played every year: the edition scheduled on the 2nd is 2025's.
            Assert.Equal(3, Valeur("SELECT COUNT(*) FROM DYN_classement_poules WHERE id_competition=10001 AND annee=2025"));
            // The NBA draft the day after the season's end, simulated (the user holds no NBA team) and shown: declared
            // players, the lottery's positions, 16 players drafted with their paid contracts, still at their teams; then the
            // picks of the 4 next drafts. The second round follows the regular season's records, worst first.
            string picks = "SELECT COUNT(*) FROM DYN_draft_pick p WHERE id_competition=44 AND annee=2025 AND position BETWEEN 1 AND 8 AND joueur_choisi>0";
            Assert.Equal(new DateTime(2025, 6, 28), draftAffichee);
            Assert.True(Valeur("SELECT COUNT(*) FROM DYN_draft_inscrit WHERE id_competition=44 AND annee=2025") >= 16);
            Assert.Equal(new long[] { 16, 16, 64, 0 }, new[] { Valeur(picks + " AND EXISTS (SELECT 1 FROM DYN_contrat c WHERE c.id_joueur=p.joueur_choisi AND c.id_equipe=p.idt AND c.statut=6 AND c.salaire>0)"
                + " AND p.idt=(SELECT team_id FROM DYN_joueur WHERE joueur_id=p.joueur_choisi)"),
                Valeur(picks.Replace("COUNT(*)", "COUNT(DISTINCT joueur_choisi)")), Valeur("SELECT COUNT(*) FROM DYN_draft_pick WHERE id_competition=44 AND annee BETWEEN 2026 AND 2029"),
                Valeur("SELECT COUNT(*) FROM DYN_draft_pick p JOIN DYN_draft_pick q ON q.id_competition=44 AND q.annee=2025 AND q.tour=2 AND q.position>p.position"
                    + " JOIN DYN_classement_conferences a ON a.idt=p.idt_origine AND a.id_phase=11 AND a.annee=2024 JOIN DYN_classement_conferences b ON b.idt=q.idt_origine AND b.id_phase=11 AND b.annee=2024"
                    + " WHERE p.id_competition=44 AND p.annee=2025 AND p.tour=2 AND a.victoires>b.victoires") });
            // Every competition starts the new season from its first phase, and the youth teams and colleges have their
            // splits' budgets, the staff budget as wage bill.
            Assert.Equal(Reference("SELECT COUNT(*) FROM DYN_avancement_championnat"), Valeur("SELECT COUNT(*) FROM DYN_avancement_championnat WHERE avancement=0"));
            Assert.Equal(0, Valeur("SELECT COUNT(*) FROM DYN_equipe e JOIN DYN_budget b ON b.id_equipe=e.id_equipe WHERE e.type_recrutement=2"
                + " AND (b.masse_salariale NOT IN (SELECT budget_staff FROM STA_repartition_budget_jeunes) OR e.masse_salariale<>b.masse_salariale)"));
            // Supporters' and board's satisfaction stayed on their 0-100 scale.
            Assert.Equal(0, Valeur("SELECT COUNT(*) FROM DYN_satisfaction WHERE satisfaction_supporter NOT BETWEEN 0 AND 100 OR satisfaction_dirigeant NOT BETWEEN 0 AND 100"));
            // Each season has its own recruitment windows: one for the new season, one for the next.
            Assert.Equal(new long[] { 1, 1 }, new[] { 2025, 2026 }.Select(a => Valeur("SELECT COUNT(*) FROM DYN_periode_recrutement WHERE id_competition=1 AND date_debut_negociations=@debut",
                new { debut = DateMetier.RechercherNombreSecondesDansLaDate(new DateTime(a, 7, 1)) })));
            // The NBA's conference records count its games between teams of a conference; every round of the NBA's and the NCAA's
            // regular seasons has a summary with sentences.
            string nba = " FROM DYN_classement_conferences WHERE id_competition=44 AND annee=2024";
            long dansLaConference = Valeur("SELECT COUNT(*) FROM DYN_resultat r JOIN DYN_calendrier k ON k.match_id=r.id_match JOIN DYN_classement_conferences h ON h.idt=k.equipe_home"
                + " AND h.id_phase=k.id_phase AND h.annee=2024 JOIN DYN_classement_conferences a ON a.idt=k.equipe_away AND a.id_phase=k.id_phase AND a.annee=2024 WHERE k.competition_id=44 AND h.conference=a.conference");
            Assert.Equal(new[] { dansLaConference, dansLaConference }, new[] { Valeur("SELECT SUM(victoires_conference)" + nba), Valeur("SELECT SUM(defaites_conference)" + nba) });
            Assert.All(new[] { 44, 71 }.SelectMany(InformationsChampionnat_SVC.RechercherLesInformationsCompetition).Where(i => i.Type == 15 && (i.Info2 == 11 || i.Info2 == 14)),
                i => Assert.NotEmpty(((RoundSummary)String_Utils.DeserializeObject(i.Info10)).ListSentences));
            Assert.Equal(new string[0], ExceptionsDuLog(debutLog).Where(l => new[] { "2025-06-10", "2025-06-26", "2025-06-27", "2025-07-01", "2025-07-02" }.Any(l.Contains)));
        }

        /// <summary>A number read in the working copy of the selected game.</summary>
        internal static long Valeur(string sql, object parametres = null)
        {
            DatabaseInfos infos = Connexion_Bdd.getCurrentSQLiteConnection();
            try
            {
                return Lire(infos.Item1, sql, parametres);
            }
            finally
            {
                if (infos.Item2)
                    Connexion_Bdd.resetCurrentSQLiteConnection();
            }
        }

        /// <summary>A number read in the career's save file.</summary>
        private static long Sauvegarde(string sql, object parametres = null)
        {
            using (SQLiteConnection cnx = Connexion_Bdd.ProvisoireDocument(Carriere.NomCarriere))
                return Lire(cnx, sql, parametres);
        }

        private static long Reference(string sql)
        {
            using (SQLiteConnection cnx = Connexion_Bdd.Provisoire("BM_database"))
                return Lire(cnx, sql, null);
        }

        private static long Lire(SQLiteConnection cnx, string sql, object parametres)
        {
            using (var cmd = Carriere.Commande(sql, parametres, cnx))
                return Convert.ToInt64(cmd.ExecuteScalar());
        }

        private static string CheminDuLog => Path.Combine(Utils.RechercherLePathDeLApplication(), "monitoring.log");

        internal static long TailleDuLog()
        {
            return File.Exists(CheminDuLog) ? new FileInfo(CheminDuLog).Length : 0;
        }

        /// <summary>The first line of each exception logged since the log had the given size.</summary>
        internal static string[] ExceptionsDuLog(long depuis)
        {
            using (var flux = new FileStream(CheminDuLog, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                flux.Seek(depuis, SeekOrigin.Begin);
                return new StreamReader(flux).ReadToEnd().Split('\n').Where(l => l.Contains(" EXCEPTION ")).Select(l => l.Trim()).ToArray();
            }
        }
    }
}
