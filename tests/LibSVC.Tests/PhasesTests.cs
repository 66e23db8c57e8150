using System;
using System.Collections.Generic;
using System.Linq;
using LibMEMOIRE.Partie;
using LibMETIER.Calendrier;
using LibMETIER.Classements;
using LibMETIER.Competitions;
using LibMETIER.Competitions.Phases;
using LibMETIER.Equipes;
using LibMETIER.Matchs;
using LibSVC.Calendriers;
using LibSVC.Classements;
using LibSVC.Competitions;
using LibSVC.Competitions.Phases;
using LibSVC.Competitions.Phases.PhasesEliminations;
using LibSVC.Equipes;
using LibSVC.Partie;
using LibSVC.Simulations;
using Xunit;

namespace LibSVC.Tests
{
    /// <summary>
    /// Phase progression over a whole season: rounds, ends of phases and waiting phases follow one another up to
    /// each competition's champion, with its final standings and trophy; texts of the phases and stakes.
    /// </summary>
    [Collection("Carriere")]
    public class PhasesTests
    {
        private const int ProA = 1;

        [Fact]
        public void UneSaisonEnchaineLesPhasesJusquAuChampionDeChaqueCompetition()
        {
            // Loaded as the front end loads it, so that the matches the run's career left behind are caught up.
            CalendrierTests.Recharger();
            CalendrierTests.CarriereAvecCalendrier();
            try
            {
                var enjeux = new List<string>();
                DateTime fin = new DateTime(Partie_Memoire.DateActuelle.Year + 1, 6, 20);
                while (Partie_Memoire.DateActuelle < fin)
                {
                    Partie_SVC.SimulerUnJourWorker(null, null);
                    CalendrierMatch match = simulation.match_equipe;
                    if (match == null)
                        continue;
                    // The club's match is held for the front end: the stake is shown, then it is played like the others.
                    Competition competition = Competitions_SVC.RechercherCompetitionParId(match.IdCompetition);
                    PhaseCompetition phase = competition.Regles.RechercherPhaseDepuisId(match.IdPhase, true);
                    enjeux.Add(Phases_SVC.RechercherLaSituationTextuelleDUneEquipeAvantUnMatch(competition, Equipes_SVC.RechercherEquipeParId(Carriere.IdClub), phase, match).Text);
                    simulation.routineThreadMatch(new List<ParametresThreadSimulations> { new ParametresThreadSimulations(match) });
                }
                Assert.Contains(enjeux, t => !string.IsNullOrEmpty(t));

                short annee = Classements_SVC.GetLatestYearFromCompetitionOrYearStart(ProA);
                var muettes = new List<string>();
                foreach (Competition competition in Competitions_SVC.RechercherToutesLesCompetitions())
                {
                    // Every competition is over, each of its teams once in the final standings.
                    Assert.True(Competitions_SVC.RechercherAvancementDeLaCompetition(competition.Id) == 255, "competition " + competition.Id + " not over");
                    var equipes = Calendrier_SVC.RechercherMatchParChampionnat(competition.Id).SelectMany(m => new[] { m.EquipeHome, m.EquipeAway }).Distinct().OrderBy(e => e).ToList();
                    Assert.DoesNotContain(0, equipes);
                    List<Classement> final = Classements_SVC.RechercherLeClassementDeLaCompetition(competition.Id, 255);
                    Assert.True(equipes.SequenceEqual(final.Select(c => c.IdEquipe).OrderBy(e => e)), "competition " + competition.Id + ": " + string.Join(",", final.Select(c => c.IdEquipe)));

                    // Every phase class describes itself and tells where its champion stands.
                    Equipe equipe = Equipes_SVC.RechercherEquipeParId(final[0].IdEquipe);
                    foreach (PhaseCompetition phase in competition.Regles.ListePhases)
                    {
                        if (string.IsNullOrEmpty(phase.DescriptionFormat + phase.DescriptionQualificationDebut + phase.DescriptionQualificationFin))
                            muettes.Add(phase.GetType().Name + " description");
                        if (string.IsNullOrEmpty(phase.RetournerLaSituationDeLEquipe(equipe, annee)?.Item2))
                            muettes.Add(phase.GetType().Name + " situation");
                    }
                }

                Assert.Empty(muettes);

                // The Pro A champion won the playoff final and got the trophy.
                PhaseCompetition playoffs = Competitions_SVC.RechercherCompetitionParId(ProA).Regles.ListePhases.Last();
                List<CalendrierMatch> finale = Calendrier_SVC.RechercherMatchParChampionnat(ProA).Where(m => m.IdPhase == playoffs.Id && m.Journee == 80).ToList();
                int champion = finale.SelectMany(m => new[] { m.EquipeHome, m.EquipeAway }).Distinct()
                    .OrderByDescending(e => finale.Count(m => Vainqueur(m) == e)).First();
                Assert.Equal(champion, Classements_SVC.RechercherLeClassementDeLaCompetition(ProA, 255)[0].IdEquipe);
                Assert.Equal(champion, Trophee_SVC.RechercherTropheeFromChampionnatAndAnnee(ProA, 1, annee).IdEquipe);

                // The NBA Finals are played in the home team's arena.
                int finalesNba = Competitions_SVC.RechercherCompetitionParId(44).Regles.ListePhases.OfType<PhaseFinaleNBA>().Single().Id;
                Assert.All(Calendrier_SVC.RechercherMatchParChampionnat(44).Where(m => m.IdPhase == finalesNba),
                    m => Assert.Equal(EquipesClubs_SVC.RechercherEquipeParId(m.EquipeHome).IdSalle, m.IdSalle));
                // In the NCAA's conference tournaments the better conference record (wins over losses) plays at home.
                List<PhaseCompetition> ncaa = Competitions_SVC.RechercherCompetitionParId(71).Regles.ListePhases;
                int tournois = ncaa.OfType<PhasePlayoffsNCAA>().Single().Id;
                Func<int, double> bilan = e =>
                {
                    int[] r = Calendrier_SVC.RechercherResultatsMatchsConference(71, e, ncaa[0].Id, Equipes_SVC.RechercherEquipeParId(e).Conference);
                    return (double)r[0] / r[1];
                };
                Assert.All(Calendrier_SVC.RechercherMatchParChampionnat(71).Where(m => m.IdPhase == tournois), m => Assert.True(bilan(m.EquipeHome) >= bilan(m.EquipeAway)));
            }
            finally
            {
                CalendrierTests.Recharger();
            }
        }

        [Fact]
        public void UnTableauDeSixEquipesOpposeChaqueTeteDeSerieAUneAutre()
        {
            var phase = new PhasePlayoffs(0, 1, 1, 0, 2, 0, 0, 0, 5, 3, 6, 0, 1, 3, 0);
            List<CompetitionBracket> tableau = CompetitionBrackets_SVC.GenererBracketsPremierTourSansProvenance(1, 0, phase, 6);
            Assert.Equal(Enumerable.Range(1, 6), tableau.Select(b => (int)b.PositionEquipePhasePrecedente).OrderBy(p => p));
        }

        private static int Vainqueur(CalendrierMatch m)
        {
            int[] score = Calendrier_SVC.RechercherResultatMatch(m.IdMatch);
            return score[0] > score[1] ? m.EquipeHome : m.EquipeAway;
        }
    }
}
