/*
 * Exercises the event engine end to end. An event added through Evenements_SVC goes both to
 * DYN_evenement and to Evenements_Memoire.ListeEvenements, and Evenement.ChargerEvenements later
 * reloads the table, rebuilding each handler from the name stored in its fonction column. Row
 * contents are checked with CarriereTests.Valeur. The last test cancels one of two same-day
 * holiday-return events and then runs the day, to check that only the kept event acts.
 */
using System;
using System.Linq;
using LibBDD;
using LibMEMOIRE.Evenements;
using LibMEMOIRE.Partie;
using LibMETIER.Evenements;
using LibSVC.Equipes;
using LibSVC.Evenements;
using LibSVC.Partie;
using Xunit;

namespace LibSVC.Tests
{
    /// <summary>The event engine: events stored, loaded again by their handler's name, and run on their day.</summary>
    [Collection("Carriere")]
    public class EvenementsTests
    {
        [Fact]
        public void UnEvenementEstStockeDeplaceRechargeEtSupprime()
        {
            Carriere.Demarree();
            DateTime jour = Partie_Memoire.DateActuelle.Date.AddDays(3);
            // The query below checks that the row holds the handler's name, arg_id 201, the text
            // in arg_id10 and the day of the month in date_jour.
            IEvenement evenement = Evenements_SVC.AjouterEvenement(0, jour, new RetourDeVacances(), 201, 0, 0, 0, 0, 0, 0, 0, 0, "note");
            string ligne = "SELECT COUNT(*) FROM DYN_evenement WHERE id=@id AND fonction='retourDeVacances' AND arg_id=201 AND arg_id10='note' AND date_jour=@jour";
            Assert.Equal(1, CarriereTests.Valeur(ligne, new { id = evenement.Id, jour = jour.Day }));
            Assert.Contains(evenement, Evenements_Memoire.ListeEvenements);

            // Only the in-memory date changes here; UpdateDateEvenement then rewrites date_jour,
            // so the same query finds the row with the next day.
            evenement.Date = jour.AddDays(1);
            Evenements_SVC.UpdateDateEvenement(evenement);
            Assert.Equal(1, CarriereTests.Valeur(ligne, new { id = evenement.Id, jour = jour.AddDays(1).Day }));

            DatabaseInfos infos = Connexion_Bdd.getCurrentSQLiteConnection();
            // Reloading from the table rebuilds the handler from its stored name, so the reloaded
            // event must carry a RetourDeVacances with the moved date and the same arguments.
            Evenement.ChargerEvenements(infos.Item1);
            IEvenement recharge = Evenement.rechercherEvenementsParId(evenement.Id);
            Assert.IsType<RetourDeVacances>(recharge.Fonction);
            Assert.Equal(new object[] { jour.AddDays(1), 201, "note" }, new object[] { recharge.Date, recharge.Arg_id, recharge.Arg_id10 });

            // Deleting the reloaded event removes it from both the table and memory.
            Evenements_SVC.SupprimerEvenement(recharge);
            Assert.Equal(0, CarriereTests.Valeur("SELECT COUNT(*) FROM DYN_evenement WHERE id=@id", new { id = evenement.Id }));
            Assert.DoesNotContain(Evenements_Memoire.ListeEvenements, e => e.Id == evenement.Id);
        }

        [Fact]
        public void ChaqueGestionnaireEstRetrouveParSonNomAuChargement()
        {
            Carriere.Demarree();
            // Every concrete handler with a parameterless constructor in the Evenement assembly is
            // collected; there must be at least 44.
            Type[] gestionnaires = typeof(Evenement).Assembly.GetTypes()
                .Where(t => t.IsSubclassOf(typeof(FonctionEvenement)) && !t.IsAbstract && t.GetConstructor(Type.EmptyTypes) != null).ToArray();
            Assert.True(gestionnaires.Length >= 44);
            DateTime jour = Partie_Memoire.DateActuelle.Date.AddDays(200);
            // One event is added per handler, keyed by the new event's id.
            var ids = gestionnaires.ToDictionary(t => Evenements_SVC.AjouterEvenement(0, jour, (FonctionEvenement)Activator.CreateInstance(t)).Id, t => t);

            Evenement.ChargerEvenements(Connexion_Bdd.getCurrentSQLiteConnection().Item1);
            // Lists the names of handlers whose event is missing after reload or was rebuilt as
            // another type; an empty list means every name round-trips.
            Assert.Empty(ids.Where(p => Evenements_Memoire.ListeEvenements.FirstOrDefault(e => e.Id == p.Key)?.Fonction?.GetType() != p.Value).Select(p => p.Value.Name));
        }

        [Fact]
        public void LesEvenementsDuJourSontLancesSaufCeuxSupprimes()
        {
            Carriere.Demarree();
            foreach (int idEquipe in new[] { 201, 202 })
            {
                EquipesClubs_SVC.MettreUneEquipeEnVacances(idEquipe);
                Evenement.supprimerEvenementsParArgIdEtFonction("retourDeVacances", idEquipe);
            }
            DateTime aujourdhui = Partie_Memoire.DateActuelle.Date;
            Evenements_SVC.AjouterEvenement(0, aujourdhui, new RetourDeVacances(), 201);
            IEvenement annule = Evenements_SVC.AjouterEvenement(0, aujourdhui, new RetourDeVacances(), 202);

            // An event cancelled after the day's list was read is not run.
            Evenements_SVC.SupprimerEvenement(annule);
            // Team 202's event is passed in after its deletion and must not run, so the team stays
            // on holiday.
            Evenements_SVC.GererJourSuivant(Connexion_Bdd.getCurrentSQLiteConnection().Item1, annule);
            Assert.True(EquipesClubs_SVC.RechercherEquipeParId(202).EstEnVacances);

            // Running a day fires team 201's event, which ends its holiday in memory and in the
            // table; team 202's row still reads 1.
            Partie_SVC.SimulerUnJourWorker(null, null);
            Assert.False(EquipesClubs_SVC.RechercherEquipeParId(201).EstEnVacances);
            Assert.Equal(0, CarriereTests.Valeur("SELECT en_vacances FROM DYN_equipe WHERE id_equipe=201"));
            Assert.Equal(1, CarriereTests.Valeur("SELECT en_vacances FROM DYN_equipe WHERE id_equipe=202"));
        }
    }
}
