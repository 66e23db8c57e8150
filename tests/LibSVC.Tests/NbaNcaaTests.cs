using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Linq;
using LibBDD;
using LibMEMOIRE.Joueurs;
using LibMETIER.Classements;
using LibMETIER.Competitions;
using LibMETIER.Competitions.Clubs;
using LibSVC.Competitions;
using LibSVC.Competitions.Clubs;
using Xunit;

namespace LibSVC.Tests
{
    /// <summary>NBA and NCAA: the draft and the drafted players' contracts, NCAA RPI (J21); reference levels (J22).</summary>
    [Collection("Carriere")]
    public class NbaNcaaTests
    {
        [Fact]
        public void J21_LaDraftAttribueLesJoueursEtLeurEnvoieUnContrat()
        {
            Carriere.Demarree();
            Competition nba = Competitions_SVC.RechercherCompetitionParId(44);
            int annee = Drafts_SVC.RechercherLaDateDeLaProchaineDraft(nba).Year;
            // Every NBA team owns its two picks of the coming drafts.
            Assert.Equal(2, Drafts_SVC.rechercherDraftPickFromIdt(4401, annee, annee).Count);

            List<DraftPick> picks = Drafts_SVC.SimulerLaDraft(nba, true);
            Assert.Equal(16, picks.Count);
            Assert.Equal(Enumerable.Range(1, 8), picks.Where(p => p.tour == 1).Select(p => p.position));
            Assert.Equal(16, picks.Select(p => p.joueur_choisi).Where(j => j > 0).Distinct().Count());

            // Each drafted player has his contract with the team that picked him: rookie scale in the first round.
            DraftPick premier = picks.First();
            Assert.Equal(premier.idt, Sql("SELECT id_equipe FROM DYN_contrat WHERE id_joueur=" + premier.joueur_choisi + " ORDER BY rowid DESC LIMIT 1"));
            Assert.Equal(premier.position, Drafts_SVC.PositionAuPremierTourDraft(premier.joueur_choisi, annee, 44));
        }

        [Fact]
        public void J21_LeRpiDUneEquipeNcaaPondereSesVictoiresEtCellesDeSesAdversaires()
        {
            Carriere.Demarree();
            Competition ncaa = Competitions_SVC.RechercherCompetitionParId(71);
            short annee = LibSVC.Classements.Classements_SVC.GetLatestYearFromCompetitionOrYearStart(ncaa);
            List<ClassementConference> classement = Ncaa_SVC.RechercherLesClassementsConferencesOrderByPositionConfAsc(71, annee, 0, ncaa.Regles.ListePhases[0].Id);
            List<ClassementConferenceNCAA> rpi = Ncaa_SVC.CalculerLesRPI(classement);
            Assert.Equal(classement.Count, rpi.Count);
            // RPI = 0.25 WP + 0.5 OWP + 0.25 OOWP.
            Assert.All(rpi, r => Assert.Equal(0.25 * r.WinningPercentage + 0.5 * r.OpponentsWinningPercentage + 0.25 * r.OpponentsOpponentsWinningPercentage, r.Rpi, 6));
        }

        [Fact]
        public void J22_LeNiveauMoyenDUneLigueEstCalculeEtGarde()
        {
            Carriere.Demarree();
            Competition proA = Competitions_SVC.RechercherCompetitionParId(1);
            CompetitionNiveauMoyen niveau = CompetitionNiveauMoyen_SVC.RechercherCompetitionNiveauMoyen(proA);
            Assert.NotNull(niveau);
            Assert.Same(niveau, CompetitionNiveauMoyen_SVC.NiveauxMoyenCompetition[proA.Id].Item1);
            CompetitionNiveauMoyenPro pro = CompetitionNiveauMoyen_SVC.RechercherCompetitionProNiveauMoyen(proA.Reputation, 0);
            Assert.True(pro.Min_star >= pro.Min_bon && pro.Min_bon >= pro.Min_remplacant);
        }

        private static int Sql(string sql)
        {
            using (var commande = new SQLiteCommand(sql, Connexion_Bdd.getCurrentSQLiteConnection().Item1))
                return Convert.ToInt32(commande.ExecuteScalar() ?? 0);
        }
    }
}
