/*
 * Plays the saved career to 2 October through the helper in RecompensesTests, then checks the
 * statistics of competition 71 from match lines to league averages, advanced stats, single-game
 * records and the archive. Order matters: every line and record is read into locals before
 * ArchiverToutesLesStatistiques runs, because afterwards the competition's lines are empty and
 * only the archive and stored records can be compared with them. The finally block reloads the
 * career so the played days leave no trace for the other tests of the "Carriere" collection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LibMETIER.Calendrier;
using LibMETIER.Competitions;
using LibMETIER.Statistiques;
using LibMETIER.Statistiques.Advanced;
using LibSVC.Calendriers;
using LibSVC.Statistiques;
using Xunit;

namespace LibSVC.Tests
{
    /// <summary>Match statistics, advanced statistics, single-game records and the end-of-season archive.</summary>
    [Collection("Carriere")]
    public class StatistiquesTests
    {
        [Fact]
        public void LesStatistiquesDesMatchsJouesDonnentMoyennesRecordsEtArchives()
        {
            try
            {
                // NCAA (competition 71): two matchdays by 2 October.
                RecompensesTests.JouerJusquAu(new DateTime(2024, 10, 2));
                List<StatistiquesJoueur> stats = Statistiques_SVC.RechercherToutesLesStatistiquesDUneCompetition(71, false);
                Assert.NotEmpty(stats);

                // The lines of a match add up to its score.
                CalendrierMatch match = Calendrier_SVC.RechercherMatchParChampionnat(71).First(m => stats.Any(s => s.IdMatch == m.IdMatch));
                // The score holds the home points first and the away points second, which the two
                // sums below rely on.
                int[] score = Calendrier_SVC.RechercherResultatMatch(match.IdMatch);
                List<StatistiquesJoueur> lignes = Statistiques_SVC.RechercherLesStatistiquesDUnMatch(match.IdMatch);
                Assert.Equal(score[0], lignes.Where(s => s.IdEquipe == match.EquipeHome).Sum(s => s.Points));
                Assert.Equal(score[1], lignes.Where(s => s.IdEquipe == match.EquipeAway).Sum(s => s.Points));
                StatistiquesJoueur ligne = lignes[0];
                // The single-player lookup must agree with the match's own list for the same line.
                Assert.Equal(ligne.Points, Statistiques_SVC.RechercherStatistiquesJoueurMatch(ligne.IdJoueur, match.IdMatch).Points);
                Assert.True(Statistiques_SVC.EstCeQueLeJoueurADesStatistiques(ligne.IdJoueur));

                // One average line per team of the league.
                Assert.Equal(8, Statistiques_SVC.RechercherLesStatsdeLaCompetition(71).Count);

                // PER is scaled so that the players' mean is 15.
                ListOfGameAndResult jeu = Statistiques_SVC.RechercherToutesLesStatistiquesDUneCompetition(71, false, Calendrier_SVC.RechercherTousLesMatchsFinisDUneCompetition(71, false));
                AdvancedStatisticsResults avancees = Statistiques_SVC.CalculateAdvancedStats(jeu, stats.Select(s => s.IdPhase).Distinct().ToList(), true);
                Assert.Equal(8, avancees.Teams.Count);
                // The last argument is the precision in decimal places, so the mean PER must round
                // to 15 at six digits.
                Assert.Equal(15, avancees.Players.Average(p => p.PER), 6);

                // The best single-game scorer of the phase.
                int phase = stats[0].IdPhase;
                StatistiquesRecordJoueur record = Records_Competitions_SVC.RechercherLesMeilleuresStatistiquesDUneCompetitionSurUnMatch(71, phase)
                    .First(r => r.TypeRecord == RecordsCompetition.POINTS && r.IdPhase == phase);
                // The record kept for the phase must equal the highest points among the lines
                // captured before archiving.
                Assert.Equal(stats.Where(s => s.IdPhase == phase).Max(s => s.Points), record.Valeur);

                // End of season: the lines are archived per player and the records kept, then the lines go.
                Statistiques_SVC.ArchiverToutesLesStatistiques();
                Assert.Empty(Statistiques_SVC.RechercherToutesLesStatistiquesDUneCompetition(71, false));
                List<StatistiquesArchivesJoueur> archives = StatistiquesArchivesJoueurs_SVC.RechercherLesStatsArchiveesDeLaCompetition(71);
                // The archive totals are checked against the lines saved in stats, since the live
                // lines are gone by now.
                Assert.Equal(stats.Sum(s => s.Points), archives.Sum(a => a.PointsTotalPeriode));
                Assert.Contains(Records_Competitions_SVC.RechercherLesRecordsDeLaCompetitionSurUnMatchEnBase(71), r => r.RecordPoints.Any(x => x.Valeur == record.Valeur));
            }
            finally
            {
                // Reloading drops the archived season and the played days from memory.
                RecompensesTests.Recharger();
            }
        }
    }
}
