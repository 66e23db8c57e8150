namespace LibSVC.Joueurs
{
    using LibDAO.Joueurs;
    using LibMEMOIRE.Joueurs;
    using LibMEMOIRE.Partie;
    using LibLOCA;
    using LibMETIER.Joueurs;
    using LibTRANSVERSE.Helper;
    using System;
    using System.Collections.Generic;
    using System.Data.SQLite;
    using Helper = LibTRANSVERSE.Helper;

    /// <summary>
    /// Services en rapport avec les activites des Joueurs
    /// </summary>
    public class JoueursSuivis_SVC
    {
        private const String nomClasse = "JoueursSuivis_SVC";


        /// <summary>
        /// Methode d'initialisation
        /// </summary>
        /// <param name="connev"></param>
        public static void initialiserListeJoueursSuivis(SQLiteConnection connev)
        {
            try
            {
                // The list is rebuilt from scratch on every load, so state from an earlier game is
                // not kept.
                Joueurs_Memoire.listeJoueurSuivis = new List<int>();

                using (SQLiteCommand cmd = new SQLiteCommand("SELECT * FROM DYN_Liste", connev))
                {
                    using (SQLiteDataReader lecteur = cmd.ExecuteReader())
                    {
                        while (lecteur.Read())
                            Joueurs_Memoire.listeJoueurSuivis.Add(Convert.ToInt32(lecteur["id_joueur"]));
                        lecteur.Close();
                    }
                }
            }
            catch (Exception e)
            {
                Monitoring.Exception(e, nomClasse + " > " + Helper.MethodInfoHelper.GetCurrentMethod("initialiserListeJoueursSuivis"), Partie_Memoire.DateActuelle);
            }
        }


        /// <summary>
        /// Methode de recherche de tous les joueurs suivis
        /// </summary>
        public static List<int> rechercherTouslesJoueursSuivis()
        {
            return Joueurs_Memoire.listeJoueurSuivis;

        }


        /// <summary>
        /// Methode de verification si un joueur est suivi
        /// </summary>
        /// <param name="idj"></param>
        public static bool isJoueurSuivi(int idj)
        {
            return (Joueurs_Memoire.listeJoueurSuivis.Contains(idj));
        }


        /// <summary>
        /// Methode de recherche des locatalizations pour les bouttons
        /// </summary>
        public static Dictionary<byte, String[]> GetLocalizationForShortlistsButton()
        {
            Dictionary<byte, String[]> texts = new Dictionary<byte, String[]>();

            // The returned translator is not used. Both sex keys, 1 and 0, map to the same two
            // resource strings.
            var localisation = LibSVC.Design.Design_SVC.RechercherStringSexe(1); // instanciation du traducteur de sexe
                                                                                 //dictionnaire de localisation selon les sexes
            texts.Add((byte)1, new String[] { Localisation.GetStringFromResources("JOUEUR_DETAIL_SELECTION"), Localisation.GetStringFromResources("JOUEUR_DETAIL_MSELECTION") });
            texts.Add((byte)0, new String[] { Localisation.GetStringFromResources("JOUEUR_DETAIL_SELECTION"), Localisation.GetStringFromResources("JOUEUR_DETAIL_MSELECTION") });

            return texts;
        }


        /// <summary>
        /// Methode d'ajout d'un joueur suivi
        /// </summary>
        /// <param name="idj"></param>
        public static void ajouterJoueurSuivi(Int32 idj)
        {
            try
            {
                Joueur j = Joueurs_SVC.RechercherJoueurParId(idj);
                // Unknown or retired players are never followed.
                if (j == null || j.EtatCivil.Retraite == 1)
                    return;
                // The database insert happens before the memory check, so a repeat call reaches
                // the DAO again, while memory keeps a single entry.
                JoueursSuivis_DAO.AjouterUnJoueurSuivi(idj);

                if (!isJoueurSuivi(idj))
                    Joueurs_Memoire.listeJoueurSuivis.Add(idj);
            }
            catch (Exception e)
            {
                Monitoring.Exception(e, nomClasse + " > " + Helper.MethodInfoHelper.GetCurrentMethod("ajouterJoueurSuivi"), Partie_Memoire.DateActuelle);
            }
        }


        /// <summary>
        /// Methode de retrait d'un joueur suivi
        /// </summary>
        /// <param name="idj"></param>
        public static void retirerJoueurSuivi(Int32 idj)
        {
            try
            {
                JoueursSuivis_DAO.SupprimerUnJoueurSuivi(idj);
                // List.Remove drops only the first occurrence and does nothing if the id is
                // absent.
                Joueurs_Memoire.listeJoueurSuivis.Remove(idj);
            }
            catch (Exception e)
            {
                Monitoring.Exception(e, nomClasse + " > " + Helper.MethodInfoHelper.GetCurrentMethod("retirerJoueurSuivi"), Partie_Memoire.DateActuelle);
            }
        }


        /// <summary>
        /// Methode de recupertion de la liste des objets de joueurs
        /// </summary>
        /// <returns></returns>
        public static List<Joueur> rechercherTouslesObjetsJoueursSuivis()
        {
            List<Joueur> listeJ = new List<Joueur>();
            List<Int32> listeId = rechercherTouslesJoueursSuivis();

            // The result keeps the order of the in-memory player list, not the order in which
            // players were followed. Ids of players no longer in memory are skipped.
            for (Int32 i = 0; i < Joueurs_Memoire.ListeJoueurs.Count; i++)
            {
                if (listeId.Contains(Joueurs_Memoire.ListeJoueurs[i].EtatCivil.IdJoueur))
                    listeJ.Add(Joueurs_Memoire.ListeJoueurs[i]);
            }

            return listeJ;
        }
    }
}
