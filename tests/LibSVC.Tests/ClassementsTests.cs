/*
 * Checks the standings of the career save: the regular-season table of competition 1 after
 * simulated matchdays, its tie-breaks on head-to-head games and on the attack/defence ratio, and
 * NBA conference records. Both tests that play games start from
 * CalendrierTests.CarriereAvecCalendrier and call CalendrierTests.Recharger in a finally block, so
 * it runs even when an assertion fails. Games are played as the day loop plays them. The current
 * date goes to the day after the batch's latest match, then the whole batch is passed to
 * simulation.routineThreadMatch.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Linq;
using LibBDD;
using LibMEMOIRE.Partie;
using LibMETIER.Calendrier;
using LibMETIER.Classements;
using LibMETIER.Competitions.Phases;
using LibMETIER.Matchs;
using LibSVC.Calendriers;
using LibSVC.Classements;
using LibSVC.Competitions;
using LibSVC.Simulations;
using Xunit;

namespace LibSVC.Tests
{
    /// <summary>Standings: updated after the matches of a day and shown, ties broken.</summary>
    [Collection("Carriere")]
    public class ClassementsTests
    {
        /// <summary>
        /// Competition id of the league the first test plays; its table is expected to hold clubs
        /// 101 to 106.
        /// </summary>
        private const int ProA = 1;

        [Fact]
        public void ApresTroisJourneesChaqueClubAUneLigneEtLesEgalitesSeDepartagent()
        {
            CalendrierTests.CarriereAvecCalendrier();
            try
            {
                PhaseCompetition phase = Competitions_SVC.RechercherCompetitionParId(ProA).Regles.ListePhases[0];
                // Games played per club before this test, so that the check below holds whatever
                // the career had already played; a club at 2-1 here must end at 6 games.
                Dictionary<int, int> avant = Classements_SVC.RechercherLeClassementDeLaCompetition(ProA, phase.Id).ToDictionary(c => c.IdEquipe, c => c.Victoires + c.Defaites);
                // The next three matchdays not played yet (the run's career may have gone on).
                var journees = Calendrier_SVC.RechercherMatchParChampionnat(ProA).Where(m => m.IdPhase == phase.Id && Calendrier_SVC.RechercherResultatCompletMatch(m.IdMatch) == null)
                    .Select(m => (int)m.Journee).Distinct().OrderBy(j => j).Take(3).ToList();
                // Up to three matchdays, in ascending order, each run as its own batch.
                foreach (int journee in journees)
                {
                    // Each matchday as the day loop plays it: one batch, then the standings of the day.
                    List<CalendrierMatch> matchs = Calendrier_SVC.RechercherMatchParChampionnat(ProA, journee, phase.Id);
                    // Six clubs give three matches a matchday, each club playing once.
                    Assert.Equal(3, matchs.Count);
                    // The date must follow the batch's latest match, as it would when the day loop
                    // reaches these games.
                    Partie_Memoire.DateActuelle = matchs.Max(m => m.DateDuMatch).Date.AddDays(1);
                    simulation.routineThreadMatch(matchs.Select(m => new ParametresThreadSimulations(m)).ToList());
                }

                List<Classement> table = Classements_SVC.RechercherLeClassementDeLaCompetition(ProA, phase.Id);
                // One row a club (the table once showed a club twice), each with its three games.
                Assert.Equal(new[] { 101, 102, 103, 104, 105, 106 }, table.Select(c => c.IdEquipe).OrderBy(e => e));
                // Each club has exactly its three new games on top of the count taken before.
                Assert.All(table, c => Assert.Equal(avant[c.IdEquipe] + 3, c.Victoires + c.Defaites));
                // Each game adds one win and one defeat, so the two totals stay equal.
                Assert.Equal(table.Sum(c => (int)c.Victoires), table.Sum(c => (int)c.Defaites));
                // Positions run 1 to 6 in list order, with no gap or repeat.
                Assert.Equal(Enumerable.Range(1, 6).Select(p => (short)p), table.Select(c => c.Position));
                // The list is sorted by points, highest first.
                Assert.Equal(table.Select(c => c.Points).OrderByDescending(v => v), table.Select(c => c.Points));

                // Two clubs level on points that met once: the winner of their game is ahead.
                List<CalendrierMatch> joues = Calendrier_SVC.RechercherMatchParChampionnat(ProA).Where(m => Calendrier_SVC.RechercherResultatCompletMatch(m.IdMatch) != null).ToList();
                // Only pairs level on points are checked; groups of three or more are skipped.
                foreach (var niveau in table.GroupBy(c => c.Points).Where(g => g.Count() == 2))
                {
                    // The table is in position order, so First is the club ranked higher.
                    int premier = niveau.First().IdEquipe, second = niveau.Last().IdEquipe;
                    // Games between the pair, home or away, found by comparing the two sorted id
                    // pairs.
                    List<CalendrierMatch> duels = joues.Where(m => new[] { m.EquipeHome, m.EquipeAway }.OrderBy(e => e).SequenceEqual(new[] { premier, second }.OrderBy(e => e))).ToList();
                    // With one game between them, a 1-0 record for the higher club passes and 0-1
                    // fails.
                    int gagnesParPremier = duels.Count(m => Vainqueur(m) == premier), gagnesParSecond = duels.Count - gagnesParPremier;
                    Assert.True(gagnesParPremier >= gagnesParSecond, premier + " ahead of " + second + " with " + gagnesParPremier + " of " + duels.Count + " games won");
                }

                // The overall table of a competition not over yet is the provisional one, in the same order.
                List<Classement> provisoire = Classements_SVC.RechercherLeClassementDeLaCompetition(ProA, 255);
                // Phase id 255 asks for the overall table, which must match the phase table while
                // the competition is running.
                Assert.Equal(table.Select(c => c.IdEquipe), provisoire.Select(c => c.IdEquipe));
                // Asking for position 1 of the phase in the latest year returns the phase table's
                // leader.
                Assert.Equal(table[0].IdEquipe, Classements_SVC.RechercherEquipeIdClassementDepuisPosition(phase, 1, 0, Classements_SVC.GetLatestYearFromCompetitionOrYearStart(ProA), 0, 0));
            }
            finally
            {
                CalendrierTests.Recharger();
            }
        }

        [Fact]
        public void LesEgalitesDeVictoiresSeDepartagentAuRatioAttaqueDefense()
        {
            // Club rows in DYN_stat_equipe_moyenne are inserted under league 999, the id the
            // tie-break object below is built with.
            Carriere.Demarree();
            SQLiteConnection connexion = Connexion_Bdd.getCurrentSQLiteConnection().Item1;
            // Attack over defence: 0.9, 1.0 and 1.1 for clubs 1 to 3, 1.2 for club 4.
            for (int equipe = 1; equipe <= 4; equipe++)
                using (var commande = Carriere.Commande("INSERT INTO DYN_stat_equipe_moyenne (id_championnat, coupe, id_equipe, attaque, defense) VALUES (@ligue, 0, @equipe, @attaque, 100)",
                    new { ligue = 999, equipe, attaque = 80 + 10 * equipe }, connexion))
                    commande.ExecuteNonQuery();
            // Builds the tie-break object with 1-based arrays: index 0 is unused, club i gets id i
            // and the wins at i-1. It sorts with or without the ratio tie-break and returns the
            // ids in their new order.
            int[] Trier(int[] victoires, bool parDivision)
            {
                var egalite = new EgaliteClassement(victoires.Length, 999, 0);
                for (int i = 1; i <= victoires.Length; i++)
                {
                    egalite.ListeId[i] = i;
                    egalite.Victoire[i] = victoires[i - 1];
                }
                if (parDivision)
                    egalite.TrierVictoiresDiv(connexion);
                else
                    egalite.TrierVictoires(connexion);
                // Skip(1) drops the unused slot 0.
                return egalite.ListeId.Skip(1).ToArray();
            }

            // Three level on wins, the best ratio last; then a run that ends the table.
            Assert.Equal(new[] { 3, 2, 1, 4 }, Trier(new[] { 2, 2, 2, 1 }, false));
            // Clubs 2 to 4 are level on 2 wins at the foot of the table and are ordered 4 (1.2), 3
            // (1.1), 2 (1.0), behind club 1 with 5 wins.
            Assert.Equal(new[] { 1, 4, 3, 2 }, Trier(new[] { 5, 2, 2, 2 }, false));
            // Without the tie-break, wins alone order the table.
            Assert.Equal(new[] { 1, 3, 2 }, Trier(new[] { 5, 3, 4 }, true));
        }

        [Fact]
        public void LeBilanDeConferenceNBANeCompteQueLesMatchsDeLaSaison()
        {
            // The finally block reloads the save, undoing the game inserted and the round played
            // here.
            CalendrierTests.CarriereAvecCalendrier();
            try
            {
                const int Nba = 44;
                PhaseCompetition phase = Competitions_SVC.RechercherCompetitionParId(Nba).Regles.ListePhases[0];
                // Year of the season the conference rows are read for.
                short annee = Classements_SVC.GetLatestYearFromCompetitionOrYearStart(Nba);
                // Conference rows before the round, used as the lookup of each team's conference.
                List<ClassementConference> lignes = Classements_SVC.RechercherLesClassementsConferencesOrderByPositionConfAsc(Nba, annee, -1, phase.Id);
                List<CalendrierMatch> tour = Calendrier_SVC.RechercherMatchParChampionnat(Nba).Where(m => m.IdPhase == phase.Id && m.Journee == 1).ToList();
                // Last season's game between two teams of a conference, played and archived as the season's end archives it.
                int equipe = tour[0].EquipeHome;
                short conference = lignes.Single(c => c.IdEquipe == equipe).Conference;
                // A game between the first home team and another team of its conference, dated a
                // year before this season's round.
                var ancien = new CalendrierMatch(Nba, equipe, lignes.First(c => c.Conference == conference && c.IdEquipe != equipe).IdEquipe, tour[0].IdSalle,
                    tour[0].DateDuMatch.AddYears(-1), tour[0].Pays_id, 0, 0, tour[0].Type_competition, 1, 0, phase.Id);
                Calendrier_SVC.PersisterUnMatch(ancien);
                // A 100-90 home win, stored so the archived game has a result.
                LibDAO.Matchs.Matchs_DAO.InsererResultat(new ResultatMatch(ancien.IdMatch, 100, 90, 0, 10, 0, new List<ScoreQT>()));
                // Archived, it must not count towards this season's conference record.
                Calendrier_SVC.ArchiverMatch(ancien.IdMatch, false);

                // The first round of this season as the day loop plays it: each team's conference record holds its games of it only.
                Partie_Memoire.DateActuelle = tour.Max(m => m.DateDuMatch).Date.AddDays(1);
                simulation.routineThreadMatch(tour.Select(m => new ParametresThreadSimulations(m)).ToList());
                foreach (ClassementConference ligne in Classements_SVC.RechercherLesClassementsConferencesOrderByPositionConfAsc(Nba, annee, -1, phase.Id))
                {
                    // This season's round-1 games of the team in which both sides share a
                    // conference; counting the archived game would leave its home team one above
                    // this.
                    int dansLaConference = tour.Count(m => (m.EquipeHome == ligne.IdEquipe || m.EquipeAway == ligne.IdEquipe)
                        && lignes.Single(c => c.IdEquipe == m.EquipeHome).Conference == lignes.Single(c => c.IdEquipe == m.EquipeAway).Conference);
                    Assert.True(dansLaConference == ligne.VictoiresConference + ligne.DefaitesConference, ligne.IdEquipe + ": " + ligne.VictoiresConference + "-" + ligne.DefaitesConference + " for " + dansLaConference + " games");
                }
            }
            finally
            {
                CalendrierTests.Recharger();
            }
        }

        /// <summary>
        /// Winner of a played match from its stored score: the home team if it scored more,
        /// otherwise the away team, including on equal scores.
        /// </summary>
        private static int Vainqueur(CalendrierMatch m)
        {
            int[] score = Calendrier_SVC.RechercherResultatMatch(m.IdMatch);
            return score[0] > score[1] ? m.EquipeHome : m.EquipeAway;
        }
    }
}
