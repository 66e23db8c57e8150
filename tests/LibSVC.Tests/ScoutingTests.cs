using System.Linq;
using LibMEMOIRE.Partie;
using LibMETIER.Evenements;
using LibMETIER.Joueurs;
using LibMETIER.Persons;
using LibMETIER.Scouting;
using LibSVC.Equipes;
using LibSVC.Equipes.Staffs;
using LibSVC.Evenements;
using LibSVC.Joueurs;
using LibSVC.Scouting;
using Xunit;

namespace LibSVC.Tests
{
    /// <summary>Scouting (J28): a scout observes a player and his report arrives with the event.</summary>
    [Collection("Carriere")]
    public class ScoutingTests
    {
        [Fact]
        public void J28_LObservationDUnJoueurDonneUnRapportALaDateDeLEvenement()
        {
            Carriere.Demarree();
            Person scout = Staff_SVC.GetBestScout(Carriere.IdClub);
            Joueur joueur = Joueurs_SVC.RechercherJoueurParId(EquipesClubs_SVC.RechercherEquipeParId(1003).ListeJoueurs.Max());

            Scouting_SVC.FaireUneObservation(joueur.Id, scout, Carriere.IdClub);
            Assert.Single(Scouting_SVC.RechercherLesRapportsEnCoursDUnJoueur(joueur.Id), s => s.ScoutId == scout.IdPerson);
            IEvenement rapport = Evenement.rechercherEvenementsParArgIdEtFonction("nouveau_rapport_observation", joueur.Id).Single();
            Assert.InRange((rapport.Date.Date - Partie_Memoire.DateActuelle.Date).TotalDays, 8, 14);

            Evenements_SVC.GererJourSuivant(null, rapport);
            RapportScouting fait = Scouting_SVC.RechercherLeRapportDunJoueur(joueur.Id);
            Assert.NotNull(fait);
            Assert.NotNull(joueur.RapportSurLeJoueur);
            Assert.NotEmpty(LibSVC.Messageries.Messagerie_SVC.RechercherLesMessagesParTypeEtInfo2(6, joueur.Id));
        }
    }
}
