using System;
using System.Collections.Generic;
using System.Linq;
using LibMEMOIRE.Partie;
using LibMETIER.Calendrier;
using LibMETIER.Competitions;
using LibMETIER.Recompenses;
using LibSVC.Calendriers;
using LibSVC.Competitions;
using LibSVC.Partie;
using LibSVC.Persons;
using LibSVC.Recompenses;
using Xunit;

namespace LibSVC.Tests
{
    /// <summary>Awards of the matchday, week, month, season and phase, honours and the award race.</summary>
    [Collection("Carriere")]
    public class RecompensesTests
    {
        /// <summary>
        /// The career loaded again from its save and played up to <paramref name="date"/>; the caller loads it again
        /// afterwards (<see cref="Recharger"/>), so that the days played here leave no trace in memory.
        /// </summary>
        internal static void JouerJusquAu(DateTime date)
        {
            Recharger();
            while (Partie_Memoire.DateActuelle < date)
                Partie_SVC.SimulerUnJourWorker(null, null);
        }

        internal static void Recharger()
        {
            Carriere.Demarree();
            Charger_SVC.InitialiserLaPartie(false);
        }

        [Fact]
        public void LesRecompensesDeLaJourneeDeLaSemaineEtDuMoisSontDonneesParLaSimulation()
        {
            try
            {
                // Youth league (competition 4): first matchday on Saturday 28 September, weekly awards on the
                // Sunday, monthly ones on 1 October.
                JouerJusquAu(new DateTime(2024, 10, 2));
                List<RecompenseIndividuelleJoueur> jour = RecompensesJoueur_SVC.RechercherToutesLesRecompenses(4, 0);
                Assert.Equal(new[] { 76, 77, 77, 77, 77, 77 }, jour.Select(r => (int)r.Type_recompense).OrderBy(t => t));
                Assert.Equal(5, jour.Where(r => r.Type_recompense == 77).Select(r => r.Id_joueur).Distinct().Count());
                RecompenseIndividuelleJoueur mvp = jour.Single(r => r.Type_recompense == 76);
                Assert.Equal(mvp.Id_joueur, RecompensesJoueur_SVC.RechercherMVPJournee(4, mvp.IdPhase, 1, 9, 2024));
                Assert.Contains(RecompensesJoueur_SVC.RecherchePalmaresParIdJoueur(mvp.Id_joueur), r => r.Type_recompense == 76);
                Assert.True(RecompensesJoueur_SVC.EstCeQueLeJoueurADejaEuUneRecompenseIndividuelle(mvp.Id_joueur));

                // The week of 23-29 September is week 39; the month is September.
                Assert.Equal(new[] { 88, 90, 90, 90, 90, 90 }, RecompensesJoueur_SVC.RechercherToutesLesRecompenses(4, 1).Where(r => r.Journee == 39).Select(r => (int)r.Type_recompense).OrderBy(t => t));
                Assert.Equal(new[] { 53, 58 }, RecompensesJoueur_SVC.RechercherToutesLesRecompenses(4, 2).Where(r => r.Mois == 9).Select(r => (int)r.Type_recompense).OrderBy(t => t));
                Assert.Equal(2, Recompenses_SVC.RechercherToutesLesRecompensesDeLaCompetition(4, (byte)2).Count);

                // The award shows under its name.
                string nom = Recompenses_SVC.RechercherLeNomDeLaRecompense(mvp);
                Assert.False(string.IsNullOrEmpty(nom));
                Assert.DoesNotContain("RECOMPENSE", nom);

                // The race for the MVP of the season ranks the players of the league who played.
                Competition competition = Competitions_SVC.RechercherCompetitionParId(4);
                List<int> course = RecompensesJoueur_SVC.InitialiserCalculDesRecompenses(competition).RechercherLesJoueursEnCourse(competition, 0, 3);
                Assert.Equal(3, course.Distinct().Count());

                // The coach of the season (award 150), over the season's fixtures and the standings so far: saved under
                // its type, named, and his renown grows.
                List<CalendrierMatch> saison = Calendrier_SVC.RechercherMatchParChampionnat(4);
                Dictionary<int, float> renommees = saison.SelectMany(m => new[] { m.EquipeHome, m.EquipeAway }).Distinct()
                    .Select(Persons_SVC.RechercherCoachParEquipe).Where(c => c != null).ToDictionary(c => c.IdPerson, c => c.HomeReputation);
                RecompensesCoachs_SVC.GenererRecompensesAnnee(competition, saison);
                RecompenseIndividuelleCoach coach = RecompensesCoachs_SVC.RechercherToutesLesRecompenses(4, 3).Single();
                Assert.Equal(150, coach.Type_recompense);
                Assert.NotEmpty(Recompenses_SVC.RechercherLeNomDeLaRecompense(coach));
                Assert.True(Persons_SVC.RechercherCoachParEquipe(coach.Id_equipe).HomeReputation > renommees[coach.Id_Coach]);
            }
            finally
            {
                Recharger();
            }
        }

        [Fact]
        public void UneCompetitionTermineeDonneSesRecompensesDeLaSaison()
        {
            try
            {
                // The Intercontinental Cup of the national teams ends in August.
                JouerJusquAu(new DateTime(2024, 9, 1));
                List<RecompenseIndividuelleJoueur> saison = RecompensesJoueur_SVC.RechercherToutesLesRecompenses(10001, 3);
                Assert.Contains(saison, r => r.Type_recompense == 0);
                Assert.Equal(5, saison.Count(r => r.Type_recompense == 30));
                Assert.Equal(saison.Count, Recompenses_SVC.RechercherToutesLesRecompensesDeLaCompetition(10001, (short)2024).OfType<RecompenseIndividuelleJoueur>().Count());
                Assert.Equal("2024", Recompenses_SVC.RechercherSaisonAAfficher(Competitions_SVC.RechercherCompetitionParId(10001), saison[0]));
            }
            finally
            {
                Recharger();
            }
        }

        [Theory]
        [InlineData(2024, 9, 2024)]
        [InlineData(2024, 3, 2025)]
        [InlineData(2024, 7, 2024)]
        public void LAnneeDUneRecompenseDuMoisSuitLaSaison(int annee, int mois, int attendue)
        {
            Assert.Equal(attendue, Recompenses_SVC.RechercherAnneeAAfficherPourLaRecompenseMensuelle(annee, mois));
        }
    }
}
