/*
 * Both tests drive scouting on the career loaded by Carriere.Demarree, and the "Carriere"
 * collection makes xUnit run them one at a time with the other career tests. An observation of one
 * player schedules a report event, and handling that event fills the player's report and posts a
 * message. A one-month mission in a country schedules an end event instead, and simulating that
 * day yields the mission's messages and its country-linked report. The tests handle events by
 * passing them straight to the event handler, or by moving the date onto them, rather than playing
 * every day in between.
 */
using System.Collections.Generic;
using System.Linq;
using LibMEMOIRE.Partie;
using LibMETIER.Evenements;
using LibMETIER.Joueurs;
using LibMETIER.Persons;
using LibMETIER.Scouting;
using LibSVC.Equipes;
using LibSVC.Equipes.Staffs;
using LibSVC.Evenements;
using LibSVC.Geographie;
using LibSVC.Joueurs;
using LibSVC.Messageries;
using LibSVC.Partie;
using LibSVC.Scouting;
using Xunit;

namespace LibSVC.Tests
{
    /// <summary>Scouting: a scout observes a player or a country, and his reports arrive with the events.</summary>
    [Collection("Carriere")]
    public class ScoutingTests
    {
        [Fact]
        public void LObservationDUnJoueurDonneUnRapportALaDateDeLEvenement()
        {
            Carriere.Demarree();
            Person scout = Staff_SVC.GetBestScout(Carriere.IdClub);
            // Taking the highest id in club 1003's list gives the same player on every run.
            Joueur joueur = Joueurs_SVC.RechercherJoueurParId(EquipesClubs_SVC.RechercherEquipeParId(1003).ListeJoueurs.Max());

            Scouting_SVC.FaireUneObservation(joueur.Id, scout, Carriere.IdClub);
            Assert.Single(Scouting_SVC.RechercherLesRapportsEnCoursDUnJoueur(joueur.Id), s => s.ScoutId == scout.IdPerson);
            // Single throws if the observation scheduled no report event or more than one for this
            // player id.
            IEvenement rapport = Evenement.rechercherEvenementsParArgIdEtFonction("nouveau_rapport_observation", joueur.Id).Single();
            // Compares dates only, so the hour of the event or of the current day cannot move the
            // gap out of the 8 to 14 day range.
            Assert.InRange((rapport.Date.Date - Partie_Memoire.DateActuelle.Date).TotalDays, 8, 14);

            // The event is handed to the handler directly, so the report is produced without
            // simulating the days up to its date.
            Evenements_SVC.GererJourSuivant(null, rapport);
            RapportScouting fait = Scouting_SVC.RechercherLeRapportDunJoueur(joueur.Id);
            Assert.NotNull(fait);
            Assert.NotEmpty(fait.Items);
            // The filled report must hold the same kinds of items, in the same order, as the
            // report kept on the player.
            Assert.Equal(joueur.RapportSurLeJoueur.Items.Select(i => i.GetType()), fait.Items.Select(i => i.GetType()));
            // Every mental trait is noted, from the trait it names.
            Assert.All(new[] { fait.MentalTravail, fait.MentalPatience, fait.MentalDiplomatie, fait.MentalBesoinSocial }, note => Assert.NotEqual(0, note));
            Assert.NotNull(joueur.RapportSurLeJoueur);
            Assert.NotEmpty(LibSVC.Messageries.Messagerie_SVC.RechercherLesMessagesParTypeEtInfo2(6, joueur.Id));
        }

        [Fact]
        public void UneMissionDUnMoisDansUnPaysDonneSonRapportLeJourOuElleFinit()
        {
            Carriere.Demarree();
            Person scout = Staff_SVC.GetBestScout(Carriere.IdClub);
            // The mission is sent to country 3, the only id the report lookup below is asked
            // about.
            Scouting_SVC.EnvoyerUnScoutDansUnPays(scout, Pays_SVC.RechercherPaysParId(3), 1, 0, 0, 0, false, false, false, false, false, false, false, 0, 255);
            IEvenement fin = Evenement.rechercherEvenementsParArgIdEtFonction("fin_periode_scout", scout.IdPerson).Single();

            // On the mission's last day its monthly report comes, then it ends.
            Partie_Memoire.DateActuelle = fin.Date;
            // The date has just been moved onto the end event's day, so a single simulated day is
            // enough to process it.
            Partie_SVC.SimulerUnJourWorker(null, null);
            Assert.NotEmpty(Messagerie_SVC.RechercherLesMessagesParTypeEtInfo2(131, scout.IdPerson));
            // Reports are looked up only for country 3, the mission's country.
            Assert.NotEmpty(Scouting_SVC.RechercherTousLesRapportsLiesADesPaysPourUnScout(scout.IdPerson, new List<int> { 3 }));
            Assert.NotEmpty(Messagerie_SVC.RechercherLesMessagesParTypeEtInfo2(133, scout.IdPerson));
        }
    }
}
