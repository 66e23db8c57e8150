/*
 * Serves affinity data between game logic and Affinites_DAO. It turns an affinity type into a
 * localised relation label, adds or updates affinities, weakens them in both directions and
 * deletes all affinities tied to a departing player. Label lookup chooses Joueurs_SVC or
 * Persons_SVC by whether the affinity is an AffiniteJoueurJoueur or an AffiniteJoueurCoach, reads
 * the loved person's sex and, for team-mate and coach types, compares their team with the lover's
 * current team. Writes go to Affinites_DAO, and adding also appends to the owner's in-memory
 * ListeDAffinites. The deletion and regression methods catch any exception and send it to
 * Monitoring with the class name, the method name and the game date instead of propagating it.
 */
using System;
using System.Collections.Generic;
using LibDAO.Humains;
using LibMETIER.Humains;
using LibMETIER.Humains.Affinites;
using LibMEMOIRE.Partie;
using LibMETIER.Joueurs;
using LibMETIER.Persons;
using LibSVC.Joueurs;
using LibSVC.Persons;
using LibTRANSVERSE.Helper;
using LibLOCA;

namespace LibSVC.Humains
{
    /// <summary>
    /// Récupère les données des affinités
    /// </summary>
    public class Affinites_SVC
    {
        #region Constantes
        /// <summary>
        /// Nom de la classe
        /// </summary>
        private const string nomClasse = "Affinites_SVC";
        #endregion

        #region Méthodes
        /// <summary>
        /// Recherche toutes les affinités
        /// </summary>
        /// <returns>Toutes les affinités</returns>
        public static List<Affinite> RechercherToutesLesAffinites()
        {
            // Passes straight through to the DAO, with no filtering or grouping here.
            return Affinites_DAO.RechercherToutesLesAffinites();
        }

        /// <summary>
        /// Recherche le nom du type d'affinité d'une affinité
        /// </summary>
        /// <param name="sexe_personne_qui_aime">Le sexe de la personne qui aime</param>
        /// <param name="id_equipe_actuelle_personne_qui_aime">L'équipe actuelle de la personne qui aime</param>
        /// <param name="affinite">L'affinité</param>
        /// <returns>Le type de l'affinité</returns>
        public static string RechercherLeNomDuTypeDAffinite(byte sexe_personne_qui_aime, int id_equipe_actuelle_personne_qui_aime, Affinite affinite)
        {
            // Reads the type from the affinity itself, so affinite must not be null in this
            // overload, whereas the four-argument overload accepts a null affinite and then leaves
            // the loved person's sex at its default.
            return RechercherLeNomDuTypeDAffinite(sexe_personne_qui_aime, id_equipe_actuelle_personne_qui_aime, affinite.TypeAffinite, affinite);
        }

        /// <summary>
        /// Recherche le nom d'un type d'affinité
        /// </summary>
        /// <param name="sexe_personne_qui_aime">Le sexe de la personne qui aime</param>
        /// <param name="id_equipe_actuelle_personne_qui_aime">L'équipe actuelle de la personne qui aime</param>
        /// <param name="type_affinity">Le type d'affinité</param>
        /// <param name="affinite">L'affinité</param>
        /// <returns>Le type de l'affinité</returns>
        public static string RechercherLeNomDuTypeDAffinite(byte sexe_personne_qui_aime, int id_equipe_actuelle_personne_qui_aime, byte type_affinity, Affinite affinite)
        {
            // Stays empty when type_affinity matches no case, or when a sex-dependent case does
            // not settle on a recognised sex, so callers can receive an empty label.
            string loca = string.Empty;

            // Family types map straight to a fixed resource key; friendship, childhood-friend,
            // team-mate, coach and former-player types first resolve the loved person's sex to
            // pick the masculine or feminine key.
            switch (type_affinity)
            {
                #region Personne X / Personne X
                case Affinite.TYPE_AFFINITE_AMITIE_FAMILIERE:
                    {
                        // Stays 0 when affinite is null or is neither AffiniteJoueurJoueur nor
                        // AffiniteJoueurCoach; the inner switch then assigns loca only if 0 equals
                        // one of the two sex constants.
                        byte sexe_personne_aimee = 0;

                        if (affinite != null)
                        {
                            // For a player-to-player affinity the loved person is a player whose
                            // sex sits in the JoueurEtatCivil behind EtatCivil; for a
                            // player-to-coach affinity they are looked up through Persons_SVC and
                            // read as a HumanBeing.
                            if (affinite is AffiniteJoueurJoueur)
                            {
                                sexe_personne_aimee = (Joueurs_SVC.RechercherJoueurParId(affinite.IdPersonneAimee).EtatCivil as JoueurEtatCivil).Sexe;
                            }
                            else if (affinite is AffiniteJoueurCoach)
                            {
                                sexe_personne_aimee = (Persons_SVC.GetPersonById(affinite.IdPersonneAimee) as HumanBeing).Sexe;
                            }
                        }

                        switch (sexe_personne_aimee)
                        {
                            case LibCONSTANTES.Humains.Homme.CONSTANTE_SEXE_HOMME:
                                loca = Localisation.GetStringFromResources("HUMAIN_RELATION_AMI");
                                break;
                            case LibCONSTANTES.Humains.Homme.CONSTANTE_SEXE_FEMME:
                                loca = Localisation.GetStringFromResources("HUMAIN_RELATION_AMI_1");
                                break;
                        }
                        
                        break;
                    }

                #region Personne X / Membre de la famille
                // Family cases ignore both sexes and both teams: the relation type alone fixes the
                // resource key.
                case Affinite.TYPE_AFFINITE_MEMBRE_DE_LA_FAMILLE:
                    {
                        loca = Localisation.GetStringFromResources("HUMAIN_RELATION_FAMILY_MEMBER");
                        break;
                    }

                case Affinite.TYPE_AFFINITE_FAMILLE_FRERE:
                    {
                        loca = Localisation.GetStringFromResources("HUMAIN_RELATION_FRERE");
                        break;
                    }
                case Affinite.TYPE_AFFINITE_FAMILLE_COUSIN:
                    {
                        loca = Localisation.GetStringFromResources("HUMAIN_RELATION_COUSIN");
                        break;
                    }
                case Affinite.TYPE_AFFINITE_FAMILLE_PERE:
                    {
                        loca = Localisation.GetStringFromResources("HUMAIN_RELATION_PERE");
                        break;
                    }
                case Affinite.TYPE_AFFINITE_FAMILLE_ONCLE:
                    {
                        loca = Localisation.GetStringFromResources("HUMAIN_RELATION_ONCLE");
                        break;
                    }
                case Affinite.TYPE_AFFINITE_FAMILLE_FILS:
                    {
                        loca = Localisation.GetStringFromResources("HUMAIN_RELATION_FILS");
                        break;
                    }
                case Affinite.TYPE_AFFINITE_FAMILLE_NEVEU:
                    {
                        loca = Localisation.GetStringFromResources("HUMAIN_RELATION_NEVEU");
                        break;
                    }
                case Affinite.TYPE_AFFINITE_FAMILLE_SOEUR:
                    {
                        loca = Localisation.GetStringFromResources("HUMAIN_RELATION_SOEUR");
                        break;
                    }
                case Affinite.TYPE_AFFINITE_FAMILLE_COUSINE:
                    {
                        loca = Localisation.GetStringFromResources("HUMAIN_RELATION_COUSINE");
                        break;
                    }
                // A step-mother is labelled with the mother key, a female key like the other
                // "belle" cases.
                case Affinite.TYPE_AFFINITE_FAMILLE_BELLE_MERE:
                    {
                        loca = Localisation.GetStringFromResources("HUMAIN_RELATION_MERE");
                        break;
                    }
                case Affinite.TYPE_AFFINITE_FAMILLE_BELLE_TANTE:
                    {
                        loca = Localisation.GetStringFromResources("HUMAIN_RELATION_TANTE");
                        break;
                    }
                case Affinite.TYPE_AFFINITE_FAMILLE_BELLE_FILLE:
                    {
                        loca = Localisation.GetStringFromResources("HUMAIN_RELATION_FILLE");
                        break;
                    }
                case Affinite.TYPE_AFFINITE_FAMILLE_BELLE_NIECE:
                    {
                        loca = Localisation.GetStringFromResources("HUMAIN_RELATION_NIECE");
                        break;
                    }
                    #endregion
                #endregion

                #region Personne X / Ami d'Enfance
                // Resolves the sex exactly as the friendship case does; only the two resource keys
                // differ.
                case Affinite.TYPE_AFFINITE_AMITIE_ENFANCE:
                    {
                        byte sexe_personne_aimee = 0;

                        if (affinite != null)
                        {
                            if (affinite is AffiniteJoueurJoueur)
                            {
                                sexe_personne_aimee = (Joueurs_SVC.RechercherJoueurParId(affinite.IdPersonneAimee).EtatCivil as JoueurEtatCivil).Sexe;
                            }
                            else if (affinite is AffiniteJoueurCoach)
                            {
                                sexe_personne_aimee = (Persons_SVC.GetPersonById(affinite.IdPersonneAimee) as HumanBeing).Sexe;
                            }
                        }

                        switch (sexe_personne_aimee)
                        {
                            case LibCONSTANTES.Humains.Homme.CONSTANTE_SEXE_HOMME:
                                loca = Localisation.GetStringFromResources("HUMAIN_RELATION_AMI_ENFANCE");
                                break;
                            case LibCONSTANTES.Humains.Homme.CONSTANTE_SEXE_FEMME:
                                loca = Localisation.GetStringFromResources("HUMAIN_RELATION_AMIE_ENFANCE");
                                break;
                        }
                        
                        break;
                    }
                #endregion

                #region Personne X / Coéquipier
                case Affinite.TYPE_AFFINITE_ANCIENS_COEQUIPIERS:
                    {
                        // Suffix appended to the resource key; it stays empty, giving the current
                        // team-mate label, unless the loved person is found and judged to be on
                        // another team.
                        string chaine_complementaire = string.Empty;
                        byte sexe_personne_aimee = 0;

                        if (affinite != null)
                        {
                            if (affinite is AffiniteJoueurJoueur)
                            {
                                var joueur_progression = Joueurs_SVC.RechercherJoueurParId(affinite.IdPersonneAimee);
                                // A player who cannot be found leaves both the sex and the suffix
                                // at their defaults.
                                if (joueur_progression != null)
                                {
                                    sexe_personne_aimee = (joueur_progression.EtatCivil as JoueurEtatCivil).Sexe;

                                    // A player counts as a former team-mate when their IdEquipe is
                                    // 0 or differs from the lover's current team; for example
                                    // IdEquipe 12 against a lover's team 7 gives the suffix
                                    // _ANCIEN, so a male loved player yields
                                    // HUMAIN_RELATION_COEQUIPIER_ANCIEN.
                                    if ((joueur_progression.EtatCivil as JoueurEtatCivil).IdEquipe == 0 || (joueur_progression.EtatCivil as JoueurEtatCivil).IdEquipe != id_equipe_actuelle_personne_qui_aime)
                                    {
                                        chaine_complementaire = "_ANCIEN";
                                    }
                                }
                            }
                            else if (affinite is AffiniteJoueurCoach)
                            {
                                // Coach affinities resolve the loved person through Persons_SVC,
                                // whose Person exposes Sexe, EquipeId and EquipeNationaleId
                                // directly, without a civil-status cast.
                                var person = Persons_SVC.GetPersonById(affinite.IdPersonneAimee);

                                if (person != null)
                                {
                                    sexe_personne_aimee = person.Sexe;

                                    // The coach is current when their EquipeId (0 included, since
                                    // the test is >= 0) or a positive EquipeNationaleId equals the
                                    // lover's team id, so a national-team match also counts;
                                    // unlike the player branch, an EquipeId of 0 matches when the
                                    // lover's team id is also 0. Anything else gets _ANCIEN.
                                    if (((person.EquipeId >= 0) && person.EquipeId == id_equipe_actuelle_personne_qui_aime) ||
                                        (person.EquipeNationaleId > 0) && (person.EquipeNationaleId == id_equipe_actuelle_personne_qui_aime))
                                    {
                                        chaine_complementaire = string.Empty;
                                    }
                                    else
                                    {

                                        chaine_complementaire = "_ANCIEN";
                                    }
                                }
                            }
                        }

                        // The suffix follows the sex-specific stem, COEQUIPIER or COEQUIPIERE, so
                        // four keys are possible.
                        switch (sexe_personne_aimee)
                        {
                            case LibCONSTANTES.Humains.Homme.CONSTANTE_SEXE_HOMME:
                                loca = Localisation.GetStringFromResources("HUMAIN_RELATION_COEQUIPIER" + chaine_complementaire);
                                break;
                            case LibCONSTANTES.Humains.Homme.CONSTANTE_SEXE_FEMME:
                                loca = Localisation.GetStringFromResources("HUMAIN_RELATION_COEQUIPIERE" + chaine_complementaire);
                                break;
                        }
                        break;
                    }
                #endregion

                #region Personne X / Coach
                // Applies the same team comparison as the team-mate case; only the resource keys
                // differ.
                case Affinite.TYPE_AFFINITE_ANCIENS_COACH:
                    {
                        string chaine_complementaire = string.Empty;
                        byte sexe_personne_aimee = 0;

                        if (affinite != null)
                        {
                            if (affinite is AffiniteJoueurJoueur)
                            {
                                var joueur_progression = Joueurs_SVC.RechercherJoueurParId(affinite.IdPersonneAimee);

                                if (joueur_progression != null)
                                {
                                    sexe_personne_aimee = (joueur_progression.EtatCivil as JoueurEtatCivil).Sexe;

                                    if ((joueur_progression.EtatCivil as JoueurEtatCivil).IdEquipe == 0 || (joueur_progression.EtatCivil as JoueurEtatCivil).IdEquipe != id_equipe_actuelle_personne_qui_aime)
                                    {
                                        chaine_complementaire = "_ANCIEN";
                                    }
                                }
                            }
                            else if (affinite is AffiniteJoueurCoach)
                            {
                                var person = Persons_SVC.GetPersonById(affinite.IdPersonneAimee);

                                if (person != null)
                                {
                                    sexe_personne_aimee = person.Sexe;

                                    if (((person.EquipeId >= 0) && person.EquipeId == id_equipe_actuelle_personne_qui_aime) ||
                                        (person.EquipeNationaleId > 0) && (person.EquipeNationaleId == id_equipe_actuelle_personne_qui_aime))
                                    {
                                        chaine_complementaire = string.Empty;
                                    }
                                    else
                                    {

                                        chaine_complementaire = "_ANCIEN";
                                    }
                                }
                            }
                        }

                        switch (sexe_personne_aimee)
                        {
                            case LibCONSTANTES.Humains.Homme.CONSTANTE_SEXE_HOMME:
                                loca = Localisation.GetStringFromResources("HUMAIN_RELATION_COACH" + chaine_complementaire);
                                break;
                            case LibCONSTANTES.Humains.Homme.CONSTANTE_SEXE_FEMME:
                                // The feminine coach key puts _1 after the suffix, so a former
                                // female coach gives HUMAIN_RELATION_COACH_ANCIEN_1 and a current
                                // one gives HUMAIN_RELATION_COACH_1.
                                loca = Localisation.GetStringFromResources("HUMAIN_RELATION_COACH" + chaine_complementaire + "_1");
                                break;
                        }
                        break;
                    }
                #endregion

                #region Personne X / Ancien Joueur
                case Affinite.TYPE_AFFINITE_ANCIEN_JOUEUR:
                    {
                        byte sexe_personne_aimee = 0;
                        // Only an AffiniteJoueurCoach is resolved here, and the loved id is looked
                        // up as a player through Joueurs_SVC rather than through Persons_SVC; any
                        // other subtype keeps the sex at 0.
                        if (affinite != null && affinite is AffiniteJoueurCoach)
                        {
                            var joueur_progression = Joueurs_SVC.RechercherJoueurParId(affinite.IdPersonneAimee);

                            if (joueur_progression != null)
                            {
                                sexe_personne_aimee = (joueur_progression.EtatCivil as JoueurEtatCivil).Sexe;
                            }
                        }

                        switch (sexe_personne_aimee)
                        {
                            case LibCONSTANTES.Humains.Homme.CONSTANTE_SEXE_HOMME:
                                loca = Localisation.GetStringFromResources("HUMAIN_RELATION_PLAYER");
                                break;
                            case LibCONSTANTES.Humains.Homme.CONSTANTE_SEXE_FEMME:
                                loca = Localisation.GetStringFromResources("HUMAIN_RELATION_PLAYER_1");
                                break;
                        }
                        break;
                    }
                #endregion
            }

            // The localised text, or string.Empty if no resource key was chosen.
            return loca;
        }

        /// <summary>
        /// Persiste une affinité du joueur
        /// </summary>
        /// <param name="affinite">L'affinité</param>
        /// <param name="joueur">Le joueur</param>
        public static void PersisterAffinite(Affinite affinite, Joueur joueur)
        {
            // Within one owner an affinity is identified by the pair TypePersonneAimee and
            // IdPersonneAimee. A new pair is appended to the player's in-memory list and inserted
            // through the DAO, while a second affinity toward the same type and id takes the
            // update branch.
            if (joueur.EtatDuJoueur.ListeDAffinites.FindIndex(u => u.TypePersonneAimee == affinite.TypePersonneAimee && u.IdPersonneAimee == affinite.IdPersonneAimee) == -1)
            {
                joueur.EtatDuJoueur.ListeDAffinites.Add(affinite);
                Affinites_DAO.AjouterUneAffinite(affinite);
            }
            else
            {
                // The DAO receives the passed object, but the entry already in ListeDAffinites is
                // not replaced, so memory reflects the change only when the caller passed that
                // same instance.
                Affinites_DAO.PersisterUneAffinite(affinite);
            }
        }

        /// <summary>
        /// Persiste une affinité
        /// </summary>
        /// <param name="affinite">L'affinité</param>
        /// <param name="coach">Le coach</param>
        public static void PersisterAffinite(Affinite affinite, Person coach)
        {
            // Applies the same add-or-update rule as the player overload to the coach's own
            // ListeDAffinites.
            if (coach.ListeDAffinites.FindIndex(u => u.TypePersonneAimee == affinite.TypePersonneAimee && u.IdPersonneAimee == affinite.IdPersonneAimee) == -1)
            {
                coach.ListeDAffinites.Add(affinite);
                Affinites_DAO.AjouterUneAffinite(affinite);
            }
            else
            {
                Affinites_DAO.PersisterUneAffinite(affinite);
            }
        }

        /// <summary>
        /// Supprime toutes les affinités liés à un joueur
        /// </summary>
        /// <param name="joueur">Le joueur qui a quitté l'univers</param>
        public static void SupprimerToutesLesAffinitesLieesAuJoueur(Joueur joueur)
        {
            // Any exception is logged and swallowed, so deletion stops at the failing affinity and
            // the remaining ones stay in place.
            try
            {
                #region Affinités où ce joueur est la personne qui aime
                // Deletes the player's own affinities from storage only; this loop does not modify
                // ListeDAffinites, so indexing by i stays valid throughout.
                for (int i = 0; i < joueur.EtatDuJoueur.ListeDAffinites.Count; i++)
                {
                    SupprimerUneAffinite(joueur.EtatDuJoueur.ListeDAffinites[i]);
                }
                #endregion

                #region Affinités où ce joueur est la personne aimée
                // The reverse direction is queried from the DAO by the player's IdJoueur, because
                // those affinities belong to other players or coaches.
                var liste_affinites = Affinites_DAO.RechercherToutesLesPersonnesQuiAimentCeJoueur((joueur.EtatCivil as JoueurEtatCivil).IdJoueur);

                for (int i = 0; i < liste_affinites.Count; i++)
                {
                    var type_personne_qui_aime = liste_affinites[i].TypePersonneQuiAime;
                    // TypePersonneQuiAime tells which service owns the lover, so that lover's
                    // in-memory list can be cleaned before the stored row is deleted.
                    switch (type_personne_qui_aime)
                    {
                        case LibCONSTANTES.Humains.Joueur.CONSTANTE_TYPE_JOUEUR:
                            {
                                var joueur_qui_aime = Joueurs_SVC.RechercherJoueurParId(liste_affinites[i].IdPersonneQuiAime);

                                if (joueur_qui_aime != null)
                                {
                                    // Removes every entry whose IdPersonneAimee equals the
                                    // departing player's id, whatever its TypePersonneAimee; a
                                    // lover who cannot be found is skipped, but the row is still
                                    // deleted below.
                                    joueur_qui_aime.EtatDuJoueur.ListeDAffinites.RemoveAll(u => u.IdPersonneAimee == (joueur.EtatCivil as JoueurEtatCivil).IdJoueur);
                                }

                                SupprimerUneAffinite(liste_affinites[i]);

                                break;
                            }
                        case LibCONSTANTES.Humains.Coach.CONSTANTE_TYPE_COACH:
                            {
                                var coach_qui_aime = Persons_SVC.GetPersonById(liste_affinites[i].IdPersonneQuiAime);

                                if (coach_qui_aime != null)
                                {
                                    coach_qui_aime.ListeDAffinites.RemoveAll(u => u.IdPersonneAimee == (joueur.EtatCivil as JoueurEtatCivil).IdJoueur);
                                }

                                SupprimerUneAffinite(liste_affinites[i]);

                                break;
                            }
                        // An unknown lover type has no in-memory list to clean, so only the stored
                        // row is deleted.
                        default:
                            {
                                SupprimerUneAffinite(liste_affinites[i]);
                                break;
                            }
                    }
                }
                #endregion
            }
            catch (Exception e)
            {
                // The log entry carries the class name, the current method name and the current
                // game date from Partie_Memoire.
                Monitoring.Exception(e, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod(), Partie_Memoire.DateActuelle);
            }

        }

        /// <summary>
        /// Supprime une affinité
        /// </summary>
        /// <param name="affinite">L'affinité à supprimer</param>
        public static void SupprimerUneAffinite(Affinite affinite)
        {
            // Deletes from storage only and leaves every in-memory ListeDAffinites as it is; the
            // bulk deletion strips the lovers' lists itself before calling this.
            Affinites_DAO.SupprimerUneAffinite(affinite);
        }

        /// <summary>
        /// Fait régresser une affinité d'un joueur
        /// </summary>
        /// <param name="affinite">L'affinité à faire régresser</param>
        /// <param name="joueur">Le joueur qui aime</param>
        /// <param name="nombre_regression">Nombre de points à faire régresser</param>
        internal static void FaireRegresserAffinite(Affinite affinite, Joueur joueur, int nombre_regression = 1)
        {
            try
            {
                // The lover's own affinity is weakened first, in memory only; it is stored at the
                // end, after the reverse affinity has been handled.
                affinite.FaireRegresserLAffinite(nombre_regression);

                // Faire régresser la relation inverse également
                if (affinite is AffiniteJoueurJoueur)
                {
                    // Recherche l'objet du joueur
                    var joueur_progression = Joueurs_SVC.RechercherJoueurParId(affinite.IdPersonneAimee);

                    // The reverse affinity is the entry in the loved player's list whose loved
                    // person is a player with this player's IdJoueur; if there is none, only the
                    // one-way affinity is weakened.
                    var index_affinite = joueur_progression.EtatDuJoueur.ListeDAffinites.FindIndex(u => u.TypePersonneAimee == LibCONSTANTES.Humains.Joueur.CONSTANTE_TYPE_JOUEUR && u.IdPersonneAimee == (joueur.EtatCivil as JoueurEtatCivil).IdJoueur);
                    if (index_affinite != -1)
                    {
                        var affinite_a_modifier = joueur_progression.EtatDuJoueur.ListeDAffinites[index_affinite];
                        affinite_a_modifier.FaireRegresserLAffinite(nombre_regression);
                        // Each side is stored separately, so both rows lose the same
                        // nombre_regression points, 1 by default.
                        Affinites_DAO.PersisterUneAffinite(affinite_a_modifier);
                    }
                }
                else if (affinite is AffiniteJoueurCoach)
                {
                    // Recherche l'objet du coach
                    var coach = Persons_SVC.GetPersonById(affinite.IdPersonneAimee);

                    // A coach's reverse affinity is matched the same way, by the player type and
                    // this player's IdJoueur in the coach's own list.
                    var index_affinite = coach.ListeDAffinites.FindIndex(u => u.TypePersonneAimee == LibCONSTANTES.Humains.Joueur.CONSTANTE_TYPE_JOUEUR && u.IdPersonneAimee == (joueur.EtatCivil as JoueurEtatCivil).IdJoueur);
                    if (index_affinite != -1)
                    {
                        var affinite_a_modifier = coach.ListeDAffinites[index_affinite];
                        affinite_a_modifier.FaireRegresserLAffinite(nombre_regression);
                        Affinites_DAO.PersisterUneAffinite(affinite_a_modifier);
                    }
                }

                // Reached only when nothing above threw; an exception raised after the in-memory
                // regression leaves that change unsaved.
                Affinites_DAO.PersisterUneAffinite(affinite);
            }
            catch (Exception e)
            {
                Monitoring.Exception(e, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod(), Partie_Memoire.DateActuelle);
            }
        }
        #endregion
    }
}
