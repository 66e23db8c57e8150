/*
 * Tests coaches on a started career: finding them by club, name and id, resigning, the daily check
 * that frees a coach whose contract has ended, and the experience gained over a season. It also
 * checks that a newly hired staff keeps the club's budget within its league's range. Changes are
 * checked both on the in-memory objects and in the DYN_person table, read through
 * JoueursTests.Lire.
 */
using System.Collections.Generic;
using System.Linq;
using LibMEMOIRE.Partie;
using LibMEMOIRE.Persons;
using LibMETIER.Equipes.Clubs;
using LibMETIER.Persons;
using LibSVC.Equipes;
using LibSVC.Equipes.Clubs;
using LibSVC.Equipes.Staffs;
using LibSVC.Persons;
using Xunit;

namespace LibSVC.Tests
{
    /// <summary>Coaches: find them, resign, daily contract ends and seasonal progress.</summary>
    [Collection("Carriere")]
    public class PersonsTests
    {
        [Fact]
        public void LesCoachsSeTrouventEtDemissionnent()
        {
            Carriere.Demarree();
            Person notreCoach = Persons_SVC.RechercherCoachParEquipe(Carriere.IdClub);
            Assert.Equal(Partie_Memoire.Coach_id, notreCoach.IdPerson);
            Assert.Contains("Test", Persons_SVC.GetFullNamePerson(notreCoach.IdPerson));
            // A name search for this surname must find person 8.
            Assert.Contains(Persons_SVC.GetAllPersons(new[] { "dominguez" }), p => p.IdPerson == 8);

            // Resigning costs 2 points of reputation and frees the coach and the bench.
            Person coach = Persons_SVC.RechercherCoachParEquipe(102);
            float reputation = coach.HomeReputation;
            Persons_SVC.demissionCoach(coach, 102);

            Assert.Equal(reputation - 2, coach.HomeReputation, 3);
            // The stored reputation is read as an integer scaled by 1000 and divided back, so it
            // is compared to 2 decimals.
            Assert.Equal(reputation - 2, JoueursTests.Lire("SELECT CAST(home_reputation * 1000 AS INTEGER) FROM DYN_person WHERE id_person=@id", new { id = coach.IdPerson }) / 1000.0, 2);
            Assert.Equal(0, coach.EquipeId);
            Assert.Equal(0, EquipesClubs_SVC.RechercherEquipeParId(102).CoachId);
            // The coach must now be listed among the free agents.
            Assert.Contains(Persons_Memoire.GetCoachesFreeAgents(), p => p.IdPerson == coach.IdPerson);
        }

        [Fact]
        public void UnContratEchuLibereLeCoachEtLaSaisonLuiDonneDeLExperience()
        {
            Carriere.Demarree();
            Person coach = Persons_SVC.RechercherCoachParEquipe(103);
            // Setting the contract's end to yesterday makes it expired for the daily run.
            coach.ContratClub.DateFinContrat = Partie_Memoire.DateActuelle.Date.AddDays(-1);

            Persons_SVC.FaireEvenementsQuotidiensCoachs();

            Assert.Equal(0, coach.EquipeId);
            Assert.Equal(0, EquipesClubs_SVC.RechercherEquipeParId(103).CoachId);
            // Lire returns a long, hence 0L.
            Assert.Equal(0L, JoueursTests.Lire("SELECT equipe_id FROM DYN_person WHERE id_person=@id", new { id = coach.IdPerson }));

            Person autre = Persons_SVC.GetPersonById(5);
            double experience = autre.AttributExperience;
            Persons_SVC.FaireProgresserTousLesEntraineurs();
            // Person 5 gains exactly one point of experience, both in memory and in the stored
            // value scaled by 1000.
            Assert.Equal(experience + 1, autre.AttributExperience, 3);
            Assert.Equal(experience + 1, JoueursTests.Lire("SELECT CAST(attribut_experience * 1000 AS INTEGER) FROM DYN_person WHERE id_person=5") / 1000.0, 2);
        }

        [Fact]
        public void UnStaffEmbaucheGardeLeBudgetDuClubDansCeluiDeSaLigue()
        {
            Carriere.Demarree();
            EquipeClub club = EquipesClubs_SVC.RechercherEquipeParId(103);
            // The staff is released first, so the new staff starts from none and must count 4
            // members.
            Staff_SVC.LibererTousLesMembresDuStaff(club);
            Staff_SVC.CreerLeStaffDUneEquipe(club);
            Assert.Equal(4, club.GetStaffMembers().Count);

            // At the month's banking the club spends as much as the other clubs of its league.
            Banque_SVC.FaireBanque();
            // Clubs 102 and 104 to 106 are taken as the other clubs of 103's league, and 103's
            // budget must lie between their lowest and highest after banking.
            List<int> autres = new[] { 102, 104, 105, 106 }.Select(Budgets_SVC.GetBudgetActuelByIdEquipe).ToList();
            Assert.InRange(Budgets_SVC.GetBudgetActuelByIdEquipe(103), autres.Min(), autres.Max());
        }
    }
}
