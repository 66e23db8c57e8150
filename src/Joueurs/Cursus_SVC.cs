/*
 * Keeps, per player and competition, a cursus record counting the years the player has completed
 * in a competition whose rules enable a cursus. Records are read and written through Cursus_DAO,
 * usually after the in-memory Joueur has been updated through its own methods. Some methods find
 * players whose count will reach the competition maximum, add a year, or end a cursus by releasing
 * or promoting the player and mailing the managed team. GenererTousLesCursusManquants creates any
 * missing records for the players of every cursus competition inside one database transaction.
 */
namespace LibSVC.Joueurs
{
    using LibDAO.Joueurs;
    using LibLOCA;
    using LibMEMOIRE.Partie;
    using LibMETIER.Competitions;
    using LibMETIER.Competitions.Clubs;
    using LibMETIER.Contrats;
    using LibMETIER.Joueurs;
    using LibSVC.Competitions;
    using LibSVC.Contrats;
    using LibSVC.Messageries;
    using LibTRANSVERSE.Helper;
    using System;
    using System.Collections.Generic;
    using System.Data.SQLite;

    public class Cursus_SVC
    {
        private const string nomClasse = "Cursus_SVC";

        public static string RechercherLeNomEnFonctionDuNombreDAnnees(int id_competition, byte nombre_annees)
        {
            // A non-empty DAO result is used as a resource key and localised; an empty one falls
            // back to the number itself, so 2 years with no name gives "2".
            string nom = Cursus_DAO.RechercherLeNomEnFonctionDuNombreDAnnees(id_competition, nombre_annees);

            if (nom.Length > 0)
            {
                return Localisation.GetStringFromResources(nom);
            }

            return nombre_annees.ToString();
        }

        public static List<JoueurCursus> RechercherTousLesCursus()
        {
            return Cursus_DAO.RechercherTousLesCursus();
        }

        /// <summary>
        /// Renvoi la liste des joueurs d'une équipe dont le cursus doit se terminer lors du prochain changement d'année
        /// </summary>
        /// <param name="equipe">L'équipe des joueurs</param>
        public static List<Joueur> RechercherLesJoueursDeLEquipeEnFinDeCursus(LibMETIER.Equipes.Equipe equipe)
        {
            List<Joueur> res = new List<Joueur>();

            // Only club teams can have a cursus; any other team gives an empty list.
            if (equipe is LibMETIER.Equipes.Clubs.EquipeClub)
            {
                Competition comp = Competitions_SVC.RechercherCompetitionParId((equipe as LibMETIER.Equipes.Clubs.EquipeClub).ChampionnatId);

                if (comp.Regles.AUnCursus)
                {
                    for (int indice_joueur = 0; indice_joueur < equipe.ListeJoueurs.Count; indice_joueur++)
                    {
                        Joueur jou_trait = Joueurs_SVC.RechercherJoueurParId(equipe.ListeJoueurs[indice_joueur]);

                        // Counts the coming year change: with a maximum of 3 and 2 years done, 2 +
                        // 1 >= 3, so the player is listed.
                        if (jou_trait.RechercherLeCursusDuJoueurDansLaCompetition(comp.Id, false).AnneesEffectuees + 1 >= comp.Regles.NombreAnneesMaxCursus)
                        {
                            res.Add(jou_trait);
                        }
                    }
                }
            }

            return res;
        }

        public static void AjouterUnCursusAuJoueur(Joueur joueur, int id_competition)
        {
            JoueurCursus cursus_a_ajouter = new JoueurCursus(joueur.EtatCivil.IdJoueur, id_competition);

            // When the player accepts the cursus as new, a row is inserted; otherwise the stored
            // row is overwritten with this new cursus.
            if (joueur.AjouterUnCursus(cursus_a_ajouter, true))
            {
                Cursus_DAO.AjouterUnCursus(cursus_a_ajouter);
            }
            else
            {
                Cursus_DAO.ModifierUnCursus(cursus_a_ajouter);
            }
        }

        public static JoueurCursus AugmenterLeCursusDUnJoueur(Joueur joueur, int id_competition)
        {
            // The cursus found on the player is changed in place, then saved, so the player and
            // the database hold the same count.
            JoueurCursus cursus = joueur.RechercherLeCursusDuJoueurDansLaCompetition(id_competition, true);

            // The byte cast wraps, so 255 years plus one gives 0.
            cursus.AnneesEffectuees = (byte)(cursus.AnneesEffectuees + 1);
            Cursus_DAO.ModifierUnCursus(cursus);

            return cursus;
        }

        public static void FinDeCursusDUnJoueur(Joueur joueur, int id_competition)
        {
            try
            {
                // These values are read before the contract is released or the player promoted;
                // the non-espoir message uses this name, while the espoir message reads the name
                // again.
                string nom = joueur.EtatCivil.NomComplet;
                int id_equipe = joueur.EtatCivil.IdEquipe;
                byte sexe = joueur.EtatCivil.Sexe;

                bool IsEspoir = false;

                // Statut 0 releases the contract and never counts as an espoir; any other status
                // tries a move to a professional contract, and a positive result means it
                // succeeded.
                if (joueur.Statut == 0)
                {
                    Contrats_SVC.LibererJoueur(joueur.EtatCivil.IdJoueur);
                    IsEspoir = false;
                }
                else
                {
                    IsEspoir = (Espoirs_SVC.EspoirToPro(joueur, 0) > 0);
                }

                // Mail is sent only when the player belongs to the team held in Partie_Memoire and
                // that id is positive.
                if ((id_equipe == LibMEMOIRE.Partie.Partie_Memoire.Equipe_id) && (LibMEMOIRE.Partie.Partie_Memoire.Equipe_id > 0))
                {
                    string chaine_sexe = Design.Design_SVC.RechercherStringSexe(sexe);
                    string nom_joueur = Localisation.GetStringFromResources("TITRE_DIRIGEANT");

                    if (IsEspoir)
                    {
                        // The subject key is suffixed with the sex string and "#j1" becomes the
                        // player's name; this message carries the player id.
                        Messagerie_SVC.envoyerEmail(Partie_Memoire.DateActuelle, nom_joueur,
                            Localisation.GetStringFromResources("SUJET_MESSAGE_118" + chaine_sexe).Replace("#j1", joueur.EtatCivil.NomComplet),
                            MessageWelnono.FIN_DE_CURSUS, 0, id_equipe, id_competition, joueur.EtatCivil.IdJoueur, 0, 0, 0, 0, sexe);
                    }
                    else
                    {
                        // This message passes the name instead and 0 as the player id.
                        Messagerie_SVC.envoyerEmail(Partie_Memoire.DateActuelle, nom_joueur,
                            Localisation.GetStringFromResources("SUJET_MESSAGE_118" + chaine_sexe).Replace("#j1", nom),
                            MessageWelnono.FIN_CURSUS_PAS_CONTRAT_PRO, nom, id_equipe, id_competition, 0, 0, 0, 0, 0, sexe);
                    }
                }
            }
            catch (Exception caught)
            {
                // The exception is logged and not rethrown, so steps already done before it stay
                // done.
                Monitoring.Exception(caught, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod(), Partie_Memoire.DateActuelle);
            }
        }

        public static void GenererTousLesCursusManquants()
        {
            // One transaction covers every insert and update made by the loops below.
            SQLiteTransaction trans = LibBDD.Connexion_Bdd.CommencerTransaction();
            try
            {
                List<CompetitionClub> comp_list = Competitions.Clubs.CompetitionsClubs_SVC.RechercherToutesLesCompetitions(false);

                for (int comp_indice = 0; comp_indice < comp_list.Count; comp_indice++)
                {
                    if (comp_list[comp_indice].Regles.AUnCursus)
                    {
                        List<int> equipes = comp_list[comp_indice].ListEquipes;

                        for (int equi_indice = 0; equi_indice < equipes.Count; equi_indice++)
                        {
                            List<Joueur> joueurs = Joueurs_SVC.RechercherJoueursEquipe(equipes[equi_indice]);

                            for (int jou_indice = 0; jou_indice < joueurs.Count; jou_indice++)
                            {
                                // Null means the player has no cursus in this competition yet, so
                                // one is created; existing records are left unchanged.
                                if (joueurs[jou_indice].RechercherLeCursusDuJoueurDansLaCompetition(comp_list[comp_indice].Id, true) == null)
                                {
                                    AjouterUnCursusAuJoueur(joueurs[jou_indice], comp_list[comp_indice].Id);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception caught)
            {
                Monitoring.Exception(caught, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod(), Partie_Memoire.DateActuelle);
            }
            finally
            {
                // The commit runs even after a logged exception, so records written before the
                // failure are kept.
                LibBDD.Connexion_Bdd.CommiterTransaction(trans);
            }
        }
    }
}
