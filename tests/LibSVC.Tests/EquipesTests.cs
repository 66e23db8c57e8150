/*
 * Checks the team services against a started career in the Carriere collection, which xUnit runs
 * one test at a time alongside the other career tests. Each test calls Carriere.Demarree first,
 * then checks the effect both in memory and in the working database. Sql reads one value as a
 * long, and Valeur returns it raw for text and real columns. The club-creation test overwrites
 * club 105, so its finally block reloads the career for the tests that follow.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using LibBDD;
using LibMEMOIRE.Partie;
using LibMETIER.Calendrier;
using LibMETIER.Equipes;
using LibMETIER.Equipes.Clubs;
using LibMETIER.Messagerie;
using LibSVC.Equipes;
using LibSVC.Equipes.Clubs;
using LibSVC.Joueurs;
using LibSVC.Messageries;
using LibSVC.Partie;
using Xunit;
using Joueur = LibMETIER.Joueurs.Joueur;

namespace LibSVC.Tests
{
    /// <summary>Teams: browsing, rosters and shirt numbers, creating a club, finances and cohesion.</summary>
    [Collection("Carriere")]
    public class EquipesTests
    {
        /// <summary>
        /// Reads the first column of the first row as a long; a query that returns no row gives
        /// null, which is read here as 0.
        /// </summary>
        internal static long Sql(string requete, object parametres = null)
        {
            var infos = Connexion_Bdd.getCurrentSQLiteConnection();
            try
            {
                using (var cmd = Carriere.Commande(requete, parametres, infos.Item1))
                    return Convert.ToInt64(cmd.ExecuteScalar() ?? 0L);
            }
            finally
            {
                // This runs in finally, so when the second item of the pair asks for a reset, the
                // reset still happens if the query throws.
                if (infos.Item2) Connexion_Bdd.resetCurrentSQLiteConnection();
            }
        }

        [Fact]
        public void LesEquipesSeParcourentEtChaqueJoueurAUnNumeroUnique()
        {
            Carriere.Demarree();
            Assert.Equal(new[] { 101, 102, 103, 104, 105, 106 }, EquipesClubs_SVC.RechercherEquipeParChampionnat(1).Select(e => e.IdEquipe).OrderBy(i => i));
            Assert.Contains(Equipes_SVC.RechercherToutesLesEquipes(new[] { "Monaco" }), e => e.IdEquipe == 102);
            // In this data, club 102 pairs with youth team 402, and each lookup undoes the other.
            Assert.Equal(402, EquipesClubs_SVC.RechercherEquipeEspoirAssociee(102).IdEquipe);
            Assert.Equal(102, EquipesClubs_SVC.RechercherLEquipePremiere(EquipesClubs_SVC.RechercherEquipeParId(402)).IdEquipe);
            // No game has been played yet, so the record in the league's first phase is expected
            // to be (0 - 0).
            Assert.Equal("(0 - 0)", Equipes_SVC.GetBilanEquipe(1, 102, LibSVC.Competitions.Competitions_SVC.RechercherCompetitionParId(1).Regles.ListePhases[0].Id));

            // The roster of the club with its youth team.
            List<Joueur> effectif = Equipes_SVC.RechercherTousLesJoueursDeLEquipeEtDeLEquipeEspoir(102);
            Assert.Contains(effectif, j => j.EtatCivil.IdEquipe == 402);
            Assert.Contains(effectif, j => j.EtatCivil.IdEquipe == 102);

            // Two players on the same shirt and one without: the better keeps it, the others get free numbers.
            EquipeClub equipe = EquipesClubs_SVC.RechercherEquipeParId(102);
            // Players are sorted by rating, best first, so joueurs[0] should keep number 7 and
            // joueurs[1] should be moved off it.
            List<Joueur> joueurs = Joueurs_SVC.RechercherJoueursEquipe(equipe).OrderByDescending(j => j.EtatCivil.Moyenne).ToList();
            joueurs[0].EtatCivil.NumeroActuelEnClub = 7;
            joueurs[1].EtatCivil.NumeroActuelEnClub = 7;
            joueurs[2].EtatCivil.NumeroActuelEnClub = 0;
            EquipesClubs_SVC.AssignerDesNumerosDeMaillotAChaqueJoueur(equipe);

            Assert.Equal(7, joueurs[0].EtatCivil.NumeroActuelEnClub);
            Assert.All(joueurs, j => Assert.InRange(j.EtatCivil.NumeroActuelEnClub, 1, 99));
            Assert.Equal(joueurs.Count, joueurs.Select(j => j.EtatCivil.NumeroActuelEnClub).Distinct().Count());
            // The displaced player's new number is also written to DYN_joueur, not only changed in
            // memory.
            Assert.Equal(joueurs[1].EtatCivil.NumeroActuelEnClub, Sql("SELECT numero_club FROM DYN_joueur WHERE joueur_id=@id", new { id = joueurs[1].EtatCivil.IdJoueur }));
        }

        [Fact]
        public void UnClubCreeReprendLaPlaceDUnAutreSansSesJoueurs()
        {
            Carriere.Demarree();
            // The try makes the reload in finally run even when an assertion fails, so club 105's
            // replacement does not outlast this test.
            try
            {
                EquipeClub equipe = EquipesClubs_SVC.RechercherEquipeParId(105);
                equipe.NomEquipeDefault = "Nouveau Club";
                equipe.NomCourtEquipeDefault = "Nouveau";
                equipe.AbrevNomDefault = "NOU";
                EquipesClubs_SVC.CreerEquipe(equipe);

                Assert.Equal("Nouveau Club", Convert.ToString(Valeur("SELECT nom_equipe FROM DYN_equipe WHERE id_equipe=105")));
                // The smallest budget of the league, 40 % of it for wages.
                Assert.Equal(9600000, Sql("SELECT budget FROM DYN_equipe WHERE id_equipe=105"));
                // For example, 40 % of 9,600,000 is 3,840,000.
                Assert.Equal(3840000, Sql("SELECT masse_salariale FROM DYN_equipe WHERE id_equipe=105"));
                Assert.Equal("Nouveau arena", Convert.ToString(Valeur("SELECT nom_salle FROM DYN_salle WHERE id_salle=@id", new { id = equipe.IdSalle })));
                Assert.Equal(0, Sql("SELECT COUNT(*) FROM DYN_joueur WHERE team_id=105"));
                Assert.Empty(equipe.ListeJoueurs);
                Assert.Equal(0, equipe.CoachId);
                Assert.Empty(equipe.StaffMembers);
                // A logo file named after the team id is expected in the team_logos directory of
                // the modding folder.
                Assert.True(File.Exists(Path.Combine(Partie_Memoire.PATH_FOLDER_MODDING, "team_logos", "105.png")));
                // Youth team 405, tied to club 105, takes the full name with " Youth" added.
                Assert.Equal("Nouveau Club Youth", Convert.ToString(Valeur("SELECT nom_equipe FROM DYN_equipe WHERE id_equipe=405")));
            }
            finally
            {
                // The players were let go in memory too: the career is loaded again from its save.
                Carriere.Demarree();
                Charger_SVC.InitialiserLaPartie(false);
            }
        }

        [Fact]
        public void LaBanqueDuMoisPreleveLesFraisDeChaqueClub()
        {
            Carriere.Demarree();
            // Each team's current budget is captured before the monthly bank run, keyed by team
            // id, so every later check can compare against it.
            var avant = EquipesClubs_SVC.RechercherToutesLesEquipes(100, true, true).ToDictionary(e => e.IdEquipe, e => Budgets_SVC.GetBudgetActuelByIdEquipe(e.IdEquipe));
            Assert.Contains(401, avant.Keys);

            Banque_SVC.FaireBanque();

            // Every club has paid, the youth teams and the last club of the list included.
            Assert.All(avant, a => Assert.True(Budgets_SVC.GetBudgetActuelByIdEquipe(a.Key) < a.Value, "club " + a.Key));
            // The user's club: its lines, its monthly balance and the mail 95 that sums them up.
            DateTime jour = Partie_Memoire.DateActuelle;
            List<Banque> lignes = Banque_SVC.RechercheTransactionsBancairesMensuelByIdEquipe(Carriere.IdClub, (byte)jour.Month, (short)jour.Year);
            Assert.Contains(lignes, l => l.Type == (byte)EnumBanqueType.ImpotTaxesCharges && l.Prix < 0);
            int budget = Budgets_SVC.GetBudgetActuelByIdEquipe(Carriere.IdClub);
            Assert.Equal(budget, Budgets_SVC.RechercherBudgetMensuel(Carriere.IdClub, jour.Month, jour.Year).Budget);
            Assert.Equal(budget, EquipesClubs_SVC.RechercherEquipeParId(Carriere.IdClub).Budget);
            MessageEmail mail = Messagerie_SVC.RechercherTousLesEmails().First(m => m.TypeEmail == 95);
            // The eight amounts carried by the mail add up to what the user's club lost in the
            // run; a budget going from 10,000,000 to 9,700,000 needs them to sum to 300,000.
            Assert.Equal(avant[Carriere.IdClub] - budget, new[] { mail.Info2, mail.Info3, mail.Info4, mail.Info5, mail.Info6, mail.Info7, mail.Info8, mail.Info9 }.Sum());
        }

        [Fact]
        public void LeBudgetSeDepenseEtLaSalleSeRemplitSelonLEnjeu()
        {
            Carriere.Demarree();
            EquipeClub equipe = EquipesClubs_SVC.RechercherEquipeParId(103);
            int budget = Budgets_SVC.GetBudgetActuelByIdEquipe(103);
            // A negative amount spends money, and the change shows at once through the service and
            // on the team object fetched before the call.
            Budgets_SVC.MiseAJourBudgetActuelEquipe(103, -250000);
            Assert.Equal(budget - 250000, Budgets_SVC.GetBudgetActuelByIdEquipe(103));
            Assert.Equal(budget - 250000, equipe.Budget);
            // The league average is the plain mean of the six clubs' budgets, including the one
            // just lowered.
            Assert.Equal(EquipesClubs_SVC.RechercherEquipeParChampionnat(1).Average(e => e.Budget), Budgets_SVC.RechercherBudgetMoyenParChampionnat(1));

            // This match exists only in memory, with an id set so its attendance row can be found
            // afterwards.
            var match = new CalendrierMatch(1, 103, 101, equipe.IdSalle, Partie_Memoire.DateActuelle, 1, 1, 1, 0, 1, 0, 1) { IdMatch = 999999 };
            int capacite = equipe.Salle.getTribuneCapaciteTotale();
            int affluence = Salle_SVC.simuAffluence(equipe.IdSalle, 103, 103, match.EquipeAway, 0, match.DateDuMatch, match,
                LibCONSTANTES.Calendriers.Calendrier_CONSTANTES.ImportanceGame.PLAYOFFS, 100, LibSVC.Competitions.Competitions_SVC.RechercherCompetitionParId(1));
            // A playoff game is expected to fill between 80 % and all of the arena; with a
            // capacity of 5,000 the range is 4,000 to 5,000, and the integer division rounds down.
            Assert.InRange(affluence, capacite * 8 / 10, capacite);
            Assert.Equal(affluence, Sql("SELECT affluence FROM DYN_affluence WHERE id_match=@id", new { id = match.IdMatch }));
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void LaCohesionMonteApresUneVictoireEtLAttaqueBaisseApresUneDefaite(bool victoire)
        {
            Carriere.Demarree();
            Equipe a = Equipes_SVC.RechercherEquipeParId(104), b = Equipes_SVC.RechercherEquipeParId(106);
            float attaque = a.OffensiveCohesion, defense = a.DefensiveCohesion;
            var match = new CalendrierMatch(1, 104, 106, 104, Partie_Memoire.DateActuelle, 1, 1, 1, 0, 1, 0, 1);
            // The score is 80 to 70 either way; the flag only swaps which of 104 and 106 is passed
            // as winner and which as loser.
            Cohesion_SVC.UpdateCohesionAfterAGame(match, 80, 70, victoire ? 104 : 106, victoire ? 106 : 104, false, a, b);

            Assert.Equal(victoire, a.OffensiveCohesion > attaque);
            Assert.True(a.DefensiveCohesion > defense);
            // Memory holds a float and the column is read back as a double, so both are rounded to
            // two decimals before comparing.
            Assert.Equal(Math.Round(a.OffensiveCohesion, 2), Math.Round(Convert.ToDouble(Valeur("SELECT cohesion_offensive FROM DYN_equipe WHERE id_equipe=104")), 2));
        }

        /// <summary>
        /// Does the same read as Sql but returns the raw value, for text and real columns, with no
        /// conversion to a number.
        /// </summary>
        internal static object Valeur(string requete, object parametres = null)
        {
            var infos = Connexion_Bdd.getCurrentSQLiteConnection();
            try
            {
                using (var cmd = Carriere.Commande(requete, parametres, infos.Item1))
                    return cmd.ExecuteScalar();
            }
            finally
            {
                if (infos.Item2) Connexion_Bdd.resetCurrentSQLiteConnection();
            }
        }
    }
}
