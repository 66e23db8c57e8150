using System;
using LibDAO.Equipes.Clubs;
using LibMEMOIRE.Partie;
using LibMETIER.Equipes.Clubs;
using LibMETIER.Joueurs;
using LibSVC.Competitions;
using LibSVC.Contrats;
using LibSVC.Contrats.ContratChoix;
using LibSVC.Equipes;
using LibSVC.Equipes.Clubs;
using LibSVC.Joueurs;
using LibSVC.Joueurs.ManifestationInterets;
using Xunit;

namespace LibSVC.Tests
{
    /// <summary>
    /// The reference world on the code's scales: team renown 0-100 against the rules' thresholds, the recruitment
    /// type of NBA and college teams, the youth budget tier reached by a team's renown.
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
        public void J31_AuTelephoneLaRenommeeDuClubPlaitSelonSonRang(int idClub, int effet)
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
        public void J28_LeContratEnvisageDependDuTypeDeRecrutementDuClub(int idClub, int idJoueur, Type attendu)
        {
            Carriere.Demarree();
            ContratChoix choix = Contrats_SVC.SimulerLEnvoiDUnContrat(Joueurs_SVC.RechercherJoueurParId(idJoueur), EquipesClubs_SVC.RechercherEquipeParId(idClub));
            Assert.Equal(attendu, choix?.GetType());
        }

        [Fact]
        // A college has no split of its own: the highest default split its league renown reaches applies
        // (Durham, 85: tier 75, 8000 a place and 60000 of staff).
        public void J36_LeBudgetDeFinDeSaisonDUnCollegeSuitLePalierDeSaRenommee()
        {
            Carriere.Demarree();
            EquipeClub equipe = EquipesClubs_SVC.RechercherEquipeParId(7101);
            var budget = Budget_DAO.RechercheObjetBudgetByIdEquipe(7101);
            int nouveau = Budgets_SVC.EvolutionBudgetFinSaisonByEquipeJeunes(equipe, budget, null, Competitions_SVC.RechercherCompetitionParId(71),
                Budgets_SVC.RechercherLesRepartitionBudgetJeuneParCompetition(71));
            Assert.Equal(60000, budget.Masse_salariale);
            Assert.True(nouveau >= 60000 && (nouveau - 60000) % 8000 == 0);
        }
    }
}
