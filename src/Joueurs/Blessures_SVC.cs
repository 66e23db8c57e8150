using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using LibCONSTANTES.Entraînements;
using LibDAO.Contrats;
using LibDAO.Joueurs;
using LibLOCA;
using LibMEMOIRE.Joueurs;
using LibMEMOIRE.Partie;
using LibMETIER.Contrats;
using LibMETIER.Joueurs.Blessures;
using LibMETIER.Joueurs.Morals.Negatifs;
using LibSVC.Competitions;
using LibSVC.Contrats;
using LibSVC.Equipes;
using LibSVC.Messageries;
using LibTRANSVERSE.Helper;
using LibMETIER.Joueurs;

namespace LibSVC.Joueurs
{
    /// <summary>
    /// Stateless set of static helpers; every method works on the shared game memory and DAO layer
    /// rather than on instance fields.
    /// </summary>
    public class Blessures_SVC
    {
        private const string nomClasse = "Blessures_SVC";

        /// <summary>
        /// Gives the localized label for an individual-training cause; any cause value not listed
        /// here falls through to the "no training" label.
        /// </summary>
        public static string GetNameIndividualCause(CauseInjury cause)
        {
            switch (cause)
            {
                case CauseInjury.TRAINING_INDIVIDUAL_PLAYERCONTACT:
                    return Localisation.GetStringFromResources("DATAEDITOR_INJURY_CAUSE_IMPACT_WiTH_PLAYER");
                case CauseInjury.TRAINING_INDIVIDUAL_FALLIMPACT:
                    return Localisation.GetStringFromResources("DATAEDITOR_INJURY_CAUSE_FALL_IMPACT");
                case CauseInjury.TRAINING_INDIVIDUAL_LIFTING:
                    return Localisation.GetStringFromResources("DATAEDITOR_INJURY_CAUSE_LIFTING_WEIGHT");
                case CauseInjury.TRAINING_INDIVIDUAL_RUNNING:
                    return Localisation.GetStringFromResources("DATAEDITOR_INJURY_CAUSE_SPRINTING");
                case CauseInjury.TRAINING_INDIVIDUAL_JUMPING:
                    return Localisation.GetStringFromResources("DATAEDITOR_INJURY_CAUSE_JUMPING");
                case CauseInjury.TRAINING_INDIVIDUAL_TIREDNESS:
                    return Localisation.GetStringFromResources("DATAEDITOR_INJURY_CAUSE_WEAR_AND_TEAR");
                case CauseInjury.TRAINING_INDIVIDUAL_BALLHANDLING:
                    return Localisation.GetStringFromResources("DATAEDITOR_INJURY_CAUSE_THROWING_BALL");
                case CauseInjury.TRAINING_INDIVIDUAL_BADLUCK:
                    return Localisation.GetStringFromResources("DATAEDITOR_INJURY_CAUSE_BADLUCK");
                case CauseInjury.TRAINING_INDIVIDUAL_ALL:
                    return Localisation.GetStringFromResources("SCOUT_TOUS");
            }
            return Localisation.GetStringFromResources("ENTRAINEMENT_AUCUNE");
        }

        /// <summary>
        /// The resource key is built from the numeric enum value, so a category whose value is 3
        /// reads key DATAEDITOR_INJURY_CATEGORY_3; each enum value needs a matching resource entry.
        /// </summary>
        public static string GetNameCategory(CategoryInjury category)
        {
            return Localisation.GetStringFromResources("DATAEDITOR_INJURY_CATEGORY_" + ((int)category));
        }

        /// <summary>
        /// The byte is the player's injury state: 1 and 2 have their own icons under the
        /// application folder, while 0 and any other value give the transparent image.
        /// </summary>
        public static string RechercherBlessureImage(byte blessure)
        {
            switch (blessure)
            {
                case 0:
                    return Utils.GetTransparentImage();
                case 1:
                    return Path.Combine(Utils.RechercherLePathDeLApplication(), "images", "decor", "icones", "injury_1.png");
                case 2:
                    return Path.Combine(Utils.RechercherLePathDeLApplication(), "images", "decor", "icones", "injury_2.png");
                default:
                    return Utils.GetTransparentImage();
            }
        }

        /// <summary>
        /// Counts whole days from the given date to the end of the latest recorded injury, e.g. an
        /// end on the 20th and a date of the 14th give 6. The result is negative once the end has
        /// passed, and 0 when there is no history or the lookup throws.
        /// </summary>
        public static int RechercherDureeRestanteBlessure(int id_joueur, DateTime date_actuelle)
        {
            int result = 0;
            try
            {
                BlessureHistorique derniereBlessure = RechercherDerniereBlessureDuJoueur(id_joueur);
                if (derniereBlessure != null)
                {
                    result = (derniereBlessure.DateFinBlessure - date_actuelle).Days;
                }
            }
            catch (Exception exc)
            {
                Monitoring.Exception(exc, "Blessures_SVC > " + MethodInfoHelper.GetCurrentMethod(), Partie_Memoire.DateActuelle);
            }
            return result;
        }

        /// <summary>
        /// Linear scan of the in-memory catalogue; null when no entry has that id.
        /// </summary>
        public static Blessure RechercherBlessureParId(int id_blessure)
        {
            return Blessures_Memoire.Blessures.Where(u => u.Id == id_blessure).FirstOrDefault();
        }

        /// <summary>
        /// Returns an empty string, not null, when the id is not in the catalogue.
        /// </summary>
        public static string RechercherNomBlessureParId(int id_blessure)
        {
            Blessure blessure = RechercherBlessureParId(id_blessure);
            if (blessure != null)
            {
                return blessure.NomBlessure;
            }
            return string.Empty;
        }

        /// <summary>
        /// Picks a catalogue injury whose day range fits the duration. It starts at a random index
        /// and walks the list circularly, so equally fitting entries are chosen with varied
        /// results, and returns null when none fits. On an empty catalogue the first index access
        /// throws, which is logged, and null is returned.
        /// </summary>
        public static Blessure RetournerUneblessure(int duree)
        {
            Blessure blessure = null;
            try
            {
                // On parcours toutes les blessures possibles
                // On tire un nombre au hasard entre 0 et le nombre de blessures total
                int position_dans_tableau_des_blessures = Partie_Memoire.random.Next(0, Blessures_Memoire.Blessures.Count);
                // The bound of Count + 10 steps guarantees that every entry is examined at least
                // once from any start before giving up.
                for (int i = 0, max = Blessures_Memoire.Blessures.Count + 10; blessure == null && i < max; i++)
                {
                    if (Blessures_Memoire.Blessures[position_dans_tableau_des_blessures].JourMax >= duree)
                    {
                        // Above 200 days the lower bound is ignored, so a long duration only needs
                        // an entry whose JourMax reaches it; e.g. duree 250 accepts an entry
                        // ranging from 30 to 300 days.
                        if (duree > 200 || Blessures_Memoire.Blessures[position_dans_tableau_des_blessures].JourMini <= duree)
                        {
                            // On a la blessure, on sort de la boucle
                            blessure = Blessures_Memoire.Blessures[position_dans_tableau_des_blessures];
                        }
                    }
                    // Advancing before the wrap check means, with 5 entries and a start at 3, the
                    // visits run 3, 4, 0, 1, 2 and so on.
                    position_dans_tableau_des_blessures++;
                    // Si on a fait le tour du tableau, on repasse au début
                    if (position_dans_tableau_des_blessures == Blessures_Memoire.Blessures.Count)
                    {
                        position_dans_tableau_des_blessures = 0;
                    }
                }
            }
            catch (Exception exc)
            {
                Monitoring.Exception(exc, "Blessures_SVC > " + MethodInfoHelper.GetCurrentMethod(), Partie_Memoire.DateActuelle);
            }
            return blessure;
        }

        /// <summary>
        /// Loads the latest history record and fills BlessureObjet from the catalogue so callers
        /// get the injury details; it stays null if the catalogue has no matching id.
        /// </summary>
        public static BlessureHistorique RechercherDerniereBlessureDuJoueur(int id_joueur)
        {
            BlessureHistorique blessure = Blessures_DAO.RechercherDerniereBlessureDuJoueur(id_joueur);
            if (blessure != null)
            {
                blessure.BlessureObjet = RechercherBlessureParId(blessure.IdBlessure);
            }
            return blessure;
        }

        /// <summary>
        /// Same enrichment as for the latest record, applied to every record; a null or empty list
        /// from the DAO is returned unchanged.
        /// </summary>
        public static List<BlessureHistorique> RechercherToutesLesBlessuresDuJoueur(int id_joueur)
        {
            List<BlessureHistorique> blessures = Blessures_DAO.RechercherToutesLesBlessuresDuJoueur(id_joueur);
            if (blessures != null && blessures.Count > 0)
            {
                for (int i = 0; i < blessures.Count; i++)
                {
                    blessures[i].BlessureObjet = RechercherBlessureParId(blessures[i].IdBlessure);
                }
            }
            return blessures;
        }

        /// <summary>
        /// Writes the database first and then the in-memory field, so if the DAO call throws, the
        /// Joueur object keeps its old state.
        /// </summary>
        public static void UpdateBlessureJoueur(Joueur joueur, byte blessure)
        {
            Blessures_DAO.UpdateBlessureJoueur(joueur.EtatCivil.IdJoueur, blessure);
            joueur.Blesse = blessure;
        }

        /// <summary>
        /// Builds the history record from the player's id, start date and catalogue injury and
        /// stores it. The duration is narrowed to short, so values beyond its range wrap. Null is
        /// returned if storing fails.
        /// </summary>
        public static BlessureHistorique AjouterBlessureHistorique(Joueur joueur, DateTime date_debut, int duree, Blessure blessure)
        {
            try
            {
                BlessureHistorique blessureHistorique = new BlessureHistorique(joueur.EtatCivil.IdJoueur, date_debut, (short)duree, blessure);
                // Maj bd
                Blessures_DAO.AjouterBlessureHistorique(blessureHistorique);
                return blessureHistorique;
            }
            catch (Exception exc)
            {
                Monitoring.Exception(exc, "Blessures_SVC > " + MethodInfoHelper.GetCurrentMethod(), Partie_Memoire.DateActuelle);
            }
            return null;
        }

        /// <summary>
        /// Daily recovery step driven by the latest injury record and the game date.
        /// </summary>
        public static void RegarderSiLeJoueurRevientDeBlessure(Joueur joueur)
        {
            try
            {
                Random random = Partie_Memoire.random;
                BlessureHistorique derniere_blessure = RechercherDerniereBlessureDuJoueur(joueur.EtatCivil.IdJoueur);
                if (derniere_blessure != null)
                {
                    // Days still to go, clamped to zero: a 15-day injury that started 8 days ago
                    // leaves 7.
                    int duree_restante_blessure = derniere_blessure.DureeBlessure - (Partie_Memoire.DateActuelle - derniere_blessure.DateDebutBlessure).Days;
                    if (duree_restante_blessure < 0)
                    {
                        duree_restante_blessure = 0;
                    }
                    // On regarde si le joueur est guéri et si on le guérit suivant les cas
                    if ((joueur.Blesse == 1) || (duree_restante_blessure <= 0))
                    {
                        DateTime date_de_certtitude = derniere_blessure.DateDebutBlessure.AddDays(derniere_blessure.DureeBlessure);
                        if ((date_de_certtitude.CompareTo(Partie_Memoire.DateActuelle) <= 0))
                        {
                            // On regarde si le joueur est remplacé temporairement par un pigiste médical
                            ContratJoueurPigisteMedical pigiste_puis_libere = LibDAO.Contrats.Contrats_DAO.RechercherLaListeDesPigistesMedicauxDeLEquipe(joueur.EtatCivil.IdEquipe).Where(u => u.IdJoueurBlesse == joueur.EtatCivil.IdJoueur).FirstOrDefault();
                            if (pigiste_puis_libere != null)
                            {
                                Contrats_SVC.LibererJoueur(Joueurs_SVC.RechercherJoueurParId(pigiste_puis_libere.Id_joueur), true);
                            }
                            // Le joueur n'est plus blessé
                            UpdateBlessureJoueur(joueur, (byte)0);
                            // On envoi un mail / info liga pour le retour de blessure du joueur
                            if (joueur.EtatCivil.IdEquipe == Partie_Memoire.Equipe_id &&
                                Partie_Memoire.Equipe_id > 0)
                            {
                                string emetteur = Localisation.GetStringFromResources("EMAIL_PREPARATEUR");
                                string sujet = Localisation.GetStringFromResources("SUJET_RETOUR_BLESSURE").Replace("#j1", joueur.EtatCivil.Joueur_nom);
                                // On envoi le mail
                                Messagerie_SVC.envoyerEmail(Partie_Memoire.DateActuelle, emetteur, sujet, 5013, joueur.EtatCivil.IdJoueur.ToString(), pigiste_puis_libere != null ? pigiste_puis_libere.Id_joueur : 0);
                            }
                            // League news is sent for any player with a club whose championship
                            // can be found, not only for the managed team.
                            if (joueur.EtatCivil.IdEquipe > 0)
                            {
                                int id_championnat = EquipesClubs_SVC.RechercherChampionnatIdFromEquipe(joueur.EtatCivil.IdEquipe);
                                if (id_championnat > 0)
                                {
                                    string sujet2 = Localisation.GetStringFromResources("SUJET_RETOUR_BLESSURE").Replace("#j1", joueur.EtatCivil.NomCourt);
                                    // On envoi le mail
                                    InformationsChampionnat_SVC.envoyerInformationLigue(Partie_Memoire.DateActuelle, id_championnat, sujet2, 9, joueur.EtatCivil.IdJoueur, joueur.EtatCivil.IdEquipe, derniere_blessure.IdBlessure, derniere_blessure.DureeBlessure, 0, 0, 0, 0, 0);
                                }
                            }
                        }
                    }
                    else
                    {
                        // Le joueur n'est pas guéri, on regarde s'il reviens a la compétition
                        bool go_for_retour_competition = false;
                        // Si c'est une grosse blessure
                        if (derniere_blessure.DureeBlessure > 10)
                        {
                            // On regarde si on est a 10 ou moins
                            if (duree_restante_blessure <= 10)
                            {
                                go_for_retour_competition = true;
                                // On envoi le mail pour annoncer la reprise
                                if (joueur.EtatCivil.IdEquipe == Partie_Memoire.Equipe_id &&
                                    Partie_Memoire.Equipe_id > 0)
                                {
                                    string emetteur = Localisation.GetStringFromResources("EMAIL_PREPARATEUR");
                                    const int categorie = 21;
                                    string sujet = Localisation.GetStringFromResources("SUJET_REPRISE");
                                    // On envoi le mail
                                    Messagerie_SVC.envoyerEmail(Partie_Memoire.DateActuelle, emetteur, sujet, categorie, joueur.EtatCivil.IdJoueur.ToString());
                                }
                            }
                        }
                        // Petite blessure, on le fait revenir avec une probatbilité
                        else if (derniere_blessure.DureeBlessure < 10)
                        {
                            // For injuries under 10 days the return point is duration minus 3 plus
                            // a random offset from -2 to 2, so an 8-day injury allows a return
                            // between day 3 and day 7. An injury of exactly 10 days matches
                            // neither branch and waits for full healing.
                            int duree_total_blessure_moins_une_tres_petite_marge = derniere_blessure.DureeBlessure - 3 + random.Next(-2, 3);
                            if ((derniere_blessure.DateDebutBlessure.AddDays(duree_total_blessure_moins_une_tres_petite_marge)).CompareTo(Partie_Memoire.DateActuelle) <= 0)
                            {
                                go_for_retour_competition = true;
                            }
                        }
                        if (go_for_retour_competition)
                        {
                            UpdateBlessureJoueur(joueur, (byte)1);
                        }
                    }
                }
                else
                {
                    // A player with no injury history is set to state 0 (healthy).
                    UpdateBlessureJoueur(joueur, (byte)0);
                }
                
            }
            catch (Exception exc)
            {
                Monitoring.Exception(exc, "Blessures_SVC > " + MethodInfoHelper.GetCurrentMethod(), Partie_Memoire.DateActuelle);
            }
        }

        /// <summary>
        /// Returns an injury score for one player after a session, or 0 when there are no training
        /// hours, the player rests, or an exception occurs.
        /// </summary>
        public static float EvaluerChancesDeBlessureApresEntrainement(Joueur joueur, LibMETIER.Entrainements.Entrainement entrainement, int emplacementEntrainementJoueur)
        {
            try
            {
                // Fatigue 50 gives a factor of 1.0, fatigue 0 gives 0.5 and fatigue 100 gives 1.5;
                // the injury-frequency attribute is scaled the same way around 10, so a value of
                // 10 gives 1.0.
                float facteur_fatigue = 0.5f + (joueur.EtatDuJoueur.Fatigue / 100f);
                float facteur_matchs_restants = 1f;
                float facteur_frequence_blessure = 0.5f + (joueur.Attributs.FrequenceBlessureMatch / 20f);
                // Starts as team hours weighted by the team intensity coefficient; the branches
                // below turn it into an average coefficient.
                float facteur_intensite = entrainement.NombreHeureEquipe * Entrainement_CONSTANTES.ObtenirCoefficientEvolutionSuivantIntensite(entrainement.Intensite);
                if (entrainement.NombreHeureIndividuel + entrainement.NombreHeureEquipe == 0)
                {
                    return 0f;
                }
                else
                {
                    // L'entrainement est privé pour le joueur
                    if (emplacementEntrainementJoueur != -1)
                    {
                        // Si le joueur est au repos
                        if (entrainement.EntrainementsIndividuels[emplacementEntrainementJoueur].EstEnRepos)
                        {
                            return 0f;
                        }
                        // On calcul la moyenne de l'intensité ponderée du club sur les entrainements
                        facteur_intensite = (facteur_intensite + (Entrainement_CONSTANTES.ObtenirCoefficientEvolutionSuivantIntensite(entrainement.EntrainementsIndividuels[emplacementEntrainementJoueur].Intensite) * entrainement.NombreHeureIndividuel)) / entrainement.NombreHeureTotal;
                    }
                    // Entrainement collectif quelconque
                    else if (entrainement.NombreHeureEquipe > 0)
                    {
                        // Without an individual slot the value reduces to the team coefficient. If
                        // the team hours are 0 as well, the factor stays 0 and so does the score.
                        facteur_intensite = facteur_intensite / entrainement.NombreHeureEquipe;
                    }

                    // on diminu le facteur pour ne pas avoir trop de blessures
                    float facteur_blessure = 0.35f * facteur_fatigue * facteur_matchs_restants * facteur_frequence_blessure * facteur_intensite * entrainement.NombreHeureTotal / 4;
                    return facteur_blessure;
                }
            }
            catch (Exception exc)
            {
                Monitoring.Exception(exc, "Blessures_SVC > " + MethodInfoHelper.GetCurrentMethod(), Partie_Memoire.DateActuelle);
            }
            return 0f;
        }

        /// <summary>
        /// Adds a morale penalty when the player has had more than two injuries in a close chain.
        /// </summary>
        public static void AjouterFacteurMoralRepetitionBlessure(Joueur joueur)
        {
            try
            {
                // On ajoute le facteur negatif de repetition de blessure si
                // On vient de se faire une grosse blessure
                // Ou si on s'est fait 3 blessures dans les 15 derniers jours de blessure
                // Recherche de toutes les blessures du joueur
                List<BlessureHistorique> blessures = RechercherToutesLesBlessuresDuJoueur(joueur.EtatCivil.IdJoueur);
                if (blessures != null && blessures.Count > 0)
                {
                    // On vérifie si le joueur est effectivement diminué pour diminuer le moral
                    DateTime date_de_reference = Partie_Memoire.DateActuelle;
                    bool ok_pour_suite = true;
                    int nombre_de_blessures_consecutives = 0;
                    // Each entry is compared with the start of the entry before it in list order,
                    // beginning from the current date. The walk stops at the first injury that
                    // ended more than 30 days before that reference.
                    for (int i = 0; i < blessures.Count && ok_pour_suite; i++)
                    {
                        // An injury whose end is after the reference date, such as one still
                        // running, always continues the chain.
                        if ((date_de_reference >= blessures[i].DateFinBlessure && (date_de_reference - blessures[i].DateFinBlessure).TotalDays > 30))
                        {
                            ok_pour_suite = false;
                            continue;
                        }
                        date_de_reference = blessures[i].DateDebutBlessure;
                        nombre_de_blessures_consecutives++;
                    }
                    // Three or more linked injuries trigger the penalty, and the chain length is
                    // stored in the morale factor.
                    if (nombre_de_blessures_consecutives > 2)
                    {
                        // On ajoute le facteur négatif de repetition de blessure
                        LibMETIER.Joueurs.Morals.FacteurMoral facteur = new FacteurMoralRepetitionBlessures(joueur.EtatCivil.IdJoueur, Partie_Memoire.DateActuelle, 0, nombre_de_blessures_consecutives);
                        EtatJoueurs_SVC.AjouterMoralJoueur(joueur, facteur);
                    }
                }
            }
            catch (Exception exc)
            {
                Monitoring.Exception(exc, "Blessures_SVC > " + MethodInfoHelper.GetCurrentMethod(), Partie_Memoire.DateActuelle);
            }
        }

        /// <summary>
        /// Adds a morale penalty only for durations strictly above 100 days; a 100-day injury adds
        /// nothing.
        /// </summary>
        public static void AjouterFacteurMoralGrosseBlessure(Joueur joueur, Blessure blessure, int duree)
        {
            try
            {
                // On ajoute le facteur negatif si on se blesse pour longtemps
                // On verifie si la durée est superieure à 100
                if (duree > 100)
                {
                    // On ajoute le facteur négatif de grosse blessure
                    LibMETIER.Joueurs.Morals.FacteurMoral facteur = new FacteurMoralNegatifGrosseBlessure(joueur.EtatCivil.IdJoueur, Partie_Memoire.DateActuelle, 0, duree);
                    EtatJoueurs_SVC.AjouterMoralJoueur(joueur, facteur);
                }
            }
            catch (Exception exc)
            {
                Monitoring.Exception(exc, "Blessures_SVC > " + MethodInfoHelper.GetCurrentMethod(), Partie_Memoire.DateActuelle);
            }
        }
    }
}
