/*
 * Covers the player services on a started career: search and rating against the user's league, the
 * shortlist, rating visibility and height units. It also covers daily and monthly routines,
 * deletion, season generation of prospects and free agents, retirement and a facilities visit.
 * Most checks compare memory with the SQLite row through the internal Lire helper, which returns
 * one scalar as a long. The height and training tests put back the option and the club's holiday
 * state in finally.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LibBDD;
using LibDAO.Joueurs;
using LibMEMOIRE.Joueurs;
using LibMEMOIRE.Options;
using LibMEMOIRE.Partie;
using LibMETIER.Competitions.Clubs;
using LibMETIER.Humains.Affinites;
using LibMETIER.Joueurs;
using LibSVC.Competitions.Clubs;
using LibSVC.Entrainements;
using LibSVC.Equipes;
using LibSVC.Geographie;
using LibSVC.Humains;
using LibSVC.Joueurs;
using LibSVC.Joueurs.ManifestationInterets;
using Xunit;

namespace LibSVC.Tests
{
    /// <summary>Players: find and show them, their daily routines, youth, free agents and retirement.</summary>
    [Collection("Carriere")]
    public class JoueursTests
    {
        [Fact]
        public void LesJoueursSeTrouventSeMesurentEtSeSuivent()
        {
            Carriere.Demarree();
            // The lowercase search term still finds player 5, and every result's full name
            // contains "Garnier".
            List<Joueur> garnier = Joueurs_SVC.RechercherTousLesJoueurs(new[] { "garnier" });
            Assert.Contains(garnier, j => j.EtatCivil.IdJoueur == 5);
            Assert.All(garnier, j => Assert.Contains("Garnier", j.EtatCivil.NomComplet));
            Assert.Equal("Antoine Garnier", Joueurs_SVC.RechercherNomCompletJoueur(5));
            Assert.Contains(5, Joueurs_SVC.RechercherJoueursIdEquipe(Carriere.IdClub));

            // Against the club's own league: stars 0-100 with the band's title.
            Tuple<double, string, string> niveau = Joueurs_SVC.RechercherLeNiveauDuJoueurParRapportANotreCompetition(Joueurs_SVC.RechercherJoueurParId(5));
            Assert.InRange(niveau.Item1, 0, 100);
            Assert.NotEqual("", niveau.Item2);
            Tuple<double, string, string, bool> potentiel = Joueurs_SVC.RechercherLePotentielDuJoueurParRapportANotreCompetition(Joueurs_SVC.RechercherJoueurParId(5));
            Assert.InRange(potentiel.Item1, 0, 100);

            // Shortlist: memory and DYN_Liste follow each other.
            JoueursSuivis_SVC.ajouterJoueurSuivi(508);
            Assert.True(JoueursSuivis_SVC.isJoueurSuivi(508));
            Assert.Contains(JoueursSuivis_SVC.rechercherTouslesObjetsJoueursSuivis(), j => j.EtatCivil.IdJoueur == 508);
            Assert.Equal(1L, Lire("SELECT COUNT(*) FROM DYN_Liste WHERE id_joueur=508"));
            JoueursSuivis_SVC.retirerJoueurSuivi(508);
            Assert.False(JoueursSuivis_SVC.isJoueurSuivi(508));
            Assert.Equal(0L, Lire("SELECT COUNT(*) FROM DYN_Liste WHERE id_joueur=508"));
        }

        [Fact]
        public void UnJoueurAppeleEnSelectionDevoileToutesSesNotes()
        {
            Carriere.Demarree();
            // A Liga player seen from Pro A: a foreign league shows only part of his ratings.
            Joueur joueur = Joueurs_SVC.RechercherJoueursEquipe(1001).First(j => j.EtatCivil.Moyenne <= 13);
            AfficherNotes notes = joueur.AffichageNotes;
            // Team 1001 is in a foreign league, so fewer than all 8 attack ratings are visible at
            // first.
            Assert.True(notes.getCountAttaque() < 8);

            AfficherNotes_SVC.UpdateSelectionNationale(joueur);

            // After the call-up all 8 + 6 + 6 + 6 = 26 ratings are visible, matching the 26
            // visible rows.
            Assert.Equal(new[] { 8, 6, 6, 6 }, new[] { joueur.AffichageNotes.getCountAttaque(), joueur.AffichageNotes.getCountDefense(), joueur.AffichageNotes.getCountPhysique(), joueur.AffichageNotes.getCountMental() });
            Assert.Equal(26L, Lire("SELECT COUNT(*) FROM DYN_affichage_notes WHERE visible=1 AND id_joueur=@id", new { id = joueur.EtatCivil.IdJoueur }));
        }

        [Theory]
        [InlineData(0, 198, "198", 198)]
        [InlineData(1, 198, "6'5", 196)]
        public void LaTailleSuitLUniteChoisie(byte unite, int taille, string texte, int retour)
        {
            // The unit is a static option, so it is saved here and restored in finally.
            byte avant = Options_Memoire.Params.TYPE_UNITE_TAILLE_JOUEURS;
            Options_Memoire.Params.TYPE_UNITE_TAILLE_JOUEURS = unite;
            try
            {
                Assert.Equal(texte, Joueurs_SVC.GetTailleString(taille, true, false));
                Assert.Equal(retour, Joueurs_SVC.GetHeightForDatabase(texte));
            }
            finally
            {
                Options_Memoire.Params.TYPE_UNITE_TAILLE_JOUEURS = avant;
            }
        }

        [Fact]
        public void LaJourneeReposeLesJoueursEtGueritLesBlesses()
        {
            Carriere.Demarree();
            Joueur fatigue = Joueurs_SVC.RechercherJoueurParId(1);
            Joueur blesse = Joueurs_SVC.RechercherJoueurParId(2);
            Joueur libre = Joueurs_SVC.RechercherJoueurParId(505);
            fatigue.EtatDuJoueur.Fatigue = 30;
            libre.EtatDuJoueur.Forme = 70;
            // The injury, of duration 10, dates from 12 days back, so it is already over when the
            // day runs.
            Blessures_SVC.AjouterBlessureHistorique(blesse, Partie_Memoire.DateActuelle.AddDays(-12), 10, Blessures_SVC.RetournerUneblessure(10));
            Blessures_SVC.UpdateBlessureJoueur(blesse, 2);

            Joueurs_SVC.FaireEvenementsQuotidiensJoueurs();

            // One day takes 1 point of fatigue off player 1 (30 to 29) and 2 points of form off
            // the free player (70 to 68), and it clears the injury.
            Assert.Equal(29f, fatigue.EtatDuJoueur.Fatigue);
            Assert.Equal(29L, Lire("SELECT CAST(fatigue AS INTEGER) FROM DYN_joueur WHERE joueur_id=1"));
            Assert.Equal(68f, libre.EtatDuJoueur.Forme);
            Assert.Equal(68L, Lire("SELECT CAST(forme AS INTEGER) FROM DYN_joueur WHERE joueur_id=505"));
            Assert.Equal((byte)0, blesse.Blesse);
            Assert.Equal(0L, Lire("SELECT blesse FROM DYN_joueur WHERE joueur_id=2"));
        }

        [Fact]
        public void LEntrainementFatigueEtLeMoisFaitProgresserLaLangue()
        {
            Carriere.Demarree();
            Partie_Memoire.EntrainementOn = true;
            Joueur joueur = Joueurs_SVC.RechercherJoueurParId(6);
            // Fixed starting values make the bounds below meaningful: form must rise above 51 and
            // fatigue must fall from 20.
            joueur.EtatDuJoueur.Fatigue = 20;
            joueur.EtatDuJoueur.Forme = 50;

            // Baseline French level, compared after the monthly step.
            int francais = joueur.EtatCivil.LanguesParlees.First(l => l.IdLangue == 1).Apprentissage;

            // Back from holidays, the club trains (3 hours a day by default) and its foreigners learn the language.
            EquipesClubs_SVC.FaireRevenirUneEquipeDeVacances(Carriere.IdClub);
            try
            {
                Entrainement_SVC.EffectuerTousLesEntrainementsDesEquipesJouables();
                Joueurs_SVC.FaireProgresserTousLesJoueursJouablesMensuellementLanguesEtAffinites();
            }
            finally
            {
                EquipesClubs_SVC.MettreUneEquipeEnVacances(Carriere.IdClub);
            }

            // A 3-hour day builds shape; the other 3 hours of the day are rest, which takes off more fatigue than the session adds.
            Assert.True(joueur.EtatDuJoueur.Forme > 51);
            Assert.InRange(joueur.EtatDuJoueur.Fatigue, 10f, 19f);
            // The row holds the same fatigue once rounded.
            Assert.Equal((long)Math.Round(joueur.EtatDuJoueur.Fatigue), Lire("SELECT ROUND(fatigue) FROM DYN_joueur WHERE joueur_id=6"));
            Assert.True(joueur.EtatCivil.LanguesParlees.First(l => l.IdLangue == 1).Apprentissage > francais);
            Assert.True(Lire("SELECT apprentissage FROM DYN_langue_joueur WHERE id_joueur=6 AND id_langue=1") > francais);
            // The coach's bond with the player grows by one month's step (at most 5), as the player's does.
            var coach = LibSVC.Persons.Persons_SVC.GetPersonById(EquipesClubs_SVC.RechercherEquipeParId(Carriere.IdClub).CoachId);
            Assert.InRange(coach.ListeDAffinites.Single(a => a is AffiniteJoueurCoach && a.IdPersonneAimee == 6).ValeurAffinite, 1, 5);
        }

        [Fact]
        public void UnJoueurSupprimeSortDesAmitiesDesAutres()
        {
            Carriere.Demarree();
            Joueur ami = Joueurs_SVC.RechercherJoueurParId(6);
            // Player 6 holds a former-teammate affinity of 50 toward player 133.
            Affinites_SVC.PersisterAffinite(new AffiniteJoueurJoueur(Affinite.TYPE_AFFINITE_ANCIENS_COEQUIPIERS, 50, 6, 133), ami);

            // The monthly routine then has no friend left to look up.
            Joueurs_SVC.SupprimerUnJoueur(Joueurs_SVC.RechercherJoueurParId(133));
            // Deleting 133 removes the affinity both from the friend's list and from DYN_affinite.
            Assert.DoesNotContain(ami.EtatDuJoueur.ListeDAffinites, a => a.IdPersonneAimee == 133);
            Assert.Equal(0L, Lire("SELECT COUNT(*) FROM DYN_affinite WHERE id_personne_aimee=133"));
        }

        [Fact]
        public void LaSaisonApporteDesEspoirsEtDesAgentsLibres()
        {
            Carriere.Demarree();
            // Free prospects are young players with team 0.
            Func<List<Joueur>> espoirsLibres = () => Joueurs_SVC.RechercherTousLesJoueursJeunes().Where(j => j.EtatCivil.IdEquipe == 0).ToList();
            int espoirs = espoirsLibres().Count;

            // The youth teams' shortfall comes as free prospects a year under the youth age (16 in Espoirs Pro A).
            var transaction = Connexion_Bdd.CommencerTransaction();
            Generations_Joueurs_SVC.GenererTousLesJoueursJeunesEnDebutDeSaison();
            Connexion_Bdd.CommiterTransaction(transaction);
            List<Joueur> nouveaux = espoirsLibres();
            Assert.True(nouveaux.Count > espoirs);
            // At least one new prospect is 15 and French, nationality 1.
            Assert.Contains(nouveaux, j => j.EtatCivil.Age == 15 && j.EtatCivil.Nationalite == 1);
            // In the table, free prospects are rows with team 0 and statut 1, and their count must
            // equal the list in memory.
            Assert.Equal((long)nouveaux.Count, Lire("SELECT COUNT(*) FROM DYN_joueur WHERE team_id=0 AND statut=1"));
        }

        [Fact]
        public void UnPaysRecoitAutantDAgentsLibresQueDemande()
        {
            Carriere.Demarree();
            // Baseline count of players with no team.
            int libres = Joueurs_SVC.RechercherJoueursEquipe(0).Count;
            CompetitionClub proA = CompetitionsClubs_SVC.RechercherCompetitionParId(1);

            Generations_Joueurs_SVC.GenererDesAgentsLibresPourLePays(Pays_SVC.RechercherPaysParId(1), 3, 11, 9, 13, proA,
                ProfilsJoueur_SVC.RechercherTousLesProfilsDeJoueur(), Coiffures_SVC.RechercherToutesLesCoiffures(), 198);

            List<Joueur> agents = Joueurs_SVC.RechercherJoueursEquipe(0);
            Assert.Equal(libres + 3, agents.Count);
            // The new agents come after the existing ones, so skipping the baseline count leaves
            // exactly the three added, each 25, French and of statut 0.
            Assert.All(agents.Skip(libres), j => Assert.Equal(new[] { 25, 1, 0 }, new[] { j.EtatCivil.Age, j.EtatCivil.Nationalite, (int)j.Statut }));
        }

        [Fact]
        public void LesJoueursQuiVeulentPartirPrennentLeurRetraite()
        {
            Carriere.Demarree();
            Joueur vieux = Joueurs_SVC.RechercherJoueurParId(12);
            vieux.EtatCivil.Age = 42;

            // The season-start check of who wants to stop runs before the step that retires them.
            Retraite_SVC.VerifierVolonteDepartRetraiteJoueursDebutSaison();
            Retraite_SVC.MettreDesJoueursALaRetraite();

            Assert.Equal((byte)1, vieux.EtatCivil.Retraite);
            Assert.Equal(1L, Lire("SELECT retraite FROM DYN_joueur WHERE joueur_id=12"));
            // A retired player also leaves the club's roster.
            Assert.DoesNotContain(12, EquipesClubs_SVC.RechercherEquipeParId(Carriere.IdClub).ListeJoueurs);
        }

        [Fact]
        public void LeClubInviteUnEspoirAVisiterSesInstallations()
        {
            Carriere.Demarree();
            var club = EquipesClubs_SVC.RechercherEquipeParId(Carriere.IdClub);
            Joueur espoir = Joueurs_SVC.RechercherJoueurParId(133);
            long budget = club.Budget;

            Interets_Equipes_SVC.ManifesterDeLInteretPourUnJoueur(club, espoir,
                new InvitationVisiteInfrastructures(espoir.EtatCivil.IdJoueur, Carriere.IdClub, Partie_Memoire.DateActuelle));

            JoueurInteret interet = Interets_Equipes_SVC.RechercherLInteretDuJoueurPourUneEquipe(espoir, Carriere.IdClub);
            // The visit counts as one approach, writes one interest row, leaves 2 interactions and
            // costs the club 10000.
            Assert.Equal(1, interet.NombreApprochesEquipe);
            Assert.Equal(1L, Lire("SELECT COUNT(*) FROM DYN_interet_joueur WHERE id_joueur=133 AND id_equipe=@club", new { club = Carriere.IdClub }));
            Assert.Equal(2, Interets_Equipes_SVC.RechercherLeNombreDInteractionsRestantesAvecCeJoueur(133, Carriere.IdClub));
            Assert.Equal(budget - 10000, club.Budget);
        }

        /// <summary>
        /// Returns the first column of the first row as a long. When the connection info's second
        /// item is true, the connection is reset afterwards, even if the query throws.
        /// </summary>
        internal static long Lire(string sql, object parametres = null)
        {
            DatabaseInfos cnx = Connexion_Bdd.getCurrentSQLiteConnection();
            try
            {
                using (var cmd = Carriere.Commande(sql, parametres, cnx.Item1))
                    return Convert.ToInt64(cmd.ExecuteScalar());
            }
            finally
            {
                if (cnx.Item2)
                    Connexion_Bdd.resetCurrentSQLiteConnection();
            }
        }
    }
}
