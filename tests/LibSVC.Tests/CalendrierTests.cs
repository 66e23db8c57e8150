/*
 * Tests of the season schedule, run against the shared career that Carriere restores from its
 * save. Each test starts the career, building the schedule first where it needs one. It then reads
 * or changes fixtures through Calendrier_SVC and the game's memory (current date, events, mails).
 * A finally block reloads the save, so simulated days and edited matches do not carry over into
 * the next test. Being in the "Carriere" xUnit collection keeps these tests from running in
 * parallel with the others that share the one career.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LibMEMOIRE.Options;
using LibMEMOIRE.Partie;
using LibMETIER.Calendrier;
using LibMETIER.Competitions;
using LibMETIER.Equipes.Clubs;
using LibMETIER.Evenements;
using LibSVC.Calendriers;
using LibSVC.Competitions;
using LibSVC.Equipes;
using LibSVC.Evenements;
using LibSVC.Messageries;
using LibSVC.Partie;
using Xunit;

namespace LibSVC.Tests
{
    /// <summary>The season's schedule, fixtures, moves and deletions, betting odds.</summary>
    [Collection("Carriere")]
    public class CalendrierTests
    {
        /// <summary>
        /// Competition id used for the league checks below; in attendus it expects 5 x 6 games per
        /// team.
        /// </summary>
        private const int ProA = 1;

        /// <summary>The career with the season's schedules built: the day after the start runs the "calendrier_competition" events.</summary>
        internal static void CarriereAvecCalendrier()
        {
            // Puts the started career back. A day is simulated only when competition 1 has no
            // fixtures yet, so an already built schedule is not pushed a day further.
            Carriere.Demarree();
            if (Calendrier_SVC.RechercherMatchParChampionnat(ProA).Count == 0)
                Partie_SVC.SimulerUnJourWorker(null, null);
        }

        /// <summary>Days simulated in memory are undone: the career is loaded again from its save.</summary>
        internal static void Recharger()
        {
            // Demarree restores the save file; the load that follows rebuilds memory from it,
            // dropping anything changed in memory only.
            Carriere.Demarree();
            Charger_SVC.InitialiserLaPartie(false);
        }

        [Fact]
        public void ChaqueCompetitionALeBonNombreDeMatchsParEquipeEtPersonneNeJoueDeuxFoisLeMemeJour()
        {
            // The schedule may have cost a simulated day, so the finally block reloads even though
            // this test only reads.
            CarriereAvecCalendrier();
            try
            {
                // Games per team in the first phase: leagues (n-1) x legs, groups likewise, the cup's first round
                // once, the NBA 82, the NCAA 12 non-conference and 3 conference games.
                var attendus = new Dictionary<int, int> { { 1, 5 * 6 }, { 4, 5 * 6 }, { 2, 3 * 8 }, { 5, 3 * 8 }, { 10, 5 * 4 },
                    { 3, 1 }, { 20, 3 * 2 }, { 44, 82 }, { 71, 12 + 3 }, { 10001, 2 } };
                // Collects the first-phase matches of every competition for the cross-competition
                // same-day check.
                var tous = new List<CalendrierMatch>();
                foreach (Competition competition in Competitions_SVC.RechercherToutesLesCompetitions())
                {
                    // The first phase (of a cup, its first round), whatever the later tests of the run have played since.
                    List<CalendrierMatch> matchs = Calendrier_SVC.RechercherMatchParChampionnat(competition.Id).Where(m => m.IdPhase == competition.Regles.ListePhases[0].Id).ToList();
                    // For competition 3 only the earliest Journee is kept. The lambda reads the
                    // old list, because ToList runs before the assignment: journees 1, 1, 2 keep
                    // the two matches of journee 1.
                    if (competition.Id == 3)
                        matchs = matchs.Where(m => m.Journee == matchs.Min(p => p.Journee)).ToList();
                    tous.AddRange(matchs);
                    // Checked first so that an unexpected competition gives this message rather
                    // than a KeyNotFoundException from attendus below.
                    Assert.True(attendus.ContainsKey(competition.Id), "competition " + competition.Id + " is not expected");
                    // Each match counts once for both of its teams; grouping by team id gives each
                    // team's number of games.
                    var parEquipe = matchs.SelectMany(m => new[] { m.EquipeHome, m.EquipeAway }).GroupBy(e => e).ToList();
                    // Without this, Assert.All below would pass on a competition with no fixtures
                    // at all.
                    Assert.NotEmpty(parEquipe);
                    // Team ids must be positive. For a league, (n-1) x legs: six teams over six
                    // legs give 5 x 6 = 30 games per team.
                    Assert.All(parEquipe, g => Assert.True(g.Key > 0 && g.Count() == attendus[competition.Id],
                        "competition " + competition.Id + ", team " + g.Key + ": " + g.Count() + " games"));
                    // No fixture may come before the fixed start date in the code, and no team may
                    // play itself.
                    Assert.All(matchs, m => Assert.True(m.DateDuMatch >= new DateTime(2024, 7, 2) && m.EquipeHome != m.EquipeAway));
                }
                // The competitions that have fixtures must be exactly the keys of attendus, so an
                // expected competition with no games fails here.
                Assert.Equal(attendus.Keys.OrderBy(k => k), tous.Select(m => m.IdCompetition).Distinct().OrderBy(k => k));

                // No team plays twice on one day, whatever the competitions.
                var doublons = tous.SelectMany(m => new[] { m.EquipeHome, m.EquipeAway }.Select(e => Tuple.Create(e, m.DateDuMatch.Date)))
                    .GroupBy(t => t).Where(g => g.Count() > 1).Select(g => g.Key).ToList();
                // The key is (team, calendar day); Tuple compares by value, so two matches of one
                // team on one day fall into the same group.
                Assert.Empty(doublons);

                // In a league every pair meets once per leg, at home as often as away.
                foreach (int id in new[] { 1, 2, 10 })
                {
                    // Number of legs of the first phase. The pairs are grouped unordered, as
                    // (lower id, higher id), over all of the competition's matches.
                    var legs = Competitions_SVC.RechercherCompetitionParId(id).Regles.ListePhases[0].NombreMatchs;
                    var paires = Calendrier_SVC.RechercherMatchParChampionnat(id).GroupBy(m => Tuple.Create(Math.Min(m.EquipeHome, m.EquipeAway), Math.Max(m.EquipeHome, m.EquipeAway)));
                    // With 6 legs, a pair must meet 6 times, and the lower id must be at home 3
                    // times (3 x 2 = 6).
                    Assert.All(paires, p => Assert.True(p.Count() == legs && p.Count(m => m.EquipeHome == p.Key.Item1) * 2 == legs,
                        "competition " + id + ", " + p.Key + ": " + p.Count(m => m.EquipeHome == p.Key.Item1) + " of " + p.Count() + " at home"));
                }

                // Each league phase is closed by a fin_phase event after its last game.
                DateTime dernier = Calendrier_SVC.RechercherMatchParChampionnat(ProA).Max(m => m.DateDuMatch);
                // Exactly one fin_phase event must exist for this competition and its first phase.
                IEvenement fin = Assert.Single(Evenement.rechercherEvenementsParArgId12EtFonction("fin_phase", ProA, Competitions_SVC.RechercherCompetitionParId(ProA).Regles.ListePhases[0].Id));
                // The event falls strictly after the last game and at most four days later.
                Assert.True(fin.Date > dernier && fin.Date <= dernier.AddDays(4), "fin_phase " + fin.Date + " after " + dernier);
            }
            finally
            {
                // Reloading undoes the day simulated to build the schedule.
                Recharger();
            }
        }

        [Fact]
        public void ApresLaDeriveDUneSaisonDeRenommeeChaqueEquipeNcaaGardeSesMatchs()
        {
            // Only the started career is needed: the NCAA schedule is rebuilt directly below.
            Carriere.Demarree();
            try
            {
                // The programs' league renown moved as a season of results moved it in a run (-17.4 to +11.1), as the
                // next season's schedule reads it: the draw still gives every team its 12 non-conference and 3
                // conference games.
                Competition ncaa = Competitions_SVC.RechercherCompetitionParId(71);
                // Ordered by id so that each drift value always goes to the same team.
                List<EquipeClub> equipes = EquipesClubs_SVC.RechercherEquipeParChampionnat(71).OrderBy(e => e.IdEquipe).ToList();
                // One value per team in id order; the loop reads derive[i], so competition 71 must
                // hold no more than eight teams.
                float[] derive = { 11.1f, 6f, 0.5f, -0.1f, -4.3f, -17.4f, -7.3f, -0.5f };
                for (int i = 0; i < equipes.Count; i++)
                    equipes[i].RenomeeNationale += derive[i];
                // Rebuilds the first phase's schedule from the renown just changed in memory.
                ncaa.Regles.ListePhases[0].CreerCalendrierPhase(ncaa);
                var matchs = Calendrier_SVC.RechercherMatchParChampionnat(71);
                Assert.All(equipes, e => Assert.True(matchs.Count(m => m.EquipeHome == e.IdEquipe || m.EquipeAway == e.IdEquipe) == 12 + 3,
                    "team " + e.IdEquipe + " (renown " + e.RenomeeNationale + "): " + matchs.Count(m => m.EquipeHome == e.IdEquipe || m.EquipeAway == e.IdEquipe) + " games"));
            }
            finally
            {
                // The renown and the rebuilt schedule were changed in memory; reloading drops
                // them.
                Recharger();
            }
        }

        [Fact]
        public void LeProchainMatchPuisSonResultatSeRetrouventDansLeCalendrier()
        {
            CarriereAvecCalendrier();
            try
            {
                // The club's next match as the service finds it.
                CalendrierMatch prochain = Calendrier_SVC.RechercherProchainMatchEquipe(Carriere.IdClub);
                // The club's ProA matches from today on that have no full result yet; the next
                // match must be the earliest of them.
                List<CalendrierMatch> duClub = Calendrier_SVC.RechercherMatchParChampionnat(ProA).Where(m => (m.EquipeHome == Carriere.IdClub || m.EquipeAway == Carriere.IdClub)
                    && m.DateDuMatch.Date >= Partie_Memoire.DateActuelle.Date && Calendrier_SVC.RechercherResultatCompletMatch(m.IdMatch) == null).ToList();
                Assert.Equal(duClub.Min(m => m.DateDuMatch), prochain.DateDuMatch);
                // The same match must also be found by date and team, and by journee and phase.
                Assert.Contains(Calendrier_SVC.RechercherMatchParDateEtEquipe(prochain.DateDuMatch, Carriere.IdClub), m => m.IdMatch == prochain.IdMatch);
                Assert.Contains(Calendrier_SVC.RechercherMatchParChampionnat(ProA, prochain.Journee, prochain.IdPhase), m => m.IdMatch == prochain.IdMatch);
                // Every ProA fixture must also appear in the competition view of that phase.
                Assert.Equal(Calendrier_SVC.RechercherMatchParChampionnat(ProA).Count, Calendrier_SVC.RechercherMatchSelonCompetition(ProA, prochain.IdPhase).Games.Count);
                Assert.Null(Calendrier_SVC.RechercherResultatCompletMatch(prochain.IdMatch));

                // The day of the match: it is played, and the club's next match is the following one.
                Partie_Memoire.DateActuelle = prochain.DateDuMatch.Date;
                // Plays just this match, through the match simulation routine given one parameter
                // set built from it.
                Simulations.simulation.routineThreadMatch(new List<LibMETIER.Matchs.ParametresThreadSimulations> { new LibMETIER.Matchs.ParametresThreadSimulations(prochain) });
                int[] score = Calendrier_SVC.RechercherResultatMatch(prochain.IdMatch);
                // A played match scores points and has no tie.
                Assert.True(score[0] + score[1] > 0 && score[0] != score[1], string.Join("-", score));
                // One day later the match lies in the past, so it heads the list of past matches.
                Partie_Memoire.DateActuelle = prochain.DateDuMatch.Date.AddDays(1);
                Assert.Equal(prochain.IdMatch, Calendrier_SVC.RechercherMatchPasses(Carriere.IdClub).First().IdMatch);
                // The next match is now the second-earliest of duClub.
                Assert.Equal(duClub.OrderBy(m => m.DateDuMatch).ElementAt(1).IdMatch, Calendrier_SVC.RechercherProchainMatchEquipe(Carriere.IdClub).IdMatch);
                // The home team's first two result values are {1, 0} for a win and {0, 1} for a
                // loss: 80-75 gives {1, 0}.
                Assert.Equal(new[] { score[0] > score[1] ? 1 : 0, score[0] > score[1] ? 0 : 1 },
                    Calendrier_SVC.RechercherLesResultatsSurLesMatchs(prochain.EquipeHome, new List<CalendrierMatch> { prochain }).Take(2));
            }
            finally
            {
                Recharger();
            }
        }

        [Fact]
        public void UnMatchDecaleEmporteLaFinDePhaseEtUnMatchSupprimePrevientLeCoach()
        {
            CarriereAvecCalendrier();
            try
            {
                // Moves the league's last match ten days later and checks that the fin_phase event
                // follows it.
                List<CalendrierMatch> matchs = Calendrier_SVC.RechercherMatchParChampionnat(ProA);
                CalendrierMatch dernier = matchs.OrderBy(m => m.DateDuMatch).Last();
                IEvenement fin = Evenement.rechercherEvenementsParArgId12EtFonction("fin_phase", ProA, dernier.IdPhase).Single();
                DateTime nouvelle = dernier.DateDuMatch.AddDays(10);

                Calendrier_SVC.DecalerUnMatch(dernier, nouvelle, null);
                Assert.Equal(nouvelle, Calendrier_SVC.RechercherMatchParId(dernier.IdMatch).DateDuMatch);
                // The event instance fetched before the move now falls on the day after the new
                // date.
                Assert.Equal(nouvelle.Date.AddDays(1), fin.Date.Date);

                // A match of the club is called off: it is gone and the board says so (mail 5030).
                CalendrierMatch duClub = matchs.First(m => m.EquipeAway == Carriere.IdClub && m.DateDuMatch > Partie_Memoire.DateActuelle);
                // Deletes an away match of the club that is still to come; the other match passed
                // in is the id the mail carries in Info4.
                Calendrier_SVC.SupprimerUnMatch(duClub, dernier);
                Assert.Null(Calendrier_SVC.RechercherMatchParId(duClub.IdMatch));
                Assert.Equal(matchs.Count - 1, Calendrier_SVC.RechercherMatchParChampionnat(ProA).Count);
                // The club plays away, so the opponent in Info2 is the home team.
                Assert.Contains(Messagerie_SVC.RechercherTousLesEmails(), m => m.TypeEmail == 5030 && m.Info2 == duClub.EquipeHome && m.Info4 == dernier.IdMatch);
            }
            finally
            {
                Recharger();
            }
        }

        [Fact]
        public void UnMatchQuiTombeLeJourDUnAutreVaAilleursSansDeplacerSesVoisins()
        {
            Carriere.Demarree();
            Competition proA = Competitions_SVC.RechercherCompetitionParId(ProA);
            DateTime jour = Partie_Memoire.DateActuelle.Date.AddDays(20);
            // Builds a first-phase ProA fixture at the home team's arena.
            Func<int, int, DateTime, CalendrierMatch> match = (home, away, date) => new CalendrierMatch(ProA, home, away,
                EquipesClubs_SVC.RechercherEquipeParId(home).IdSalle, date, proA.ChampionnatPays, 0, 0, proA.TypeCompetition, 1, 0, proA.Regles.ListePhases[0].Id, 0);
            CalendrierMatch memeJour = match(Carriere.IdClub, 103, jour), lendemain = match(Carriere.IdClub, 104, jour.AddDays(1));
            // Persisted so that the date finder sees both matches as taken days for the club.
            Calendrier_SVC.PersisterUnMatch(memeJour);
            Calendrier_SVC.PersisterUnMatch(lendemain);

            // The club already plays that day a match of the same rank: the new one takes another date, the others stay.
            CalendrierMatch cm = match(Carriere.IdClub, 102, jour);
            // Lists the club and its three opponents as the teams whose schedules are checked for
            // clashes.
            new DeterminerDateMatch(new List<int> { Carriere.IdClub, 102, 103, 104 }, -3, 10, false).DeterminerDateDuMatch(cm);
            // The new match leaves the clash day, and the two persisted matches keep their dates.
            Assert.NotEqual(jour, cm.DateDuMatch.Date);
            Assert.Equal(jour, Calendrier_SVC.RechercherMatchParId(memeJour.IdMatch).DateDuMatch.Date);
            Assert.Equal(jour.AddDays(1), Calendrier_SVC.RechercherMatchParId(lendemain.IdMatch).DateDuMatch.Date);
        }

        [Fact]
        public void LesCotesDeLaSemaineSuivanteFavorisentLEquipeLaPlusForte()
        {
            CarriereAvecCalendrier();
            try
            {
                // The first ProA match day after today.
                DateTime journee = Calendrier_SVC.RechercherMatchParChampionnat(ProA).Where(m => m.DateDuMatch.Date > Partie_Memoire.DateActuelle.Date).Min(m => m.DateDuMatch).Date;
                // Setting today a week earlier makes that day fall in the following week, whose
                // odds are computed.
                Partie_Memoire.DateActuelle = journee.AddDays(-7);
                Calendrier_SVC.CalculerLesCotesDeTousLesMatchs();

                List<CalendrierMatch> matchs = Calendrier_SVC.RechercherMatchParDate(journee);
                Assert.NotEmpty(matchs);
                foreach (CalendrierMatch m in matchs)
                {
                    // Implied probabilities with a small margin for the bookmaker.
                    Assert.InRange(m.CoteHome + m.CoteAway, 0.95, 1.2);
                    double forceHome = Force(m.EquipeHome), forceAway = Force(m.EquipeAway);
                    // Teams less than a point apart may be priced either way, so only clear gaps
                    // are checked.
                    if (Math.Abs(forceHome - forceAway) > 1)
                        Assert.Equal(forceHome > forceAway, m.CoteHome > m.CoteAway);
                }
            }
            finally
            {
                Recharger();
            }
        }

        /// <summary>
        /// Strength of a team: the average Moyenne of its best seven players not injured (Blesse ==
        /// 0). Fewer than seven is fine, but none would make Average throw.
        /// </summary>
        private static double Force(int idEquipe)
        {
            return Joueurs.Joueurs_SVC.RechercherJoueursEquipe(Equipes.Equipes_SVC.RechercherEquipeParId(idEquipe))
                .Where(j => j.Blesse == 0).OrderByDescending(j => j.Moyenne).Take(7).Average(j => j.Moyenne);
        }

        /// <summary>
        /// Display formats of a win probability. Type 0 gives decimal odds: 1/0.4 = 2.5. Type 2
        /// gives fractional odds: 0.6/0.4 = 3/2. Type 1 gives moneyline: 0.6 gives -150 (100 x
        /// 0.6/0.4), 0.25 gives +300 (100 x 0.75/0.25), and 0.5 gives +100. A probability of 0
        /// shows "-".
        /// </summary>
        [Theory]
        [InlineData(0.4, 0, "2.5")]
        [InlineData(0.4, 2, "3/2")]
        [InlineData(0.6, 1, "-150")]
        [InlineData(0.25, 1, "+300")]
        [InlineData(0.5, 1, "+100")]
        [InlineData(0.0, 0, "-")]
        public void LaCoteSAfficheSelonLOption(double probabilite, byte typeAffichage, string attendu)
        {
            // The option is shared by all tests, so its value is saved and restored in the finally
            // block.
            byte avant = Options_Memoire.Params.TYPE_AFFICHAGE_COTE;
            Options_Memoire.Params.TYPE_AFFICHAGE_COTE = typeAffichage;
            try
            {
                Assert.Equal(attendu, Calendrier_SVC.RechercherAffichageCote(probabilite));
            }
            finally
            {
                Options_Memoire.Params.TYPE_AFFICHAGE_COTE = avant;
            }
        }
    }
}
