/*
 * Tests national-team competitions on a started career. The first test reads the next edition of
 * the Intercontinental Cup and simulates days until its group matches are played. It then checks
 * the French squad that was gathered and the scores of those matches. The second test checks which
 * players the selection rule accepts, changing one thing on an otherwise eligible player for each
 * case.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LibBDD;
using LibMEMOIRE.Joueurs;
using LibMEMOIRE.Partie;
using LibMETIER.Calendrier;
using LibMETIER.Competitions.Nationales;
using LibMETIER.Equipes.Nationales;
using LibMETIER.IHM;
using LibMETIER.Joueurs;
using LibSVC.Calendriers;
using LibSVC.Competitions.Nationales;
using LibSVC.Equipes;
using LibSVC.Joueurs;
using LibSVC.Partie;
using Xunit;

namespace LibSVC.Tests
{
    /// <summary>National-team competitions: hosts, gatherings and squads, the Intercontinental Cup played.</summary>
    [Collection("Carriere")]
    public class NationalesTests
    {
        /// <summary>
        /// These are ids of existing data that the tests read back through the services: the cup
        /// under test and the national team expected to host its next edition.
        /// </summary>
        private const int IdCoupe = 10001, France = 50001;

        [Fact]
        public void LesSelectionsSontReunieesEtLesMatchsDeLaCoupeSontJoues()
        {
            // Every test in the "Carriere" collection starts from this started career, and xUnit
            // runs tests of one collection one at a time, so the shared in-memory state is not
            // raced.
            Carriere.Demarree();
            // Hosts were drawn for the editions to come, among the countries with an active national team.
            CompetitionInternationale coupe = CompetitionsNationales_SVC.RechercherCompetitionParId(IdCoupe);
            Assert.Equal(2024, CompetitionsNationales_SVC.RechercherLAnneeQuandSeJoueLaProchaineCompetition(coupe));
            Assert.Equal(France, CompetitionsNationales_SVC.RechercherLEquipeQuiOrganiseLaProchaineCompetition(coupe).IdEquipe);
            Assert.Equal(new DateTime(2024, 8, 24), CompetitionsNationales_SVC.RechercherLaDateDeDebutDeLaProchaineCompetition(coupe).Date);
            // Enumerable.Range(2026, 20) yields the years 2026 to 2045, each cast to short for the
            // service, and every one must give a place between 1 and 3 inclusive.
            Assert.All(Enumerable.Range(2026, 20), a => Assert.InRange(CompetitionsNationales_SVC.RechercherLeLieuDeLaCompetition(IdCoupe, (short)a), 1, 3));

            var matchs = new List<CalendrierMatch>();
            // The date is checked before each simulated day, so the loop stops as soon as the date
            // reaches 29 August, five days after the cup starts.
            while (Partie_Memoire.DateActuelle < new DateTime(2024, 8, 29))
            {
                // The day simulation is called directly, with null for both handler arguments.
                Partie_SVC.SimulerUnJourWorker(null, null);
                // After a simulated day the current date has moved on, so matches are looked up on
                // the day before it, the day just played, and only those of this cup are kept.
                matchs.AddRange(Calendrier_SVC.RechercherMatchParDate(Partie_Memoire.DateActuelle.AddDays(-1)).Where(m => m.IdCompetition == IdCoupe));
            }
            // Saved, so that the save the next tests select again matches the days simulated in memory.
            Connexion_Bdd.SauvegarderPartie();

            // Each side was gathered with 12 players and 3 reserves of its country, so no group match was forfeited.
            EquipeNationale france = EquipesNationales_SVC.RechercherEquipeNationaleParId(France);
            Assert.True(france.EstEnSelection);
            // The tuple compared is (12, 3), twelve players and three reserves, as counted by the
            // service for France.
            Assert.Equal(Tuple.Create(12, 3), EquipesNationales_SVC.RechercherCountSelection(France));
            // Nationalite looks up each listed player in memory, and every one must hold
            // nationality 1.
            Assert.All(france.ListeJoueurs, j => Assert.Equal(1, Nationalite(j)));
            Assert.Equal(3, matchs.Count);
            foreach (CalendrierMatch match in matchs)
            {
                int[] score = Calendrier_SVC.RechercherResultatMatch(match.IdMatch);
                // The failure message gives home team, score and away team, so a failing match can
                // be found.
                Assert.True(score[0] > 30 && score[1] > 30, match.EquipeHome + " " + score[0] + "-" + score[1] + " " + match.EquipeAway);
            }
        }

        /// <summary>
        /// Finds the player by id in the in-memory list, skipping null slots, and returns his
        /// nationality; First throws if no player has that id.
        /// </summary>
        private static int Nationalite(int idJoueur)
        {
            return Joueurs_Memoire.ListeJoueurs.First(j => j != null && j.EtatCivil.IdJoueur == idJoueur).EtatCivil.Nationalite;
        }

        [Theory]
        [InlineData("eligible", true)]
        [InlineData("etranger", false)]
        [InlineData("retraite", false)]
        [InlineData("blesse", false)]
        public void UnJoueurNEstSelectionnableQueDeSonPaysValideEtSansRetraiteInternationale(string cas, bool attendu)
        {
            Carriere.Demarree();
            EquipeNationale france = EquipesNationales_SVC.RechercherEquipeNationaleParId(France);
            // The player picked has nationality 1, or 3 in the foreign case, has chosen no
            // national team, has no international retirement and has Sexe 0, so only the case's
            // own change decides the outcome.
            Joueur joueur = Joueurs_Memoire.ListeJoueurs.First(j => j != null && j.EtatCivil.Nationalite == (cas == "etranger" ? 3 : 1)
                && j.EtatCivil.EquipeNationaleChoisie == 0 && j.EtatCivil.RetraiteInternationale == 0 && j.EtatCivil.Sexe == 0);
            // The player sits in the shared in-memory list that later tests reuse, so his
            // retirement flag is kept here and put back in finally.
            byte retraite = joueur.EtatCivil.RetraiteInternationale;
            if (cas == "retraite")
                joueur.EtatCivil.RetraiteInternationale = 1;
            if (cas == "blesse")
                Blessures_SVC.AjouterBlessureHistorique(joueur, Partie_Memoire.DateActuelle, 30, Blessures_SVC.RetournerUneblessure(30));
            try
            {
                // The check returns its verdict and fills the list of sentences, with null as the
                // third argument.
                Assert.Equal(attendu, EquipesNationales_SVC.LeJoueurPeutIlEtreSelectionne(joueur, france, null, out List<Sentence> phrases));
                // Retirement and injury say why; a player of another country is merely left out.
                Assert.Equal(cas == "retraite" || cas == "blesse" ? 1 : 0, phrases.Count);
                // An eligible player must also appear among France's selectable players, searched
                // with 500 as the last argument.
                if (attendu)
                    Assert.Contains(joueur.EtatCivil.IdJoueur, EquipesNationales_SVC.RechercherTousLesJoueursSelectionnables(france, 500).Select(j => j.EtatCivil.IdJoueur));
            }
            finally
            {
                joueur.EtatCivil.RetraiteInternationale = retraite;
            }
        }
    }
}
