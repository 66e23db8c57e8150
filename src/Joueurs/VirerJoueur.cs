/*
 * Handles dismissing a player. PrixLicencier computes the severance as 60% of the salary still
 * owed for the whole remaining 31-day months of the current contract. It returns 0 when there is
 * no contract, when the contract is with another team, or when an error occurs. LicencierJoueur
 * records an achievement, releases the player from his contract, updates his satisfaction on
 * leaving the team, and books the given price as a negative transaction for the team.
 */
using LibMEMOIRE.Partie;
using LibSVC.Contrats;
using LibSVC.Equipes;
using LibSVC.Equipes.Clubs;
using LibTRANSVERSE.Helper;
using System;

namespace LibSVC.Joueurs
{
    public class VirerJoueur
    {
        const string nomClasse = "VirerJoueur";

        public static int PrixLicencier( int idj, int idt )
        {
            int indemniteDuJoueur = 0;
            try
            {
                LibMETIER.Contrats.ContratJoueur contratJoueurActuel = Contrats_SVC.RechercherContratJoueurEnCours(idj);

                // Severance is owed only when the player's current contract is with the team
                // asking.
                if( contratJoueurActuel != null && contratJoueurActuel.Id_equipe == idt)
                {
                    int salaire = contratJoueurActuel.Salaire;
                    TimeSpan dureeRestante = contratJoueurActuel.DateFinContrat - Partie_Memoire.DateActuelle;
                    // Only whole 31-day months count. For example, 100 days left gives floor(3.22)
                    // = 3 months. At a salary of 2000, that is 6000 remaining, and the severance
                    // is 0.6 × 6000 = 3600.
                    double nbMois = Math.Floor(dureeRestante.Days / 31.0);

                    int salaireRestant = Convert.ToInt32(nbMois) * salaire;
                    indemniteDuJoueur = Convert.ToInt32(0.6 * salaireRestant);
                }
            } //try
            catch( Exception e )
            {
                Monitoring.Exception( e, "VirerJoueur > " + MethodInfoHelper.GetCurrentMethod( "PrixLicencier" ), Partie_Memoire.DateActuelle);
            } //catch

            return indemniteDuJoueur;
        }


        public static void LicencierJoueur(  int id_joueur, int id_team, int prix   )
        {
            try
            {
                // The steps run in order inside one try. If one step throws, the later steps,
                // including the bank transaction, are skipped and the error is logged.
                Achievements.Achievements_SVC.AjouterAchievment( "FIRE_PLAYER" );
                LibMETIER.Joueurs.Joueur joueur = Joueurs_SVC.RechercherJoueurParId(id_joueur);
                Contrats_SVC.LibererJoueur( joueur, true );
                EtatJoueurs_SVC.GererLaSatisfactionDuJoueurQuiQuitteSonEquipe(joueur, Equipes_SVC.RechercherEquipeParId(id_team));
                // The price is booked as a negative amount on the dismissing team's account, at
                // the current game date.
                Equipes.Clubs.Banque_SVC.addTransaction(id_team, 11, Partie_Memoire.DateActuelle, -prix, false, 0, 0); //indemnité de licenciement
            } //try
            catch( Exception e )
            {
                Monitoring.Exception( e, "VirerJoueur > " + MethodInfoHelper.GetCurrentMethod( "LicencierJoueur" ), Partie_Memoire.DateActuelle);
            } //catch
        }
    }
}
