/*
 * Drives the youth side of a started career through the service layer and checks each result
 * twice: once in the in-memory objects and once in the SQLite tables, read back by the private
 * Lire helper. Each test first calls Carriere.Demarree. The xUnit "Carriere" collection keeps
 * these tests from running in parallel with other classes that share it. The tests cover the
 * college year step at season's end, the sorting of youth players at the age limit, and the ways a
 * club raises a prospect's interest: calls, coach visits and repeated approaches from an AI club.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Linq;
using LibBDD;
using LibMEMOIRE.Partie;
using LibMETIER.Contrats;
using LibMETIER.Equipes.Clubs;
using LibMETIER.Humains.Affinites;
using LibMETIER.Joueurs;
using LibSVC.Competitions;
using LibSVC.Contrats;
using LibSVC.Equipes;
using LibSVC.Humains;
using LibSVC.Joueurs;
using LibSVC.Joueurs.ManifestationInterets;
using Xunit;

namespace LibSVC.Tests
{
    /// <summary>Schooling and youth: college years, youth players at the age limit, the club's approaches to a prospect.</summary>
    [Collection("Carriere")]
    public class EspoirsTests
    {
        [Fact]
        public void LaFinDeSaisonFaitAvancerLesEtudiantsQuiOntJoueEtLibereLesSeniors()
        {
            Carriere.Demarree();
            // Simulating into the season gives college competition 71 played games, so the
            // statistics table can name the students who have actually played.
            Carriere.Simuler(new DateTime(2024, 11, 20));
            List<int> etudiants = Lire("SELECT DISTINCT id_joueur FROM DYN_statistiques_joueur WHERE id_competition=71");
            // Each student's years done, taken before the step, are the baseline that every later
            // check adds one to.
            Dictionary<int, int> annees = etudiants.ToDictionary(j => j, j => (int)Joueurs_SVC.RechercherJoueurParId(j).RechercherLeCursusDuJoueurDansLaCompetition(71, false).AnneesEffectuees);
            // The set must hold a third-year student, who turns senior, and a younger one, so both
            // branches of the loop are exercised.
            Assert.Contains(annees.Values, a => a == 3);
            Assert.Contains(annees.Values, a => a < 3);

            Competitions_SVC.IncrementerLesCursusEnFinDeSaison();

            foreach (KeyValuePair<int, int> etudiant in annees)
            {
                Joueur joueur = Joueurs_SVC.RechercherJoueurParId(etudiant.Key);
                Assert.Equal(etudiant.Value + 1, joueur.RechercherLeCursusDuJoueurDansLaCompetition(71, false).AnneesEffectuees);
                Assert.Equal(etudiant.Value + 1, Lire("SELECT annees_effectuees FROM DYN_cursus_joueur WHERE id_competition=71 AND id_joueur=@id", new { id = etudiant.Key }).Single());
                // After his fourth year a student leaves his college, free.
                bool senior = etudiant.Value + 1 >= 4;
                Assert.Equal(senior, joueur.EtatCivil.IdEquipe == 0);
                Assert.Equal(senior, Contrats_SVC.RechercherContratJoueurEnCours(etudiant.Key) == null);
            }
        }

        [Fact]
        public void LesEspoirsALAgeLimitePassentProsOuQuittentLeClub()
        {
            Carriere.Demarree();
            EquipeClub espoirs = EquipesClubs_SVC.RechercherEquipeParId(401);
            // 21 is the last age of Espoirs Pro A: those turning 21 next season leave the youth team.
            List<Joueur> partants = espoirs.ListeJoueurs.Select(Joueurs_SVC.RechercherJoueurParId).Where(j => j.EtatCivil.AnneeNaissance + 21 <= 2025).ToList();
            // An average of 8.2 or more turns a player pro: 8.2 turns pro, while 8.1 is let go.
            List<int> pros = partants.Where(j => j.Aptitudes.Moyenne >= 8.2).Select(j => j.EtatCivil.IdJoueur).ToList();
            List<int> renvoyes = partants.Select(j => j.EtatCivil.IdJoueur).Except(pros).ToList();
            // Both groups must be non-empty so that both outcomes are tested.
            Assert.NotEmpty(pros);
            Assert.NotEmpty(renvoyes);
            // Baseline count of the two message types, compared after the step.
            int messages = Lire("SELECT COUNT(*) FROM DYN_messagerie WHERE type IN (5014, 5015)").Single();
            // One of those let go was the league's defender of the season.
            Lire("INSERT INTO DYN_recompense_joueur (id_joueur, id_competition, type_recompense, annee) VALUES (@id, 4, 6, 2024)", new { id = renvoyes[0] });

            Espoirs_SVC.FairePasserLesEspoirsPros();

            // No leaving player, pro or let go, may remain on the youth roster.
            Assert.Empty(espoirs.ListeJoueurs.Intersect(pros.Concat(renvoyes)));
            // The good ones turn pro, free to sign; the others are gone.
            Assert.All(pros, id => Assert.Equal(new[] { 0, 0 }, new[] { (int)Joueurs_SVC.RechercherJoueurParId(id).Statut, Joueurs_SVC.RechercherJoueurParId(id).EtatCivil.IdEquipe }));
            // With two columns, Lire flattens the single row into [statut, team_id].
            Assert.All(pros, id => Assert.Equal(new[] { 0, 0 }, Lire("SELECT statut, team_id FROM DYN_joueur WHERE joueur_id=@id", new { id }, 2)));
            Assert.All(renvoyes, id => Assert.Null(Joueurs_SVC.RechercherJoueurParId(id)));
            Assert.All(renvoyes, id => Assert.Empty(Lire("SELECT joueur_id FROM DYN_joueur WHERE joueur_id=@id", new { id })));
            // His awards went with him: the league's list names each award it still holds.
            Assert.All(Recompenses.Recompenses_SVC.RechercherToutesLesRecompensesDeLaCompetition(4, 2024), r => Assert.NotEmpty(Recompenses.Recompenses_SVC.RechercherLeNomDeLaRecompense(r)));
            // The user's club hears of each one.
            Assert.Equal(messages + partants.Count, Lire("SELECT COUNT(*) FROM DYN_messagerie WHERE type IN (5014, 5015)").Single());
        }

        /// <summary>
        /// Each case traces a topic and a promise to an exact interest gain, e.g. topic 3 with
        /// promise 1 gives 15 and with promise 5 gives 3.
        /// </summary>
        [Theory]
        // Topic 3 (role) and 4 (playing time): the promise is answered and kept in a pending youth contract.
        [InlineData(3, 1, 15)]
        [InlineData(3, 5, 3)]
        [InlineData(4, 6, 15)]
        [InlineData(4, 2, 5)]
        public void LAppelDuClubFaitMonterLInteretDuJeuneSelonSaPromesse(byte sujet, byte promesse, int effet)
        {
            Carriere.Demarree();
            EquipeClub club = EquipesClubs_SVC.RechercherEquipeParId(Carriere.IdClub);
            Joueur espoir = Joueurs_SVC.RechercherJoueurParId(133);

            var appel = new AppelJoueur(133, Carriere.IdClub, Partie_Memoire.DateActuelle, sujet, promesse);
            Interets_Equipes_SVC.ManifesterDeLInteretPourUnJoueur(club, espoir, appel);

            // The interest stored for the club equals the call's effect, and the player's reply
            // text is filled in.
            Assert.Equal(effet, appel.Effet);
            Assert.NotEmpty(appel.ReponseDuJoueur);
            Assert.Equal(effet, Interets_Equipes_SVC.RechercherLInteretDuJoueurPourUneEquipe(espoir, Carriere.IdClub).ValeurInteret);
            ContratJoueur offre = Contrats_SVC.rechercherContratsPendingsJoueurEquipe(133, Carriere.IdClub);
            // For topic 3 the promise lands in the pending contract's Statut; for topic 4 it lands
            // in its Promesse field.
            Assert.Equal(promesse, sujet == 3 ? offre.Statut : offre.Promesse);
            // Only one manifestation row exists for the player after a single call.
            Assert.Equal(1, Lire("SELECT COUNT(*) FROM DYN_manifestation_interet WHERE id_joueur=133").Single());
        }

        /// <summary>
        /// A childhood friendship of 90 with a club player raises interest by 15, while one of 50
        /// lowers it by 7.
        /// </summary>
        [Theory]
        [InlineData(90, 15)]
        [InlineData(50, -7)]
        public void UnJeuneAppeleSurSesCoequipiersRepondSelonSonAmitiePourUnJoueurDuClub(byte amitie, int effet)
        {
            Carriere.Demarree();
            Joueur espoir = Joueurs_SVC.RechercherJoueurParId(133);
            // The affinity runs from prospect 133 toward player 6, with the case's strength.
            Affinites_SVC.PersisterAffinite(new AffiniteJoueurJoueur(Affinite.TYPE_AFFINITE_AMITIE_ENFANCE, amitie, 133, 6), espoir);

            // This constructor takes only a topic, here 0, and no promise.
            var appel = new AppelJoueur(133, Carriere.IdClub, Partie_Memoire.DateActuelle, 0);
            Interets_Equipes_SVC.ManifesterDeLInteretPourUnJoueur(EquipesClubs_SVC.RechercherEquipeParId(Carriere.IdClub), espoir, appel);
            Assert.Equal(effet, appel.Effet);
        }

        [Fact]
        public void LaVisiteDuCoachChezLeJeuneCouteSelonLaDistanceEtFaitMonterSonInteret()
        {
            Carriere.Demarree();
            EquipeClub club = EquipesClubs_SVC.RechercherEquipeParId(Carriere.IdClub);
            Joueur espoir = Joueurs_SVC.RechercherJoueurParId(133);
            // The budget is read before the visit so the deduction can be checked exactly.
            long budget = club.Budget;

            var visite = new VisiteCoachChezLeJoueur(133, Carriere.IdClub, Partie_Memoire.DateActuelle);
            // The cost is computed before the visit is made and must fall between 5000 and 10000.
            double cout = visite.RechercherCoutDeLaVisiteChezLeJoueur(espoir, club);
            Assert.InRange(cout, 5000, 10000);
            Interets_Equipes_SVC.ManifesterDeLInteretPourUnJoueur(club, espoir, visite);

            Assert.InRange(visite.Effet, 10, 14);
            Assert.Equal(visite.Effet, Interets_Equipes_SVC.RechercherLInteretDuJoueurPourUneEquipe(espoir, Carriere.IdClub).ValeurInteret);
            // The budget drops by the cost truncated to long, and the bank row of type 15 records
            // the same amount as a negative integer.
            Assert.Equal(budget - (long)cout, club.Budget);
            Assert.Equal(-(int)cout, Lire("SELECT prix FROM DYN_banque WHERE type=15 AND id_equipe=@club", new { club = Carriere.IdClub }).Single());
        }

        [Fact]
        public void UnClubDeLIAApprocheTroisFoisUnJeunePuisLuiFaitUneOffre()
        {
            Carriere.Demarree();
            EquipeClub club = EquipesClubs_SVC.RechercherEquipeParId(102);
            Joueur espoir = Joueurs_SVC.RechercherJoueurParId(133);
            // The need, id 1 for club 102, collects the players the AI approaches and tracks its
            // phase.
            var besoin = new BesoinJoueurEquipe { Id = 1, Id_equipe = 102 };

            for (int approche = 1; approche <= 3; approche++)
            {
                Interets_Equipes_SVC.ManifesterDeLInteretPourUnJoueurDeLaPartDeLIA(club, espoir, besoin);
                // Each approach adds one to the stored count: 1, then 2, then 3.
                Assert.Equal(approche, Interets_Equipes_SVC.RechercherLInteretDuJoueurPourUneEquipe(espoir, 102).NombreApprochesEquipe);
            }
            // After three approaches the need lists only this prospect, it stands at phase 5, and
            // no contract has been offered yet.
            Assert.Equal(new[] { 133 }, besoin.Joueurs);
            Assert.Equal(5, besoin.Phase);
            Assert.Null(Contrats_SVC.rechercherContratsPendingsJoueurEquipe(133, 102));

            // The fourth time the club offers him to join, starting next season.
            Interets_Equipes_SVC.ManifesterDeLInteretPourUnJoueurDeLaPartDeLIA(club, espoir, besoin);
            ContratJoueur offre = Contrats_SVC.rechercherContratsPendingsJoueurEquipe(133, 102);
            // The offer starts on 1 July 2025, the start of next season, and the interest row now
            // counts 4 approaches and 1 proposal.
            Assert.Equal(new DateTime(2025, 7, 1), offre.DateDebutContrat.Date);
            Assert.Equal(new[] { 4, 1 }, Lire("SELECT nombre_approches, nombre_propositions FROM DYN_interet_joueur WHERE id_joueur=133 AND id_equipe=102", colonnes: 2));
        }

        /// <summary>
        /// Runs the SQL on the current connection and reads every row, converting the first
        /// colonnes columns to int in order: a two-column query over one row gives [a, b], and a
        /// query with no rows gives an empty list.
        /// </summary>
        private static List<int> Lire(string sql, object parametres = null, int colonnes = 1)
        {
            var valeurs = new List<int>();
            using (var commande = Carriere.Commande(sql, parametres, Connexion_Bdd.getCurrentSQLiteConnection().Item1))
            using (SQLiteDataReader lecteur = commande.ExecuteReader())
                while (lecteur.Read())
                    for (int i = 0; i < colonnes; i++)
                        valeurs.Add(Convert.ToInt32(lecteur[i]));
            return valeurs;
        }
    }
}
