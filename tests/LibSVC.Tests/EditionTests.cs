/*
 * Checks competition editing end to end against a started career. A league is copied from an
 * existing row, given a regular-season phase and a promotion rule, reloaded as a game load does
 * and scheduled, with raw SQL counts on the DYN_ and STA_ tables confirming what was stored. A
 * theory feeds phases with inconsistent counts to FixPhase and checks the resulting groups, teams
 * per group and qualifiers. Sql runs a scalar query on the current SQLite connection and returns
 * the value as an int.
 */
using System;
using System.Data.SQLite;
using System.Linq;
using LibBDD;
using LibCONSTANTES.Calendriers;
using LibMETIER.Classements;
using LibMETIER.Competitions;
using LibMETIER.Competitions.Clubs;
using LibMETIER.Competitions.Phases;
using LibMETIER.Competitions.Regles;
using LibSVC.Calendriers;
using LibSVC.Competitions;
using LibSVC.Competitions.Clubs;
using LibSVC.Competitions.Phases;
using LibSVC.Competitions.Phases.PhasesClassements;
using LibSVC.Competitions.Phases.PhasesEliminations;
using LibSVC.Competitions.Regles;
using LibSVC.Equipes;
using LibSVC.Partie;
using Xunit;

namespace LibSVC.Tests
{
    /// <summary>Competition editing: a league created with its phases and rules, loaded and scheduled.</summary>
    [Collection("Carriere")]
    public class EditionTests
    {
        [Fact]
        public void UneLigueCreeeAvecSaPhaseEtSaRegleEstChargeeEtRecoitSonCalendrier()
        {
            Carriere.Demarree();
            // A third division made from the Pro B row, as the editor copies a league.
            CompetitionClub ligue = CompetitionsClubs_SVC.RechercherChampionnatParId(2, true);
            // The league read by id 2 is renamed, given division 3 and an age limit, then inserted
            // as a new row.
            ligue.NomCompetition = "Nationale 1";
            ligue.Division = 3;
            ligue.Regles.AgeMaxEspoirs = 23;
            // Inserting gives the league a new id and copies that id into its rules.
            CompetitionsClubs_SVC.InsertCompetition(ligue);
            Assert.True(ligue.Id > 71);
            Assert.Equal(ligue.Id, ligue.Regles.IdCompetition);
            // Reading the columns back confirms that the division and the age limit were written.
            Assert.Equal(new[] { 3, 23 }, new[] { Sql("SELECT division FROM DYN_championnat WHERE id=@id", new { id = ligue.Id }), Sql("SELECT age_max_espoirs FROM DYN_championnat WHERE id=@id", new { id = ligue.Id }) });
            ligue.Regles.UsaMax = 2;
            CompetitionsClubs_SVC.PersistCompetition(ligue);

            // Its regular season (4 teams, home and away), fixed then stored; a stray phase is added and deleted.
            var saison = new PhaseSaisonReguliereClassique(0, ligue.Id, 0, 0, 7, 0, 0, 0, (byte)ConstantesTypePhase.PhaseSaisonReguliereClassique, 2, 4, 0, 2, 2, 0, 2, 0);
            // The phase is passed through FixPhase before insertion; the reloaded copy below shows
            // 1 group of 4 teams.
            Phases_SVC.FixPhase(saison);
            Phases_SVC.InsertPhase(saison, ligue);
            // Inserting attaches this same phase object to the league's rules.
            Assert.Same(saison, ligue.Regles.ListePhases.Single());
            saison.EcartMatchs = 6;
            Phases_SVC.UpdatePhase(saison);
            // A copy is inserted and then deleted, and afterwards only the season phase remains in
            // the table.
            PhaseCompetition brouillon = Phases_SVC.GetCopyPhase(saison);
            Phases_SVC.InsertPhase(brouillon, ligue);
            Phases_SVC.DeletePhase(brouillon);
            Assert.Equal(1, Sql("SELECT COUNT(*) FROM STA_competition_phase WHERE id_competition=@id", new { id = ligue.Id }));

            // Its champion goes up to Pro B.
            var montee = new CompetitionRelegationPromotion { IdCompetition = ligue.Id, Type = (byte)TypeRelegationPromotion.Promotion, OrdrePhase = 0, Position = 2, IdCompetitionFuture = 2 };
            Rules_SVC.Insert(montee, ligue);
            // The rule is stored at position 2 and updated to 1, and the reload below must show 1.
            montee.Position = 1;
            Rules_SVC.Update(montee);

            // Loaded as a game loads it, then given the Pro B clubs and its schedule.
            Charger_SVC.InitialiserLaPartie(false);
            // After the reload, the league is read from the game memory rebuilt from the stored
            // rows.
            CompetitionClub chargee = CompetitionsClubs_SVC.RechercherCompetitionParId(ligue.Id);
            Assert.Equal(new[] { "Nationale 1", "2" }, new[] { chargee.NomCompetition, chargee.Regles.UsaMax.ToString() });
            PhaseCompetition phase = Assert.IsType<PhaseSaisonReguliereClassique>(chargee.Regles.ListePhases.Single());
            Assert.Equal(new[] { 1, 4, 4, 6 }, new[] { phase.NombreGroupes, phase.NombreEquipesParGroupe, phase.NombreEquipesTotal, phase.EcartMatchs });
            Assert.Equal(1, chargee.Regles.ListeRelegationsPromotions.Single().Position);
            // Clubs 201 to 204 move into the new league.
            foreach (int club in new[] { 201, 202, 203, 204 })
                EquipesClubs_SVC.ModifierChampionnatEquipeClub(club, ligue.Id, 2);

            Competitions_SVC.CreateScheduleCompetition(ligue.Id);
            var matchs = Calendrier_SVC.RechercherMatchParChampionnat(ligue.Id);
            // Four teams meeting home and away play 4 × 3 = 12 matches.
            Assert.Equal(12, matchs.Count);
            Assert.All(matchs, m => Assert.Equal(phase.Id, m.IdPhase));
            // Every pair of clubs meets once at each one's home.
            Assert.Equal(12, matchs.Select(m => Tuple.Create(m.EquipeHome, m.EquipeAway)).Distinct().Count(p => p.Item1 != p.Item2 && p.Item1 / 100 == 2 && p.Item2 / 100 == 2));

            Rules_SVC.Delete(montee);
            Assert.Equal(0, Sql("SELECT COUNT(*) FROM STA_competition_relegation_promotion WHERE id_competition=@id", new { id = ligue.Id }));
        }

        [Theory]
        // A table holds every team in one group; groups share the teams; qualifiers never outnumber a group.
        [InlineData(Calendrier_CONSTANTES.TypePhase.ROUND_ROBIN, 10, 3, 5, 1, 10, 5)]
        [InlineData(Calendrier_CONSTANTES.TypePhase.GROUPES_GROUPE, 10, 3, 5, 3, 3, 3)]
        [InlineData(Calendrier_CONSTANTES.TypePhase.GROUPES_ELIMINATOIRE, 8, 2, 1, 2, 4, 1)]
        public void UnePhaseEditeeEstRemiseEnCoherence(byte type, byte total, byte groupes, byte qualifies, int groupesAttendus, int parGroupe, int qualifiesAttendus)
        {
            // The row's type, team total, group count and qualifier count go into the phase before
            // FixPhase. In the second row, 10 teams in 3 groups give 3 per group, and 5 qualifiers
            // are cut to 3.
            var phase = new PhaseClassement(0, 1, 0, 0, 7, 0, 0, 0, type, 6, total, 0, 0, groupes, 0, qualifies, 9);
            Phases_SVC.FixPhase(phase);
            Assert.Equal(new[] { groupesAttendus, parGroupe, qualifiesAttendus }, new int[] { phase.NombreGroupes, phase.NombreEquipesParGroupe, phase.NombreEquipesQualifieesParGroupe });
            Assert.Equal((byte)phase.TypeClassement, phase.TypeGroupe);
            // The group numbering starts at 1 or above, except for a round robin.
            Assert.True(phase.NumeroDepartGroupes >= 1 || type == Calendrier_CONSTANTES.TypePhase.ROUND_ROBIN);
        }

        [Fact]
        public void UnePhaseEliminatoireEditeeGardeSonNombreDeQualifies()
        {
            // A knockout of 8 teams out of which 2 go through, entered as the qualifiers of its one group.
            var phase = new PhasePlayoffs(0, 1, 1, 0, 2, 0, 0, 0, Calendrier_CONSTANTES.TypePhase.TYPE_5, 3, 8, 0, 0, 3, 0) { NombreEquipesQualifieesParGroupe = 2 };
            Phases_SVC.FixPhase(phase);
            // FixPhase carries the per-group count of 2 into the phase's total of qualifiers.
            Assert.Equal(2, phase.NombreEquipesQualifiees);
        }

        private static int Sql(string sql, object parametres = null)
        {
            // ExecuteScalar yields null when no row comes back, which is counted as 0, and Convert
            // turns SQLite's 64-bit counts into an int.
            using (var commande = Carriere.Commande(sql, parametres, Connexion_Bdd.getCurrentSQLiteConnection().Item1))
                return Convert.ToInt32(commande.ExecuteScalar() ?? 0);
        }
    }
}
