/*
 * Player loans over the Pret_DAO store: lookups, offer edits, and the steps that start, end,
 * expire, accept or refuse a loan. Starting a loan splits the player's running contract into a
 * closed one, one with the borrowing team up to the loan's date, and one with the lending team
 * from that date to the old end. The Accepte value on a loan goes 0 while it is an offer, 1 when
 * DebutPret starts it and 2 when FinPret ends it. Each step also writes league news, mails for the
 * human manager's club and cleanup of "limite_reponse_pret" events.
 */
using LibCONSTANTES.Contrats;
using LibDAO.Contrats;
using LibLOCA;
using LibMEMOIRE.Partie;
using LibMETIER.Contrats;
using LibMETIER.Equipes.Clubs;
using LibMETIER.Joueurs;
using LibSVC.Competitions;
using LibSVC.Design;
using LibSVC.Evenements;
using LibSVC.Equipes;
using LibSVC.Joueurs;
using LibSVC.Messageries;
using LibTRANSVERSE.Helper;
using System;
using System.Collections.Generic;

namespace LibSVC.Contrats
{
    public class Pret_SVC
    {
        #region Attributs
        /// <summary>
        /// Prefix for Monitoring entries, giving "Pret_SVC &gt; method name".
        /// </summary>
        private const string nomClasse = "Pret_SVC";
        #endregion

        #region Methodes

        public static Pret RecherchePropositionPretFaitParEquipe(int id_joueur, int id_equipe)
        {
            return Pret_DAO.RecherchePropositionPretFaitParEquipe(id_joueur, id_equipe);
        }
        public static Pret RecherchePropositionPretRecueParEquipe(int id_joueur, int id_equipe)
        {
            return Pret_DAO.RecherchePropositionPretRecueParEquipe(id_joueur, id_equipe);
        }

        /// <summary>
        /// IdtReception of the running loan is read as the lending team; no running loan makes the
        /// lookup null and this throws.
        /// </summary>
        public static int GetEquipeQuiPrete(int id_joueur)
        {
            return Pret_DAO.RecherchePretEnCours(id_joueur).IdtReception;
        }

        public static Pret RechercherPretDuJoueur(int id_joueur)
        {
            return Pret_DAO.RecherchePretEnCours(id_joueur);
        }

        public static List<Pret> RechercherToutesLesOffresDePretRecues(int id_equipe)
        {
            return Pret_DAO.RechercherToutesLesOffresDePretRecues(id_equipe);
        }

        public static List<Pret> RechercherToutesLesOffresDePretEnvoyees(int id_equipe)
        {
            return Pret_DAO.RechercherToutesLesOffresDePretEnvoyees(id_equipe);
        }

        /// <summary>
        /// True only when a running loan links this player and this team.
        /// </summary>
        public static bool IsJoueurPrete(int id_equipe, int id_joueur)
        {
            if (Pret_DAO.RecherchePretEnCours(id_joueur, id_equipe) == null)
                return false;
            else
                return true;
        }

        public static void InsertOrUpdate(Pret t)
        {
            Pret_DAO.InsertOrupdate(t);
        }

        public static void SupprimerToutesLesOffres(int idj, int idt)
        {
            Pret_DAO.DeleteAllPretExceptAncienByIdJoueur(idj, idt);
        }

        public static void SupprimerPretParId(int id_pret)
        {
            Pret_DAO.SupprimerPret(id_pret);
        }

        /// <summary>
        /// Only the loan's status is written here; contracts and team membership are not changed by
        /// this method. Exceptions are logged and not rethrown.
        /// </summary>
        public static void FinPret(int idj)
        {           
                try
                {
                    Joueur joueur = Joueurs_SVC.RechercherJoueurParId(idj);

                    Pret pret = Pret_DAO.RecherchePretEnCours(idj);
                    // Status 2 marks the loan as finished.
                    pret.Accepte = 2;
                    Pret_DAO.InsertOrupdate(pret);

                    // News goes to the league of the lending team, with key 13 plus the sex
                    // suffix.
                    int idt = pret.IdtReception;
                    string sexe = Design_SVC.RechercherStringSexe(joueur.EtatCivil.Sexe);
                    EquipeClub _equipeReception = EquipesClubs_SVC.RechercherEquipeParId(idt);
                    string texteInfoBarre = Localisation.GetStringFromResources("INFO_LIGUE_TITRE_13" + sexe)
                        .Replace("#j1", joueur.EtatCivil.NomCourt)
                        .Replace("#t1", _equipeReception.NomCourtEquipe);                                

                    InformationsChampionnat_SVC.envoyerInformationLigue(Partie_Memoire.DateActuelle, EquipesClubs_SVC.RechercherChampionnatIdFromEquipe(idt), texteInfoBarre, 13, idj, idt, 0, 0, 0, 0, 0, 0, 0, String.Empty);

                    // Mails the human manager only when the player's recorded team is the one he
                    // runs.
                    if (Partie_Memoire.Equipe_id == joueur.EtatCivil.IdEquipe)                    
                    {
                        string titre = Localisation.GetStringFromResources("TITRE_DIRIGEANT");
                        string contenu = Localisation.GetStringFromResources("MESSAGE_FIN_PRET");

                        Messagerie_SVC.envoyerEmail(Partie_Memoire.DateActuelle, titre, contenu, 38, idj, 0, 0, 0, 0, 0, 0, 0, 0);                                              
                    }                  

                }
                catch (Exception ex)
                {
                    Monitoring.Exception(ex, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod(), Partie_Memoire.DateActuelle);
                }            
        }

        /// <summary>
        /// Exceptions are logged, not rethrown, so steps saved before a failure stay saved. A
        /// contract that is not a ContratJoueurSimple fails the cast and stops the whole loan here.
        /// </summary>
        public static void DebutPret(int idj, int idt, LibMETIER.Contrats.Pret ps, Joueur _joueur)
        {
            try
            {
                ContratJoueurSimple contratJoueurSimple = (ContratJoueurSimple)Contrats_SVC.RechercherContratJoueurEnCours(idj);
                EtatJoueurs_SVC.GererLaSatisfactionDuJoueurQuiQuitteSonEquipe(_joueur, EquipesClubs_SVC.RechercherEquipeParId(_joueur.EtatCivil.IdEquipe));
                // Before the loan's contracts are written, so that it closes the contract he leaves.
                Contrats_SVC.LibererJoueur(idj);

                // Return contract with the lending team: from ps.Date to the old end date. It must
                // be built before the old end date is overwritten two lines below.
                Contrats_SVC.PersistContratJoueur(new ContratJoueurSimple(idj, ps.IdtReception, 0, ps.Date, contratJoueurSimple.DateFinContrat, contratJoueurSimple.Salaire, contratJoueurSimple.Voiture, contratJoueurSimple.Logement, contratJoueurSimple.Statut, contratJoueurSimple.Responsabilite, contratJoueurSimple.Promesse, (byte)1, Partie_Memoire.DateActuelle, contratJoueurSimple.Prime, contratJoueurSimple.Victoire_championnat, contratJoueurSimple.Victoire_coupe, contratJoueurSimple.Clause_liberatoire, contratJoueurSimple.Liberation_non_qualification_europe, contratJoueurSimple.Liberation_relegation, contratJoueurSimple.Augmentation_annuelle, contratJoueurSimple.TypeContrat));

                // The old contract is closed today and set to status 4.
                contratJoueurSimple.DateFinContrat = Partie_Memoire.DateActuelle;
                contratJoueurSimple.Accepte = (byte)4;

                Contrats_SVC.PersistContratJoueur(contratJoueurSimple);

                // Loan contract with the borrowing team: from today to ps.Date. With an old end in
                // 2030 and ps.Date a year ahead, the player holds today→ps.Date here, then
                // ps.Date→2030 back at the lender.
                Contrats_SVC.PersistContratJoueur(new ContratJoueurSimple(idj, ps.IdtEmission, 0, Partie_Memoire.DateActuelle, ps.Date, contratJoueurSimple.Salaire, contratJoueurSimple.Voiture, contratJoueurSimple.Logement, contratJoueurSimple.Statut, contratJoueurSimple.Responsabilite, contratJoueurSimple.Promesse, (byte)0, Partie_Memoire.DateActuelle, contratJoueurSimple.Prime, contratJoueurSimple.Victoire_championnat, contratJoueurSimple.Victoire_coupe, contratJoueurSimple.Clause_liberatoire, contratJoueurSimple.Liberation_non_qualification_europe, contratJoueurSimple.Liberation_relegation, contratJoueurSimple.Augmentation_annuelle, (byte)1));

                // idt is the team the player joins; callers in this class pass IdtEmission, the
                // same team used for the squad.
                EquipeClub _equipe = EquipesClubs_SVC.RechercherEquipeParId(idt);
                EquipesClubs_SVC.AssignerUnNumeroAuJoueur(_equipe, _joueur);
                Joueurs_SVC.AjouterJoueurDansEquipe(ps.IdtEmission, _joueur);
                Joueurs_SVC.UpdateTeamId(_joueur, idt);
                EtatJoueurs_SVC.GererLaSatisfactionDuJoueurQuiArriveDansUneNouvelleEquipe(_joueur, _equipe);

                string sexe = Design_SVC.RechercherStringSexe(_joueur.EtatCivil.Sexe);
                string texteInfoBarre = Localisation.GetStringFromResources("INFO_LIGUE_TITRE_12" + sexe)
                    .Replace("#j1", _joueur.EtatCivil.NomCourt)
                    .Replace("#t1", _equipe.NomCourtEquipe);

                InformationsChampionnat_SVC.envoyerInformationLigue(Partie_Memoire.DateActuelle, EquipesClubs_SVC.RechercherChampionnatIdFromEquipe(idt), texteInfoBarre, 12, idj, idt, 0, 0, 0, 0, 0, 0, 0, String.Empty);

                // Status 1 marks the loan as running, saved after the contracts and the team
                // change.
                ps.Accepte = 1;
                Pret_DAO.InsertOrupdate(ps);

                // Mail to the manager of the borrowing team.
                if (Partie_Memoire.Equipe_id == idt)
                {
                    string titre = Localisation.GetStringFromResources("TITRE_DIRIGEANT");
                    string contenu = Localisation.GetStringFromResources("MESSAGE_DEBUT_PRET")
                        .Replace("#j1", _joueur.EtatCivil.NomComplet);
                    Messagerie_SVC.envoyerEmail(Partie_Memoire.DateActuelle, titre, contenu, 37, idj, ps.IdtReception, 0, 0, 0, 0, 0, 0, 0);
                }
                // Mail to the manager of the lending team, with a sex-specific text.
                if (ps.IdtReception == Partie_Memoire.Equipe_id)
                {
                    string titre = Localisation.GetStringFromResources("TITRE_DIRIGEANT");
                    string contenu = Localisation.GetStringFromResources("MESSAGE_TITRE_DEBUT_PRET" + sexe)
                        .Replace("#j1", _joueur.EtatCivil.NomComplet);
                    Messagerie_SVC.envoyerEmail(Partie_Memoire.DateActuelle, titre, contenu, 51, ps.Id_Joueur, ps.IdtEmission, 0, 0, 0, 0, 0, 0, 0);
                }

                AfficherNotes_SVC.UpdateSignature(_joueur.EtatCivil.IdJoueur);
            }
            catch (System.Exception ex)
            {
                Monitoring.Exception(ex, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod(), Partie_Memoire.DateActuelle);
            }

        }

        /// <summary>
        /// Runs at the reply deadline of an offer. The offer is deleted whatever its status, and
        /// the mail goes out only if it was still unanswered.
        /// </summary>
        public static void DateButoireReponsePret(int id_pret, int idj, int idt)
        {
            try
            {
                Pret pret = Pret_DAO.RecherchePretById(id_pret);

                if (pret.Accepte == 0)
                {
                    string titre = Localisation.GetStringFromResources("TITRE_DIRIGEANT");
                    string contenu = Localisation.GetStringFromResources("MESSAGE_OFFRE_ACHAT_FIN");
                    Messagerie_SVC.envoyerEmail(Partie_Memoire.DateActuelle, titre, contenu, 48, idj, idt, 0, 0, 0, 0, 0, 0, 0);
                }

                // Events are removed before the loan so none points to a deleted row.
                Evenement.supprimerEvenementsParArgIdEtFonction("limite_reponse_pret", pret.Id);
                Pret_DAO.SupprimerPret(pret.Id);
            }
            catch (Exception ex)
            {
                Monitoring.Exception(ex, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod(), Partie_Memoire.DateActuelle);
            }
        }

        /// <summary>
        /// Accepting makes the offering team (IdtEmission) the player's team. DebutPret swallows
        /// its own errors, so the event cleanup below runs even if the loan failed to start.
        /// </summary>
        public static void AccepterPretUser(int id_pret)
        {
            Pret offre = Pret_DAO.RecherchePretById(id_pret);

            DebutPret(offre.Id_Joueur, offre.IdtEmission, offre, Joueurs_SVC.RechercherJoueurParId(offre.Id_Joueur));

            // Removes the deadline event of this loan, then every deadline event whose second
            // argument is this player, clearing his other pending offers' timers.
            Evenement.supprimerEvenementsParArgIdEtFonction("limite_reponse_pret", id_pret);
            Evenement.supprimerEvenementsParArgId2EtFonction("limite_reponse_pret", offre.Id_Joueur);
        }

        /// <summary>
        /// Finds the offer by player and offering team. There is no try block, so a missing offer
        /// throws to the caller.
        /// </summary>
        public static void AccepterPretUser(int idj, int idt)
        {
            Pret offre = Pret_DAO.RecherchePropositionPretFaitParEquipe(idj, idt);

            DebutPret(offre.Id_Joueur, offre.IdtEmission, offre, Joueurs_SVC.RechercherJoueurParId(offre.Id_Joueur));

            Evenement.supprimerEvenementsParArgIdEtFonction("limite_reponse_pret", offre.Id);
            Evenement.supprimerEvenementsParArgId2EtFonction("limite_reponse_pret", offre.Id_Joueur);
        }

        /// <summary>
        /// Removes the deadline event, then the type 5004 mails keyed by the loan id as text, then
        /// the offer itself; no contract or team is touched.
        /// </summary>
        public static void RefuserPretUser(int id_pret)
        {
            Evenement.supprimerEvenementsParArgIdEtFonction("limite_reponse_pret", id_pret);

            #region Mails

            Messagerie_SVC.SupprimerEmailsParType(5004, id_pret.ToString());

            #endregion

            Pret_DAO.SupprimerPret(id_pret);
        }
        #endregion Methodes
    }
}
