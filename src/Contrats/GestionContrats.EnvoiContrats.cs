/*
 * Builds player contract offers, stores them through Contrats_SVC.PersistContratJoueur, and for
 * the public senders follows up with events and messages. Terms come from the previous contract,
 * the player's rating against competition thresholds, the team payroll and draws from the single
 * generator in Partie_Memoire.random. The NBA builders look up an NBA exception from the proposed
 * salary, let it adjust the salary with VerifSalaire, and pull it back under SALARY_CAP or give up
 * with null. Send_Contrat_NBA picks a builder by rating and previous contract type, then records
 * the player on the BesoinJoueurEquipe and schedules a ChoisirContrat event. Each method catches
 * exceptions, reports them to Monitoring and does not rethrow.
 */
using System;
using System.Collections.Generic;
using LibSVC.Evenements;

namespace LibSVC.Contrats
{
    /// <summary>
    /// Gère les contrats
    /// </summary>
    public partial class GestionContrats
    {
        #region Contrats NBA

        /// <summary>
        /// Crée un contrat Rose Rule
        /// </summary>
        /// <param name="ancien_contrat"></param>
        /// <returns></returns>
        private static LibMETIER.Contrats.ContratJoueur cr_NBA_contratRoseRule(LibMETIER.Contrats.ContratsNBA.ContratJoueurNBA ancien_contrat, int masseSalarialeEquipe)
        {
            // Created before the try so the final return still has an object if a later step
            // throws; in that case the caller gets a partly filled contract that was never
            // persisted, not null.
            LibMETIER.Contrats.ContratsNBA.Contrat_RoseRule contrat = new LibMETIER.Contrats.ContratsNBA.Contrat_RoseRule();
            try
            {
                // Draws come from the game-wide generator, so every call here advances the same
                // random sequence as the rest of the game.
                System.Random random = LibMEMOIRE.Partie.Partie_Memoire.random;
                contrat.Id_equipe = ancien_contrat.Id_equipe;
                contrat.Id_joueur = ancien_contrat.Id_joueur;
                contrat.Accepte = 2;
                // The offer starts at 30% of SALARY_CAP; with a cap of 100,000,000 that is
                // 30,000,000 before the exception check. Convert.ToInt32 rounds the double to the
                // nearest integer.
                contrat.SalaireAnnuel = Convert.ToInt32(0.3 * LibCONSTANTES.Competitions.Clubs.NBA_CONSTANTES.SALARY_CAP);
                contrat.TypeContrat = 33;

                // TypeException is stored as the fixed value 20 whatever exception the lookup
                // below returns; that lookup only drives the salary, duration and raise bounds.
                contrat.TypeException = 20;
                LibMETIER.Contrats.ExceptionNBA.ExceptionNBA exception_nba = ContratNBA_SVC.RechercheExceptionByConstante(contrat.SalaireAnnuel, ancien_contrat);
                // The exception is chosen from the starting salary and the old contract, and
                // VerifSalaire may then move the salary using the shared random generator.
                contrat.SalaireAnnuel = exception_nba.VerifSalaire(contrat.SalaireAnnuel, random);
                // Only an exception whose TypeException is 1 is held to the cap. Example: cap 100,
                // payroll 80, salary 30 gives 110 >= 100, so the salary drops to the room left,
                // 20, and is checked again.
                if ((exception_nba.TypeException == 1) && ((masseSalarialeEquipe + contrat.SalaireAnnuel) >= LibCONSTANTES.Competitions.Clubs.NBA_CONSTANTES.SALARY_CAP))
                {
                    contrat.SalaireAnnuel = Convert.ToInt32(LibCONSTANTES.Competitions.Clubs.NBA_CONSTANTES.SALARY_CAP - masseSalarialeEquipe);
                    contrat.SalaireAnnuel = exception_nba.VerifSalaire(contrat.SalaireAnnuel, random);

                    // The test uses >=, so in the example 80 + 20 = 100 still fails unless
                    // VerifSalaire lowered the salary below the room left. A result of zero or
                    // less fails too.
                    if ((contrat.SalaireAnnuel <= 0) || ((masseSalarialeEquipe + contrat.SalaireAnnuel) >= LibCONSTANTES.Competitions.Clubs.NBA_CONSTANTES.SALARY_CAP))
                    {
                        // Leaves before anything is persisted, so no contract is saved on this
                        // path.
                        return null;
                    }
                }

                // Runs from 2 August of the current year Y to 1 July of year Y + Duree_max; with
                // Duree_max 3 it ends on 1 July of Y + 3.
                contrat.DateDebutContrat = new DateTime(LibMEMOIRE.Partie.Partie_Memoire.DateActuelle.Year, 8, 2);
                contrat.DateEmissionContrat = LibMEMOIRE.Partie.Partie_Memoire.DateActuelle;
                contrat.DateFinContrat = new DateTime(LibMEMOIRE.Partie.Partie_Memoire.DateActuelle.AddYears(exception_nba.Duree_max).Year, 7, 1);

                contrat.Statut = 0;
                contrat.Responsabilite = 1;
                contrat.Promesse = 5;
                // Bounds are scaled by 10 so Next can draw in tenths, and the upper bound is
                // exclusive. With min 1.0 and max 2.5, Next(10, 25) gives 10 to 24, so the raise
                // is 1.0 to 2.4. The cast to float happens before the division, so tenths are
                // kept.
                contrat.Augmentation_annuelle = (float) random.Next((int) (exception_nba.Augmentation_min * 10), (int) (exception_nba.Augmentation_max * 10)) / 10;
                // The bonus is drawn in [0, old bonus). An old bonus of 0 gives Next(0, 0), which
                // returns 0. A negative one makes Next throw, which ends in the catch.
                contrat.Prime = random.Next(0, ancien_contrat.Prime);
                contrat.Victoire_championnat = ancien_contrat.Victoire_championnat;

                // Reached only when every earlier step succeeded, so a contract is stored only
                // once it is complete.
                Contrats_SVC.PersistContratJoueur(contrat);
            }
            catch (Exception ex)
            {
                // Logged with the current game date and swallowed, so the caller still receives
                // the contrat variable below.
                LibTRANSVERSE.Helper.Monitoring.Exception(ex, "GestionContrats > " + LibTRANSVERSE.Helper.MethodInfoHelper.GetCurrentMethod("cr_NBA_contratRoseRule"), LibMEMOIRE.Partie.Partie_Memoire.DateActuelle);
            }

            return contrat;
        }


        /// <summary>
        /// Créé un contrat pour un ancien joueur en NBA
        /// </summary>
        /// <param name="ancien_contrat"></param>
        /// <returns></returns>
        private static LibMETIER.Contrats.ContratJoueur cr_NBA_contratAncien(LibMETIER.Contrats.ContratsNBA.ContratJoueurNBA ancien_contrat, LibMETIER.Joueurs.Joueur joueur, LibMETIER.Competitions.Clubs.CompetitionNiveauMoyenPro niveauCompetition, int salaireAnnuelMaxSelonCap, int masseSalarialeEquipe)
        {
            // Declared outside the try, as in the Rose Rule builder, so a failure after this point
            // returns the unsaved object instead of null.
            LibMETIER.Contrats.ContratsNBA.Contrat_Normal_AncienJoueur contrat = new LibMETIER.Contrats.ContratsNBA.Contrat_Normal_AncienJoueur();

            try
            {
                System.Random random = LibMEMOIRE.Partie.Partie_Memoire.random;
                contrat.Id_equipe = ancien_contrat.Id_equipe;
                contrat.Id_joueur = ancien_contrat.Id_joueur;
                contrat.Accepte = 2;

                int dureeContrat = 0;

                // The ceiling for stars comes from how many years the player already completed in
                // the cursus returned for the arguments 44 and true, together with the old
                // contract.
                int txm_salaire_max = ContratNBA_SVC.RechercherSalaireMaximum(joueur.RechercherLeCursusDuJoueurDansLaCompetition(44, true).AnneesEffectuees, ancien_contrat);

                // The tiers are tested from strictest to loosest, so a player gets the first band
                // whose threshold his Moyenne reaches. Here Next(95, 100) gives 95 to 99; with a
                // ceiling of 30,000,000 and a draw of 97 the salary is 29,100,000 over five years.
                if (joueur.EtatCivil.Moyenne >= niveauCompetition.Min_star + 1)
                {
                    double prct = (1.0d * random.Next(95, 100)) / 100;
                    contrat.SalaireAnnuel = (int) (prct * (double) txm_salaire_max);
                    dureeContrat = 5;
                }
                else if (joueur.EtatCivil.Moyenne >= niveauCompetition.Min_star)
                {
                    double prct = (1.0d * random.Next(87, 100)) / 100;
                    contrat.SalaireAnnuel = (int) (prct * (double) txm_salaire_max);
                    dureeContrat = 5;
                }
                else if (joueur.EtatCivil.Moyenne >= (niveauCompetition.Min_bon + niveauCompetition.Max_bon) / 2.0d)
                {
                    // Stronger good players get 100% to 119% of SalaireAnnuelBon; those between
                    // Min_bon and the midpoint get 80% to 104%.
                    double prct = (1.0d * random.Next(100, 120)) / 100;
                    contrat.SalaireAnnuel = (int) (prct * (double) niveauCompetition.SalaireAnnuelBon);
                    dureeContrat = 3;
                }
                else if (joueur.EtatCivil.Moyenne >= niveauCompetition.Min_bon)
                {
                    double prct = (1.0d * random.Next(80, 105)) / 100;
                    contrat.SalaireAnnuel = (int) (prct * (double) niveauCompetition.SalaireAnnuelBon);
                    dureeContrat = 3;
                }
                else if (joueur.EtatCivil.Moyenne >= niveauCompetition.Min_remplacant)
                {
                    double prct = (1.0d * random.Next(80, 120)) / 100;
                    contrat.SalaireAnnuel = (int) (prct * (double) niveauCompetition.SalaireAnnuelRemplacant);
                    dureeContrat = 2;
                }
                else
                {
                    // Below Min_remplacant the spread is widest, 70% to 129% of
                    // SalaireAnnuelMauvais, for a single year.
                    double prct = (1.0d * random.Next(70, 130)) / 100;
                    contrat.SalaireAnnuel = (int) (prct * (double) niveauCompetition.SalaireAnnuelMauvais);
                    dureeContrat = 1;
                }

                // A positive salaireAnnuelMaxSelonCap caps the drawn salary; zero or a negative
                // value turns this cap off.
                if ((salaireAnnuelMaxSelonCap > 0) && (contrat.SalaireAnnuel > salaireAnnuelMaxSelonCap))
                {
                    contrat.SalaireAnnuel = salaireAnnuelMaxSelonCap;
                }

                contrat.TypeContrat = 30;

                // The stored exception type comes from the renewal choice, while the exception
                // used for the checks below is looked up from the salary.
                contrat.TypeException = ContratNBA_SVC.ChoixExceptionPourRenouvellement(ancien_contrat);
                LibMETIER.Contrats.ExceptionNBA.ExceptionNBA exception_nba = ContratNBA_SVC.RechercheExceptionByConstante(contrat.SalaireAnnuel, ancien_contrat);
                contrat.SalaireAnnuel = exception_nba.VerifSalaire(contrat.SalaireAnnuel, random);
                // Same cap handling as the Rose Rule builder: only an exception whose
                // TypeException is 1 is cut to the room left and rechecked, with null when that
                // fails.
                if ((exception_nba.TypeException == 1) && ((masseSalarialeEquipe + contrat.SalaireAnnuel) >= LibCONSTANTES.Competitions.Clubs.NBA_CONSTANTES.SALARY_CAP))
                {
                    contrat.SalaireAnnuel = Convert.ToInt32(LibCONSTANTES.Competitions.Clubs.NBA_CONSTANTES.SALARY_CAP - masseSalarialeEquipe);
                    contrat.SalaireAnnuel = exception_nba.VerifSalaire(contrat.SalaireAnnuel, random);

                    if ((contrat.SalaireAnnuel <= 0) || ((masseSalarialeEquipe + contrat.SalaireAnnuel) >= LibCONSTANTES.Competitions.Clubs.NBA_CONSTANTES.SALARY_CAP))
                    {
                        return null;
                    }
                }

                // Starts on 2 July, a month earlier than the Rose Rule contract.
                contrat.DateDebutContrat = new DateTime(LibMEMOIRE.Partie.Partie_Memoire.DateActuelle.Year, 7, 2);
                contrat.DateEmissionContrat = LibMEMOIRE.Partie.Partie_Memoire.DateActuelle;
                // Duration is the shorter of the tier duration and the exception's Duree_max. A
                // star tier of 5 with Duree_max 4 ends on 1 July of the current year + 4.
                contrat.DateFinContrat = new DateTime(LibMEMOIRE.Partie.Partie_Memoire.DateActuelle.AddYears(Math.Min(exception_nba.Duree_max, dureeContrat)).Year, 7, 1);

                contrat.Statut = 4;
                contrat.Responsabilite = 5;
                // Next(1, 4) gives a Promesse of 1, 2 or 3.
                contrat.Promesse = (byte) random.Next(1, 4);
                // The upper bound scales Augmentation_max by 5, not 10, so the draw runs from the
                // minimum up to half the maximum. With min 1.0 and max 4.0, Next(10, 20) gives 1.0
                // to 1.9. If min is above half of max, Next throws and the catch returns the
                // unsaved contract.
                contrat.Augmentation_annuelle = (float) random.Next((int) (exception_nba.Augmentation_min * 10), (int) (exception_nba.Augmentation_max * 5)) / 10;
                contrat.Prime = random.Next(0, ancien_contrat.Prime);
                contrat.Victoire_championnat = ancien_contrat.Victoire_championnat;

                Contrats_SVC.PersistContratJoueur(contrat);
            }
            catch (Exception ex)
            {
                LibTRANSVERSE.Helper.Monitoring.Exception(ex, "GestionContrats > " + LibTRANSVERSE.Helper.MethodInfoHelper.GetCurrentMethod("cr_NBA_contratAncien"), LibMEMOIRE.Partie.Partie_Memoire.DateActuelle);
            }

            return contrat;
        }

        #endregion

        #region Contrats simples

        /// <summary>
        /// Créé un contrat de renouvellement simple
        /// </summary>
        /// <param name="ancien_contrat"></param>
        /// <returns></returns>
        private static void contratRenouvellementSimple(LibMETIER.Contrats.ContratJoueurSimple ancien_contrat, LibMETIER.Equipes.Clubs.EquipeClub equipe)
        {
            try
            {
                // Built inside the try; the method returns nothing, so callers never see the new
                // contract, only the persisted record.
                LibMETIER.Contrats.ContratJoueurSimple contrat = new LibMETIER.Contrats.ContratJoueurSimple();

                System.Random random = LibMEMOIRE.Partie.Partie_Memoire.random;
                LibMETIER.Joueurs.Joueur joueur = LibSVC.Joueurs.Joueurs_SVC.RechercherJoueurParId(ancien_contrat.Id_joueur);
                contrat.Id_joueur = ancien_contrat.Id_joueur;
                contrat.Id_equipe = ancien_contrat.Id_equipe;
                contrat.Accepte = 2;
                contrat.TypeContrat = 0;
                contrat.TypeException = 0;
                contrat.DateDebutContrat = new DateTime(LibMEMOIRE.Partie.Partie_Memoire.DateActuelle.Year, 7, 2);
                contrat.DateEmissionContrat = LibMEMOIRE.Partie.Partie_Memoire.DateActuelle;

                int duree_in_months = 0;
                // The new length depends on the old Duree: 28 or more gives 24 months, 16 to 27
                // gives 12 or 24 at random (Next(1, 3) is 1 or 2), and anything lower gives 12.
                if (ancien_contrat.Duree >= 28)
                {
                    duree_in_months = 24;
                }
                else if (ancien_contrat.Duree >= 16)
                {
                    duree_in_months = random.Next(1, 3) * 12;
                }
                else
                {
                    duree_in_months = 12;
                }

                // 24 months gives 2 years and 12 gives 1. The floor of 1 keeps the end date at
                // least one season past the current year.
                int annees_of_duree = Convert.ToInt32(Math.Round(duree_in_months / 12.0f, 0));
                if (annees_of_duree < 1)
                {
                    annees_of_duree = 1;
                }

                contrat.DateFinContrat = new DateTime(LibMEMOIRE.Partie.Partie_Memoire.DateActuelle.AddYears(annees_of_duree).Year, 7, 1);

                // Next(-40, 50) gives -40 to 49, a factor from 0.960 to 1.049. A salary of 100,000
                // with a draw of 25 becomes 102,500, and the int cast truncates any fraction.
                contrat.SalaireAnnuel = (int) (ancien_contrat.SalaireAnnuel * (1 + random.Next(-40, 50) / 1000.0));
                contrat.Liberation_non_qualification_europe = ancien_contrat.Liberation_non_qualification_europe;
                contrat.Liberation_relegation = ancien_contrat.Liberation_relegation;
                contrat.Logement = ancien_contrat.Logement;
                // Bonuses move by -8.0% to +9.9% (Next(-80, 100) over 1000), each with its own
                // draw.
                contrat.Victoire_championnat = (int) (ancien_contrat.Victoire_championnat * (1 + random.Next(-80, 100) / 1000.0));
                contrat.Victoire_coupe = (int) (ancien_contrat.Victoire_coupe * (1 + random.Next(-80, 100) / 1000.0));
                contrat.Voiture = ancien_contrat.Voiture;
                contrat.Logement = ancien_contrat.Logement;
                contrat.Prime = (int) (ancien_contrat.Prime * (1 + random.Next(-80, 100) / 1000.0));
                contrat.Augmentation_annuelle = ancien_contrat.Augmentation_annuelle * (1 + random.Next(-80, 100) / 1000f);
                contrat.Promesse = ancien_contrat.Promesse;
                contrat.Responsabilite = ancien_contrat.Responsabilite;
                // The clauses and the promise, responsibility and status values carry over from
                // the old contract unchanged.
                contrat.Statut = ancien_contrat.Statut;

                Contrats_SVC.PersistContratJoueur(contrat);

            }
            catch (Exception ex)
            {
                LibTRANSVERSE.Helper.Monitoring.Exception(ex, "GestionContrats > " + LibTRANSVERSE.Helper.MethodInfoHelper.GetCurrentMethod("contratRenouvellementSimple"), LibMEMOIRE.Partie.Partie_Memoire.DateActuelle);
            }
        }

        /// <summary>
        /// Envoie un contrat à un joueur
        /// </summary>
        /// <param name="sal"></param>
        /// <param name="idj"></param>
        /// <param name="idt"></param>
        /// <param name="valmax"></param>
        /// <param name="id_transfert"></param>
        public static void EnvoyerContratJoueur5Majeur(int sal, int idj, int idt, int valmax, int id_transfert)
        {
            try
            {
                LibMETIER.Joueurs.Joueur joueur = LibSVC.Joueurs.Joueurs_SVC.RechercherJoueurParId(idj);
                DateTime datecourante = LibMEMOIRE.Partie.Partie_Memoire.DateActuelle;
                System.Random random = LibMEMOIRE.Partie.Partie_Memoire.random;
                // sal / 12 is integer division before the double conversion, so Math.Round does
                // not change it. With sal 60,000 that is 5,000, plus a draw of 500 to 1,499.
                int logement = Convert.ToInt32(Math.Round(Convert.ToDouble((sal / 12)), 0)) + random.Next(500, 1500);
                // Half the time true, and secondeEquipe copies the same draw, so both clauses are
                // always equal.
                bool liberationQualificationEurope = (random.Next(0, 2) == 1);
                bool secondeEquipe = liberationQualificationEurope;
                int prime = 0;
                // One or two years, ending on 1 July of the current year plus that many years.
                int duree = random.Next(1, 3);
                DateTime datefin = new DateTime(datecourante.AddYears(duree).Year, 7, 1);
                byte promesse = 0;
                // One chance in three of a promise of 4 or 5; otherwise it stays 0.
                if (random.Next(0, 3) == 1)
                {
                    promesse = (byte) random.Next(4, 6);
                }
                byte responsabilité = 0;
                // Half the time a second draw gives 0 or 1, so responsibility ends up 1 with a
                // probability of one in four.
                if (random.Next(0, 2) == 1)
                {
                    responsabilité = (byte) random.Next(0, 2);
                }
                byte statut = (byte) random.Next(0, 6);
                int victoirechampionnat = random.Next(0, 200000);
                int victoireCoupe = random.Next(0, 200000);
                // One chance in three that the bonus equals valmax; otherwise it is 0.
                if (random.Next(0, 3) == 1)
                {
                    prime = valmax;
                }
                bool voiture = (random.Next(0, 1) == 1);
                bool clause_lib_relegation = (random.Next(0, 2) == 1);
                int augmentationAnnuelle = 0;
                // One chance in three of a second draw of 0 or 1, so the raise is 1 with a
                // probability of one in six.
                if (random.Next(0, 3) == 1)
                {
                    augmentationAnnuelle = random.Next(0, 2);
                }
                LibMETIER.Contrats.ContratJoueurSimple contrat = new LibMETIER.Contrats.ContratJoueurSimple(
                    idj, idt, 0, datecourante, datefin, logement, liberationQualificationEurope, secondeEquipe, responsabilité, statut, promesse, 2, datecourante, 0, victoirechampionnat, victoireCoupe, prime, voiture, clause_lib_relegation, augmentationAnnuelle, 0);
                // Persisted before any follow-up, so a later failure still leaves the offer
                // stored.
                Contrats_SVC.PersistContratJoueur(contrat);
                // A transfer-driven offer always schedules a decision event; otherwise one is
                // added only when the player has no pending choisir_contrat event, so each player
                // keeps at most one. It fires 2 to 4 days ahead.
                if (id_transfert > 0 || LibSVC.Evenements.Evenement.rechercherEvenementsParArgIdEtFonction("choisir_contrat", idj).Count == 0)
                {
                    DateTime destination_champ = LibMEMOIRE.Partie.Partie_Memoire.DateActuelle.AddDays(random.Next(2, 5));
                    Evenements_SVC.AjouterEvenement(0, destination_champ, new LibSVC.Evenements.ChoisirContrat(), idj, id_transfert, 0, 0, 0, 0, 0, 0, 0, "");
                }
                // One chance in four of a rumour. The team is cast to EquipeClub, and a team of
                // another type would throw into the catch after the contract is saved.
                if (random.Next(0, 4) == 1)
                {
                    LibMETIER.Equipes.Equipe equipe = LibSVC.Equipes.Equipes_SVC.RechercherEquipeParId(idt);
                    LibSVC.Messageries.Messagerie_SVC.EnvoyerRumeurDeSignature(joueur, (LibMETIER.Equipes.Clubs.EquipeClub) equipe, contrat, null);
                }
                if (LibSVC.Joueurs.JoueursSuivis_SVC.isJoueurSuivi(idj))
                {
                    // The subject comes from the resource key built from SUJET_MESSAGE_11_0 plus
                    // the sex string, with #j1 and #t1 replaced by the player's and team's short
                    // names.
                    string expediteur = LibLOCA.Localisation.GetStringFromResources("MESSAGE_ADMIN");
                    string sexe = LibSVC.Design.Design_SVC.RechercherStringSexe(joueur.EtatCivil.Sexe);
                    string titre = LibLOCA.Localisation.GetStringFromResources("SUJET_MESSAGE_11_0" + sexe).Replace("#j1", joueur.EtatCivil.NomCourt).Replace("#t1", LibSVC.Equipes.Equipes_SVC.RechercherEquipeParId(idt).NomCourtEquipe);
                    LibSVC.Messageries.Messagerie_SVC.envoyerEmail(LibMEMOIRE.Partie.Partie_Memoire.DateActuelle, expediteur, titre, 11, 0, idj, idt, 0, 0, 0, 0, 0, 0);
                }
                if (id_transfert > 0)
                {
                    // The pending transfer issued by this team has its Accepte counter raised by
                    // one and is saved again. A null lookup result would throw here, into the
                    // catch, after the contract and events already exist.
                    LibMETIER.Contrats.Transfert transfert = LibDAO.Contrats.Transfert_DAO.RechercheTransfertEnCoursByIdjEtEmisParIdt(idj, idt);
                    transfert.Accepte++;
                    LibDAO.Contrats.Transfert_DAO.UpdateInsertObjetTransfert(transfert);
                }
            }
            catch (Exception ex)
            {
                LibTRANSVERSE.Helper.Monitoring.Exception(ex, "GestionContrats > " + LibTRANSVERSE.Helper.MethodInfoHelper.GetCurrentMethod("EnvoyerContratJoueur5Majeur"), LibMEMOIRE.Partie.Partie_Memoire.DateActuelle);
            }
        }

        /// <summary>
        /// Envoyer un contrat espoir entre deux équipes
        /// </summary>
        /// <param name="equipe_pro"></param>
        /// <param name="salaire_par_recrue"></param>
        public static void Send_Espoir(LibMETIER.Equipes.Clubs.EquipeClub equipe_pro, double salaire_par_recrue)
        {
            System.Random random = LibMEMOIRE.Partie.Partie_Memoire.random;
            // Starts at 1 plus a draw of -1, 0 or 1, so 0 to 2 offers. A pro roster under 5 forces
            // 4 and one under 8 forces 3, so a roster of 6 gives 3.
            int nb_espoir = 1;
            nb_espoir = nb_espoir + random.Next(-1, 2);
            if (equipe_pro.ListeJoueurs.Count < 5)
            {
                nb_espoir = 4;
            }
            else if (equipe_pro.ListeJoueurs.Count < 8)
            {
                nb_espoir = 3;
            }

            LibMETIER.Equipes.Clubs.EquipeClub equipe_espoir = LibSVC.Equipes.EquipesClubs_SVC.RechercherEquipeEspoirAssociee(equipe_pro.IdEquipe);
            // When no youth team is linked, nothing happens and nothing is logged.
            if (equipe_espoir != null)
            {
                List<LibMETIER.Joueurs.Joueur> liste_joueurs = new List<LibMETIER.Joueurs.Joueur>();
                for (int f = 0; f < equipe_espoir.ListeJoueurs.Count; f++)
                {
                    liste_joueurs.Add(LibSVC.Joueurs.Joueurs_SVC.RechercherJoueurParId(equipe_espoir.ListeJoueurs[f]));
                }
                // The ids are loaded as Joueur objects and sorted with TrierJoueursParPotentiel,
                // so the first nb_espoir players in that order get offers.
                liste_joueurs.Sort(LibSVC.Comparaisons.ComparaisonJoueurs.TrierJoueursParPotentiel);

                // Every player is visited but only indexes below nb_espoir get an offer; a youth
                // roster smaller than nb_espoir gets offers for everyone.
                for (int f = 0; f < liste_joueurs.Count; f++)
                {
                    if (f < nb_espoir)
                    {
                        // Each offer has its own try, so one failing player is logged and the loop
                        // goes on with the next.
                        try
                        {
                            int id_joueur = liste_joueurs[f].EtatCivil.IdJoueur;

                            DateTime datecourante = LibMEMOIRE.Partie.Partie_Memoire.DateActuelle;
                            int sal = 1200;
                            // One to three years, ending on 1 July.
                            int duree = random.Next(1, 4);
                            DateTime datefin = new DateTime(datecourante.AddYears(duree).Year, 7, 1);
                            int prime = 0;
                            // One chance in three of a value of 1 to 3, and below one chance in
                            // six of a raise of 0 to 5.
                            if (random.Next(0, 3) == 1)
                            {
                                prime = random.Next(1, 4);
                            }
                            int responsabilité = 6;
                            int statut = random.Next(0, 6);
                            int augmentation_salaire = 0;
                            if (random.Next(0, 6) == 1)
                            {
                                augmentation_salaire = random.Next(0, 6);
                            }

                            // The offer comes from the pro team, equipe_pro.IdEquipe, not the
                            // youth team the player is drawn from.
                            Contrats_SVC.PersistContratJoueur(new LibMETIER.Contrats.ContratJoueurSimple(id_joueur, equipe_pro.IdEquipe, 0, datecourante, datefin, sal, false, false, (byte) responsabilité, (byte) statut, (byte) prime,
                                2, datecourante, 0, 0, 0, 0, false, false, augmentation_salaire, 0));

                            // Same rule as above: a decision event 4 to 6 days ahead only when
                            // none is pending, using the day, month and year overload.
                            if (LibSVC.Evenements.Evenement.rechercherEvenementsParArgIdEtFonction("choisir_contrat", id_joueur).Count == 0)
                            {
                                DateTime destination_champ = LibMEMOIRE.Partie.Partie_Memoire.DateActuelle;
                                destination_champ = destination_champ.AddDays(random.Next(4, 7));
                                Evenements_SVC.AjouterEvenement(0, destination_champ.Day, destination_champ.Month, destination_champ.Year, new LibSVC.Evenements.ChoisirContrat(), id_joueur, 0, 0, 0, 0, 0, 0, 0, 0, "");
                            }
                        }
                        catch (Exception ex)
                        {
                            LibTRANSVERSE.Helper.Monitoring.Exception(ex, "GestionContrats > " + LibTRANSVERSE.Helper.MethodInfoHelper.GetCurrentMethod("Send_Espoir"), LibMEMOIRE.Partie.Partie_Memoire.DateActuelle);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Envoie un contrat du club pro qui reflète l'argent que rapportera le joueur
        /// </summary>
        /// <param name="bje"></param>
        /// <param name="equipe"></param>
        /// <param name="id_joueur"></param>
        /// <param name="periode"></param>
        /// <param name="competition"></param>
        /// <param name="niveau"></param>
        public static bool Send_Contrat(LibMETIER.Contrats.BesoinJoueurEquipe bje, LibMETIER.Equipes.Clubs.EquipeClub equipe, int id_joueur, LibMETIER.Competitions.Regles.PeriodeRecrutement periode, LibMETIER.Competitions.Competition competition, LibMETIER.Competitions.Clubs.CompetitionNiveauMoyen niveau)
        {
            // Passes every argument to Send_Contrat_Simple and returns its result unchanged.
            return Send_Contrat_Simple(bje, equipe, id_joueur, periode, competition, niveau);
        }

        /// <summary>
        /// Envoyer un contrat NBA
        /// </summary>
        /// <param name="bje"></param>
        /// <param name="equipe"></param>
        /// <param name="idj"></param>
        /// <param name="periode"></param>
        /// <param name="competition"></param>
        /// <param name="niveau"></param>
        /// <param name="exceptionsDisponibles"></param>
        /// <param name="sommeSalaires"></param>
        public static bool Send_Contrat_NBA(LibMETIER.Contrats.BesoinJoueurEquipe bje, LibMETIER.Equipes.Clubs.EquipeClub equipe, int idj, LibMETIER.Competitions.Regles.PeriodeRecrutement periode, LibMETIER.Competitions.Competition competition, LibMETIER.Competitions.Clubs.CompetitionNiveauMoyenPro niveau, LibMETIER.Contrats.RecapExceptionsDisponibles exceptionsDisponibles, int sommeSalaires)
        {
            bool retour = false;
            try
            {
                // A need of type 5 is handled as a trade and its result is returned as is.
                if (bje.Type == 5)
                {
                    retour = Send_Trade(bje, equipe, idj, periode, competition, niveau);
                }
                else if ((idj > 0) && (!Contrats_SVC.isContractSentBetweenPlayerTeam(idj, bje.Id_equipe)) && (Contrats_SVC.rechercherContratSigneJoueur(idj) == null)
                    && (Contrats_SVC.RechercherContratJoueurEnCours(idj) == null))
                {
                    LibMETIER.Joueurs.Joueur joueur = LibSVC.Joueurs.Joueurs_SVC.RechercherJoueurParId(idj);
                    LibMETIER.Contrats.ContratJoueur ancien_contrat = Contrats_SVC.RechercherDernierContratEffectif(idj);
                    System.Random random = LibMEMOIRE.Partie.Partie_Memoire.random;

                    int chance = 0;

                    LibMETIER.Contrats.ContratJoueur contrat = null;

                    // Si le joueur est trés talentueux
                    if (joueur.EtatCivil.Moyenne >= niveau.Min_star)
                    {
                        // Si c'était un rookie jusqu'ici
                        if ((ancien_contrat != null) && ancien_contrat is LibMETIER.Contrats.ContratsNBA.Contrat_Rookie_scale && ContratNBA_SVC.PossibilitePromouvoirDesignedPlayer(bje.Id_equipe))
                        {
                            // Possibilité du Rose rule
                            if (ContratNBA_SVC.EligibleALaRoseRule(joueur.EtatCivil.IdJoueur))
                            {
                                contrat = Send_NBA_ContratRoseRule(joueur, bje, equipe, ancien_contrat, periode, competition, niveau, exceptionsDisponibles, sommeSalaires);
                            }

                            if (contrat == null)
                            {
                                contrat = Send_NBA_ContratDesignated(joueur, bje, equipe, ancien_contrat, periode, competition, niveau, exceptionsDisponibles, sommeSalaires);
                            }
                        }
                        // Set for every star, whatever the result above; a star who falls through
                        // to the normal offer gets 8 below.
                        chance = 4;
                    }

                    //Dans les autres cas (joueurs du montant que l'on recherche)
                    if (contrat == null)
                    {
                        contrat = Send_NBA_Contrat_Normal(joueur, bje, equipe, ancien_contrat, periode, competition, niveau, exceptionsDisponibles, sommeSalaires);
                        chance = 8;
                    }

                    if (contrat != null)
                    {
                        // On success the need records the player, moves to Phase 2 and updates its
                        // nationality from the player's two nationalities.
                        bje.Joueurs.Add(idj);
                        bje.Phase = 2;
                        bje.Nationalite = BesoinJoueurEquipe_SVC.DonneNationalite(bje, joueur.EtatCivil.Nationalite, joueur.EtatCivil.Nationalite_bis);

                        retour = true;

                        if (LibSVC.Evenements.Evenement.rechercherEvenementsParArgIdEtFonction("choisir_contrat", idj).Count == 0)
                        {
                            // Next(2, 4) puts the decision 2 or 3 days ahead, again only when none
                            // is pending.
                            DateTime destination_champ = LibMEMOIRE.Partie.Partie_Memoire.DateActuelle.AddDays(random.Next(2, 4));
                            Evenements_SVC.AjouterEvenement(0, destination_champ, new LibSVC.Evenements.ChoisirContrat(), idj, 0, 0, 0, 0, 0, 0, 0, 0, "");
                        }
                        // The rumour chance is 1 in chance: 1 in 4 for a star who got a Rose Rule
                        // or designated contract, 1 in 8 otherwise.
                        if (random.Next(0, chance) == 0)
                        {
                            LibSVC.Messageries.Messagerie_SVC.EnvoyerRumeurDeSignature(joueur, equipe, contrat, bje);
                        }
                        if (LibSVC.Joueurs.JoueursSuivis_SVC.isJoueurSuivi(idj))
                        {
                            string expediteur = LibLOCA.Localisation.GetStringFromResources("MESSAGE_ADMIN");
                            string sexe = LibSVC.Design.Design_SVC.RechercherStringSexe(joueur.EtatCivil.Sexe);
                            string titre = LibLOCA.Localisation.GetStringFromResources("SUJET_MESSAGE_11_0" + sexe).Replace("#j1", joueur.EtatCivil.NomCourt).Replace("#t1", equipe.NomCourtEquipe);
                            // Addressed with bje.Id_equipe, while the subject uses the short name
                            // of the equipe argument.
                            LibSVC.Messageries.Messagerie_SVC.envoyerEmail(LibMEMOIRE.Partie.Partie_Memoire.DateActuelle, expediteur, titre, 11, 0, idj, bje.Id_equipe, 0, 0, 0, 0, 0, 0);
                        }
                    }
                    else
                    {
                        retour = false;
                    }
                }
            }
            catch (Exception ex)
            {
                // retour is already true if the failure came after the need was updated, so the
                // caller can get true even though some follow-up steps did not run.
                LibTRANSVERSE.Helper.Monitoring.Exception(ex, "GestionContrats > " + LibTRANSVERSE.Helper.MethodInfoHelper.GetCurrentMethod("Send_Contrat_NBA"), LibMEMOIRE.Partie.Partie_Memoire.DateActuelle);
            }
            return retour;
        }

        #endregion
    }
}
