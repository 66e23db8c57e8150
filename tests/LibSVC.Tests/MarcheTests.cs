/*
 * Tests of the AI transfer market, each run on a started career in the shared "Carriere"
 * collection and each opening with Carriere.Demarree. Helpers release a club's players, make the
 * Spanish league non-playable through its queued event, write to the database directly, and run
 * the Pro B club's need analysis with a chosen signing limit. The tests then drive the daily
 * market (GestionContrats.MAJBesoinEquipe), whole simulated days or the non-playable recruitment,
 * and check the needs, offers, contracts and signings that result.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Linq;
using LibBDD;
using LibDAO.Contrats;
using LibMEMOIRE.Partie;
using LibMETIER.Competitions.Regles;
using LibMETIER.Contrats;
using LibMETIER.Equipes.Clubs;
using LibMETIER.Evenements;
using LibMETIER.Joueurs;
using LibSVC.Competitions;
using LibSVC.Competitions.Clubs;
using LibSVC.Contrats;
using LibSVC.Equipes;
using LibSVC.Evenements;
using LibSVC.Joueurs;
using Xunit;

namespace LibSVC.Tests
{
    /// <summary>
    /// The AI market: needs of the computer's clubs, their offers to free agents, recruitment of non-playable teams.
    /// </summary>
    [Collection("Carriere")]
    public class MarcheTests
    {
        /// <summary>
        /// ClubProB is the club the need analysis and offers are checked on; ClubLiga belongs to
        /// competition 10, the league LigaNonJouable switches off.
        /// </summary>
        private const int ClubProB = 201, ClubLiga = 1001;

        /// <summary>Releases the club's players of lowest id (contracts closed today); returns them.</summary>
        private static List<Joueur> Liberer(int idClub, int nombre)
        {
            // Lowest ids first: with nombre 0 nothing is released and the list is empty. ToList
            // fixes the chosen players before any release, so the releases cannot change which
            // players are picked.
            List<Joueur> joueurs = EquipesClubs_SVC.RechercherEquipeParId(idClub).ListeJoueurs.OrderBy(i => i).Take(nombre)
                .Select(Joueurs_SVC.RechercherJoueurParId).ToList();
            joueurs.ForEach(j => Contrats_SVC.LibererJoueur(j));
            return joueurs;
        }

        /// <summary>The Spanish league made non-playable as the game does it: the switch queued for 30 June, run.</summary>
        private static void LigaNonJouable()
        {
            // This only queues the switch; the assertion below fails unless the queued event is
            // then run.
            Competitions_SVC.FairePasserUneCompetitionNonJouable(10);
            // Single throws unless exactly one such event exists for competition 10.
            Evenements_SVC.GererJourSuivant(null, Evenement.rechercherEvenementsParArgIdEtFonction(
                "competitionNonJouableAPartirDeLaSaisonProchaine", 10).Single());
            Assert.False(Equipes_SVC.EstCeQuUneEquipeEstJouable(EquipesClubs_SVC.RechercherEquipeParId(ClubLiga)));
        }

        private static void Sql(string sql, object parametres = null)
        {
            using (var commande = Carriere.Commande(sql, parametres, Connexion_Bdd.getCurrentSQLiteConnection().Item1))
                commande.ExecuteNonQuery();
        }

        [Fact]
        public void UnClubDeLIAAnalyseSonBesoinEtUnAgentLibreSigneChezLui()
        {
            // A released player puts the club in the queue of teams awaiting analysis;
            // MAJBesoinEquipe then takes it out of that queue.
            Carriere.Demarree();
            EquipeClub club = EquipesClubs_SVC.RechercherEquipeParId(ClubProB);
            Liberer(ClubProB, 1);
            Assert.Contains(ClubProB, BesoinJoueurEquipe_DAO.RechercherToutesLesEquipesEnBesoinDAnalyse());

            // The day's market: the squad of 11 is analysed into one need, and an offer goes to a free agent.
            GestionContrats.MAJBesoinEquipe();
            Assert.DoesNotContain(ClubProB, BesoinJoueurEquipe_DAO.RechercherToutesLesEquipesEnBesoinDAnalyse());
            BesoinJoueurEquipe besoin = BesoinJoueurEquipe_DAO.RechercherLesBesoinsEnRechercheDeLEquipe(ClubProB).Single();
            // Phase 2 once an offer has gone out; the analysis alone (Analyser) leaves its needs
            // at phase 1.
            Assert.Equal(2, besoin.Phase);
            int idj = besoin.Joueurs.Single();
            Joueur joueur = Joueurs_SVC.RechercherJoueurParId(idj);
            // IdEquipe 0 marks a player with no club, a free agent.
            Assert.Equal(0, joueur.EtatCivil.IdEquipe);
            ContratJoueur offre = Contrats_SVC.rechercherContratsPendingsJoueurEquipe(idj, ClubProB);
            // The offered wage may sit up to 12 under the wished price but never above the
            // maximum.
            Assert.InRange(offre.SalaireAnnuel, besoin.PrixSouhaite - 12, besoin.PrixMax);

            // The player decides on the day set; one who turns it down leaves the club to approach another free agent
            // on the following days, while players grow less demanding as the season nears.
            List<int> avant = club.ListeJoueurs.ToList();
            // Days run until the squad is back to 12 or 20 August 2024 comes; if the date ends the
            // loop, the Single below finds no recruit and fails.
            while (club.ListeJoueurs.Count < 12 && Partie_Memoire.DateActuelle < new DateTime(2024, 8, 20))
                LibSVC.Partie.Partie_SVC.SimulerUnJourWorker(null, null);
            int recrue = club.ListeJoueurs.Except(avant).Single();
            Assert.Equal(ClubProB, Contrats_SVC.RechercherContratJoueurEnCours(recrue).Id_equipe);
            // The need is closed once the player has signed.
            Assert.Empty(BesoinJoueurEquipe_DAO.RechercherLesBesoinsEnRechercheDeLEquipe(ClubProB));
        }

        [Fact]
        public void UnClubDontUnJoueurEstLongtempsBlesseOffreSonSalaireAUnPigisteMedical()
        {
            Carriere.Demarree();
            // The player of highest id is taken as the long-term injured one.
            Joueur blesse = Joueurs_SVC.RechercherJoueurParId(EquipesClubs_SVC.RechercherEquipeParId(ClubProB).ListeJoueurs.Max());
            BesoinJoueurEquipe_SVC.RechercherUnPigisteMedical(blesse, 100);

            BesoinJoueurEquipe besoin = BesoinJoueurEquipe_DAO.RechercherLesBesoinsEnRechercheDeLEquipe(ClubProB).Single();
            // The cast fails unless the pending offer is a medical-replacement contract.
            var offre = (ContratJoueurPigisteMedical)Contrats_SVC.rechercherContratsPendingsJoueurEquipe(besoin.Joueurs.Single(), ClubProB);
            Assert.Equal(blesse.Id, offre.IdJoueurBlesse);
            // Exactly one "choisir_contrat" event is queued for the player, the day he decides.
            Assert.Single(Evenement.rechercherEvenementsParArgIdEtFonction("choisir_contrat", offre.Id_joueur));
        }

        [Fact]
        public void LeRecrutementDesEquipesNonJouablesCompleteUneEquipeIncomplete()
        {
            Carriere.Demarree();
            LigaNonJouable();
            EquipeClub club = EquipesClubs_SVC.RechercherEquipeParId(ClubLiga);
            Liberer(ClubLiga, 1);
            // Once the league is non-playable, a release does not queue the club for analysis.
            Assert.DoesNotContain(ClubLiga, BesoinJoueurEquipe_DAO.RechercherToutesLesEquipesEnBesoinDAnalyse());
            List<int> avant = club.ListeJoueurs.ToList();

            // The event queued at the season's start (D+55) signs free agents straight away.
            Evenements_SVC.GererJourSuivant(null,
                Evenement.rechercherEvenementsParArgIdEtFonction("faireLeRecrutementDesEquipesNonJouables", 0).Single());
            // Single below needs exactly one new player.
            Assert.Equal(12, club.ListeJoueurs.Count);
            int recrue = club.ListeJoueurs.Except(avant).Single();
            Assert.Equal(ClubLiga, Joueurs_SVC.RechercherJoueurParId(recrue).EtatCivil.IdEquipe);
            ContratJoueur contrat = Contrats_SVC.RechercherContratJoueurEnCours(recrue);
            Assert.Equal(ClubLiga, contrat.Id_equipe);
            // The contract runs to 1 July of the following year.
            Assert.Equal(new DateTime(Partie_Memoire.DateActuelle.Year + 1, 7, 1), contrat.DateFinContrat.Date);
        }

        /// <summary>The Pro B club's analysis in the league's period with that signing limit; its open needs.</summary>
        private static List<BesoinJoueurEquipe> Analyser(byte limite = 255)
        {
            // The period of competition 2's rules that is open at the current date.
            PeriodeRecrutement enCours = Competitions_SVC.RechercherCompetitionParId(2).Regles
                .RechercherPeriodeEnCours(Partie_Memoire.DateActuelle);
            // The limit goes on a new period built from the current one; the rules' own period
            // object is not assigned.
            var periode = new PeriodeRecrutement(enCours) { LimitesNbJoueurs = limite };
            BesoinJoueurEquipe_SVC.AnalyseBesoinEnJoueur(EquipesClubs_SVC.RechercherEquipeParId(ClubProB), periode, false);
            return BesoinJoueurEquipe_DAO.RechercherLesBesoinsEnRechercheDeLEquipe(ClubProB);
        }

        [Theory]
        [InlineData(0, 255, 0)]
        [InlineData(1, 255, 1)]
        [InlineData(3, 255, 3)]
        [InlineData(3, 2, 2)]
        public void UnBesoinParPlaceManquanteJusquA12DansLaLimiteDeLaPeriode(int liberes, byte limite, int besoins)
        {
            Carriere.Demarree();
            // The budget is multiplied by 4 so wage room does not cap the count; only free places
            // and the limit do. For 3 released with a limit of 2: 3 places, capped at 2 needs.
            Sql("UPDATE DYN_budget SET budget_init=budget_init*4 WHERE id_equipe=@club", new { club = ClubProB });
            Liberer(ClubProB, liberes);
            List<BesoinJoueurEquipe> liste = Analyser(limite);
            Assert.Equal(besoins, liste.Count);
            // Analysis alone leaves every need at phase 1, before any offer.
            Assert.All(liste, b => Assert.Equal(1, b.Phase));
        }

        [Fact]
        public void LesBesoinsVontAuxPostesLesMoinsCouverts()
        {
            Carriere.Demarree();
            // The club's two centres leave: the empty position first, then the weakest of those with two players.
            EquipeClub club = EquipesClubs_SVC.RechercherEquipeParId(ClubProB);
            // Players whose main aptitude is 5 are released; ToList picks them all before the
            // squad changes.
            club.ListeJoueurs.Select(Joueurs_SVC.RechercherJoueurParId).Where(j => j.Aptitudes.AptitudePrincipale == 5)
                .ToList().ForEach(j => Contrats_SVC.LibererJoueur(j));
            List<BesoinJoueurEquipe> liste = Analyser();
            // Position 5, left empty, comes first, then position 2.
            Assert.Equal(new byte[] { 5, 2 }, liste.Select(b => b.Poste));
        }

        /// <summary>
        /// A margin of a full starter's wage gives status 1; 0.3 of it, a professional; a negative
        /// margin (-0.5) gives no need, shown as -1.
        /// </summary>
        [Theory]
        [InlineData(1.0, 1)]
        [InlineData(0.3, (byte)StatutJoueurContrat.Professionnel)]
        [InlineData(-0.5, -1)]
        public void LaMargeSalarialeDuClubBorneLeBesoin(double partDUnSalaireDeTitulaire, int statut)
        {
            Carriere.Demarree();
            EquipeClub club = EquipesClubs_SVC.RechercherEquipeParId(ClubProB);
            Liberer(ClubProB, 1);
            var niveau = CompetitionNiveauMoyen_SVC.RechercherCompetitionProNiveauMoyenDeLEquipePourRecrutement(club,
                EquipesClubs_SVC.RechercherChampionnatFromIdDeLEquipe(ClubProB));
            int marge = (int)(partDUnSalaireDeTitulaire * niveau.SalaireAnnuelBon);
            // 65% of the initial budget goes to wages: the budget that leaves that room over the payroll.
            int budget = (int)((Contrats_SVC.RechercherSommeSalaireParEquipe(ClubProB) * 12 + marge) / 0.65);
            Sql("UPDATE DYN_budget SET budget_init=@budget WHERE id_equipe=@club", new { budget, club = ClubProB });

            // Room for a starter's wage: a starter at that wage; for a bench player's only: a bench player; none: nothing.
            BesoinJoueurEquipe besoin = Analyser().SingleOrDefault();
            // -1 stands for no need at all.
            Assert.Equal(statut, besoin?.Status ?? -1);
            if (besoin != null)
            {
                Assert.Equal(statut == 1 ? niveau.SalaireAnnuelBon : niveau.SalaireAnnuelRemplacant, besoin.PrixSouhaite);
                // The maximum price is at least the wished price and at most the larger of that
                // price and the margin.
                Assert.InRange(besoin.PrixMax, besoin.PrixSouhaite, Math.Max(besoin.PrixSouhaite, marge));
            }
        }

        [Fact]
        public void UnClubSansChampionnatRecruteAuNiveauQueSonBudgetPermet()
        {
            Carriere.Demarree();
            // With no championship (null) a level is still found for recruitment.
            Assert.NotNull(CompetitionNiveauMoyen_SVC.RechercherCompetitionProNiveauMoyenDeLEquipePourRecrutement(EquipesClubs_SVC.RechercherEquipeParId(ClubProB), null));
        }

        [Fact]
        public void SeulsLesClubsJouablesDeLIASontAnalyses()
        {
            Carriere.Demarree();
            LigaNonJouable();
            Liberer(ClubLiga, 1);
            Liberer(Carriere.IdClub, 1);
            Liberer(ClubProB, 1);
            // The non-playable club is put in the queue by hand, yet the market must still give it
            // no need.
            BesoinJoueurEquipe_SVC.AjouterUneAnalyse(ClubLiga);
            // The user's club is not queued, even after a release.
            Assert.DoesNotContain(Carriere.IdClub, BesoinJoueurEquipe_DAO.RechercherToutesLesEquipesEnBesoinDAnalyse());

            GestionContrats.MAJBesoinEquipe();
            Assert.NotEmpty(BesoinJoueurEquipe_DAO.RechercherLesBesoinsEnRechercheDeLEquipe(ClubProB));
            Assert.Empty(BesoinJoueurEquipe_DAO.RechercherLesBesoinsEnRechercheDeLEquipe(ClubLiga));
            Assert.Empty(BesoinJoueurEquipe_DAO.RechercherLesBesoinsEnRechercheDeLEquipe(Carriere.IdClub));
        }

        [Fact]
        public void UneEquipeNonJouableAuQuotaDEtrangersNeRecruteQueDesNationaux()
        {
            Carriere.Demarree();
            LigaNonJouable();
            // This first run fills the squads, so the second one only replaces the released
            // national.
            GestionContrats.FaireLeRecrutementDesEquipesNonJouables(); // the NBA squads go up to 14 first
            EquipeClub club = EquipesClubs_SVC.RechercherEquipeParId(ClubLiga);
            // First throws if the squad holds no player of the club's country.
            Contrats_SVC.LibererJoueur(club.ListeJoueurs.Select(Joueurs_SVC.RechercherJoueurParId)
                .First(j => j.EtatCivil.Nationalite == club.PaysId));
            // The foreign cap is set to the current number of foreigners, so any foreign signing
            // would go past it.
            Competitions_SVC.RechercherCompetitionParId(10).Regles.EtrangerMax = (byte)club.NbEtrangers;
            List<int> avant = club.ListeJoueurs.ToList();

            GestionContrats.FaireLeRecrutementDesEquipesNonJouables();
            Joueur recrue = Joueurs_SVC.RechercherJoueurParId(club.ListeJoueurs.Except(avant).Single());
            Assert.Equal(club.PaysId, recrue.EtatCivil.Nationalite);
        }
    }
}
