/*
 * Creates the first contract for a drafted player. When a player id is set on the pick, it
 * releases him through Contrats_SVC and sets his status to free agent. It then builds either a
 * rookie scale contract for the first round or a one-year new-player contract for any other round.
 * The contract is persisted, passed to DebutFinissantJoueur, and the player's signature notes are
 * updated. Failures are logged to Monitoring with the game date and are not rethrown.
 */
using System;
using LibBDD;
using LibDAO.Competitions.Clubs;
using LibMETIER.Calendrier;
using LibMETIER.Classements;
using LibMEMOIRE.Partie;
using LibSVC.Calendriers;
using LibSVC.Classements;
using LibTRANSVERSE.Helper;
using LibMETIER.Competitions.Clubs;
using LibSVC.Contrats;
using LibMETIER.Contrats;
using LibMETIER.Contrats.ContratsNBA;

namespace LibSVC.Competitions.Clubs
{
    public class Nba_SVC
    {
        /// <summary>
        /// Class name placed before the method name in Monitoring log entries.
        /// </summary>
        public const string nomClasse = "Nba_SVC";

        /// <summary>
        /// Envoie automatiquement un contrat au joueur drafté.
        /// </summary>
        public static void EnvoyerContratAuJoueurDrafte(DraftPick dYN_draft_pick)
        {
            try
            {
                // A pick with a zero or negative player id creates nothing.
                if (dYN_draft_pick.joueur_choisi > 0)
                {
                    // The release and the free-agent status update run before either contract is
                    // built, whatever the round.
                    Contrats_SVC.LibererJoueur(dYN_draft_pick.joueur_choisi);
                    Joueurs.Joueurs_SVC.UpdateStatutJoueur(Joueurs.Joueurs_SVC.RechercherJoueurParId(dYN_draft_pick.joueur_choisi), (byte)Joueurs_Disponibilite_Libelle.FreeAgent);
                    if (dYN_draft_pick.tour == 1)
                    {
                        Contrat_Rookie_scale contrat = new Contrat_Rookie_scale();
                        contrat.Id_joueur = dYN_draft_pick.joueur_choisi;
                        contrat.Id_equipe = dYN_draft_pick.idt;
                        contrat.Accepte = 0;
                        // A first-round salary is looked up from the DAO by draft position, and
                        // the contract runs two years from the current game date.
                        contrat.SalaireAnnuel = NBA_DAO.RechercherSalairePremierTourDraft(dYN_draft_pick.position, 1);
                        contrat.DateDebutContrat = Partie_Memoire.DateActuelle;
                        contrat.DateEmissionContrat = Partie_Memoire.DateActuelle;
                        contrat.DateFinContrat = Partie_Memoire.DateActuelle.AddYears(2);
                        contrat.Promesse = 0;
                        contrat.Responsabilite = 6;
                        contrat.Statut = (byte)Contrats_Statut.Draft;
                        contrat.Prime = 0;
                        contrat.Victoire_championnat = 0;
                        contrat.Augmentation_annuelle = 0f;
                        Contrats_SVC.PersistContratJoueur(contrat);
                        // Both branches persist the contract first, then hand the same object to
                        // DebutFinissantJoueur.
                        Contrats_SVC.DebutFinissantJoueur(contrat);
                    }
                    else
                    {
                        Contrat_Normal_NouveauJoueur contrat = new Contrat_Normal_NouveauJoueur();
                        contrat.Id_joueur = dYN_draft_pick.joueur_choisi;
                        contrat.Id_equipe = dYN_draft_pick.idt;
                        contrat.Accepte = 0;
                        contrat.TypeContrat = 31;
                        contrat.TypeException = (byte)ContratJoueur.TypeExceptionJoueur.Normal;
                        // Other rounds get a random salary in whole thousands on a one-year term.
                        // For example, a draw of 950 gives 950000.
                        contrat.SalaireAnnuel = Partie_Memoire.random.Next(800, 1250) * 1000;
                        contrat.DateDebutContrat = Partie_Memoire.DateActuelle;
                        contrat.DateEmissionContrat = Partie_Memoire.DateActuelle;
                        contrat.DateFinContrat = Partie_Memoire.DateActuelle.AddYears(1);
                        contrat.Promesse = 0;
                        contrat.Responsabilite = 6;
                        contrat.Statut = (byte)Contrats_Statut.Draft;
                        contrat.Prime = 0;
                        contrat.Victoire_championnat = 0;
                        contrat.Augmentation_annuelle = 0f;
                        Contrats_SVC.PersistContratJoueur(contrat);
                        Contrats_SVC.DebutFinissantJoueur(contrat);
                    }

                    Joueurs.AfficherNotes_SVC.UpdateSignature(dYN_draft_pick.joueur_choisi);
                }                
            }
            catch (Exception e)
            {
                // Any error, including one from the persistence calls, skips the remaining steps
                // and is only logged.
                Monitoring.Exception(e, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod("EnvoyerContratAuJoueurDrafte"),Partie_Memoire.DateActuelle);
            }
        }
    }
}
