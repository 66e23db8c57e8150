namespace LibSVC.Joueurs
{
    using LibCONSTANTES.Parties;
    using LibDAO.Joueurs;
    using LibLOCA;
    using LibMEMOIRE.Joueurs;
    using LibMEMOIRE.Partie;
    using LibMETIER.Contrats;
    using LibMETIER.Equipes;
    using LibMETIER.Equipes.Clubs;
    using LibMETIER.Joueurs;
    using LibMETIER.Joueurs.ManifestationInterets;
    using LibSVC.Classements;
    using LibSVC.Contrats;
    using LibSVC.Equipes.Clubs;
    using LibSVC.Joueurs.ManifestationInterets;
    using LibTRANSVERSE.Helper;
    using System;
    using System.Collections.Generic;
    using System.Data.SQLite;
    using System.Linq;
    using Helper = LibTRANSVERSE.Helper;

    /// <summary>
    /// Services en rapport avec les activites des Joueurs
    /// </summary>
    public class Interets_Equipes_SVC
    {
        private const String nomClasse = "Interets_Equipes_SVC";


        /// <summary>
        /// Methode de recherche de la liste des interets des clubs pour ce joueur
        /// </summary>
        /// <param name="id_joueur">si pas renseigne, tous les objets</param>
        public static List<JoueurInteret> RechercherTousLesInteretsDUnJoueur(int id_joueur)
        {
            return Interets_Equipes_DAO.RechercherTousLesInteretsDUnJoueur(id_joueur);
        }


        /// <summary>
        /// Methode de recherche des Equipes interessees par ce joueur
        /// </summary>
        public static List<JoueurInteret> RechercherLesEquipesInteresseesParCeJoueur(Joueur joueur)
        {
            return joueur.Mental.ListeInterets;
        }


        /// <summary>
        /// Onglet 'Mental' > Methode de recherche de l'objet 'Interet' pour savoir si une equipe s'y interesse
        /// </summary>
        /// <param name="joueur"></param>
        /// <param name="id_equipe"></param>
        public static JoueurInteret RechercherLInteretDuJoueurPourUneEquipe(Joueur joueur, int id_equipe, byte sens_interet = 0)
        {
            return (from u in joueur.Mental.ListeInterets
                    where u.IdEquipe == id_equipe
                    select u).FirstOrDefault();
        }


        /// <summary>
        /// Methode de recherche de la liste des interets des clubs pour tous les joueurs
        /// Les echanges de transferts sont pris en compte
        /// </summary>
        /// <param name="_equipes"></param>
        public static List<JoueurInteret> RechercherTousLesInterets(List<EquipeClub> _equipes)
        {
            return Interets_Equipes_DAO.RechercherTousLesInterets(_equipes);
        }
        public static List<JoueurInteret> RechercherTousLesInterets()
        {
            return Interets_Equipes_DAO.RechercherTousLesInterets();
        }

        /// <summary>
        /// Methode de recherche de la liste des interets des clubs pour tous les joueurs par regroupés par joueur
        /// </summary>
        public static Dictionary<int, List<JoueurInteret>> RechercherTousLesInteretsParJoueur()
        {
            return Interets_Equipes_DAO.RechercherTousLesInteretsParJoueur();
        }


        /// <summary>
        /// Methode de recherche du nombre d'interactiuons restantes que peut avoir cette equipe avec le joueur
        /// </summary>
        /// <param name="id_joueur"></param>
        /// <param name="id_equipe"></param>
        public static int RechercherLeNombreDInteractionsRestantesAvecCeJoueur(int id_joueur, int id_equipe)
        {
            // Each team gets three interest actions per player over a rolling year; only actions
            // dated after today minus one year count. The result goes negative if the stored
            // history holds more than three recent actions.
            return 3 - (from u in Interets_Equipes_DAO.RechercherLesManifestationsDInteretEffectueesACeJoueur(id_joueur, id_equipe)
                        where u.DateAction > Partie_Memoire.DateActuelle.AddYears(-1)
                        select u).ToList().Count;
        }


        /// <summary>
        /// Methode de traitement de l'interet d'une equipe pour un joueur
        /// </summary>
        /// <param name="equipe"></param>
        /// <param name="joueur"></param>
        /// <param name="manifestationInteret"></param>
        public static void ManifesterDeLInteretPourUnJoueur(Equipe equipe, Joueur joueur, ManifestationInteret manifestationInteret)
        {
            try
            {
                // Non-club teams have no championship, so 0 is passed to the season-year lookup.
                int championnat_id = equipe is EquipeClub ? (equipe as EquipeClub).ChampionnatId : 0;

                JoueurInteret interet = RechercherLInteretDuJoueurPourUneEquipe(joueur, equipe.IdEquipe);

                // Creation de l'interet s'il n'existe pas => pas deja d'interaction
                if (interet == null)
                {
                    // A new interest ends at season close of the year after the latest competition
                    // year, e.g. latest year 2031 gives an end date in 2032 at the season-end
                    // month and day.
                    interet = new JoueurInteret(joueur.EtatCivil.IdJoueur, equipe.IdEquipe, 0, 0, new DateTime(Classements_SVC.GetLatestYearFromCompetitionOrYearStart(championnat_id) + 1, Partie_CONSTANTES.DATE_FIN_SAISON.Month,
                                                                                                                        Partie_CONSTANTES.DATE_FIN_SAISON.Day)
                                               , 0
                                               , 0, 0);
                }

                // The approach is counted before the effect is applied, so FaireEvoluerLInteret
                // sees the updated count.
                interet.NombreApprochesEquipe++;

                // ----- On fait evoluer l'interet défini du joueur
                Interets_Equipes_SVC.FaireEvoluerLInteret(joueur, equipe, interet, manifestationInteret);

                // Persisting also adds the interest to the player's in-memory list when it has no
                // Id yet.
                PersisterInteretJoueur(joueur, interet);
            }
            catch (Exception e)
            {
                Monitoring.Exception(e, nomClasse + " > " + Helper.MethodInfoHelper.GetCurrentMethod("ManifesterDeLInteretPourUnJoueur"), Partie_Memoire.DateActuelle);
            }
        }



        /// <summary>
        /// Methode de traitement de l'interet selon l'IA d'une equipe pour un joueur
        /// </summary>
        /// <param name="equipe"></param>
        /// <param name="joueur"></param>
        /// <param name="besoinJoueurEquipe"></param>
        public static void ManifesterDeLInteretPourUnJoueurDeLaPartDeLIA(EquipeClub equipe, Joueur joueur, BesoinJoueurEquipe besoinJoueurEquipe)
        {
            try
            {
                JoueurInteret interet = RechercherLInteretDuJoueurPourUneEquipe(joueur, equipe.IdEquipe);

                // Creation de l'interet s'il n'existe pas => pas deja d'interaction
                if (interet == null)
                {
                    interet = new JoueurInteret(joueur.EtatCivil.IdJoueur, equipe.IdEquipe, 0, 0, new DateTime(Classements_SVC.GetLatestYearFromCompetitionOrYearStart(equipe.ChampionnatId) + 1, Partie_CONSTANTES.DATE_FIN_SAISON.Month,
                                                                                                             Partie_CONSTANTES.DATE_FIN_SAISON.Day),
                                                                                                0, 0, 0);
                }

                // Choix de l'action
                ManifestationInteret manifestationInteret = null;

                switch (interet.NombreApprochesEquipe)
                {
                    // 0 approche pour ce joueur, deux actions possibles :
                    // 1) Appel du joueur => 90% de chances
                    // 2) Invitation visite des infrastructures => 10% de chances
                    case 0:
                        // Next(0, 10) yields 0 to 9, so "<= 8" takes 9 of 10 values, which is the
                        // 90% call chance.
                        if (Partie_Memoire.random.Next(0, 10) <= 8)
                        {
                            manifestationInteret = new AppelJoueur(joueur.EtatCivil.IdJoueur, equipe.IdEquipe, Partie_Memoire.DateActuelle, 0, 255);
                        }
                        else
                        {
                            manifestationInteret = new InvitationVisiteInfrastructures(joueur.EtatCivil.IdJoueur, equipe.IdEquipe, Partie_Memoire.DateActuelle);
                        }
                        break;

                    // 1 approche pour ce joueur, trois actions possibles :
                    // 1) Appel du joueur => 40% de chances
                    // 2) Invitation visite des infrastructures => 50% de chances
                    // 3) Vismite du coach => 10% de chances
                    case 1:
                        int de = Partie_Memoire.random.Next(0, 10);

                        // Values 0 to 3 are 40% call, 4 to 8 are 50% facility visit, 9 is 10%
                        // coach visit.
                        if (de <= 3)
                        {
                            manifestationInteret = new AppelJoueur(joueur.EtatCivil.IdJoueur, equipe.IdEquipe, Partie_Memoire.DateActuelle, (byte)Partie_Memoire.random.Next(0, 5));
                        }
                        else if (de <= 8)
                        {
                            manifestationInteret = new InvitationVisiteInfrastructures(joueur.EtatCivil.IdJoueur, equipe.IdEquipe, Partie_Memoire.DateActuelle);
                        }
                        else
                        {
                            manifestationInteret = new VisiteCoachChezLeJoueur(joueur.EtatCivil.IdJoueur, equipe.IdEquipe, Partie_Memoire.DateActuelle);
                        }

                        break;
                    // 2 approches pour ce joueur, trois actions possibles :
                    // 1) Appel du joueur => 20% de chances
                    // 2) Invitation visite des infrastructures => 30% de chances
                    // 3) Visite du coach => 50% de chances
                    case 2:
                        int test = Partie_Memoire.random.Next(0, 10);
                        // Values 0 to 1 are 20% call, 2 to 4 are 30% facility visit, 5 to 9 are
                        // 50% coach visit.
                        if (test <= 1)
                        {
                            manifestationInteret = new AppelJoueur(joueur.EtatCivil.IdJoueur, equipe.IdEquipe, Partie_Memoire.DateActuelle, (byte)Partie_Memoire.random.Next(0, 5));
                        }
                        else if (test <= 4)
                        {
                            manifestationInteret = new InvitationVisiteInfrastructures(joueur.EtatCivil.IdJoueur, equipe.IdEquipe, Partie_Memoire.DateActuelle);
                        }
                        else
                        {
                            manifestationInteret = new VisiteCoachChezLeJoueur(joueur.EtatCivil.IdJoueur, equipe.IdEquipe, Partie_Memoire.DateActuelle);
                        }
                        break;
                    // At three approaches a contract offer is made instead of an action, so
                    // manifestationInteret stays null and the count is not increased. Any count
                    // above 3 matches no case and does nothing.
                    case 3:
                        //proposition
                        GestionContrats.ProposerAUnJeuneDeVenirDansLEquipe(joueur, besoinJoueurEquipe.Id, equipe.IdEquipe);
                        break;
                }
                // When the team cannot afford the action, the approach is still counted and saved
                // but interest and budget stay unchanged, so the AI moves on to the next step
                // anyway.
                if (manifestationInteret != null && manifestationInteret.CoutEnEuros > equipe.Budget)
                {
                    interet.NombreApprochesEquipe++;
                    PersisterInteretJoueur(joueur, interet);
                }
                else if (manifestationInteret != null)
                {
                    interet.NombreApprochesEquipe++;
                    // ----- On fait evoluer l'interet défini du joueur
                    Interets_Equipes_SVC.FaireEvoluerLInteret(joueur, equipe, interet, manifestationInteret);

                    PersisterInteretJoueur(joueur, interet);
                }

                // Ce joueur est retenu dans la liste des joueurs suscitant l'interet de cette equipe
                if (!besoinJoueurEquipe.Joueurs.Contains(joueur.EtatCivil.IdJoueur))
                {
                    besoinJoueurEquipe.Joueurs.Add(joueur.EtatCivil.IdJoueur);
                    besoinJoueurEquipe.Phase = 5;

                    besoinJoueurEquipe.Nationalite = BesoinJoueurEquipe_SVC.DonneNationalite(besoinJoueurEquipe,
                                                                                            joueur.EtatCivil.Nationalite,
                                                                                            joueur.EtatCivil.Nationalite_bis);
                }
            }
            catch (Exception e)
            {
                Monitoring.Exception(e, nomClasse + " > " + Helper.MethodInfoHelper.GetCurrentMethod("ManifesterDeLInteretPourUnJoueurDeLaPartDeLIA"), Partie_Memoire.DateActuelle);
            }
        }



        /// <summary>
        /// Methode de traitement de l'interet d'une equipe pour un joueur
        /// </summary>
        /// <param name="joueur"></param>
        /// <param name="equipe"></param>
        /// <param name="interet"></param>
        /// <param name="manifestationInteret"></param>
        private static void FaireEvoluerLInteret(Joueur joueur, Equipe equipe, JoueurInteret interet, ManifestationInteret manifestationInteret)
        {
            try
            {
                // Evolution du joueur
                // On fait evoluer en temps reel les interets
                if (equipe.IdEquipe == Partie_Memoire.Equipe_id)
                {
                    manifestationInteret.CalculerEffetManifestationInteret();
                }
                else
                {
                    manifestationInteret.SimulerLEffetDeLaManifestation((EquipeClub)equipe);
                }

                // The effect is added to the interest value here, before the cost check, so
                // interest changes even when no money is taken.
                interet.ValeurInteret += manifestationInteret.Effet;

                // Decrementation du budget de l'equipe qui manifeste
                if (manifestationInteret.CoutEnEuros > 0 && ((EquipeClub)equipe).Budget > manifestationInteret.CoutEnEuros)
                {
                    Budgets_SVC.MiseAJourBudgetActuelEquipe((EquipeClub)equipe, -manifestationInteret.CoutEnEuros);

                    // Only types 5 and 6 write a bank transaction, with categories 15 and 16.
                    // Other paid types lower the budget without a bank record.
                    switch (manifestationInteret.TypeManifestation)
                    {
                        case 5:
                            Banque_SVC.addTransaction(equipe.IdEquipe, 15, Partie_Memoire.DateActuelle, -manifestationInteret.CoutEnEuros, true, 0, 0);
                            break;
                        case 6:
                            Banque_SVC.addTransaction(equipe.IdEquipe, 16, Partie_Memoire.DateActuelle, -manifestationInteret.CoutEnEuros, true, 0, 0);
                            break;
                    }
                }

                // Si l'equipe est la mienne, on persiste la manifestation
                if (equipe.IdEquipe == Partie_Memoire.Equipe_id)
                {
                    Interets_Equipes_DAO.PersisterManifestationInteret(manifestationInteret);
                }
            }
            catch (Exception e)
            {
                Monitoring.Exception(e, nomClasse + " > " + Helper.MethodInfoHelper.GetCurrentMethod("FaireEvoluerLInteret"), Partie_Memoire.DateActuelle);
            }
        }



        /// <summary>
        /// Methode de persistance de l'interet d'une equipe pour un joueur
        /// </summary>
        /// <param name="joueur"></param>
        /// <param name="interet"></param>
        public static void PersisterInteretJoueur(Joueur joueur, JoueurInteret interet)
        {
            // An Id of 0 marks an interest not yet stored, so it is added to memory once. The
            // check is made before the DAO call, which presumably assigns the Id.
            if (interet.Id == 0)
            {
                joueur.Mental.ListeInterets.Add(interet);
            }

            Interets_Equipes_DAO.PersisterInteretJoueur(interet);
        }


        /// <summary>
        /// Methode de suppression des anciens interets manifestes
        /// </summary>
        public static void SupprimerLesInteretsDontLaDateEstTerminee()
        {
            try
            {
                // Expired rows are removed from the database and then from each player's in-memory
                // list with the same date, so both stay in step.
                Interets_Equipes_DAO.SupprimerLesInteretsDontLaDateEstTerminee(Partie_Memoire.DateActuelle);

                int nbJ = Joueurs_Memoire.ListeJoueurs.Count;
                for (int i = 0; i < nbJ; i++)
                {
                    Joueurs_Memoire.ListeJoueurs[i].Mental.ListeInterets.RemoveAll(u => u.DateFin < Partie_Memoire.DateActuelle);
                }
            }
            catch (Exception e)
            {
                Monitoring.Exception(e, nomClasse + " > " + Helper.MethodInfoHelper.GetCurrentMethod("SupprimerLesInteretsDontLaDateEstTerminee"), Partie_Memoire.DateActuelle);
            }
        }


        /// <summary>
        /// Methode de recherche du nombre d'heures encore disponibles cette semaine
        /// </summary>
        public static byte RechercherLeNombreDHEuresDisponiblesCetteSemaine()
        {
            // The weekly limit is 10 hours. Convert.ToByte throws if more than 10 hours are
            // recorded, because the result would be negative.
            return Convert.ToByte(10 - Interets_Equipes_DAO.RechercherLeNombreDHEuresUtiliseesCetteSemaine(Date_Utils.GetWeekNumber(Partie_Memoire.DateActuelle), Partie_Memoire.DateActuelle.Year));
        }
    }
}
