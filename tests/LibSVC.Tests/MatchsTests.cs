/*
 * Runs the match pipeline of a started career through xUnit facts. Each test first calls Rechargee
 * to rebuild the career and advance one day so fixtures exist. It then picks a fixture from the
 * calendar services, runs it through the simulation or the match-building services, and checks
 * what was stored or built: result, box scores, crowd, standings, fatigue, mails, line-ups and
 * stake coefficients. The tests share the career state of the "Carriere" collection, so xUnit runs
 * them one at a time and each depends on Rechargee resetting that state before it starts.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Linq;
using LibBDD;
using LibCONSTANTES.Calendriers;
using LibCONSTANTES.Tactiques;
using LibMEMOIRE.Partie;
using LibMETIER.Calendrier;
using LibMETIER.Competitions;
using LibMETIER.Equipes;
using LibMETIER.Joueurs;
using LibMETIER.Matchs;
using LibMETIER.Matchs.Joue;
using LibMETIER.Matchs.Simule;
using LibMETIER.Messagerie;
using LibMETIER.Statistiques;
using LibSVC.Calendriers;
using LibSVC.Classements;
using LibSVC.Competitions;
using LibSVC.Competitions.Phases;
using LibSVC.Equipes;
using LibSVC.Joueurs;
using LibSVC.Matchs;
using LibSVC.Messageries;
using LibSVC.Partie;
using LibSVC.Simulations;
using LibSVC.Statistiques;
using LibSVC.Tactiques;
using LibTRANSVERSE.Helper;
using Xunit;

namespace LibSVC.Tests
{
    /// <summary>Matches: a simulated match and all it records, a match the user plays, stakes and attendance.</summary>
    [Collection("Carriere")]
    public class MatchsTests
    {
        /// <summary>
        /// Competition id used for the fixtures, the standings year and the rules; the tests expect
        /// the user's club to play in it, as one of them asserts.
        /// </summary>
        private const int ProA = 1;

        [Fact]
        public void UnMatchSimuleEnregistreSonResultatSesFeuillesEtLeClassement()
        {
            Rechargee();
            // Earliest league fixture between two other clubs with no complete result yet, so the
            // batch below is what writes it; First throws if the one-day reload left no such
            // fixture.
            CalendrierMatch cm = Calendrier_SVC.RechercherMatchParChampionnat(ProA)
                .Where(m => m.EquipeHome != Carriere.IdClub && m.EquipeAway != Carriere.IdClub && Calendrier_SVC.RechercherResultatCompletMatch(m.IdMatch) == null)
                .OrderBy(m => m.DateDuMatch).First();
            // Read before the match so the win counts before and after come from the same season's
            // table.
            short annee = Classements_SVC.GetLatestYearFromCompetitionOrYearStart(ProA);
            // Index 0 is home and 1 away, the same indexing as gagnant below.
            int[] victoiresAvant = { Victoires(cm.EquipeHome, annee), Victoires(cm.EquipeAway, annee) };
            // Home squad's fatigue keyed by player id; the later lookup uses ids from the home box
            // scores, so a sheet player missing from this squad would throw.
            Dictionary<int, double> fatigueAvant = Joueurs_SVC.RechercherJoueursIdEquipe(cm.EquipeHome).Select(Joueurs_SVC.RechercherJoueurParId).ToDictionary(j => j.EtatCivil.IdJoueur, j => (double)j.EtatDuJoueur.Fatigue);

            // As the day loop runs a batch: one transaction, then the standings of the day.
            simulation.routineThreadMatch(new List<ParametresThreadSimulations> { new ParametresThreadSimulations(cm) });

            ResultatMatch resultat = Calendrier_SVC.RechercherResultatCompletMatch(cm.IdMatch);
            Assert.NotNull(resultat);
            // The scores must differ, so exactly one winner can be derived below.
            Assert.NotEqual(resultat.ScoreHome, resultat.ScoreAway);
            List<StatistiquesJoueur> feuilles = Statistiques_SVC.RechercherLesStatistiquesDUnMatch(cm.IdMatch);
            // Each team total must equal the sum of its players' points on the stored sheets.
            Assert.Equal(resultat.ScoreHome, feuilles.Where(s => s.IdEquipe == cm.EquipeHome).Sum(s => s.Points));
            Assert.Equal(resultat.ScoreAway, feuilles.Where(s => s.IdEquipe == cm.EquipeAway).Sum(s => s.Points));
            // Only the home side's quarter scores are summed and checked.
            Assert.Equal(resultat.ScoreHome, resultat.ScoresQT.Sum(q => q.ScoreHome));
            Assert.Contains(feuilles, s => s.IdJoueur == resultat.HommeDuMatch);

            // The home arena's crowd, within its capacity.
            int affluence = Convert.ToInt32(Carriere.Commande("SELECT affluence FROM DYN_affluence WHERE id_match=@id", new { id = cm.IdMatch }, Connexion_Bdd.getCurrentSQLiteConnection().Item1).ExecuteScalar());
            // The crowd is read straight from DYN_affluence on the current connection; it must be
            // at least 1 and no more than the home arena's total stand capacity.
            Assert.InRange(affluence, 1, EquipesClubs_SVC.RechercherEquipeParId(cm.EquipeHome).Salle.getTribuneCapaciteTotale());

            // The winner has one more win in the table; the players who played are more tired.
            int gagnant = resultat.ScoreHome > resultat.ScoreAway ? 0 : 1;
            // Example: home wins 85-78, so gagnant is 0; if home had 3 wins before, it must now
            // have 4 while the away count stays the same.
            Assert.Equal(victoiresAvant[gagnant] + 1, Victoires(gagnant == 0 ? cm.EquipeHome : cm.EquipeAway, annee));
            Assert.Equal(victoiresAvant[1 - gagnant], Victoires(gagnant == 0 ? cm.EquipeAway : cm.EquipeHome, annee));
            // Contains needs only one home player with playing time to have grown more tired, not
            // every one of them.
            Assert.Contains(feuilles.Where(s => s.IdEquipe == cm.EquipeHome && s.TempsDeJeu > 0),
                s => Joueurs_SVC.RechercherJoueurParId(s.IdJoueur).EtatDuJoueur.Fatigue > fatigueAvant[s.IdJoueur]);
        }

        [Fact]
        public void LeMatchDeMonEquipeEnvoieSesMessagesDeRecords()
        {
            Rechargee();
            // The user's next fixture, which must be a league match.
            CalendrierMatch cm = Calendrier_SVC.RechercherProchainMatchEquipe(Carriere.IdClub);
            Assert.Equal(ProA, cm.IdCompetition);
            // Ids already in the inbox, so only mails produced by this match are examined.
            List<int> avant = Messagerie_SVC.RechercherTousLesEmails().Select(m => m.Id).ToList();

            simulation.SimulerMatch(cm);

            // The match summary, and the season's first marks are records (league, team or personal, with their payload):
            // with no box score stored yet, a player of ours above 15 points sets one.
            Assert.NotNull(Calendrier_SVC.RechercherResultatCompletMatch(cm.IdMatch));
            List<MessageEmail> recus = Messagerie_SVC.RechercherTousLesEmails().Where(m => !avant.Contains(m.Id)).ToList();
            // A mail of type 74 must arrive for the user's match whatever the score.
            Assert.Contains(recus, m => m.TypeEmail == 74);
            // The record range is only required when a player of the club passed 15 points;
            // otherwise no record mail is demanded.
            if (Statistiques_SVC.RechercherLesStatistiquesDUnMatch(cm.IdMatch).Any(s => s.IdEquipe == Carriere.IdClub && s.Points > 15))
                Assert.Contains(recus, m => m.TypeEmail >= 143 && m.TypeEmail <= 147 && !string.IsNullOrEmpty(m.InfoComplet));
            // No subject may keep the raw "MESSAGE_" prefix.
            Assert.DoesNotContain(recus, m => m.Sujet.StartsWith("MESSAGE_"));
        }

        [Fact]
        public void UnAdversaireSansCinqJoueursValidesPerdParForfait()
        {
            Rechargee();
            CalendrierMatch cm = Calendrier_SVC.RechercherProchainMatchEquipe(Carriere.IdClub);
            // The opponent's id, whichever side the user's club plays.
            int adversaire = cm.EquipeHome == Carriere.IdClub ? cm.EquipeAway : cm.EquipeHome;
            short annee = Classements_SVC.GetLatestYearFromCompetitionOrYearStart(ProA);
            int victoires = Victoires(Carriere.IdClub, annee);
            // The whole squad of the opponent is injured, its youth and reserve teams too.
            List<int> equipes = EquipesClubs_SVC.RechercherToutesLesEquipesAssociees(EquipesClubs_SVC.RechercherEquipeParId(adversaire)).Select(e => e.IdEquipe).Concat(new[] { adversaire }).ToList();
            List<Joueur> blesses = equipes.SelectMany(Joueurs_SVC.RechercherJoueursEquipe).ToList();
            // Injuries are set on the loaded player objects; the finally resets them to 0 even if
            // the simulation throws, so later tests do not inherit them.
            blesses.ForEach(j => j.Blesse = 2);
            try
            {
                simulation.SimulerMatch(cm);
            }
            finally
            {
                blesses.ForEach(j => j.Blesse = 0);
            }

            int[] score = Calendrier_SVC.RechercherResultatMatch(cm.IdMatch);
            // The forfeit is stored as 30-0 for the user's club, written from the home side's
            // view: 30-0 when the user is home, 0-30 when away.
            Assert.Equal(cm.EquipeHome == Carriere.IdClub ? new[] { 30, 0 } : new[] { 0, 30 }, score);
            // A forfeit writes no box scores.
            Assert.Empty(Statistiques_SVC.RechercherLesStatistiquesDUnMatch(cm.IdMatch));
            // The forfeit mail, type 15, carries the opponent's id as text.
            Assert.Contains(Messagerie_SVC.RechercherTousLesEmails(), m => m.TypeEmail == 15 && m.InfoComplet == adversaire.ToString());
            // Standings are recomputed explicitly here before the win count is compared.
            Classements_SVC.MettreAJourTousLesClassements(0);
            Assert.Equal(victoires + 1, Victoires(Carriere.IdClub, annee));
        }

        [Fact]
        public void LeMatchQueJeJoueEstPrepareAvecMaCompositionEtLesReglesDeLaLigue()
        {
            Rechargee();
            CalendrierMatch cm = Calendrier_SVC.RechercherProchainMatchEquipe(Carriere.IdClub);
            // The user's line-up, with the formation returned through the out parameter.
            List<CompositionEquipe> compo = Tactiques_SVC.CreerComposition(Carriere.IdClub, cm, false, out Tactiques_CONSTANTES.OffenseFormation formation);
            // Seeded with 1 so each build of the match is repeatable.
            var mj = new MatchJoue(cm, new Random(1));

            Assert.True(Matchs_SVC.CreateMatchJoue(mj, cm, Carriere.IdClub, compo, formation));

            // 0 when the user is home, 1 when away: the index of the user's side in mj.Equipes.
            int moi = cm.EquipeHome == Carriere.IdClub ? 0 : 1;
            Assert.Equal(moi, mj.UserId);
            // The user's side must hold exactly the first 12 line-up entries whose Poste is not 7,
            // compared as sorted ids; with 14 entries of which 2 are at Poste 7, all other 12 are
            // fielded.
            Assert.Equal(compo.Where(c => c.Poste != 7).Select(c => c.IdJoueur).Take(12).OrderBy(i => i),
                mj.Equipes[moi].Joueurs.Select(j => j.ObjetJoueur.EtatCivil.IdJoueur).OrderBy(i => i));
            Assert.Equal(formation, mj.Equipes[moi].Type_formation);
            // The computer's side fields between 5 and 12 players.
            Assert.InRange(mj.Equipes[1 - moi].Joueurs.Count, 5, 12);
            foreach (EquipeMatchJoue equipe in mj.Equipes)
            {
                // Shirt numbers are unique within each side.
                Assert.Equal(equipe.Joueurs.Count, equipe.Joueurs.Select(j => j.NumeroMaillot).Distinct().Count());
                // The first five players of each side defend posts 1 to 5 in that order.
                Assert.Equal(Enumerable.Range(1, 5), equipe.Joueurs.Take(5).Select(j => j.DefenseurPoste));
            }
            // Side 0 wears its club's home colour, converted from ARGB32.
            Assert.Equal(ColorExtensions.GetColorFromARGB32(mj.Equipes[0].ObjetEquipe.CouleurHome), mj.Equipes[0].CouleurMaillot);
            Assert.InRange(mj.Arbitres.Count, 2, 3);
            // The computer's side plays at Average, each shot permission follows the player's shooting, the referees have names.
            Assert.Equal(new object[] { Tactiques_CONSTANTES.OffensePace.Average, Tactiques_CONSTANTES.DistanceShots.Average, Tactiques_CONSTANTES.OffensiveRebounds.Average },
                new object[] { mj.Equipes[1 - moi].DureePossession, mj.Equipes[1 - moi].DistanceTirs, mj.Equipes[1 - moi].OffensiveRebounds });
            // Checked for both sides: a 3-point attribute of 7 gives TakeNoPainIn3Pts whatever the
            // attack; 3-points of 12 with an attack average of 13 gives GetTheBall, and 12.9 gives
            // SimpleShots.
            Assert.All(mj.Equipes.SelectMany(e => e.Joueurs), j => Assert.Equal(j.ObjetJoueur.Attributs.Attribut_3_points < 8 ? Tactiques_CONSTANTES.PlayerShotTactic.TakeNoPainIn3Pts
                : j.ObjetJoueur.Attributs.GetMoyenneAttaque() >= 13 ? Tactiques_CONSTANTES.PlayerShotTactic.GetTheBall : Tactiques_CONSTANTES.PlayerShotTactic.SimpleShots, j.AutorisationTirs));
            Assert.All(mj.Arbitres, a => Assert.True(a.Arbitre.Prenom.Length > 0 && a.Arbitre.Nom.Length > 0, "referee of sex " + a.Arbitre.Sexe));
            // The number of quarters comes from the league's rules.
            Assert.Equal(Competitions_SVC.RechercherCompetitionParId(ProA).Regles.NbQuartTemps, mj.Score.NombreDeQuartsTemps);
            Assert.NotNull(mj.Salle);
            // 0 even when the user plays away, since side 0 is the home side.
            Assert.Equal(0, mj.EquipeQuiJoueADomicile);
        }

        [Fact]
        public void UnAdversaireSansCompositionEnregistreeAligneQuandMemeSonEquipe()
        {
            Rechargee();
            CalendrierMatch cm = Calendrier_SVC.RechercherProchainMatchEquipe(Carriere.IdClub);
            // Index of the opponent's side: 1 when the user is home, 0 when away.
            int lui = cm.EquipeHome == Carriere.IdClub ? 1 : 0;
            // His coach left, say: the club has no stored line-up, but a full squad.
            Tactiques_SVC.SupprimerLaCompositionDUneEquipe(lui == 1 ? cm.EquipeAway : cm.EquipeHome);
            List<CompositionEquipe> compo = Tactiques_SVC.CreerComposition(Carriere.IdClub, cm, false, out Tactiques_CONSTANTES.OffenseFormation formation);
            var mj = new MatchJoue(cm, new Random(1));

            Assert.True(Matchs_SVC.CreateMatchJoue(mj, cm, Carriere.IdClub, compo, formation));
            // Even with its stored line-up deleted, the opponent fields between 5 and 12 players.
            Assert.InRange(mj.Equipes[lui].Joueurs.Count, 5, 12);
        }

        [Fact]
        public void LEnjeuDuMatchVientDeLaSituationDeLEquipeDansSaLigue()
        {
            Rechargee();
            // A match of the user's league: each side's stake is its situation in the phase, and its coefficient follows.
            CalendrierMatch cm = Calendrier_SVC.RechercherProchainMatchEquipe(Carriere.IdClub);
            var ms = new MatchSimule(cm, null, Partie_Memoire.random, 0);
            Matchs_SVC.CreateMatchSimule(ms);
            Competition competition = Competitions_SVC.RechercherCompetitionParId(ProA);
            foreach (EquipeMatchSimule equipe in ms.Equipes)
            {
                // The situation is recomputed independently, and the stake is returned through the
                // out parameter, to compare with what the match stored.
                int[] situation = Phases_SVC.RechercherLaSituationDUneEquipeAvantUnMatch(competition, equipe.ObjetEquipe,
                    competition.Regles.RechercherPhaseDepuisId(cm.IdPhase, true), cm, out Calendrier_CONSTANTES.ImportanceGame importance);
                Assert.Equal(importance, equipe.ImportanceGameForTeam);
                // The coefficient is derived from the stake and the two team ids, in
                // home-then-away order.
                Assert.Equal(Phases_SVC.GetCoefficientImportanceGame(importance, cm.EquipeHome, cm.EquipeAway), equipe.ImportanceGameForTeamCoefficient);
                // The first entry of the situation must be non-zero.
                Assert.NotEqual(0, situation[0]);
                Assert.False(string.IsNullOrEmpty(Phases_SVC.RechercherLaSituationTextuelleDUneEquipeAvantUnMatch(competition, equipe.ObjetEquipe,
                    competition.Regles.RechercherPhaseDepuisId(cm.IdPhase, true), cm).Text));
            }

            // A match of another country's league is not worked out: no stake.
            CalendrierMatch liga = Calendrier_SVC.RechercherMatchParChampionnat(10).First();
            // First throws if competition 10 has no fixtures.
            ms = new MatchSimule(liga, null, Partie_Memoire.random, 0);
            Matchs_SVC.CreateMatchSimule(ms);
            Assert.All(ms.Equipes, e => Assert.Equal(Calendrier_CONSTANTES.ImportanceGame.AUCUNE, e.ImportanceGameForTeam));
        }

        /// <summary>
        /// Each row gives a stake and home and away ids with the expected stake and attendance
        /// coefficients; the swapped 102/103 rows show that the rival bonus depends on which club
        /// is home.
        /// </summary>
        [Theory]
        [InlineData(Calendrier_CONSTANTES.ImportanceGame.AVEC_ENJEU_FINALE, 101, 102, 100f, 1.3f)]
        [InlineData(Calendrier_CONSTANTES.ImportanceGame.SANS_ENJEU_ARBRE, 101, 102, 0f, 0.5f)]
        [InlineData(Calendrier_CONSTANTES.ImportanceGame.SANS_ENJEU_ARBRE, 101, 104, 50f, 1.1f)]           // a rival: at least 50 / 1.1
        [InlineData(Calendrier_CONSTANTES.ImportanceGame.SANS_ENJEU_CLASSEMENT_COUPE, 101, 104, 100f, 1.3f)] // x1.5 / x1.1, capped
        [InlineData(Calendrier_CONSTANTES.ImportanceGame.SANS_ENJEU_PLAYOFFS, 102, 103, 50f, 1.1f)]        // 103 is Monaco's rival...
        [InlineData(Calendrier_CONSTANTES.ImportanceGame.SANS_ENJEU_PLAYOFFS, 103, 102, 15f, 1.0f)]        // ...not the other way round
        [InlineData(Calendrier_CONSTANTES.ImportanceGame.PLAYOFFS, 101, 102, 50f, 1.0f)]
        public void CoefficientsDEnjeuEtDAffluence(Calendrier_CONSTANTES.ImportanceGame importance, int domicile, int exterieur, float enjeu, float affluence)
        {
            // Only the started career is needed; no day is simulated.
            Carriere.Demarree();
            // Compared to 3 decimal places, as floats.
            Assert.Equal(enjeu, Phases_SVC.GetCoefficientImportanceGame(importance, domicile, exterieur), 3);
            Assert.Equal(affluence, Phases_SVC.GetCoefficientAttendanceFans(importance, domicile, exterieur), 3);
        }

        /// <summary>The career as started, one day on: the season's fixtures are drawn on 2 July.</summary>
        internal static void Rechargee()
        {
            // Restarts the career, then runs one day of the worker with both arguments null.
            Carriere.Demarree();
            Partie_SVC.SimulerUnJourWorker(null, null);
        }

        private static int Victoires(int idEquipe, short annee)
        {
            // -1 when the team has no standings row, a value a real win count never takes.
            return Classements_SVC.RechercherLeClassementDeLEquipe(ProA, annee, idEquipe)?.Victoires ?? -1;
        }
    }
}
