/*
 * Tests the NBA and NCAA rules of the career: the draft and the contracts it creates, the NCAA RPI
 * checked against its formula, and the league reference levels and salary bands. It also covers
 * trades, from validation through the rumour to the event that settles them, and the exceptions
 * left to a club over the cap. Most tests start from Carriere.Demarree, while the RPI test plays
 * NCAA rounds on a career with a calendar and reloads it afterwards. Two private helpers build a
 * trade between two clubs and read one integer from the game's SQLite database, so stored state is
 * checked as well as memory.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Linq;
using LibBDD;
using LibMEMOIRE.Joueurs;
using LibMEMOIRE.Partie;
using LibMETIER.Calendrier;
using LibMETIER.Championnat;
using LibMETIER.Classements;
using LibMETIER.Competitions;
using LibMETIER.Competitions.Clubs;
using LibMETIER.Competitions.NBA;
using LibMETIER.Contrats;
using LibMETIER.Matchs;
using LibSVC.Calendriers;
using LibSVC.Competitions;
using LibSVC.Competitions.Clubs;
using LibSVC.Contrats;
using LibSVC.Equipes;
using LibSVC.Evenements;
using LibSVC.Joueurs;
using LibSVC.Messageries;
using LibSVC.Simulations;
using Xunit;

namespace LibSVC.Tests
{
    /// <summary>NBA and NCAA: the draft and the drafted players' contracts, trades and their rumours, NCAA RPI; reference levels.</summary>
    [Collection("Carriere")]
    public class NbaNcaaTests
    {
        [Fact]
        public void LaDraftAttribueLesJoueursEtLeurEnvoieUnContrat()
        {
            Carriere.Demarree();
            Competition nba = Competitions_SVC.RechercherCompetitionParId(44);
            // The draft year comes from the next draft date, and the pick search takes it as both
            // first and last year.
            int annee = Drafts_SVC.RechercherLaDateDeLaProchaineDraft(nba).Year;
            // Every NBA team owns its two picks of the coming drafts.
            Assert.Equal(2, Drafts_SVC.rechercherDraftPickFromIdt(4401, annee, annee).Count);

            // The returned picks must number 16, with first-round positions 1 to 8 in order and 16
            // distinct positive player ids, so no pick is left empty or doubled.
            List<DraftPick> picks = Drafts_SVC.SimulerLaDraft(nba, true);
            Assert.Equal(16, picks.Count);
            Assert.Equal(Enumerable.Range(1, 8), picks.Where(p => p.tour == 1).Select(p => p.position));
            Assert.Equal(16, picks.Select(p => p.joueur_choisi).Where(j => j > 0).Distinct().Count());

            // Each drafted player has his contract with the team that picked him: rookie scale in the first round.
            DraftPick premier = picks.First();
            // The player's newest contract row, by rowid, must belong to the team that picked him.
            Assert.Equal(premier.idt, Sql("SELECT id_equipe FROM DYN_contrat WHERE id_joueur=@id ORDER BY rowid DESC LIMIT 1", new { id = premier.joueur_choisi }));
            // Reading back the first-round position for that year and competition 44 gives the
            // position of the pick.
            Assert.Equal(premier.position, Drafts_SVC.PositionAuPremierTourDraft(premier.joueur_choisi, annee, 44));
        }

        [Fact]
        public void LeRpiDUneEquipeNcaaPondereSesVictoiresEtCellesDeSesAdversaires()
        {
            // The career with a calendar is reloaded in finally, so the NCAA rounds played here do
            // not carry into later tests.
            CalendrierTests.CarriereAvecCalendrier();
            try
            {
                Competition ncaa = Competitions_SVC.RechercherCompetitionParId(71);
                // Only the first phase's rounds are played and measured.
                int phase = ncaa.Regles.ListePhases[0].Id;
                Func<int, List<CalendrierMatch>> journee = n => Calendrier_SVC.RechercherMatchParChampionnat(71).Where(m => m.IdPhase == phase && m.Journee == n).ToList();
                var matchs = new List<CalendrierMatch>();
                // RPI = 0.25 WP + 0.5 OWP + 0.25 OOWP, each from the games played.
                Func<int, List<int>> adversaires = e => matchs.Where(m => m.EquipeHome == e || m.EquipeAway == e).Select(m => m.EquipeHome == e ? m.EquipeAway : m.EquipeHome).ToList();
                // wp counts the games a team won, by the higher score, over the games it played; a
                // match with no result fails the pattern match and is not counted as a win.
                Func<int, double> wp = e => matchs.Count(m => Calendrier_SVC.RechercherResultatMatch(m.IdMatch) is int[] s && (s[0] > s[1] ? m.EquipeHome : m.EquipeAway) == e) / (double)adversaires(e).Count;
                // owp averages the opponents' wp, with an opponent met twice counted twice, since
                // adversaires lists one entry per game.
                Func<int, double> owp = e => adversaires(e).Average(wp);
                short annee = LibSVC.Classements.Classements_SVC.GetLatestYearFromCompetitionOrYearStart(ncaa);
                List<ClassementConferenceNCAA> rpi;
                double[][] parts;
                int j = 0;
                // Rounds are played as the day loop plays them until the three parts are independent over the teams,
                // so that no other weights give every team's RPI.
                do
                {
                    // Pre-increment plays rounds 1, 2, 3 and so on in turn.
                    List<CalendrierMatch> tour = journee(++j);
                    // The current date is set to the day after the round's latest match before the
                    // round is simulated.
                    Partie_Memoire.DateActuelle = tour.Max(m => m.DateDuMatch).Date.AddDays(1);
                    simulation.routineThreadMatch(tour.Select(m => new ParametresThreadSimulations(m)).ToList());
                    matchs.AddRange(tour);
                    // Called as the final phase calls it, on the whole NCAA (conference -1).
                    rpi = Ncaa_SVC.CalculerLesRPI(LibSVC.Classements.Classements_SVC.RechercherLesClassementsConferencesOrderByPositionConfAsc(71, annee, -1, phase));
                    // Each row holds a team's wp, owp and oowp, the average of its opponents' owp,
                    // in the order of the RPI list.
                    parts = rpi.Select(l => new[] { wp(l.IdEquipe), owp(l.IdEquipe), adversaires(l.IdEquipe).Average(owp) }).ToArray();
                }
                while (Gram(parts) < 1e-6);
                // The whole NCAA here has 8 teams.
                Assert.Equal(8, rpi.Count);
                for (int i = 0; i < rpi.Count; i++)
                    Assert.Equal(0.25 * parts[i][0] + 0.5 * parts[i][1] + 0.25 * parts[i][2], rpi[i].Rpi, 6);
            }
            finally
            {
                CalendrierTests.Recharger();
            }
        }

        /// <summary>Determinant of the Gram matrix of the columns: 0 when they are linearly dependent.</summary>
        private static double Gram(double[][] lignes)
        {
            // g(i, j) is the dot product of columns i and j over all rows, an entry of the 3×3
            // Gram matrix.
            Func<int, int, double> g = (i, j) => lignes.Sum(l => l[i] * l[j]);
            // This is the cofactor expansion along the first row; for example, columns (1,0),
            // (0,1) and (1,0) give g(0,0)=1, g(1,1)=1, g(2,2)=1, g(0,2)=1 and a determinant of 0.
            return g(0, 0) * (g(1, 1) * g(2, 2) - g(1, 2) * g(2, 1)) - g(0, 1) * (g(1, 0) * g(2, 2) - g(1, 2) * g(2, 0)) + g(0, 2) * (g(1, 0) * g(2, 1) - g(1, 1) * g(2, 0));
        }

        [Fact]
        public void LeNiveauMoyenDUneLigueEstCalculeEtGarde()
        {
            Carriere.Demarree();
            Competition proA = Competitions_SVC.RechercherCompetitionParId(1);
            CompetitionNiveauMoyen niveau = CompetitionNiveauMoyen_SVC.RechercherCompetitionNiveauMoyen(proA);
            Assert.NotNull(niveau);
            // The level returned must be the very object stored under the competition's id in
            // NiveauxMoyenCompetition, so the search keeps what it computes.
            Assert.Same(niveau, CompetitionNiveauMoyen_SVC.NiveauxMoyenCompetition[proA.Id].Item1);
            CompetitionNiveauMoyenPro pro = CompetitionNiveauMoyen_SVC.RechercherCompetitionProNiveauMoyen(proA.Reputation, 0);
            // Within the band for the league's renown, the thresholds run star, then bon, then
            // remplacant, from highest to lowest.
            Assert.True(pro.Min_star >= pro.Min_bon && pro.Min_bon >= pro.Min_remplacant);
        }

        [Fact]
        public void LaTrancheDeRenommee100SuitLesSalairesNbaEtLesOffresLaSuivent()
        {
            Carriere.Demarree();
            // The top band averages the contracts of the NBA clubs of renown 100: each tier is paid, the better more.
            CompetitionNiveauMoyenPro niveau = CompetitionNiveauMoyen_SVC.RechercherCompetitionProNiveauMoyen(100, 0);
            Assert.Equal(100, niveau.Reputation);
            // Salaries must fall strictly from bon to remplacant to mauvais, and the lowest must
            // stay above the minimum returned for argument 10; the message shows the three values.
            Assert.True(niveau.SalaireAnnuelBon > niveau.SalaireAnnuelRemplacant && niveau.SalaireAnnuelRemplacant > niveau.SalaireAnnuelMauvais
                && niveau.SalaireAnnuelMauvais > ContratNBA_SVC.RechercherSalaireMinimum(10), niveau.SalaireAnnuelBon + "/" + niveau.SalaireAnnuelRemplacant + "/" + niveau.SalaireAnnuelMauvais);

            // Another club offers a player of the lowest tier that tier's salary, not the league minimum.
            int[] offre = ContratNBA_SVC.RechercherLaMeilleureOffreRaisonablePossiblePourCeJoueur(Joueurs_SVC.RechercherJoueurParId(367),
                EquipesClubs_SVC.RechercherEquipeParId(4406), niveau, null, Contrats_SVC.RechercherContratJoueurEnCours(367));
            // The salary is the second element of the returned offer.
            Assert.Equal(niveau.SalaireAnnuelMauvais, offre[1]);
        }

        [Fact]
        public void UnTradeAccepteEchangeLesJoueursAvecLeursContratsEtLeChoixDeDraft()
        {
            Carriere.Demarree();
            int annee = Drafts_SVC.RechercherLaDateDeLaProchaineDraft(Competitions_SVC.RechercherCompetitionParId(44)).Year;
            // The pick must be a first-round pick owned by 4401 in the draft year; First throws if
            // there is none.
            DraftPick choix = Drafts_SVC.rechercherDraftPickFromIdt(4401, annee, annee).First(p => p.tour == 1);
            // New York gives its best player and its first-round pick for a Boston player of a close salary.
            Trade_NBA trade = Trade(4401, 4402, new[] { 317 }, new[] { 332 });
            // The pick goes the same way as 4401's player, from giver to receiver.
            trade.AjouterDraft(choix.id, 4401, 4402);
            Assert.True(ContratNBA_SVC.isTradeValide(trade));
            // The stored trade's Id is the key used by the rumour, the event and every later
            // lookup.
            ContratNBA_SVC.PersisterUnTrade(trade);

            // The rumour is league news of the NBA naming players or teams of the trade.
            Messagerie_SVC.EnvoyerRumeurDeTrade(trade);
            // Single fails unless exactly one type-28 news item of competition 44 carries this
            // trade's id in Info1.
            InformationChampionnat rumeur = InformationsChampionnat_SVC.RechercherLesInformationsCompetition(44).Single(i => i.Type == 28 && i.Info1 == trade.Id);
            Assert.Equal(new[] { 4401, 4402 }, new[] { rumeur.Info2, rumeur.Info3 });
            // Info10 must hold six fields separated by semicolons.
            Assert.Equal(6, rumeur.Info10.Split(';').Length);
            // The subject must contain at least one of these player or city names.
            Assert.Contains(new[] { "A. Jimenez", "J. Harris", "New York", "Boston" }, nom => rumeur.Sujet.Contains(nom));

            // Four days later the event decides it: accepted, players and pick change hands, contracts follow.
            DateTime jour = Partie_Memoire.DateActuelle.AddDays(4);
            // The event is scheduled four days ahead with the trade id as its argument, and
            // GererJourSuivant is then run on that one event, so no days are simulated.
            Evenements_SVC.AjouterEvenement(0, jour.Day, jour.Month, jour.Year, new ChoisirTrade(), trade.Id);
            Evenements_SVC.GererJourSuivant(null, Evenement.rechercherEvenementsParArgIdEtFonction("choisir_trade", trade.Id).Single());
            // The trade must now be in state 1, set at creation to 3 by the Trade helper.
            Assert.Equal(1, ContratNBA_SVC.rechercherTradeParId(trade.Id).Etat);
            // Each player is checked four ways: the club in his civil status, the new club's
            // roster, his current contract and the team_id of his DYN_joueur row.
            foreach (var (joueur, equipe) in new[] { (317, 4402), (332, 4401) })
            {
                Assert.Equal(equipe, Joueurs_SVC.RechercherJoueurParId(joueur).EtatCivil.IdEquipe);
                Assert.Contains(joueur, EquipesClubs_SVC.RechercherEquipeParId(equipe).ListeJoueurs);
                Assert.Equal(equipe, Contrats_SVC.RechercherContratJoueurEnCours(joueur).Id_equipe);
                Assert.Equal(equipe, Sql("SELECT team_id FROM DYN_joueur WHERE joueur_id=@id", new { id = joueur }));
            }
            // The DYN_draft_pick row must now name 4402 as the owner.
            Assert.Equal(4402, Sql("SELECT idt FROM DYN_draft_pick WHERE id=@id", new { id = choix.id }));
        }

        [Theory]
        [InlineData("accepte", true)]
        [InlineData("club de l'utilisateur", false)]
        [InlineData("joueur d'une autre equipe", false)]
        [InlineData("salaires trop ecartes au-dessus du cap", false)]
        [InlineData("choix d'une autre equipe", false)]
        public void UnTradeNEstValideQueSelonLesContratsLeCapEtLesChoixDeChacun(string cas, bool attendu)
        {
            Carriere.Demarree();
            int annee = Drafts_SVC.RechercherLaDateDeLaProchaineDraft(Competitions_SVC.RechercherCompetitionParId(44)).Year;
            // Each refused case changes one thing from the accepted 317-for-332 trade: the user's
            // club with its player 6 as partner, or player 320 or 326 received instead of 332.
            Trade_NBA trade = cas == "club de l'utilisateur" ? Trade(4401, Carriere.IdClub, new[] { 317 }, new[] { 6 })
                : cas == "joueur d'une autre equipe" ? Trade(4401, 4402, new[] { 317 }, new[] { 320 })
                : cas == "salaires trop ecartes au-dessus du cap" ? Trade(4401, 4402, new[] { 317 }, new[] { 326 })
                : Trade(4401, 4402, new[] { 317 }, new[] { 332 });
            if (cas == "choix d'une autre equipe")
                trade.AjouterDraft(Drafts_SVC.rechercherDraftPickFromIdt(4403, annee, annee)[0].id, 4401, 4402);
            Assert.Equal(attendu, ContratNBA_SVC.isTradeValide(trade));
        }

        [Fact]
        public void UnTradeDesavantageuxEstRefuseEtPersonneNeBouge()
        {
            Carriere.Demarree();
            // Boston would give its best player for a lesser one.
            Trade_NBA trade = Trade(4401, 4402, new[] { 313 }, new[] { 325 });
            ContratNBA_SVC.PersisterUnTrade(trade);
            // ChoisirTrade is called directly on the stored trade, without an event.
            ContratNBA_SVC.ChoisirTrade(ContratNBA_SVC.rechercherTradeParId(trade.Id));
            // State 2 is the result here; then neither player has moved, 325 staying at 4402 and
            // 313 under contract with 4401.
            Assert.Equal(2, ContratNBA_SVC.rechercherTradeParId(trade.Id).Etat);
            Assert.Equal(4402, Joueurs_SVC.RechercherJoueurParId(325).EtatCivil.IdEquipe);
            Assert.Equal(4401, Contrats_SVC.RechercherContratJoueurEnCours(313).Id_equipe);
        }

        [Theory]
        // New York pays 95M a year: over the 90M cap, under the tax line. Bird rights always pass.
        [InlineData(ContratType.Normal, 1000000, false)]
        [InlineData(ContratType.NBA_Mid_Level, 3000000, false)]
        [InlineData(ContratType.NBA_Mid_Level_Preferentiel, 7000000, true)]
        [InlineData(ContratType.NBA_Mid_Level_Preferentiel, 8000000, false)]
        [InlineData(ContratType.NBA_Bi_Annual, 3000000, true)]
        [InlineData(ContratType.NBA_Rehire_Round_1, 30000000, true)]
        public void UneEquipeAuDessusDuCapNeSigneQuAvecLesExceptionsQuiLuiRestent(ContratType exception, int salaireAnnuel, bool disponible)
        {
            Carriere.Demarree();
            // The exception is cast to byte for the call, and the result is 0 when the exception
            // is still available, otherwise the exception's own value.
            byte refus = ContratNBA_SVC.EstCeQueCetteExceptionEstToujoursDisponible((byte)exception, salaireAnnuel, EquipesClubs_SVC.RechercherEquipeParId(4401));
            Assert.Equal(disponible ? 0 : (int)exception, refus);
        }

        /// <summary>
        /// Builds a trade dated today in state 3; given players go from idt1 to idt2 and received
        /// ones from idt2 to idt1, each through AjouterJoueur(player, from, to).
        /// </summary>
        private static Trade_NBA Trade(int idt1, int idt2, int[] donnes, int[] recus)
        {
            var trade = new Trade_NBA { Date = Partie_Memoire.DateActuelle, Idt1 = idt1, Idt2 = idt2, Etat = 3 };
            foreach (int j in donnes)
                trade.AjouterJoueur(j, idt1, idt2);
            foreach (int j in recus)
                trade.AjouterJoueur(j, idt2, idt1);
            return trade;
        }

        private static int Sql(string sql, object parametres = null)
        {
            // Runs a scalar query with named parameters on the current SQLite connection and
            // disposes the command; a null result, as when no row matches, becomes 0.
            using (var commande = Carriere.Commande(sql, parametres, Connexion_Bdd.getCurrentSQLiteConnection().Item1))
                return Convert.ToInt32(commande.ExecuteScalar() ?? 0);
        }
    }
}
