using System;
using System.Collections.Generic;
using System.Linq;
using LibDAO.Geographie;
using LibLOCA;
using LibSVC.Competitions.Nationales;
using LibMEMOIRE.Geographie;
using LibMEMOIRE.Partie;
using LibMETIER.Geographie;
using LibMETIER.Joueurs;
using LibMETIER.Persons;
using LibTRANSVERSE.Helper;

namespace LibSVC.Geographie
{
    /// <summary>
    /// Handles language lookups and the languages spoken by players and coaches, including their
    /// progress.
    /// </summary>
    public class Langues_SVC
    {
        #region attributs
        private const String nomClasse = "Langues_SVC";
        /// <summary>
        /// Coaches created for a new game who do not already speak this language are given it at
        /// level 70.
        /// </summary>
        private const Int32 idLangueAnglais = 2;
        #endregion

        #region Méthodes 

        #region Recherche

        /// <summary>
        /// Recherche la langue via son id
        /// </summary>
        /// <param name="id_langue">L'id de la langue</param>
        /// <returns>La langue recherchée</returns>
        public static Langue RechercherLangueParId(Int32 id_langue)
        {
            Langue langue = null;
            try
            {
                for(Int32 i = 0; i < Langues_Memoire.ListeLangues.Count && langue == null; i++)
                {
                    if(Langues_Memoire.ListeLangues[i].Id == id_langue)
                        langue = Langues_Memoire.ListeLangues[i];
                }
            }
            catch(Exception ex)
            {
                Monitoring.Exception(ex, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod("RechercherLangueParId"),Partie_Memoire.DateActuelle);
            }
            return langue;
        }

        /// <summary>
        /// Recherche toutes les langues du jeu
        /// </summary>
        /// <returns>La liste des langues</returns>
        public static List<Langue> RechercherToutesLesLangues()
        {
            // Returns a copy, so callers can change the list without altering the in-memory list.
            return new List<Langue>(Langues_Memoire.ListeLangues);
        }

        /// <summary>
        /// Recherche toutes les langues parlees par des joueurs
        /// </summary>
        /// <returns>La liste des langues parlees</returns>
        public static List<LangueDeLHumain> RechercherToutesLesLanguesParleesParLesJoueurs()
        {
            return Langues_DAO.RechercherToutesLesLanguesParleesParLesJoueurs();
        }
        
        /// <summary>
        /// Recherche la langue parlee a 100% d'un pays
        /// </summary>
        /// <param name="pays">Le pays</param>
        /// <returns>La langue choisie</returns>
        public static Int32 RechercherLangueId100RandomDuPays(Pays pays)
        {
            Int32 langue = 0;
            // Only languages at exactly 100% count; returns 0 when the country has none, and a
            // null country throws.
            List<LangueDuPays> listeTest = pays.LanguesParlees.Where(u => u.Pourcentage == 100).ToList();
            if(listeTest.Count > 0)
                langue = listeTest[Partie_Memoire.random.Next(0,listeTest.Count)].IdLangue;
            return langue;
        }

        /// <summary>
        /// Recherche le niveau de maitrise de la langue
        /// </summary>
        /// <param name="langue">La langue</param>
        /// <returns>La chaine correspondante</returns>
        public static String RechercherLeNiveauDeMaitriseDeLaLangue(LangueDeLHumain langue)
        {
            String sortie = String.Empty;
            // 95 or more shows nothing (native), 70 to 94 shows fluent, 30 to 69 shows elementary,
            // and under 30 also shows nothing.
            if(langue.Apprentissage >= 95)
                sortie = String.Empty;
            else if(langue.Apprentissage >= 70)
                sortie = Localisation.GetStringFromResources("LANGUE_MAITRISE_COURANT");
            else if(langue.Apprentissage >= 30)
                sortie = Localisation.GetStringFromResources("LANGUE_MAITRISE_ELEMENTAIRE");
            return sortie;
        }

        #endregion

        #region Persistance

        /// <summary>
        /// Permet de persister une langue d'un joueur
        /// </summary>
        /// <param name="langue">La langue a stocker</param>
        /// <param name="joueur">Le joueur</param>
        public static void PersisterLangue(LangueDeLHumain langue, Joueur joueur)
        {
            // An id of 0 marks a language not yet stored, so it is added to the speaker's list
            // once before being persisted.
            if(langue.Id == 0)
                joueur.EtatCivil.LanguesParlees.Add(langue);
            Langues_DAO.PersisterLangue(langue);
        }

        /// <summary>
        /// Permet de persister une langue d'un coach
        /// </summary>
        /// <param name="langue">La langue a stocker</param>
        /// <param name="coach">Le coach</param>
        public static void PersisterLangue(LangueDeLHumain langue, Person coach)
        {
            if(langue.Id == 0)
                coach.LanguesParlees.Add(langue);
            Langues_DAO.PersisterLangue(langue);
        }

        /// <summary>
        /// Permet de faire progresser les langues d'un joueur
        /// </summary>
        /// <param name="joueur">Le joueur</param>
        /// <param name="id_langue">Id de la langue à progresser</param>
        /// <param name="moral_du_joueur">Moral du joueur</param>
        /// <param name="nombre_entrainement">Nombre d'entrainement à faire</param>
        public static void FaireProgresserLesLanguesDUnJoueur(Joueur joueur, Int32 id_langue, Double moral_du_joueur, Int32 nombre_entrainement = 1)
        {
            try
            {
                // The second argument appears to request creation when the player does not speak
                // the language yet, so a new language can start at id 0.
                LangueDeLHumain langue = joueur.EtatCivil.RechercherLaLangueParleeParLeJoueur(id_langue, true);
                // Each session applies the morale-based progression once, so a count of 3 means
                // three successive gains; 0 or less only persists.
                for(Int32 i = 0; i < nombre_entrainement; i++)
                {
                    langue.ProgressionDeLaLangue(moral_du_joueur);
                }
                PersisterLangue(langue,joueur);
            }
            catch(Exception ex)
            {
                Monitoring.Exception(ex, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod("FaireProgresserLesLanguesDUnJoueur"),Partie_Memoire.DateActuelle);
            }
        }

        /// <summary>
        /// Permet de faire progresser les langues d'un coach
        /// </summary>
        /// <param name="coach">Le coach</param>
        /// <param name="id_langue">Id de la langue à progresser</param>
        /// <param name="moral_du_coach">Moral du coach</param>
        /// <param name="nombre_entrainement">Nombre d'entrainement à faire</param>
        public static void FaireProgresserLesLanguesDUnCoach(Person coach, Int32 id_langue, Double moral_du_coach, Int32 nombre_entrainement = 1)
        {
            try
            {
                LangueDeLHumain langue = coach.RechercherLaLangueParleeParLaPersonne(id_langue, true);
                for(Int32 i = 0; i < nombre_entrainement; i++)
                {
                    langue.ProgressionDeLaLangue(moral_du_coach);
                }
                PersisterLangue(langue, coach);
            }
            catch(Exception ex)
            {
                Monitoring.Exception(ex, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod("FaireProgresserLesLanguesDUnCoach"), Partie_Memoire.DateActuelle);
            }
        }

        /// <summary>
        /// Permet d'ajouter les langues d'un coach généré à la création d'une partie
        /// </summary>
        /// <param name="coach_a_ajouter">Le coach</param>
        public static void AjouterLesLanguesDuCoachCreationPartie(Person coach_a_ajouter)
        {
            try
            {
                Boolean isSpeakingEnglish = false;

                // Each language of the nationality country is stored at 100; a country id that
                // does not resolve throws, and the catch stops the remaining steps.
                if(coach_a_ajouter.NationaliteId > 0)
                {
                    // Le coach parle à 100% toutes les langues du pays de sa nationalité
                    Pays coun1 = Pays_SVC.RechercherPaysParId(coach_a_ajouter.NationaliteId);
                    for(int i = 0; i < coun1.LanguesParlees.Count; i++)
                    {
                        LangueDuCoach langue = new LangueDuCoach(coach_a_ajouter.IdPerson, coun1.LanguesParlees[i].IdLangue, 100);
                        PersisterLangue(langue, coach_a_ajouter);
                        if(!isSpeakingEnglish)
                            isSpeakingEnglish = langue.IdLangue == idLangueAnglais;
                    }
                }

                // Languages shared by both nationality countries are added again, once for each
                // country.
                if(coach_a_ajouter.NationaliteBisId > 0)
                {
                    // Le coach parle à 100% toutes les langues du pays de sa seconde nationalité
                    Pays coun1bis = Pays_SVC.RechercherPaysParId(coach_a_ajouter.NationaliteBisId);
                    for(int i = 0; i < coun1bis.LanguesParlees.Count; i++)
                    {
                        LangueDuCoach langue = new LangueDuCoach(coach_a_ajouter.IdPerson, coun1bis.LanguesParlees[i].IdLangue, 100);
                        PersisterLangue(langue, coach_a_ajouter);
                        if(!isSpeakingEnglish)
                            isSpeakingEnglish = langue.IdLangue == idLangueAnglais;
                    }
                }

                // For example a coach whose nationality country speaks only French gets French at
                // 100 and English at 70.
                if(!isSpeakingEnglish)
                {
                    LangueDuCoach langue = new LangueDuCoach(coach_a_ajouter.IdPerson, idLangueAnglais, 70);
                    PersisterLangue(langue, coach_a_ajouter);
                }
            }
            catch(Exception ex)
            {
                Monitoring.Exception(ex, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod("AjouterLesLanguesDuCoachCreationPartie"), Partie_Memoire.DateActuelle);
            }
        }

        #endregion

        #endregion
    }
}
