/*
 * Line-ups, tactics and their texts are tested on the club's career, which is reloaded first by
 * most tests. CreerComposition builds a line-up for the club's next fixture and saves it;
 * VerifierLaComposition must accept it, and it must refuse copies broken in one known way,
 * returning the localized reason. Team tactics are saved with PersisterTactiques, then read back
 * against a given squad, which decides which players' tactics are kept. One player is lent to the
 * club and given back, and the descriptions of several tactic families are checked. Every player
 * changed in memory is restored in a finally block, because the collection's tests share one
 * career.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LibCONSTANTES.Tactiques;
using LibLOCA;
using LibMEMOIRE.Partie;
using LibMETIER.Calendrier;
using LibMETIER.Competitions;
using LibMETIER.Equipes;
using LibMETIER.Joueurs;
using LibMETIER.Tactiques;
using LibSVC.Calendriers;
using LibSVC.Competitions;
using LibSVC.Equipes;
using LibSVC.Geographie;
using LibSVC.Joueurs;
using LibSVC.Messageries;
using LibSVC.Tactiques;
using Xunit;

namespace LibSVC.Tests
{
    /// <summary>Line-ups and tactics: the automatic line-up, its check, tactics saved and read, a player lent, tactic texts.</summary>
    [Collection("Carriere")]
    public class TactiquesTests
    {
        [Fact]
        public void LaCompositionAutomatiqueEstValideEtEnregistree()
        {
            MatchsTests.Rechargee();
            CalendrierMatch cm = Calendrier_SVC.RechercherProchainMatchEquipe(Carriere.IdClub);
            Competition competition = Competitions_SVC.RechercherCompetitionParId(cm.IdCompetition);

            // The formation returned through the out parameter is checked later against every
            // saved entry's Tactique.
            List<CompositionEquipe> compo = Tactiques_SVC.CreerComposition(Carriere.IdClub, cm, true, out Tactiques_CONSTANTES.OffenseFormation formation);

            // One starter per post, the bench up to the rules' number, five players' worth of minutes (in ms).
            Assert.Equal(new byte[] { 1, 2, 3, 4, 5 }, compo.Where(c => c.Poste <= 5).Select(c => c.Poste).OrderBy(p => p));
            // Counts every entry whose post is not 7; the lower bound of 6 is the five starters
            // plus at least one more player.
            Assert.InRange(compo.Count(c => c.Poste != 7), 6, competition.Regles.NombreDeJoueursAutorises);
            // The line-up must share out exactly five players' worth of game time; with 4 quarters
            // of 10 minutes this is 5 × 4 × 10 × 60000 = 12,000,000 ms.
            Assert.Equal(5 * competition.Regles.NbQuartTemps * competition.Regles.QuartTempsDuree * 60000, compo.Sum(c => c.TempsJeu));
            // Injury is checked only on the entries counted above; post 7 entries are left out.
            Assert.All(compo.Where(c => c.Poste != 7), c => Assert.Equal(0, Joueurs_SVC.RechercherJoueurParId(c.IdJoueur).Blesse));
            Tuple<bool, string> verification = Tactiques_SVC.VerifierLaComposition(compo, competition, 0, true);
            // Item2 is given as the failure message, so a refusal shows its reason in the test
            // output.
            Assert.True(verification.Item1, verification.Item2);

            // Saved as made: the simulated match of the user's team plays it.
            List<CompositionEquipe> lue = Tactiques_SVC.RechercherLesCompositionsDeLEquipe(Carriere.IdClub);
            // Both sides are sorted by player id, so the order in which entries are stored does
            // not matter, only their player, post, time and tactic.
            Assert.Equal(compo.Select(c => Tuple.Create(c.IdJoueur, c.Poste, c.TempsJeu, c.Tactique)).OrderBy(t => t.Item1),
                lue.Select(c => Tuple.Create(c.IdJoueur, c.Poste, c.TempsJeu, c.Tactique)).OrderBy(t => t.Item1));
            Assert.All(lue, c => Assert.Equal(formation, c.Tactique));
            // The version read back must pass the same check as the one just built.
            Assert.True(Tactiques_SVC.VerifierLaComposition(lue, competition, 0, true).Item1);
        }

        [Theory]
        [InlineData("deux meneurs", "COMPOSITION_MANQUE_JOUEUR_CINQ")]
        [InlineData("tout le monde", "COMPOSITION_TOO_MANY_PLAYERS")]
        [InlineData("une minute de trop", "COMPOSITION_MINUTES_ALLOUEES")]
        [InlineData("un blesse", "COMPOSITION_JOUEUR_BLESSE")]
        public void UneCompositionFautiveEstRefuseeAvecSaRaison(string faute, string cle)
        {
            MatchsTests.Rechargee();
            CalendrierMatch cm = Calendrier_SVC.RechercherProchainMatchEquipe(Carriere.IdClub);
            Competition competition = Competitions_SVC.RechercherCompetitionParId(cm.IdCompetition);
            List<CompositionEquipe> compo = Tactiques_SVC.CreerComposition(Carriere.IdClub, cm, false, out _);
            // This first post 6 player is made injured in the "un blesse" case, and his short name
            // is also put into the expected text; where the key's text has no "#j1", Replace
            // leaves it as it is.
            Joueur blesse = Joueurs_SVC.RechercherJoueurParId(compo.First(c => c.Poste == 6).IdJoueur);
            switch (faute)
            {
                // Turning the first post 2 entry into post 1 leaves two players at post 1 and none
                // at post 2.
                case "deux meneurs": compo.First(c => c.Poste == 2).Poste = 1; break;
                // Every post 7 entry moves to post 6, so the whole list now counts toward the
                // number of players allowed.
                case "tout le monde": compo.ForEach(c => c.Poste = c.Poste == 7 ? (byte)6 : c.Poste); break;
                // One more minute (60000 ms) on the first entry breaks the exact time total that
                // the valid line-up keeps.
                case "une minute de trop": compo[0].TempsJeu += 60000; break;
                // The player's injury is changed on the object in memory; the finally block puts
                // it back to 0 even when an assertion fails, so later tests find him fit.
                case "un blesse": blesse.Blesse = 2; break;
            }
            try
            {
                Tuple<bool, string> verification = Tactiques_SVC.VerifierLaComposition(compo, competition, 0, true);
                Assert.False(verification.Item1);
                Assert.Equal(Localisation.GetStringFromResources(cle).Replace("#j1", "<BOLD>" + blesse.EtatCivil.NomCourt + "</BOLD>"), verification.Item2);
            }
            finally
            {
                blesse.Blesse = 0;
            }
        }

        [Theory]
        [InlineData(1, 0, 0, 0, true)]   // a Frenchman counts in no quota
        [InlineData(2, 0, 1, 1, true)]   // an American counts as a foreigner and an American
        [InlineData(3, 0, 1, 0, true)]
        [InlineData(3, 1, 0, 0, true)]   // a Spaniard with a French passport is not a foreigner
        [InlineData(2, 1, 0, 0, true)]   // nor an American with one
        public void LesQuotasComptentEtrangersEtAmericains(int nationalite, int nationaliteBis, int etrangers, int americains, bool respectes)
        {
            Carriere.Demarree();
            // A fresh player holds only the two nationalities set below, so nothing else on him
            // can affect the quota count.
            var joueur = new Joueur();
            joueur.EtatCivil.Nationalite = nationalite;
            joueur.EtatCivil.Nationalite_bis = nationaliteBis;
            Assert.Equal(Tuple.Create(etrangers, americains, respectes),
                Tactiques_SVC.EstCeQueLesQuotasSontRespectes(joueur, 0, 0, 1, 2, Pays_SVC.RechercherPaysParId(1)));
            // At the limit, one more is refused.
            if (etrangers > 0)
                Assert.False(Tactiques_SVC.EstCeQueLesQuotasSontRespectes(joueur, 2, americains > 0 ? 1 : 0, 1, 2, Pays_SVC.RechercherPaysParId(1)).Item3);
        }

        [Fact]
        public void LesTactiquesSontCreeesEnregistreesEtSuiventLEffectif()
        {
            MatchsTests.Rechargee();
            List<Joueur> joueurs = Joueurs_SVC.RechercherJoueursEquipe(Carriere.IdClub);
            TacticsTeam tactiques = Tactiques_SVC.RechercherLesTactiquesDeLEquipe(Carriere.IdClub, true, joueurs);
            // The read tactics hold one individual tactic per squad player, keyed by the player's
            // id.
            Assert.Equal(joueurs.Select(j => j.EtatCivil.IdJoueur).OrderBy(i => i), tactiques.IndividualTactics.Keys.OrderBy(i => i));

            tactiques.DureePossession = Tactiques_CONSTANTES.OffensePace.Fast;
            tactiques.IndividualTactics[joueurs[0].EtatCivil.IdJoueur].ShotAuthorization = Tactiques_CONSTANTES.PlayerShotTactic.GetTheBall;
            // Both changes are saved before being read back, so what follows tests the stored
            // values, not the object in memory.
            Tactiques_SVC.PersisterTactiques(tactiques);

            // Read again with one player gone from the squad: his tactic is dropped, the others are kept.
            TacticsTeam lues = Tactiques_SVC.RechercherLesTactiquesDeLEquipe(Carriere.IdClub, false, joueurs.Skip(1).ToList());
            Assert.Equal(Tactiques_CONSTANTES.OffensePace.Fast, lues.DureePossession);
            // The squad passed in decides which individual tactics are kept, so the player left
            // out of the list loses his entry.
            Assert.False(lues.IndividualTactics.ContainsKey(joueurs[0].EtatCivil.IdJoueur));
            Assert.Equal(joueurs.Count - 1, lues.IndividualTactics.Count);
            // Read again with the full squad, the dropped player's shot setting is no longer the
            // saved GetTheBall, so his saved tactic did not survive the read without him.
            lues = Tactiques_SVC.RechercherLesTactiquesDeLEquipe(Carriere.IdClub, false, joueurs);
            Assert.NotEqual(Tactiques_CONSTANTES.PlayerShotTactic.GetTheBall, lues.IndividualTactics[joueurs[0].EtatCivil.IdJoueur].ShotAuthorization);
        }

        [Fact]
        public void UnJoueurPreteAMonEquipePuisRenduEstAnnonce()
        {
            MatchsTests.Rechargee();
            // The player comes from team 102 and is lent to the user's club.
            Joueur joueur = Joueurs_SVC.RechercherJoueursEquipe(102).First();
            Equipe monEquipe = Equipes_SVC.RechercherEquipeParId(Carriere.IdClub);
            // A post 6 entry is saved for him first, so that giving him back can be shown to
            // remove it from the line-up.
            Tactiques_SVC.PersisterComposition(new CompositionEquipe(Carriere.IdClub, joueur.EtatCivil.IdJoueur, 0, Tactiques_CONSTANTES.OffenseFormation.Default, 6, 0));

            // The team id is that of the receiving team; passing 0 below takes him back.
            Tactiques_SVC.MettreUnJoueurADispositionDUneEquipe(joueur, Carriere.IdClub);
            Assert.Equal(Carriere.IdClub, joueur.EtatCivil.IdEquipeDisposition);
            Assert.Contains(joueur.EtatCivil.IdJoueur, monEquipe.ListeJoueursADisposition);
            // Mails are matched by type and by Info2 holding the player's id.
            Assert.Contains(Messagerie_SVC.RechercherTousLesEmails(), m => m.TypeEmail == 5028 && m.Info2 == joueur.EtatCivil.IdJoueur);

            // Given back: out of my squad and my line-up, with a mail.
            Tactiques_SVC.MettreUnJoueurADispositionDUneEquipe(joueur, 0);
            Assert.Equal(0, joueur.EtatCivil.IdEquipeDisposition);
            Assert.DoesNotContain(joueur.EtatCivil.IdJoueur, monEquipe.ListeJoueursADisposition);
            Assert.DoesNotContain(Tactiques_SVC.RechercherLesCompositionsDeLEquipe(Carriere.IdClub), c => c.IdJoueur == joueur.EtatCivil.IdJoueur);
            Assert.Contains(Messagerie_SVC.RechercherTousLesEmails(), m => m.TypeEmail == 5029 && m.Info2 == joueur.EtatCivil.IdJoueur);
        }

        [Fact]
        public void ChaqueTactiqueASesTextes()
        {
            // Each value is used only to select its enum type; which member is picked makes no
            // difference.
            foreach (Enum famille in new Enum[] { Tactiques_CONSTANTES.OnBallPressureTactic.Gap, Tactiques_CONSTANTES.OffBallPressureTactic.Gap,
                         Tactiques_CONSTANTES.OnBallScreenTactic.Automatic, Tactiques_CONSTANTES.OffBallScreenTactic.Automatic, Tactiques_CONSTANTES.HedgeTactic.Automatic })
            {
                List<TacticDefInfo> infos = Tactiques_SVC.GetAllTacticDescriptions(famille, 1);
                // There must be one description for each enum value, in the order Enum.GetValues
                // gives them, which is the values' numeric order.
                Assert.Equal(Enum.GetValues(famille.GetType()).Cast<object>().Select(Convert.ToInt32), infos.Select(i => i.TacticValue));
                // Rejects an empty name, and any name or description that begins with the
                // "TACTICS_" key prefix.
                Assert.All(infos, i => Assert.False(string.IsNullOrEmpty(i.Name) || i.Name.StartsWith("TACTICS_") || (i.Description ?? "").StartsWith("TACTICS_")));
            }
            foreach (Tactiques_CONSTANTES.OffensePace rythme in Enum.GetValues(typeof(Tactiques_CONSTANTES.OffensePace)))
                Assert.DoesNotContain("TACTICS_", Tactiques_SVC.GetNameForTactic(rythme) + Tactiques_SVC.GetDescriptionForTactic(rythme, 0) + Tactiques_SVC.GetProsConsForTactic(rythme, 1));
            // The tooltip must begin with the tactic's name in bold.
            Assert.StartsWith("<BOLD>" + Tactiques_SVC.GetLocalizationTactic(Tactiques_CONSTANTES.HedgeTactic.HardHedge, 0).Name + "</BOLD>",
                Tactiques_SVC.GetTooltipForTactic(Tactiques_SVC.GetLocalizationTactic(Tactiques_CONSTANTES.HedgeTactic.HardHedge, 0)));
            Assert.Equal(3, Tactiques_SVC.GetPositionToDisplay(Tactiques_CONSTANTES.OffenseFormation.FourOut, 4));
        }
    }
}
