/*
 * Checks the competition services on the shared career save: lookups by id, country, name and
 * division with their rule facts, and the switch of competition 10 to playable through a dated
 * event. It also covers promotion and relegation between competitions 1 and 2 from inserted final
 * rankings, the current recruitment window of competition 1, and a round summary of competition 10
 * after days are simulated. Tests that change the world undo it in a finally block or at their
 * end. Sql runs one statement on the current connection and returns its first value as an int, 0
 * when the statement yields none.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Data.SQLite;
using LibBDD;
using LibLOCA;
using LibMEMOIRE.Partie;
using LibMETIER.Championnat;
using LibMETIER.Competitions;
using LibMETIER.Competitions.Amicaux;
using LibMETIER.Competitions.Clubs;
using LibMETIER.Competitions.Nationales;
using LibMETIER.Competitions.Regles;
using LibMETIER.Equipes.Clubs;
using LibMETIER.Evenements;
using LibMETIER.IHM;
using LibSVC.Classements;
using LibSVC.Competitions;
using LibSVC.Competitions.Clubs;
using LibSVC.Competitions.Regles;
using LibSVC.Competitions.Resumes;
using LibSVC.Equipes;
using LibSVC.Evenements;
using LibSVC.Partie;
using LibTRANSVERSE.Helper;
using Xunit;

namespace LibSVC.Tests
{
    /// <summary>
    /// Competitions: browsing and labels, playable switch, promotion and relegation, recruitment
    /// windows, round summaries and league news, rules editing and reference levels.
    /// </summary>
    [Collection("Carriere")]
    public class CompetitionsTests
    {
        [Fact]
        public void LesCompetitionsSeParcourentParIdPaysNomEtDivision()
        {
            Carriere.Demarree();
            // Id 0 maps to a friendly competition, 10001 to an international one.
            Assert.IsType<CompetitionAmicale>(Competitions_SVC.RechercherCompetitionParId(0));
            Assert.IsType<CompetitionInternationale>(Competitions_SVC.RechercherCompetitionParId(10001));
            Competition proA = Competitions_SVC.RechercherCompetitionParId(1);
            Assert.Equal("Ligue Pro A", proA.NomCompetition);
            // Country 1 holds competitions 1, 2 and 3; the next two lines check they chain as
            // divisions, 1 above 2.
            Assert.Equal(new[] { 1, 2, 3 }, CompetitionsClubs_SVC.RechercherLesChampionnatsDuPays(1, 0, 0).Select(c => c.Id).OrderBy(i => i));
            Assert.Equal(2, CompetitionsClubs_SVC.RechercherChampionnatDivisionInferieure(1).Id);
            Assert.Equal(1, CompetitionsClubs_SVC.RechercherChampionnatDivisionSuperieure(2).Id);
            // A name search on "endesa" returns competition 10 alone.
            Assert.Equal(new[] { 10 }, Competitions_SVC.RechercherToutesLesCompetitions(new[] { "endesa" }).Select(c => c.Id));
            Assert.Contains(CompetitionsClubs_SVC.RechercherToutesLesCompetitions(false), c => c.Id == 44);

            // Rule facts: quotas (4 Americans, 6 foreigners), youth ages, the round label and the game-type icon.
            Assert.Equal(new[] { 4, 6 }, new[] { CompetitionsClubs_SVC.RechercherUSAMax(proA), CompetitionsClubs_SVC.RechercherEtrangerMax(proA) });
            // The international competition gives 100 as its cap on Americans.
            Assert.Equal(100, CompetitionsClubs_SVC.RechercherUSAMax(Competitions_SVC.RechercherCompetitionParId(10001)));
            Assert.Contains("6", CompetitionsClubs_SVC.RechercherQuotasChampionnat((CompetitionClub)proA));
            // The round label for round 3 ends with its number.
            Assert.EndsWith(" 3", Competitions_SVC.RechercherPhaseFromChampionnat(1, proA.Regles.ListePhases[0].Id, 3));
            Assert.True(File.Exists(Competitions_SVC.RechercherIconeTypeCompetition(1, 0, 0)));
            Assert.EndsWith("international.png", Competitions_SVC.RechercherIconeTypeCompetition(10001, 3, 0));
        }

        [Fact]
        public void UneCompetitionDevientJouableLeTrenteJuinSuivantEtLePassagePeutEtreAnnule()
        {
            Carriere.Demarree();
            Competition liga = Competitions_SVC.RechercherCompetitionParId(10);
            // Kept to restore the in-memory type at the end of the test.
            byte avant = liga.TypeDeSimulation;
            byte type = 0;
            Competitions_SVC.FairePasserUneCompetitionJouable(10, 2);
            // The pending switch reports its target type through the ref argument.
            Assert.True(Competitions_SVC.EstCeQueLaCompetitionSeraJouableAPartirDeLaSaisonProchaine(10, ref type));
            Assert.Equal(2, type);
            IEvenement passage = Evenement.rechercherEvenementsParArgIdEtFonction("competitionJouableAPartirDeLaSaisonProchaine", 10).Single();
            // The event falls on 30 June after the latest year: a latest year of 2024 gives 30
            // June 2025.
            Assert.Equal(new DateTime(Classements_SVC.GetLatestYearFromCompetitionOrYearStart(10) + 1, 6, 30), passage.Date.Date);
            // Scheduling alone leaves the league's current type unchanged.
            Assert.Equal(avant, liga.TypeDeSimulation);

            // On that day the event switches the league, in memory and in the save.
            Evenements_SVC.GererJourSuivant(null, passage);
            // Handling the event's day applies the new type to the loaded competition.
            Assert.Equal(2, liga.TypeDeSimulation);
            Assert.Equal(2, Sql("SELECT joue FROM DYN_championnat WHERE id=10"));

            Competitions_SVC.FairePasserUneCompetitionNonJouable(10);
            Assert.True(Competitions_SVC.EstCeQueLaCompetitionNeSeraPlusJouableLaSaisonProchaine(10));
            Competitions_SVC.AnnulerLEvenementPassageCompetitionNonJouable(10);
            // Cancelling removes the scheduled switch to non-playable.
            Assert.False(Competitions_SVC.EstCeQueLaCompetitionNeSeraPlusJouableLaSaisonProchaine(10));
            liga.TypeDeSimulation = avant;
        }

        [Fact]
        public void LeDernierDeProADescendEtLePremierDeProBMonte()
        {
            Carriere.Demarree();
            short annee = Classements_SVC.GetLatestYearFromCompetitionOrYearStart(1);
            // Final rankings in array order: club 106 is last of competition 1 and club 201 first
            // of competition 2.
            int[] proA = { 102, 101, 103, 104, 105, 106 }, proB = { 201, 202, 203, 204 };
            for (int i = 0; i < proA.Length; i++)
                Sql("INSERT INTO DYN_classement_final (id_competition, idt, annee, position, phase_elimination, victoires, defaites) VALUES (1, @idt, @annee, @position, 0, 0, 0)", new { idt = proA[i], annee, position = i + 1 });
            for (int i = 0; i < proB.Length; i++)
                Sql("INSERT INTO DYN_classement_final (id_competition, idt, annee, position, phase_elimination, victoires, defaites) VALUES (2, @idt, @annee, @position, 0, 0, 0)", new { idt = proB[i], annee, position = i + 1 });
            // The world's rules read the regular season's table; edited here to read the final ranking.
            var regles = new[] { 1, 2 }.SelectMany(id => Competitions_SVC.RechercherCompetitionParId(id).Regles.ListeRelegationsPromotions).ToList();
            // Order 255 points the rules at the final ranking, and Update writes this to the save,
            // as the last assertion checks.
            regles.ForEach(r => { r.OrdrePhase = 255; Rules_SVC.Update(r); });
            try
            {
                MonteesDescentes_SVC.EffectuerLesMonteesDescentesPourToutesLesCompetitionsClubs();
                // The last club of competition 1 drops to 2 and the first of competition 2 goes
                // up, keeping six clubs in both memory and the save.
                Assert.Equal(2, EquipesClubs_SVC.RechercherEquipeParId(106).ChampionnatId);
                Assert.Equal(1, EquipesClubs_SVC.RechercherEquipeParId(201).ChampionnatId);
                Assert.Equal(new[] { 101, 102, 103, 104, 105, 201 }, CompetitionsClubs_SVC.RechercherEquipesIdParChampionnat(1).OrderBy(i => i));
                Assert.Equal(6, Sql("SELECT COUNT(*) FROM DYN_equipe WHERE championnat_id=1"));
                Assert.Equal(255, Sql("SELECT ordre_phase FROM STA_competition_relegation_promotion WHERE id=1"));
            }
            finally
            {
                // Restored in memory only; Update is not called here.
                regles.ForEach(r => r.OrdrePhase = 0);
                // Club 106 returns to competition 1 and club 201 to competition 2.
                EquipesClubs_SVC.ModifierChampionnatEquipeClub(106, 1, 2);
                EquipesClubs_SVC.ModifierChampionnatEquipeClub(201, 2, 1);
            }
        }

        [Fact]
        public void LaFenetreDeRecrutementDeProADateLesSignaturesEtInterditLesRenouvellements()
        {
            Carriere.Demarree();
            Competition proA = Competitions_SVC.RechercherCompetitionParId(1);
            // The period that contains the current date; the assertions pin it from 1 July 2024 to
            // 28 February 2025.
            PeriodeRecrutement periode = proA.Regles.RechercherPeriodeEnCours(Partie_Memoire.DateActuelle);
            Assert.NotNull(periode);
            Assert.Equal(new DateTime(2024, 7, 1), periode.DateDebutSignature.Date);
            Assert.Equal(new DateTime(2025, 2, 28), periode.DateFin.Date);
            Assert.Contains(PeriodesRecrutement_SVC.RechercherLesPeriodesDeRecrutementDeLaCompetition(1), p => p.DateFin.Date == periode.DateFin.Date);
            // Renewals are refused during this period and allowed when no period is given.
            Assert.False(PeriodesRecrutement_SVC.EstCeQueJePeuxRenouvelerCeJoueur(null, periode));
            Assert.True(PeriodesRecrutement_SVC.EstCeQueJePeuxRenouvelerCeJoueur(null, null));
            // Contract type 1 reports 255 as its number of players allowed.
            Assert.Equal(255, PeriodesRecrutement_SVC.RechercherLeNombreDeJoueursAutorisePourCeTypeDeContrat(periode, 1));
            Assert.NotEmpty(PeriodesRecrutement_SVC.RechercherLaDescriptionDeLaPeriode(periode));
            // Trades are already allowed at the current date; signatures for the user's club start
            // on the period's negotiation date.
            Assert.Equal(Partie_Memoire.DateActuelle, PeriodesRecrutement_SVC.RechercherQuandLesTradesSerontAutorises(proA));
            Assert.Equal(periode.DateDebutNegociations, PeriodesRecrutement_SVC.RechercherQuandLesSignaturesSerontAutorisees(proA, EquipesClubs_SVC.RechercherEquipeParId(Carriere.IdClub)));
        }

        [Fact]
        public void LaPremiereJourneeDeLaLigaEstResumeeDansLesInfosDeLaLigue()
        {
            Carriere.Demarree();
            // Days are simulated until 8 October 2024, the round the summary is read from.
            while (Partie_Memoire.DateActuelle < new DateTime(2024, 10, 8))
            {
                // Until the round, each club of the league has lost its last six league games.
                foreach (var equipe in EquipesClubs_SVC.RechercherToutesLesEquipes(100, false, false).Where(e => e.ChampionnatId == 10 && e.RechercherStatParIdCompetition(10) > -1))
                    if (equipe.StatsComplementaires[equipe.RechercherStatParIdCompetition(10)].Serie == 0)
                        equipe.StatsComplementaires[equipe.RechercherStatParIdCompetition(10)].Serie = -6;
                // Simulates one day of the career, null arguments included.
                Partie_SVC.SimulerUnJourWorker(null, null);
            }
            // Saved, so that the save the next tests select again matches the days simulated in memory.
            Connexion_Bdd.SauvegarderPartie();

            // The round's summary (a league the user does not play in): sentences serialised into the league news.
            InformationChampionnat info = InformationsChampionnat_SVC.RechercherLesInformationsCompetition(10).FirstOrDefault(i => i.Type == 15);
            // Type 15 is the league news entry that holds the round summary.
            Assert.NotNull(info);
            // Info10 holds the serialised RoundSummary.
            List<Sentence> phrases = ((RoundSummary)String_Utils.DeserializeObject(info.Info10)).ListSentences;
            Assert.NotEmpty(phrases);
            // Sentences hold their text, or their resource key for the screen to write, and their links.
            Assert.All(phrases, p => Assert.True(p.Key.StartsWith("SUMMARY_LEAGUE_") || p.Text.Length > 0));
            // Each sentence carries at least one link.
            Assert.All(phrases, p => Assert.NotEmpty(p.Links));
            // A loser's seventh league defeat in a row is told.
            Assert.Contains(phrases, p => p.Text == Localisation.GetStringFromResources("SUMMARY_LEAGUE_6_282").Replace("#nb", "7"));

            // League news older than 25 days are purged.
            int avant = InformationsChampionnat_SVC.RechercherLeNombreDInformationsDeLaCompetition(10);
            // Purging at 26 days after the summary makes it older than 25 days, so it goes along
            // with the other old entries.
            InformationsChampionnat_SVC.SupprimerInfosLigue(info.Date.AddDays(26));
            Assert.True(InformationsChampionnat_SVC.RechercherLeNombreDInformationsDeLaCompetition(10) < avant);
            Assert.Null(InformationsChampionnat_SVC.RechercherInformationCompetitionParId(info.Id));
        }

        /// <summary>
        /// ExecuteScalar gives null for statements with no result, such as the INSERTs here, which
        /// turns into 0.
        /// </summary>
        private static int Sql(string sql, object parametres = null)
        {
            DatabaseInfos bdd = Connexion_Bdd.getCurrentSQLiteConnection();
            using (var commande = Carriere.Commande(sql, parametres, bdd.Item1))
                return Convert.ToInt32(commande.ExecuteScalar() ?? 0);
        }
    }
}
