/*
 * Transfers and loans are tested on the career loaded by Carriere.Demarree. The helper has the
 * user's club bid above the player's value, handles the selling club's answer event at once, then
 * sends the player a contract linked to that bid. After that, a test handles either the player's
 * decision event or the end of the offer window, which decides whether he moves. The loan test
 * accepts a loan to the user's club, then simulates days until the return date. Events are handled
 * by passing them to GererJourSuivant directly rather than by simulating the days up to their
 * dates.
 */
using System;
using System.Linq;
using LibMEMOIRE.Partie;
using LibMETIER.Contrats;
using LibMETIER.Equipes.Clubs;
using LibMETIER.Joueurs;
using LibSVC.Contrats;
using LibSVC.Equipes;
using LibSVC.Equipes.Clubs;
using LibSVC.Evenements;
using LibSVC.Joueurs;
using LibSVC.Messageries;
using LibSVC.Partie;
using Xunit;

namespace LibSVC.Tests
{
    /// <summary>Transfers and loans.</summary>
    [Collection("Carriere")]
    public class TransfertsTests
    {
        /// <summary>Accepte of a contract offered on an accepted bid (the player's club gets the fee).</summary>
        private const byte OffreSurTransfert = 3;

        private static Joueur JoueurDe(int idClub)
        {
            // Taking the highest id in the club's list gives the same player on every run.
            return Joueurs_SVC.RechercherJoueurParId(EquipesClubs_SVC.RechercherEquipeParId(idClub).ListeJoueurs.Max());
        }

        /// <summary>The user's bid for the player, accepted by his club, then a contract sent to him.</summary>
        private static Transfert OffreAccepteeEtContratEnvoye(Joueur joueur, int idClub)
        {
            // The bid is the player's value, cut to an int, plus 1000; a value of 250000.6 gives a
            // bid of 251000.
            var offre = new Transfert { Id_Joueur = joueur.Id, Idt_Emission = Carriere.IdClub, Idt_Reception = idClub, Montant = (int)joueur.Valeur + 1000 };
            // The bid is saved before the event is created, so the event handler can find it
            // through offre.Id.
            Transfert_SVC.UpdateObjetTransfert(offre);
            // The club's answer event is created for today and handled at once, with the bid id
            // and the player id as its arguments.
            Evenements_SVC.GererJourSuivant(null, Evenements_SVC.AjouterEvenement(0, Partie_Memoire.DateActuelle, new ChoisirTransfert(), offre.Id, joueur.Id));
            Assert.Equal(1, Transfert_SVC.RechercheObjetTransfertById(offre.Id).Accepte);
            // Acceptance schedules exactly one end-of-window event for this player; Single fails
            // on none or on two.
            Assert.Single(Evenement.rechercherEvenementsParArgIdEtFonction("fin_envoi_offres_transfert", joueur.Id));

            DateTime jour = Partie_Memoire.DateActuelle;
            // A three-year contract starting today, made as an offer on a transfer and tied to the
            // accepted bid by passing offre.Id.
            Contrats_SVC.EnvoyerUnContratAuJoueur(new ContratJoueurSimple(joueur.Id, Carriere.IdClub, 0, jour, jour.AddYears(3), 150000, false, true,
                (byte)StatutJoueur.Titulaire, 0, 0, OffreSurTransfert, jour, 0, 0, 0, 0, false, false, 0f, 0), offre.Id);
            return offre;
        }

        [Fact]
        public void LeClubVendeurAccepteLOffreEtLeJoueurSigneContreLIndemnite()
        {
            Carriere.Demarree();
            Joueur joueur = JoueurDe(105);
            Transfert offre = OffreAccepteeEtContratEnvoye(joueur, 105);
            // Handling the player's decision event at once settles the move; the assertions show
            // he signed.
            Evenements_SVC.GererJourSuivant(null, Evenement.rechercherEvenementsParArgIdEtFonction("choisir_contrat", joueur.Id).Single());

            Assert.Equal(Carriere.IdClub, joueur.EtatCivil.IdEquipe);
            Assert.DoesNotContain(joueur.Id, EquipesClubs_SVC.RechercherEquipeParId(105).ListeJoueurs);
            Assert.Equal(Carriere.IdClub, Contrats_SVC.RechercherContratJoueurEnCours(joueur.Id).Id_equipe);
            // The fee is recorded as a negative transaction equal to the bid amount on the user's
            // club.
            Assert.Contains(Banque_SVC.RechercherToutesLesTransactionsDUneEquipe(Carriere.IdClub), b => b.Prix == -offre.Montant);
            // Once he has signed, no end-of-window event is left for him.
            Assert.Empty(Evenement.rechercherEvenementsParArgIdEtFonction("fin_envoi_offres_transfert", joueur.Id));
        }

        [Fact]
        public void LeContratDuJoueurAchetePrendFinAvecLaFenetreDesOffres()
        {
            Carriere.Demarree();
            Joueur joueur = JoueurDe(104);
            OffreAccepteeEtContratEnvoye(joueur, 104);

            // The window closes before he decides: the bid and the contract end together, and he stays.
            Evenements_SVC.GererJourSuivant(null, Evenement.rechercherEvenementsParArgIdEtFonction("fin_envoi_offres_transfert", joueur.Id).Single());
            // Closing the window drops the pending contract, and the next line shows his decision
            // event is gone too.
            Assert.Null(Contrats_SVC.rechercherContratsPendingsJoueurEquipe(joueur.Id, Carriere.IdClub));
            Assert.Empty(Evenement.rechercherEvenementsParArgIdEtFonction("choisir_contrat", joueur.Id));
            Assert.Equal(104, joueur.EtatCivil.IdEquipe);
        }

        [Fact]
        public void UnPretAccepteEnvoieLeJoueurPuisLeRameneASonClub()
        {
            Carriere.Demarree();
            Joueur joueur = JoueurDe(106);
            ContratJoueur contrat = Contrats_SVC.RechercherContratJoueurEnCours(joueur.Id);
            // The return date is two days ahead, so the loop below has only a few days to play.
            DateTime retour = Partie_Memoire.DateActuelle.AddDays(2);
            // The user's club sends the offer and club 106 receives it, which is why it shows
            // among 106's received offers.
            var pret = new Pret { Id_Joueur = joueur.Id, IdtEmission = Carriere.IdClub, IdtReception = 106, Date = retour };
            Pret_SVC.InsertOrUpdate(pret);
            Assert.Single(Pret_SVC.RechercherToutesLesOffresDePretRecues(106));

            // Accepting moves the player at once and gives him a contract with the user's club.
            Pret_SVC.AccepterPretUser(pret.Id);
            Assert.Equal(Carriere.IdClub, joueur.EtatCivil.IdEquipe);
            Assert.Contains(joueur.Id, EquipesClubs_SVC.RechercherEquipeParId(Carriere.IdClub).ListeJoueurs);
            Assert.True(Pret_SVC.IsJoueurPrete(Carriere.IdClub, joueur.Id));
            Assert.Equal(106, Pret_SVC.GetEquipeQuiPrete(joueur.Id));
            Assert.Equal(Carriere.IdClub, Contrats_SVC.RechercherContratJoueurEnCours(joueur.Id).Id_equipe);

            // On the return date the contract signed for later starts: the loan ends (mail 38, not the contract's end, 5009)
            // and he is back under his own contract.
            while (Partie_Memoire.DateActuelle <= retour)
                Partie_SVC.SimulerUnJourWorker(null, null);
            // The loop above runs while the date is not past the return date, so the return day
            // itself is simulated.
            Assert.Equal(106, joueur.EtatCivil.IdEquipe);
            Assert.Contains(joueur.Id, EquipesClubs_SVC.RechercherEquipeParId(106).ListeJoueurs);
            Assert.Null(Pret_SVC.RechercherPretDuJoueur(joueur.Id));
            Assert.Equal(106, Contrats_SVC.RechercherContratJoueurEnCours(joueur.Id).Id_equipe);
            // The end date matches the contract read before the loan, so he is back under the same
            // contract, not a new one.
            Assert.Equal(contrat.DateFinContrat, Contrats_SVC.RechercherContratJoueurEnCours(joueur.Id).DateFinContrat);
            // This mail is matched on InfoComplet, the player id as text, where the other mails
            // are matched on Info2.
            Assert.Contains(Messagerie_SVC.RechercherTousLesEmails(), m => m.TypeEmail == 38 && m.InfoComplet == joueur.Id.ToString());
            Assert.DoesNotContain(Messagerie_SVC.RechercherTousLesEmails(), m => m.TypeEmail == 5009 && m.Info2 == joueur.Id);
        }
    }
}
