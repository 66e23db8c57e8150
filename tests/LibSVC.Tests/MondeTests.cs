using System;
using System.Linq;
using LibDAO.Equipes.Clubs;
using LibMEMOIRE.Partie;
using LibMETIER.Contrats.Recruitment;
using LibMETIER.Equipes.Clubs;
using LibMETIER.Joueurs;
using LibSVC.Competitions;
using LibSVC.Contrats;
using LibSVC.Contrats.ContratChoix;
using LibSVC.Equipes;
using LibSVC.Equipes.Clubs;
using LibSVC.Equipes.Staffs;
using LibSVC.Joueurs;
using LibSVC.Joueurs.ManifestationInterets;
using Xunit;

namespace LibSVC.Tests
{
    /// <summary>
    /// The reference world on the code's scales: team renown 0-100 against the rules' thresholds, the recruitment
    /// type of NBA and college teams, the youth and college budgets against their staff's wages.
    /// </summary>
    [Collection("Carriere")]
    public class MondeTests
    {
        [Theory]
        // Player 20 cares much for renown (5): a big club (over 80) thrills him, a good one (61-80) half as much,
        // a Pro B club (60 or under) puts him off.
        [InlineData(1001, 30)]
        [InlineData(101, 15)]
        [InlineData(201, -15)]
        public void AuTelephoneLaRenommeeDuClubPlaitSelonSonRang(int idClub, int effet)
        {
            Carriere.Demarree();
            Joueur joueur = Joueurs_SVC.RechercherJoueurParId(20);
            Assert.Equal(5, joueur.Mental.InteretPourRenommeeEquipe);
            // The effect the call has when the caller is the user's club (the AI's calls draw it at random).
            var appel = new AppelJoueur(20, idClub, Partie_Memoire.DateActuelle, 2);
            appel.CalculerEffetManifestationInteret();
            Assert.Equal(effet, appel.Effet);
        }

        [Theory]
        // NBA teams offer NBA contracts, European clubs simple ones; colleges offer youth places to the young only.
        [InlineData(4401, 505, typeof(ContratChoixJoueurNBA))]
        [InlineData(101, 505, typeof(ContratChoixJoueurSimple))]
        [InlineData(7101, 133, typeof(ContratChoixJoueurJeune))]
        [InlineData(7101, 505, null)]
        public void LeContratEnvisageDependDuTypeDeRecrutementDuClub(int idClub, int idJoueur, Type attendu)
        {
            Carriere.Demarree();
            ContratChoix choix = Contrats_SVC.SimulerLEnvoiDUnContrat(Joueurs_SVC.RechercherJoueurParId(idJoueur), EquipesClubs_SVC.RechercherEquipeParId(idClub));
            Assert.Equal(attendu, choix?.GetType());
        }

        [Fact]
        // A youth team's or a college's next budget comes from its league's split (the NCAA has its own): it pays a
        // season of its staff's wages.
        public void LeBudgetDeFinDeSaisonDesJeunesEtDesCollegesPaieUneSaisonDeLeurStaff()
        {
            Carriere.Demarree();
            var equipes = EquipesClubs_SVC.RechercherToutesLesEquipes(100, true, true).Where(e => e.TypeRecrutement == Recruitment.Jeunes).ToList();
            Assert.Equal(18, equipes.Count);
            Assert.All(equipes, equipe =>
            {
                var budget = Budget_DAO.RechercheObjetBudgetByIdEquipe(equipe.IdEquipe);
                int nouveau = Budgets_SVC.EvolutionBudgetFinSaisonByEquipeJeunes(equipe, budget, null, Competitions_SVC.RechercherCompetitionParId(equipe.ChampionnatId),
                    Budgets_SVC.RechercherLesRepartitionBudgetJeuneParCompetition(equipe.ChampionnatId));
                double staff = Staff_SVC.RechercherSalaireAnnuelDuStaff(equipe, true);
                Assert.True(staff > 0 && budget.Masse_salariale >= staff && nouveau >= budget.Masse_salariale, equipe.IdEquipe + ": " + nouveau + " for a staff paid " + staff + " a season");
            });
        }
    }
}
