/*
 * Drives contract flows through the services on a started career, then checks both the in-memory
 * objects and what the lookups return. After an offer is sent, its scheduled decision event is
 * found by function name and player or person id. That event is run at once with GererJourSuivant
 * rather than by simulating days. Helpers make a free agent, build a player offer and compute the
 * coach wage a club can pay. The coach tests chain resignation, application, club offers and mail
 * 10001, so that the user and free coach 189 compete for one job.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LibMEMOIRE.Equipes;
using LibMEMOIRE.Partie;
using LibMETIER.Competitions.Regles;
using LibMETIER.Contrats;
using LibMETIER.Equipes.Clubs;
using LibMETIER.Evenements;
using LibMETIER.Humains;
using LibMETIER.Joueurs;
using LibMETIER.Persons;
using LibSVC.Contrats;
using LibSVC.Contrats.ContratChoix;
using LibSVC.Equipes;
using LibSVC.Equipes.Clubs;
using LibSVC.Evenements;
using LibSVC.Joueurs;
using LibSVC.Messageries;
using LibSVC.Partie;
using LibSVC.Persons;
using Xunit;

namespace LibSVC.Tests
{
    /// <summary>Contracts: offers and the player's decision, releases, coaching jobs.</summary>
    [Collection("Carriere")]
    public class ContratsTests
    {
        /// <summary>A player of the given club with no offer nor later contract, made a free agent (his contract closed today).</summary>
        private static Joueur Liberer(int idClub)
        {
            EquipeClub club = EquipesClubs_SVC.RechercherEquipeParId(idClub);
            // Roster ids are sorted, so the pick is the lowest id with neither a signed contract
            // nor a pending offer; First throws if the club has none.
            Joueur joueur = Joueurs_SVC.RechercherJoueurParId(club.ListeJoueurs.OrderBy(i => i).First(i =>
                Contrats_SVC.rechercherContratSigneJoueur(i) == null && Contrats_SVC.rechercherContratsPendingsJoueur(i).Count == 0));
            Contrats_SVC.LibererJoueur(joueur);
            return joueur;
        }

        private static ContratJoueurSimple Offre(Joueur joueur, int idClub, int salaire)
        {
            // The offer runs from today to 30 June of the year two years after today's.
            DateTime aujourdhui = Partie_Memoire.DateActuelle;
            return new ContratJoueurSimple(joueur.Id, idClub, 0, aujourdhui, new DateTime(aujourdhui.Year + 2, 6, 30), salaire, false, true,
                (byte)StatutJoueur.Titulaire, 0, 0, (byte)QueryAccepte.EnvoyerEnvoyerContrat_EnReflexion, aujourdhui, 0, 0, 0, 0, false, false, 0f, 0);
        }

        [Fact]
        public void UneOffreGenereuseEstSigneeLeJourDeLaDecision()
        {
            Carriere.Demarree();
            Joueur joueur = Liberer(102);
            Contrats_SVC.EnvoyerUnContratAuJoueur(Offre(joueur, Carriere.IdClub, 200000), 0);

            Assert.NotNull(Contrats_SVC.rechercherContratsPendingsJoueurEquipe(joueur.Id, Carriere.IdClub));
            // Sending the offer schedules one choisir_contrat event for the player; Single fails
            // if there are none or several.
            IEvenement decision = Evenement.rechercherEvenementsParArgIdEtFonction("choisir_contrat", joueur.Id).Single();
            // The decision falls four to six days after today, counting whole dates only.
            Assert.InRange((decision.Date.Date - Partie_Memoire.DateActuelle.Date).TotalDays, 4, 6);

            // Running the event now makes the player decide, and the 200000 offer is expected to
            // be signed, moving him onto the club's roster.
            Evenements_SVC.GererJourSuivant(null, decision);
            Assert.Equal(Carriere.IdClub, joueur.EtatCivil.IdEquipe);
            Assert.Contains(joueur.Id, EquipesClubs_SVC.RechercherEquipeParId(Carriere.IdClub).ListeJoueurs);
            ContratJoueur signe = Contrats_SVC.RechercherContratJoueurEnCours(joueur.Id);
            Assert.Equal(Carriere.IdClub, signe.Id_equipe);
            Assert.Equal(200000, signe.Salaire);
            // Once the player signs, none of his offers is left pending.
            Assert.Empty(Contrats_SVC.rechercherContratsPendingsJoueur(joueur.Id));
        }

        [Fact]
        public void UneOffreDontLeSalaireChangeVautLaMemeOffreFaiteAvecCeSalaire()
        {
            Carriere.Demarree();
            ContratJoueurSimple offre = Offre(Liberer(102), Carriere.IdClub, 20000);
            // The yearly raise is set before the choice is built, so both computations see it.
            offre.Augmentation_annuelle = 10;
            var choix = new ContratChoixJoueurSimple(offre);

            offre.Salaire = 60000;
            // Recomputing after the salary change must give the same global interest, to six
            // decimal places, and the same number of refusal reasons as a choice built from
            // scratch at 60000.
            choix.ReCalculerPointsApresChangementSalaire();
            var neuve = new ContratChoixJoueurSimple(offre);
            Assert.Equal(neuve.InteretGlobalNonArrondi, choix.InteretGlobalNonArrondi, 6);
            Assert.Equal(neuve.RaisonsDuRefus.Count, choix.RaisonsDuRefus.Count);
        }

        [Fact]
        public void LHarmonisationDesSalairesNeFixeQueCeuxQuiRestentAFixer()
        {
            Carriere.Demarree();
            // The club's salaries well below its budget, one of them still to be set (1234).
            List<ContratJoueur> contrats = EquipesClubs_SVC.RechercherEquipeParId(105).ListeJoueurs.Select(Contrats_SVC.RechercherContratJoueurEnCours).Where(c => c != null).ToList();
            // Each player of club 105 whose current contract exists gets a new salary, and the
            // contract is saved so that the harmonization reads it.
            foreach (ContratJoueur contrat in contrats)
            {
                // Only the first contract in roster order gets 1234; all the others get 1000.
                contrat.Salaire = contrat == contrats[0] ? 1234 : 1000;
                Contrats_SVC.PersistContratJoueur(contrat);
            }

            Contrats_SVC.HarmonizeSalaries();
            Assert.All(contrats.Skip(1), c => Assert.Equal(1000, Contrats_SVC.RechercherContratJoueurEnCours(c.Id_joueur).Salaire));
            // The contracts already set stay at 1000, while the 1234 one is replaced by another
            // figure.
            Assert.NotEqual(1234, Contrats_SVC.RechercherContratJoueurEnCours(contrats[0].Id_joueur).Salaire);
        }

        [Fact]
        public void UneOffreRetireeNeLaissePlusNiOffreNiDecision()
        {
            Carriere.Demarree();
            Joueur joueur = Liberer(103);
            Contrats_SVC.EnvoyerUnContratAuJoueur(Offre(joueur, Carriere.IdClub, 50000), 0);
            // Withdrawing the offer removes both the pending offer and its scheduled decision
            // event.
            Contrats_SVC.AnnulerUneOffreDeContratAUnJoueur(joueur.Id, Carriere.IdClub);

            Assert.Null(Contrats_SVC.rechercherContratsPendingsJoueurEquipe(joueur.Id, Carriere.IdClub));
            Assert.Empty(Evenement.rechercherEvenementsParArgIdEtFonction("choisir_contrat", joueur.Id));
        }

        [Fact]
        public void UnMembreDuStaffAccepteLeSalaireQueLeMondePaieEtRefuseBienMoins()
        {
            Carriere.Demarree();
            // The club pays its physiotherapist the world's going wage; two free persons are offered that job.
            int salaire = Persons_SVC.GetPersonById(4).ContratClub.Salaire;
            // Person 4's current wage is the reference salary for both offers.
            Person accepte = Persons_SVC.GetPersonById(187), refuse = Persons_SVC.GetPersonById(188);
            DateTime aujourdhui = Partie_Memoire.DateActuelle;
            // The first person is offered that wage and the second a third of it by integer
            // division, so a wage of 30001 gives 10000.
            foreach (var offre in new[] { Tuple.Create(accepte, salaire), Tuple.Create(refuse, salaire / 3) })
            {
                Contrats_SVC.EnvoyerUnContratALaPersonne(new ContratPerson(offre.Item1.IdPerson, Carriere.IdClub, aujourdhui, new DateTime(aujourdhui.Year + 2, 6, 30),
                    offre.Item2, (byte)QueryAccepte.EnvoyerEnvoyerContrat_EnReflexion, aujourdhui, 0, 0, 0, JobType.Physiotherapist, 0));
                // Each offer's choisir_contrat_coach event is run right after it is sent, so both
                // decisions are taken on the same day.
                Evenements_SVC.GererJourSuivant(null, Evenement.rechercherEvenementsParArgIdEtFonction("choisir_contrat_coach", offre.Item1.IdPerson).Single());
            }

            Assert.Equal(Carriere.IdClub, accepte.EquipeId);
            Assert.Equal(salaire, accepte.ContratClub.Salaire);
            // The person who refused keeps team id 0.
            Assert.Equal(0, refuse.EquipeId);
        }

        [Fact]
        public void LeJoueurLicencieEstLibreEtLIndemniteEstPayee()
        {
            Carriere.Demarree();
            EquipeClub club = EquipesClubs_SVC.RechercherEquipeParId(Carriere.IdClub);
            int idj = club.ListeJoueurs.Min();
            ContratJoueur contrat = Contrats_SVC.RechercherContratJoueurEnCours(idj);
            int prix = VirerJoueur.PrixLicencier(idj, Carriere.IdClub);
            // Remaining months are counted as whole 31-day blocks: 95 days left give floor(95 /
            // 31) = 3.
            int moisRestants = (int)Math.Floor((contrat.DateFinContrat - Partie_Memoire.DateActuelle).Days / 31.0);
            // The severance is 60% of the remaining months' salary, truncated: 3 months at 10000
            // give 18000.
            Assert.Equal((int)(0.6 * moisRestants * contrat.Salaire), prix);

            VirerJoueur.LicencierJoueur(idj, Carriere.IdClub, prix);
            Joueur joueur = Joueurs_SVC.RechercherJoueurParId(idj);
            Assert.Equal(0, joueur.EtatCivil.IdEquipe);
            Assert.DoesNotContain(idj, club.ListeJoueurs);
            // The released player appears on the roster of ListeEquipe[0] in memory.
            Assert.Contains(idj, EquipesClubs_Memoire.ListeEquipe[0].ListeJoueurs);
            Assert.Null(Contrats_SVC.RechercherContratJoueurEnCours(idj));
            ContratJoueur ferme = Contrats_SVC.RechercherContratJoueurParId(contrat.Id);
            Assert.Equal((byte)QueryAccepte.ClubTerminateContract_GivePlayerFreedom, ferme.Accepte);
            // The closed contract keeps its row, with its end date moved to today.
            Assert.Equal(Partie_Memoire.DateActuelle.Date, ferme.DateFinContrat.Date);
            // The club's bank records a transaction of type 11 for the negated severance.
            Assert.Contains(Banque_SVC.RechercherToutesLesTransactionsDUneEquipe(Carriere.IdClub), b => b.Type == 11 && b.Prix == -prix);
        }

        [Fact]
        public void LeCoachLicencieDevientAgentLibre()
        {
            Carriere.Demarree();
            EquipeClub club = EquipesClubs_SVC.RechercherEquipeParId(104);
            Person coach = Persons_SVC.GetPersonById(club.CoachId);
            int idContrat = coach.ContratClub.Id;

            // Sacking clears both sides of the link: the club's coach id, and the person's team
            // and current contract.
            Contrats_SVC.LicencierCoach(coach, 104);
            Assert.Equal(0, club.CoachId);
            Assert.Equal(0, coach.EquipeId);
            Assert.Null(coach.ContratClub);
            Assert.Equal((byte)QueryAccepte.ClubTerminateContract_GivePlayerFreedom, Contrats_SVC.RechercherContratPersonParId(idContrat).Accepte);
            // The same person object then appears among the free-agent coaches held in memory.
            Assert.Contains(coach, LibMEMOIRE.Persons.Persons_Memoire.GetCoachesFreeAgents());
        }

        [Fact]
        public void LeCoachDemissionnePostuleEtReprendUnClub()
        {
            Carriere.Demarree();
            Person moi = Persons_SVC.GetPersonById(Partie_Memoire.Coach_id);
            EquipeClub club = EquipesClubs_SVC.RechercherEquipeParId(Carriere.IdClub);
            // Resigning leaves the user with no team and the club with no coach.
            Persons_SVC.demissionCoach(moi, Carriere.IdClub);
            Assert.Equal(0, Partie_Memoire.Equipe_id);
            Assert.Equal(0, club.CoachId);

            // The club offers a coach within its means: value inside the window it pays.
            double salaire = Math.Max(club.MasseSalariale / 144.0, (club.MasseSalariale - 12L * Budgets_SVC.RechercherSalaireParEquipe(club.IdEquipe, false, false)) / 12.0);
            // salaire is computed as in SalaireDuCoach, and valuing the user at 80% of it places
            // him within what the club pays.
            moi.Valeur = salaire * 0.8;
            // The application is queued for today and run directly, and running it consumes the
            // event.
            Evenements_SVC.AjouterEvenement(0, Partie_Memoire.DateActuelle, new EnvoyerPostulation(), moi.IdPerson, Carriere.IdClub, 0);
            Evenements_SVC.GererJourSuivant(null, Evenement.rechercherEvenementsParArgIdEtFonction("envoyer_postulation", moi.IdPerson).Single());
            Assert.Empty(Evenement.rechercherEvenementsParArgIdEtFonction("envoyer_postulation", moi.IdPerson));

            ContratPerson offre = Contrats_SVC.rechercherContratsPendingsPersonneEquipe(moi.IdPerson, Carriere.IdClub);
            // The offer reaches the user as a blocking mail of type 10001, whose InfoComplet holds
            // the offer id as text.
            Assert.Contains(Messagerie_SVC.RechercherEmailsBloquantsSansInteractionParType(10001), m => m.InfoComplet == offre.Id.ToString());
            // Accepting makes the user the club's coach, and the offer becomes his current
            // contract.
            Contrats_SVC.AccepterContratCoachLibre(moi, club, offre);
            Assert.Equal(Carriere.IdClub, Partie_Memoire.Equipe_id);
            Assert.Equal(moi.IdPerson, club.CoachId);
            Assert.Equal(offre.Id, Contrats_SVC.RechercherContratPersonEnCours(moi.IdPerson, 0).Id);
        }

        [Fact]
        public void LeClubSansCoachEnEngageUnEtLeCoachSansPosteRecoitUneOffre()
        {
            Carriere.Demarree();
            // Club 104 sacks its coach; a free coach is worth what the club pays one (as it answers an application).
            EquipeClub club = EquipesClubs_SVC.RechercherEquipeParId(104);
            Contrats_SVC.LicencierCoach(Persons_SVC.GetPersonById(club.CoachId), 104);
            // Coach 189 is valued at the club's wage so that the club's daily search can hire him.
            Persons_SVC.GetPersonById(189).Valeur = SalaireDuCoach(club);
            // Up to 14 days are simulated, stopping as soon as the club has a coach.
            for (int i = 0; i < 14 && club.CoachId == 0; i++)
                Partie_SVC.SimulerUnJourWorker(null, null);
            Assert.Equal(189, club.CoachId);

            // The user resigns: his club, now without a coach, offers him the job by mail.
            Person moi = Persons_SVC.GetPersonById(Partie_Memoire.Coach_id);
            Persons_SVC.demissionCoach(moi, Carriere.IdClub);
            moi.Valeur = SalaireDuCoach(EquipesClubs_SVC.RechercherEquipeParId(Carriere.IdClub));
            // Up to 7 days are simulated, stopping once a mail of type 10001 is waiting.
            for (int i = 0; i < 7 && Messagerie_SVC.RechercherEmailsBloquantsSansInteractionParType(10001).Count == 0; i++)
                Partie_SVC.SimulerUnJourWorker(null, null);
            ContratPerson offre = Contrats_SVC.rechercherContratsPendingsPersonneEquipe(moi.IdPerson, Carriere.IdClub);
            Assert.Contains(Messagerie_SVC.RechercherEmailsBloquantsSansInteractionParType(10001), m => m.InfoComplet == offre.Id.ToString());
        }

        [Fact]
        public void LUtilisateurAccepteLOffreDuClubLeCoachLibreNySignePlus()
        {
            ContratPerson offre = OffresDuClubSansCoachALUtilisateurEtACoachLibre();
            Person moi = Persons_SVC.GetPersonById(Partie_Memoire.Coach_id), autre = Persons_SVC.GetPersonById(189);
            EquipeClub club = EquipesClubs_SVC.RechercherEquipeParId(Carriere.IdClub);
            Contrats_SVC.AccepterContratCoachLibre(moi, club, offre);
            // With the user already signed, the free coach's pending decision runs and must not
            // sign him.
            Evenements_SVC.GererJourSuivant(null, Evenement.rechercherEvenementsParArgIdEtFonction("choisir_contrat_coach", 189).Single());

            Assert.Equal(moi.IdPerson, club.CoachId);
            Assert.Equal(0, autre.EquipeId);
            Assert.Null(Contrats_SVC.rechercherContratsPendingsPersonneEquipe(189, Carriere.IdClub));
            // Exactly one person holds a coach contract with the user's club.
            Assert.Single(Persons_SVC.GetAllPersons(), p => p.ContratClub != null && p.ContratClub.Id_equipe == Carriere.IdClub && p.ContratClub.Job == JobType.Coach);
        }

        [Fact]
        public void LeCoachLibreSigneLePremierLOffreALUtilisateurEstRetiree()
        {
            ContratPerson offre = OffresDuClubSansCoachALUtilisateurEtACoachLibre();
            EquipeClub club = EquipesClubs_SVC.RechercherEquipeParId(Carriere.IdClub);
            // Here the free coach decides before the user answers, so he signs, and the user's
            // offer row and its mail are removed.
            Evenements_SVC.GererJourSuivant(null, Evenement.rechercherEvenementsParArgIdEtFonction("choisir_contrat_coach", 189).Single());

            Assert.Equal(189, club.CoachId);
            Assert.Null(Contrats_SVC.RechercherContratPersonParId(offre.Id));
            Assert.DoesNotContain(Messagerie_SVC.RechercherEmailsBloquantsSansInteractionParType(10001), m => m.InfoComplet == offre.Id.ToString());
            Assert.Single(Persons_SVC.GetAllPersons(), p => p.ContratClub != null && p.ContratClub.Id_equipe == Carriere.IdClub && p.ContratClub.Job == JobType.Coach);
        }

        /// <summary>
        /// The user resigns; his club, without a coach, offers the job to the free coach 189 (as its daily search does), then
        /// answers the user's application with an offer by mail 10001: returns that offer.
        /// </summary>
        private static ContratPerson OffresDuClubSansCoachALUtilisateurEtACoachLibre()
        {
            Carriere.Demarree();
            Person moi = Persons_SVC.GetPersonById(Partie_Memoire.Coach_id);
            EquipeClub club = EquipesClubs_SVC.RechercherEquipeParId(Carriere.IdClub);
            Persons_SVC.demissionCoach(moi, Carriere.IdClub);
            Persons_SVC.GetPersonById(189).Valeur = SalaireDuCoach(club);
            // The offer to 189 is sent directly, as the club's daily search would send it.
            GestionContrats.EnvoyerContratCoach(SalaireDuCoach(club), 189, Carriere.IdClub);
            // The user is valued below 189, at 80% of the same wage.
            moi.Valeur = SalaireDuCoach(club) * 0.8;
            Evenements_SVC.AjouterEvenement(0, Partie_Memoire.DateActuelle, new EnvoyerPostulation(), moi.IdPerson, Carriere.IdClub, 0);
            Evenements_SVC.GererJourSuivant(null, Evenement.rechercherEvenementsParArgIdEtFonction("envoyer_postulation", moi.IdPerson).Single());

            ContratPerson offre = Contrats_SVC.rechercherContratsPendingsPersonneEquipe(moi.IdPerson, Carriere.IdClub);
            // Both offers are pending at once when the helper returns.
            Assert.NotNull(Contrats_SVC.rechercherContratsPendingsPersonneEquipe(189, Carriere.IdClub));
            Assert.Contains(Messagerie_SVC.RechercherEmailsBloquantsSansInteractionParType(10001), m => m.InfoComplet == offre.Id.ToString());
            return offre;
        }

        private static double SalaireDuCoach(EquipeClub club)
        {
            // The result is the larger of a 144th of the payroll and a twelfth of what the payroll
            // leaves after twelve times the club's salaries; 12L makes that product long. For
            // example, a payroll of 1440000 and salaries of 100000 give max(10000, 20000) = 20000.
            return Math.Max(club.MasseSalariale / 144.0, (club.MasseSalariale - 12L * Budgets_SVC.RechercherSalaireParEquipe(club.IdEquipe, false, false)) / 12.0);
        }
    }
}
