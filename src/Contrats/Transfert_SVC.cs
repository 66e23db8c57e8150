using LibBDD;
using LibCONSTANTES;
using LibDAO;
using LibDAO.Contrats;
using LibLOCA;
using LibMEMOIRE.Evenements;
using LibMEMOIRE.Partie;
using LibMETIER.Contrats;
using LibMETIER.Equipes;
using LibMETIER.Joueurs;
using LibMETIER.Messages;
using LibMETIER.Persons;
using LibSVC.Evenements;
using LibSVC.Joueurs;
using LibSVC.Messageries;
using LibTRANSVERSE.Helper;
using System;
using System.Collections.Generic;
using System.Data.SQLite;

namespace LibSVC.Contrats
{
    /// <summary>
    /// Service facade over Transfert_DAO for transfer offers; most mutating methods log exceptions
    /// through Monitoring instead of rethrowing, so callers never see a failure.
    /// </summary>
    public class Transfert_SVC
    {
        private const string nomClasse = "Transfert_SVC";

        public static Transfert RechercherTransfertEnCoursParIdJoueurEtEmisEquipe(int id_joueur, int id_equipe)
        {
            return Transfert_DAO.RechercheTransfertEnCoursByIdjEtEmisParIdt(id_joueur, id_equipe);
        }

        public static Transfert RechercherTransfertEnCoursParIdJoueurEtRecuEquipe(int id_joueur, int id_equipe)
        {
            return Transfert_DAO.RechercheTransfertEnCoursByIdjEtRecuParIdt(id_joueur, id_equipe);
        }

        public static List<Transfert> RechercherToutesLesOffresDeTransfertRecuesParLEquipe(int id_equipe)
        {
            return Transfert_DAO.RechercherToutesLesOffresDeTransfertRecuesParLEquipe(id_equipe);
        }

        public static List<Transfert> RechercherToutesLesOffresDeTransfertEnvoyeesParLEquipe(int id_equipe)
        {
            return Transfert_DAO.RechercherToutesLesOffresDeTransfertEnvoyeesParLEquipe(id_equipe);
        }

        public static Transfert RechercheObjetTransfertById(int id)
        {
            return Transfert_DAO.RechercheObjetTransfertById(id);
        }

        /// <summary>
        /// Accepts an offer for the user and then clears its response deadlines, both those keyed
        /// by the transfer id and those keyed by the player id.
        /// </summary>
        public static void AccepterTransfertUser(int id_transfert)
        {
            // récupération de la désignation de transfert
            Transfert tr = Transfert_DAO.RechercheObjetTransfertById(id_transfert);
            // tr is used without a null check, so an unknown id throws here; unlike the other
            // entry points this method has no catch.
            Joueur joueur = Joueurs_SVC.RechercherJoueurParId(tr.Id_Joueur);
            AccepterTransfert(tr, joueur);

            // on supprime les evenements liés à ce contrat de transfert
            Evenement.supprimerEvenementsParArgIdEtFonction("limite_reponse_transfert", id_transfert);
            // Deadline events may carry the player id in the second argument, so both lookups are
            // needed to remove every pending "limite_reponse_transfert" event.
            Evenement.supprimerEvenementsParArgId2EtFonction("limite_reponse_transfert", tr.Id_Joueur);
        }

        /// <summary>
        /// Refusal removes the deadline event and the proposal mail before the transfer row, so no
        /// event can fire for a transfer that no longer exists.
        /// </summary>
        public static void RefuserTransfertUser(int id_transfert)
        {
            try
            {
                // on supprime les evenements liés à ce contrat de transfert
                Evenement.supprimerEvenementsParArgIdEtFonction("limite_reponse_transfert", id_transfert);

                // on remet au corbeille l'email de propose de transfert pour l'equipe qui envoie
                Messagerie_SVC.SupprimerEmailsParType(5005, id_transfert.ToString());

                // Deleted last: if an earlier step throws, the transfer row survives and the
                // failure is only logged.
                Transfert_DAO.SupprimerTransfertParId(id_transfert);
            }
            catch (Exception exc)
            {
                Monitoring.Exception(exc, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod("RefuserTransfertUser"), Partie_Memoire.DateActuelle);
            }
        }

        /// <summary>
        /// Accepte is forced to 1 on entry, so the check below always takes the first branch and
        /// the final-deletion branch never runs from here.
        /// </summary>
        public static void AccepterTransfert(Transfert ts, Joueur _joueur)
        {
            try
            {
                ts.Accepte = 1;

                if (ts.Accepte < 3)
                {
                    // The accepted state is persisted before mails or events, so anything reading
                    // the transfer afterwards sees Accepte = 1.
                    Transfert_DAO.UpdateInsertObjetTransfert(ts);

                    // s'il vient de l'équipe qui a le joueur
                    if (ts.Idt_Emission == Partie_Memoire.Equipe_id)
                    {
                        // on supprime les eventuelles dates limites d'envois de lettre d'offre de ce joueur
                        Evenement.supprimerEvenementsParArgIdEtFonction("fin_envoi_offres_transfert", ts.Id_Joueur);

                        //12 jours pour la reponse aux offres
                        DateTime dt = Partie_Memoire.DateActuelle.AddDays(12);
                        // The event deadline is twelve game days after the current date; for
                        // example a date of 1 March gives 13 March. It is keyed on the player id
                        // and the receiving team.
                        Evenements_SVC.AjouterEvenement(0, dt.Day, dt.Month, dt.Year, new FinEnvoiOffresTransfert(), ts.Id_Joueur, ts.Idt_Reception, 0, 0, 0, 0, 0, 0, 0, "");

                        string entetemail = Localisation.GetStringFromResources("TITRE_DIRIGEANT");
                        string message = Localisation.GetStringFromResources("MESSAGE_OFFRE_ACHAT_ACCEPTE");
                        Messagerie_SVC.envoyerEmail(Partie_Memoire.DateActuelle, entetemail, message, (int)TypeMessages.MessageEmail.LettreTransfertEntrant, _joueur.EtatCivil.IdJoueur, ts.Idt_Reception, 0, 0, 0, 0, 0, 0, 0);
                    }
                    // s'il a recu l'offre
                    else
                    {
                        // When the offer was received rather than sent by the user's team,
                        // acceptance is handled by sending the offer onward instead of mailing.
                        GestionContrats.EnvoyerOffreTransfert(ts);
                    }
                }
                else
                {
                    // s'il a accepte le transfert
                    if (ts.Idt_Emission == Partie_Memoire.Equipe_id)
                    {
                        string entetemail = Localisation.GetStringFromResources("TITRE_DIRIGEANT");
                        string message = Localisation.GetStringFromResources("MESSAGE_OFFRE_ACHAT_FIN");
                        Messagerie_SVC.envoyerEmail(Partie_Memoire.DateActuelle, entetemail, message, (int)TypeMessages.MessageEmail.LettreTransfertSortant, _joueur.EtatCivil.IdJoueur, ts.Idt_Reception, 0, 0, 0, 0, 0, 0, 0);
                    }

                    // on le supprime
                    Transfert_DAO.SupprimerTransfertParId(ts.Id);
                }
            }
            catch (Exception exc)
            {
                Monitoring.Exception(exc, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod("AccepterTransfert"), Partie_Memoire.DateActuelle);
            }
        }

        /// <summary>
        /// Called when the offer window for a player ends: purges the bids for that player at his
        /// team and the contracts the bidders sent him, then notifies the team. connev is not used here.
        /// </summary>
        public static void DateButoireTransfert(int id_joueur, int idt, SQLiteConnection connev)
        {
            try
            {
                // The bidding clubs' pending contracts end with their bids, as when an offer is withdrawn.
                foreach (Transfert offre in Transfert_DAO.RechercherToutesLesOffresDeTransfertRecuesParLEquipe(idt))
                    if (offre.Id_Joueur == id_joueur)
                        Contrats_SVC.AnnulerUneOffreDeContratAUnJoueur(id_joueur, offre.Idt_Emission);
                // on supprime toutes les offres disponibles pour ce joueur dans la base
                Transfert_DAO.DeleteTranfertByIdJIdtEnCours(id_joueur, idt);
                // on supprime tous les contrats pendings associés au transfert (si tous les transferts sont fini et qu'il n'as pas choisit de contrat
                Contrats_SVC.supprimerContratsPendingsJoueurEquipe(id_joueur, idt);

                string entetemail = Localisation.GetStringFromResources("TITRE_DIRIGEANT");
                string message = Localisation.GetStringFromResources("MESSAGE_OFFRE_ACHAT_FIN");
                Messagerie_SVC.envoyerEmail(Partie_Memoire.DateActuelle, entetemail, message, (int)TypeMessages.MessageEmail.FinOffreTransfertEchuTempsEquipe, id_joueur, idt, 0, 0, 0, 0, 0, 0, 0);
            }
            catch (Exception exc)
            {
                Monitoring.Exception(exc, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod("DateButoireTransfert"), Partie_Memoire.DateActuelle);
            }
        }

        /// <summary>
        /// Fires when the reply deadline for one transfer passes; a mail is sent only if the
        /// transfer was still unanswered (Accepte == 0).
        /// </summary>
        public static void DateButoireReponseTransfert(int id_transfert, int idj, int idt, SQLiteConnection connev)
        {
            try
            {
                // A missing transfer makes tr null and the accesses below throw; the catch logs it
                // and nothing is deleted.
                Transfert tr = Transfert_DAO.RechercheObjetTransfertById(id_transfert);
                // si le transfert n'a pas ete accepte on envoi un mail pour expliquer que le transfert est finis
                if (tr.Accepte == 0)
                {
                    string entetemail = Localisation.GetStringFromResources("TITRE_DIRIGEANT");
                    string message = Localisation.GetStringFromResources("MESSAGE_OFFRE_ACHAT_FIN");
                    Messagerie_SVC.envoyerEmail(Partie_Memoire.DateActuelle, entetemail, message, (int)TypeMessages.MessageEmail.FinOffreTransfertEchuTempsJoueur, idj, idt, 0, 0, 0, 0, 0, 0, 0);
                }

                // on supprime les evenements liés à ce contrat de transfert
                Evenement.supprimerEvenementsParArgIdEtFonction("limite_reponse_transfert", tr.Id);
                // The transfer is deleted whatever its Accepte state, including one already
                // accepted.
                Transfert_DAO.SupprimerTransfertParId(tr.Id);
            }
            catch (Exception exc)
            {
                Monitoring.Exception(exc, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod("DateButoireReponseTransfert"), Partie_Memoire.DateActuelle);
            }
        }

        public static void UpdateObjetTransfert(Transfert ts)
        {
            Transfert_DAO.UpdateInsertObjetTransfert(ts);
        }

        public static void SupprimerToutesLesOffres(int id_joueur, int id_equipe)
        {
            Transfert_DAO.DeleteTranfertByIdJIdtEnCours(id_joueur, id_equipe);
        }

        public static void SupprimerTransfertParId(int id_transfert)
        {
            Transfert_DAO.SupprimerTransfertParId(id_transfert);
        }

        /// <summary>
        /// Cancels the in-progress offer that id_equipe sent for player idj; does nothing when no
        /// such offer exists.
        /// </summary>
        public static void AnnulerUneOffreDeTransfert(int idj, int id_equipe)
        {
            // on annule le transfert en cours
            try
            {
                // les offres qu'il a recu
                Transfert tms = Transfert_SVC.RechercherTransfertEnCoursParIdJoueurEtEmisEquipe(idj, id_equipe);
                if (tms != null)
                {
                    // on traite l'offre envoyee s'il y en a une pour le transfert
                    Contrats_SVC.supprimerContratsPendingsJoueurEquipe(idj, id_equipe);
                    // Contract-sending deadlines are removed for the player as a whole, not only
                    // for this team.
                    Evenement.supprimerEvenementsParArgIdEtFonction("limite_envoi_contrat", idj);

                    // S'il ne reste plus de contrat pendings on supprime la limite et les evt
                    if (Contrats_SVC.rechercherContratsPendingsJoueur(idj).Count == 0)
                        Evenement.supprimerEvenementsParArgIdEtFonction("choisir_contrat", idj);

                    // on supprime le transfert en cours
                    Transfert_SVC.SupprimerTransfertParId(tms.Id);
                    // on supprime toutes les offres envoyees pour ce joueur de la part de cette equipe
                    Transfert_SVC.SupprimerToutesLesOffres(idj, id_equipe);

                    // The choice event is matched on both the transfer id and the player id, so
                    // the transfer id must be read from tms before the row is deleted.
                    Evenement.supprimerEvenementsParArgIdEtArgId2EtFonction("choisir_transfert", tms.Id, idj);
                    // on supprime les eventuelles dates limites d'envois de lettre d'offre de ce joueur
                    Evenement.supprimerEvenementsParArgIdEtFonction("fin_envoi_offres_transfert", idj);
                }
            }
            catch (Exception exc)
            {
                Monitoring.Exception(exc, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod("AnnulerUneOffreDeTransfert"), Partie_Memoire.DateActuelle);
            }
        }
    }
}
