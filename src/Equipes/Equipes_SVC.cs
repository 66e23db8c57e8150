using LibBDD;
using LibDAO.Images;
using LibLOCA;
using LibMEMOIRE.Partie;
using LibMETIER.Calendrier;
using LibMETIER.Competitions;
using LibMETIER.Competitions.Clubs;
using LibMETIER.Competitions.Phases;
using LibMETIER.Contrats;
using LibMETIER.Equipes;
using LibMETIER.Equipes.Clubs;
using LibMETIER.Equipes.Nationales;
using LibMETIER.Equipes.Staffs;
using LibMETIER.Geographie;
using LibMETIER.Humains;
using LibMETIER.Images;
using LibMETIER.Joueurs;
using LibMETIER.Persons;
using LibMETIER.Statistiques;
using LibSVC.Calendriers;
using LibSVC.Classements;
using LibSVC.Competitions;
using LibSVC.Competitions.Clubs;
using LibSVC.Geographie;
using LibSVC.Images;
using LibSVC.Joueurs;
using LibSVC.Persons;
using System;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using LibDAO.Calendriers;
using LibDAO.Classements;
using LibDAO.Equipes;
using LibDAO.Equipes.Clubs;
using LibTRANSVERSE.Helper;

namespace LibSVC.Equipes
{
    public class Equipes_SVC
    {
        #region Constantes

        private const string nomClasse = "Equipes_SVC";

        #endregion

        #region Methodes publiques

        // retourne la liste des équipes que je contrôle (au moment du début de la partie)
        /// <summary>
        /// Retourne la liste des équipes que je contrôle (au moment du début de la partie)
        /// </summary>
        /// <returns>Liste des équipes managées</returns>
        public static System.Collections.Generic.List<Equipe> GetTeamsIControl()
        {
            var teams = new System.Collections.Generic.List<Equipe>();
            // Equipe_id is used, not the currently managed player's team, so the club the user
            // started with is always reported. Either id at zero or below is skipped, so the list
            // may be empty or hold only the national team.
            if (Partie_Memoire.Equipe_id > 0) teams.Add(RechercherEquipeParId(Partie_Memoire.Equipe_id)); //use Equipe_id, not JoueurManageable_id because Equipe_id is the original team of the user
            if (Partie_Memoire.EquipeNationaleId > 0) teams.Add(RechercherEquipeParId(Partie_Memoire.EquipeNationaleId));
            return teams;
        }

        // retourne vrai si l'équipe correspond aux équipes managées
        /// <summary>
        /// Retourne vrai si l'équipe correspond aux équipes managées
        /// </summary>
        /// <param name="_equipe">Equipe contrôlée</param>
        /// <returns>Vrai si l'équipe est managée</returns>
        public static bool EstCeQueJeControleCetteEquipe(Equipe _equipe)
        {
            // An id of 0 on either side counts as a match if the saved game has no team or no
            // national team. Passing a null team throws.
            return Partie_Memoire.Equipe_id == _equipe.IdEquipe || Partie_Memoire.EquipeNationaleId == _equipe.IdEquipe;
        }

        /// <summary>
        /// Retourne vrai si l'équipe correspond aux équipes managées
        /// </summary>
        /// <param name="id_equipe">Id de l'équipe contrôlée</param>
        /// <returns>Vrai si l'équipe est managée</returns>
        public static bool EstCeQueJeControleCetteEquipe(int id_equipe)
        {
            return Partie_Memoire.Equipe_id == id_equipe || Partie_Memoire.EquipeNationaleId == id_equipe;
        }

        /// <summary>
        /// recherche le nom court d'équipes en fonction de l'id de l'équipe recherchée
        /// </summary>
        /// <param name="idt">id de l'équipe</param>
        /// <returns>Nom court de l'équipe</returns>
        public static string RechercherNomCourtEquipe(int idt)
        {
            return (RechercherEquipeParId(idt).NomCourtEquipe);
        }

        // retourne la liste des staffmembers maanger d'une equipe
        /// <summary>
        /// Retourne la liste des staffmembers maanger d'une equipe
        /// </summary>
        /// <param name="equipe">Equipe</param>
        /// <param name="job">Métier du staff</param>
        /// <returns>Liste des membres du staff</returns>
        public static System.Collections.Generic.List<Person> GetStaffMembersPersons(Equipe equipe, JobType job)
        {
            return (equipe.GetStaffMembers(job).Select(u => LibSVC.Persons.Persons_SVC.GetPersonById(u.IdPerson))).ToList();
        }

        /// <summary>
        /// Retourne la liste des staffmembers maanger d'une equipe
        /// </summary>
        /// <param name="equipe">Equipe</param>
        /// <returns>Liste des membres du staff</returns>
        public static System.Collections.Generic.List<Person> GetStaffMembersPersons(Equipe equipe)
        {
            return (equipe.GetStaffMembers().Select(u => LibSVC.Persons.Persons_SVC.GetPersonById(u.IdPerson))).ToList();
        }

        /// <summary>
        /// Retourne la liste des staffmembers maanger d'une equipe
        /// </summary>
        /// <param name="equipe">Equipe</param>
        /// <param name="jobs">Métiers du staff</param>
        /// <returns>Liste des membres du staff</returns>
        public static System.Collections.Generic.List<Person> GetStaffMembersPersons(Equipe equipe, JobType[] jobs)
        {
            return (equipe.GetStaffMembers(jobs).Select(u => LibSVC.Persons.Persons_SVC.GetPersonById(u.IdPerson))).ToList();
        }

        /// <summary>
        /// recherche le sexe de l'équipe en fonction de l'id de l'équipe recherchée
        /// </summary>
        /// <param name="idt">id de l'équipe</param>
        /// <returns>Sexe de l'équipe</returns>
        public static byte RechercherSexeEquipe(int idt)
        {
            return (RechercherEquipeParId(idt).Sexe);
        }

        /// <summary>
        /// Recherche l'équipe en fonction de l'id de l'équipe recherchée
        /// </summary>
        /// <param name="id_equipe">id de l'équipe</param>
        /// <returns>Equipe associee à l'identifiant</returns>
        public static Equipe RechercherEquipeParId(int id_equipe)
        {
            Equipe equipe = null;

            try
            {
                // Ids below 50000 are looked up as clubs and all others as national teams. Every
                // id-based lookup here depends on this split, including the espoir completion in
                // RechercherTousLesJoueursDeLEquipeEtDeLEquipeEspoir. If a lookup throws, the
                // error is logged and null is returned, so callers that read members straight
                // away, like RechercherNomCourtEquipe, will then throw a NullReferenceException.
                if (id_equipe < 50000)
                    equipe = EquipesClubs_SVC.RechercherEquipeParId(id_equipe);
                else
                    equipe = EquipesNationales_SVC.RechercherEquipeNationaleParId(id_equipe);
            }
            catch (Exception e)
            {
                Monitoring.Exception(e, "Equipes_SVC > " + MethodInfoHelper.GetCurrentMethod("RechercherEquipeParId"), Partie_Memoire.DateActuelle);
            }
            return equipe;
        }

        // RETOURNE LA MOYENNE DE L'EQUIPE (Moyenne des moyennes des joueurs)
        /// <summary>
        /// Recherche moyenne de l'équipe
        /// </summary>
        /// <param name="idt">Id de l'équipe analysée</param>
        /// <returns>Moyenne de l'équipe</returns>
        public static double RechercherMoyenneEquipe(int idt)
        {
            var moy = 0.0;
            System.Collections.Generic.List<int> listeJoueurs = LibSVC.Joueurs.Joueurs_SVC.RechercherJoueursIdEquipe(idt);
            for (var i = 0; i < listeJoueurs.Count; i++)
            {
                moy += LibSVC.Joueurs.Joueurs_SVC.RechercherJoueurMoyenne(listeJoueurs[i]);
            }

            // An empty squad gives 0.0 instead of dividing by zero. The result is the plain mean
            // of each player's average, e.g. players at 60, 70 and 80 give 70.
            if (listeJoueurs.Count > 0)
                moy /= listeJoueurs.Count;

            return (moy);
        }

        /// <summary>
        /// Rechercher le nombre de position de l'équipe pour la moyenne d'une compétition
        /// </summary>
        /// <param name="id_eq">Id de l'équipe</param>
        /// <param name="id_champ">Id de la compétition</param>
        /// <returns>Nombre d'équipes ayant une meilleure moyenne</returns>
        public static int RechercherCountMeilleurMoyenne(int id_eq, int id_champ)
        {
            var nb = 0;
            var moyenneEquipe = RechercherMoyenneEquipe(id_eq);
            var listeEquipes = CompetitionsClubs_SVC.RechercherCompetitionParId(id_champ).ListEquipes;
            for (var i = 0; i < listeEquipes.Count; i++)
            {
                // Only strictly better averages are counted, so the team itself and ties are never
                // counted. The result is the number of teams ranked above, e.g. 0 for the best
                // team. Every comparison reloads the squad of each team in the competition.
                if (moyenneEquipe < RechercherMoyenneEquipe(listeEquipes[i]))
                    nb += 1;
            }

            return (nb);
        }

        /// <summary>
        /// Recherche la liste des équipes en fonction de son sexe
        /// </summary>
        /// <param name="sexe">Sexe (si 100, l'information n'est pas prise en compte)</param>
        /// <param name="isActive">Recherche uniquement dans les équipes actives</param>
        /// <param name="jouable">Affiche l'ensemble des équipes ?</param>     
        /// <returns>Liste des équipes</returns>
        public static System.Collections.Generic.List<Equipe> RechercherToutesLesEquipes(byte sexe, bool isActive, bool jouable)
        {
            System.Collections.Generic.List<Equipe> listeEquipes = new System.Collections.Generic.List<Equipe>();
            try
            {
                listeEquipes = new System.Collections.Generic.List<Equipe>();
                listeEquipes.AddRange(EquipesClubs_SVC.RechercherToutesLesEquipes(sexe, isActive, jouable));
                // Clubs come first in the list, then national teams. If either lookup throws, the
                // list keeps whatever was added before the error.
                listeEquipes.AddRange(EquipesNationales_SVC.RechercherToutesLesEquipesNationales(sexe, isActive));
            }
            catch (Exception e)
            {
                Monitoring.Exception(e, "Equipes_SVC > " + MethodInfoHelper.GetCurrentMethod("RechercherToutesLesEquipes"), Partie_Memoire.DateActuelle);
            }
            return (listeEquipes);
        }

        /// <summary>
        /// permet de connaitre si l'équipe est jouable ou non
        /// </summary>
        /// <param name="equipe">Equipe recherchée</param>
        /// <returns>Vrai si l'équipe est jouable, faux sinon</returns>
        public static bool EstCeQuUneEquipeEstJouable(Equipe equipe)
        {
            var jouable = false;
            // National teams are always playable. A club is playable only if it belongs to a
            // championship (id above 0) that is itself playable.
            if (equipe is EquipeNationale)
            {
                jouable = true;
            }
            else
            {
                if (equipe is EquipeClub && ((EquipeClub)equipe).ChampionnatId > 0)
                {
                    jouable = LibSVC.Competitions.Competitions_SVC.EstCeQueLeChampionnatEstJouable(((EquipeClub)equipe).ChampionnatId);
                }
            }

            return (jouable);
        }

        ///  retourne la liste de toutes les equipes (clubs et nationales) en fonction des mots clés
        /// <summary>
        /// retourne la liste de toutes les equipes (clubs et nationales) en fonction des mots clés
        /// </summary>
        /// <param name="mots">Mots clés</param>
        /// <returns>Liste des équipes</returns>		
        public static System.Collections.Generic.List<Equipe> RechercherToutesLesEquipes(string[] mots)
        {
            // 100 means any sex, and only active teams are searched before filtering by name.
            var equipes = Equipes_SVC.RechercherToutesLesEquipes(100, true, false);
            equipes = Filtres_Equipes_SVC.TrierSelonNom(mots, equipes);
            return (equipes);
        }

        /// <summary>
        /// Retourne si deux équipes sont ennemies
        /// </summary>
        /// <param name="teamA">Id de la première équipe</param>
        /// <param name="teamB">Id de l'équipe tierce</param>
        /// <returns>Vrai si ennemie, faux sinon</returns>
        public static bool RivaliteEntreEquipe(int teamA, int teamB)
        {
            var result = false;
            Equipe eqA = RechercherEquipeParId(teamA);
            // Only the first team's two rivals are checked, so the relation is not symmetric. A
            // missing team A throws on the null result.
            if (eqA.Ennemie1 == teamB)
                result = true;
            else if (eqA.Ennemie2 == teamB)
                result = true;

            return (result);
        }

        /// <summary>
        /// Retourne la série en cours 
        /// </summary>
        /// <param name="id_champ">Id de la compétition</param>
        /// <param name="id_equipe">Id de l'équipe</param>
        /// <param name="type_competition">Type de compétition (Club ou sélection)</param>
        /// <param name="pays_id">Id des sélections (DEPRECATED)</param>
        /// <returns>Série</returns>
        public static int SerieEnCours(int id_champ, int id_equipe, byte type_competition, int pays_id)
        {
            return Equipe_DAO.SerieEnCours(id_champ, id_equipe, type_competition, pays_id);
        }

        /// <summary>
        /// retourne la liste des joueurs de l'équipe et des joueurs de l'équipe espoir
        /// </summary>
        /// <param name="id_equipe">L'id de l'équipe principale dont on veut les joueurs</param>
        /// <returns>La liste des joueurs</returns>
        public static System.Collections.Generic.List<Joueur> RechercherTousLesJoueursDeLEquipeEtDeLEquipeEspoir(int id_equipe)
        {
            var joueurs = new System.Collections.Generic.List<Joueur>();
            if (id_equipe > 0)
            {
                joueurs = LibSVC.Joueurs.Joueurs_SVC.RechercherJoueursEquipe(id_equipe);
                // Espoir and reserve players are added only for club ids. National teams return
                // their own players only. An id of 0 or below gives an empty list.
                if (id_equipe < 50000)
                {
                    EquipesClubs_SVC.CompleterLesJoueursAvecLesEspoirsEtLesReserves(joueurs, EquipesClubs_SVC.RechercherEquipeParId(id_equipe));
                }
            }
            return (joueurs);
        }  

        /// <summary>
        /// Retourne la liste des joueurs indisponibles de l'équipe
        /// </summary>
        /// <param name="equipe">Equipe des joueurs</param>
        /// <returns>Liste des joueurs</returns>
        public static System.Collections.Generic.List<Joueur> RechercherLesJoueursIndisponiblesPourJouer(Equipe equipe)
        {
            // true is passed as the third argument for every player of the team and its espoirs.
            return RechercherTousLesJoueursDeLEquipeEtDeLEquipeEspoir(equipe.IdEquipe).Where(u => !LibSVC.Joueurs.Joueurs_SVC.EstCeQueLeJoueurEstDisponiblePourJouer(u, equipe, true)).ToList();
        }

        /*
         * Permet de récupérer les ids de toutes les équipes
         * */
        /// <summary>
        /// Recupere tous les identifiants en fonction du type choisi
        /// </summary>
        /// <returns>Liste des identifiants des équipes</returns>
        public static System.Collections.Generic.List<int> RecupererTousLesIdEquipes()
        {
            var ids = new System.Collections.Generic.List<int>();
            // Active clubs and active national teams are included. Clubs are listed first.
            ids.AddRange(EquipesClubs_SVC.RechercherToutesLesEquipesId(true, false));
            ids.AddRange(EquipesNationales_SVC.RechercherToutesLesEquipesId(true));
            return (ids);
        }

        /// <summary>
        /// verifie si l'équipe est en vacances ou non
        /// </summary>
        /// <param name="id_equipe">L'id de l'équipe</param>
        /// <returns>Vrai si en vacances, faux sinon</returns>
        public static bool EstCeQuUneEquipeEstEnVacances(int id_equipe)
        {
            return (RechercherEquipeParId(id_equipe).EstEnVacances);
        }

        /// <summary>
        /// Recherche les couleurs d'une équipe
        /// </summary>
        /// <param name="equipe">Equipe recherchée</param>
        /// <returns>Couleurs de l'équipe</returns>
        public static System.Collections.Generic.List<int> RechercherCouleursEquipe(Equipe equipe)
        {
            // The list always has two entries: home colour at index 0, then away colour at index
            // 1.
            return (new System.Collections.Generic.List<int> {equipe.CouleurHome, equipe.CouleurAway});
        }

        /// <summary>
        /// Recherche l'abréviation du logo de l'équipe
        /// </summary>
        /// <param name="id_equipe">Equipe recherchée</param>
        /// <param name="bdd">Recherche en BDD</param>
        /// <returns>Abréviation de l'équipe</returns>
        public static string RechercherAbrevLogoEquipe(int id_equipe, bool bdd)
        {
            // bdd reads the abbreviation from the club table directly. This covers clubs only,
            // whereas the other path works for any team id.
            if (bdd)
                return EquipeClub_DAO.RechercherAbrevLogo(id_equipe);

            return RechercherEquipeParId(id_equipe).AbrevLogo;
        }

        /// <summary>
        /// Recherche le logo de l'équipe
        /// </summary>
        /// <param name="idTeam">Id de l'équipe</param>
        /// <param name="abrev_logo">Abréviation</param>
        /// <param name="smallLogo">Logo pour jouer (logo de petite taille)</param>
        /// <param name="sendNullIfEmpty">Envoyer null si le logo n'existe pas</param>
        /// <param name="whiteBackground">Fond blanc</param>
        /// <param name="darkBackground">Fond noir</param>
        /// <returns>Chemin du logo</returns>
        public static string GetLinkLogo(int idTeam, string abrev_logo, bool smallLogo = false, bool sendNullIfEmpty = false, bool whiteBackground = false, bool darkBackground = true)
        {
            // Logo lookup order is: white-background variant (only if asked), then dark-background
            // variant (on by default), then a plain id file, then a file named after the
            // abbreviation. Each step returns the first file found, so an id-based file always
            // wins over an abbreviation-based one.
            string patch = null;

            //Teste le fond blanc
            if(whiteBackground)
            {
                patch = getLinkLogo(idTeam, smallLogo, true, false);
                if (patch != null)
                    return patch;
            }

            //Teste le fond noir (par défaut)
            if (darkBackground)
            {
                patch = getLinkLogo(idTeam, smallLogo, false, darkBackground);
                if (patch != null)
                    return patch;
            }

            //Teste sans fond particulier
            patch = getLinkLogo(idTeam, smallLogo, false, false);

            if (patch != null)
                return patch;

            // The abbreviation fallback is tried only when a modding folder is set. A null
            // abrev_logo still builds the path ".png", which is simply not found.
            patch = Path.Combine(Partie_Memoire.PATH_FOLDER_MODDING, "team_logos", abrev_logo + ".png");

            if (Partie_Memoire.PATH_FOLDER_MODDING.Length > 0 && File.Exists(patch))
            {
                return patch;
            }

            // sendNullIfEmpty lets HasImage tell "no logo" apart from the generic placeholder.
            // Without it, the placeholder path would be returned and would look like a real logo.
            if (sendNullIfEmpty)
                return null;

            var ressGenImages = RessourcesGenerationImages_SVC.RechercherTouteLesRessourcesDunType(TypeRessourceGenerationImage.PHOTO_INCONNU);

            // With no unknown-photo resource configured, an empty string is returned, not null.
            if (ressGenImages.Count <= 0)
                return "";

            return ressGenImages[0].RechercherLeCheminDeLImage();
        }

        private static string getLinkLogo(int idTeam, bool smallLogo, bool whiteBackground, bool darkBackground)
        {
            string patch = null;

            // The small variant is tried first only when a modding folder exists, and it falls
            // back to the full-size file of the same background. File names follow
            // id[_DARKBG][_WHITEBG][_SMALL].png, e.g. 12_DARKBG_SMALL.png, then 12_DARKBG.png.
            if (smallLogo && Partie_Memoire.PATH_FOLDER_MODDING.Length > 0)
            {
                patch = Path.Combine(Partie_Memoire.PATH_FOLDER_MODDING, "team_logos",
                    idTeam + (darkBackground ? "_DARKBG" : string.Empty) + (whiteBackground ? "_WHITEBG" : string.Empty) +
                    "_SMALL.png");

                if (File.Exists(patch))
                {
                    return patch;
                }
            }

            patch = Path.Combine(Partie_Memoire.PATH_FOLDER_MODDING, "team_logos",
                idTeam + (darkBackground ? "_DARKBG" : string.Empty) + (whiteBackground ? "_WHITEBG" : string.Empty) +
                ".png");

            // The folder length is checked because, with an empty modding folder, Path.Combine
            // would yield a relative "team_logos" path resolved against the working directory.
            if (Partie_Memoire.PATH_FOLDER_MODDING.Length > 0 && File.Exists(patch))
            {
                return patch;
            }

            return null;
        }

        /// <summary>
        /// Recupére le lien d'un logo de team depuis un dossier de modding spécfique
        /// </summary>
        /// <param name="idTeam">Id de l'équipe</param>
        /// <param name="abrev_logo">Abréviation</param>
        /// <param name="pathModding">Dossier du modding</param>
        /// <returns>Chemin du logo</returns>
        public static string GetLinkLogoFromPathModding(int idTeam, string abrev_logo, string pathModding)
        {
            // The id-named file takes priority over the abbreviation-named one. Unlike
            // GetLinkLogo, this returns an empty string when nothing is found and never falls back
            // to a placeholder.
            var patch = Path.Combine(pathModding, "team_logos", idTeam + ".png");

            if (pathModding.Length > 0 && File.Exists(patch))
            {
                return patch;
            }

            patch = Path.Combine(pathModding, "team_logos", abrev_logo + ".png");

            if (pathModding.Length > 0 && File.Exists(patch))
            {
                return patch;
            }

            return (string.Empty);
        }

        /// <summary>
        /// Recherche le logo de l'équipe
        /// </summary>
        /// <param name="id_equipe">Id de l'équipe</param>
        /// <param name="smallLogo">Logo pour jouer (logo de petite taille)</param>
        /// <param name="sendNullIfEmpty">Envoyer null si le logo n'existe pas</param>
        /// <param name="whiteBackground">Fond blanc</param>
        /// <param name="darkBackground">Fond noir</param>
        /// <returns>Chemin du logo</returns>
        public static string GetLinkLogo(int id_equipe, bool smallLogo = false, bool sendNullIfEmpty = false, bool whiteBackground = false, bool darkBackground = true)
        {
            return GetLinkLogo(RechercherEquipeParId(id_equipe), smallLogo, sendNullIfEmpty, whiteBackground, darkBackground);
        }

        /// <summary>
        /// Recherche le logo de l'équipe
        /// </summary>
        /// <param name="equ">Equipe recherchée</param>
        /// <param name="smallLogo">Logo pour jouer (logo de petite taille)</param>
        /// <param name="sendNullIfEmpty">Envoyer null si le logo n'existe pas</param>
        /// <param name="whiteBackground">Fond blanc</param>
        /// <param name="darkBackground">Fond noir</param>
        /// <returns>Chemin du logo</returns>
        public static string GetLinkLogo(Equipe equ, bool smallLogo = false, bool sendNullIfEmpty = false, bool whiteBackground = false, bool darkBackground = true)
        {
            // Only clubs use team logo files. National teams always get their country flag,
            // whatever the size or background flags say.
            if (equ is EquipeClub)
            {
                return GetLinkLogo(equ.IdEquipe, equ.AbrevLogo, smallLogo, sendNullIfEmpty, whiteBackground, darkBackground);
            }

            return Pays_SVC.GetDrapeauLink(equ.PaysId);
        }

        /// <summary>
        /// Recherche des équipes avec une image
        /// </summary>
        /// <param name="team">Equipe</param>
        /// <returns>Vrai si une image existe, faux sinon</returns>
        public static bool HasImage(Equipe team)
        {
            string path = GetLinkLogo(team, false, true);
            // The existence check is repeated because GetLinkLogo may return the flag path of a
            // national team, which is not checked for existence there.
            return !string.IsNullOrEmpty(path) && System.IO.File.Exists(path);
        }

        /// <summary>
        /// Permet de recherche le bilan de l'équipe
        /// </summary>
        /// <param name="id_competition">Id de la compétition</param>
        /// <param name="id_equipe">Id de l'équipe</param>
        /// <param name="id_phase">Id de la phase</param>
        /// <returns>Résultat du bilan de l'équipe</returns>
        public static string GetBilanEquipe(int id_competition, int id_equipe, int id_phase)
        {
            var resultat = "";
            try
            {
                if (id_competition > 0)
                {
                    // An empty string is returned when the competition id is zero or below, when
                    // the phase is not found, or when its ranking type is none of the three
                    // handled here. Otherwise the text reads like "(12 - 5)", wins then losses.
                    var phase = Competitions_SVC.RechercherCompetitionParId(id_competition).Regles.RechercherPhaseDepuisId(id_phase, true);
                    if (phase != null)
                    {
                        var victoire = 0;
                        var defaite = 0;
                        switch (phase.TypeClassement)
                        {
                            case TYPE_CLASST_PHASE.CONFERENCES:
                                resultat = "";
                                // Wins and losses are both counted for the latest season of the
                                // competition, or the start year when no season exists yet.
                                victoire = Classements_DAO.RechercherNombreVictoiresConferences(id_competition, id_equipe, Classements_SVC.GetLatestYearFromCompetitionOrYearStart(id_competition), id_phase);
                                defaite = Classements_DAO.RechercherNombreDefaitesConferences(id_competition, id_equipe, Classements_SVC.GetLatestYearFromCompetitionOrYearStart(id_competition), id_phase);
                                resultat = "(" + victoire + " - " + defaite + ")";
                                break;
                            case TYPE_CLASST_PHASE.POULES:
                                resultat = "";
                                victoire = Classements_DAO.RechercherNombreVictoiresPoules(id_competition, id_equipe, Classements_SVC.GetLatestYearFromCompetitionOrYearStart(id_competition), id_phase);
                                defaite = Classements_DAO.RechercherNombreDefaitesPoules(id_competition, id_equipe, Classements_SVC.GetLatestYearFromCompetitionOrYearStart(id_competition), id_phase);
                                resultat = "(" + victoire + " - " + defaite + ")";
                                break;
                            case TYPE_CLASST_PHASE.STANDARD:
                                resultat = "";
                                victoire = Classements_DAO.RechercherNombreVictoiresClassique(id_competition, id_equipe, Classements_SVC.GetLatestYearFromCompetitionOrYearStart(id_competition), id_phase);
                                defaite = Classements_DAO.RechercherNombreDefaitesClassique(id_competition, id_equipe, Classements_SVC.GetLatestYearFromCompetitionOrYearStart(id_competition), id_phase);
                                resultat = "(" + victoire + " - " + defaite + ")";
                                break;
                        }

                    }

                }
            }
            catch (Exception e)
            {
                Monitoring.Exception(e, "Equipes_SVC > " + MethodInfoHelper.GetCurrentMethod("GetBilanEquipe"), Partie_Memoire.DateActuelle);
            }
            return resultat;
        }

        /// <summary>
        /// Retourne la série de l'équipe pour une compétition
        /// </summary>
        /// <param name="equipe">Equipe</param>
        /// <param name="id_competition">Id de la compétition</param>
        /// <param name="type_competition">Type de la compétition</param>
        /// <param name="pays_id">DEPRECATED</param>
        /// <returns>Série de l'équipe</returns>
        public static string RechercherSerieEnCoursString(Equipe equipe, int id_competition, byte type_competition, int pays_id)
        {
            var resultat = string.Empty;
            try
            {
                // An index of -1 means the team has no stats for this competition, which gives an
                // empty string. The sign of Serie carries the direction (negative for losses), and
                // its absolute value is the count used for the singular or plural key.
                int index = equipe.RechercherStatParIdCompetition(id_competition);

                if (index > -1)
                {
                    var stats = equipe.StatsComplementaires[index];
                    var serie = Math.Abs(stats.Serie);
                    if (serie != 0)
                    {
                        // The count comes before the localized word, e.g. "3 " followed by the
                        // plural wins text. A streak of 0 gives an empty string.
                        resultat += (serie + " ");

                        if (stats.Serie < 0)
                        {
                            if (serie == 1)
                                resultat += Localisation.GetStringFromResources("STAT_SERIE_EN_COURS_DEFAITE");
                            else
                                resultat += Localisation.GetStringFromResources("STAT_SERIE_EN_COURS_DEFAITES");
                        }
                        else
                        {
                            if (serie == 1)
                                resultat += Localisation.GetStringFromResources("STAT_SERIE_EN_COURS_VICTOIRE");
                            else
                                resultat += Localisation.GetStringFromResources("STAT_SERIE_EN_COURS_VICTOIRES");
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Monitoring.Exception(e, "Equipes_SVC > " + MethodInfoHelper.GetCurrentMethod("RechercherSerieEnCoursString"), Partie_Memoire.DateActuelle);
            }
            return (resultat);
        }

        /// <summary>
        /// Retourne la série de l'équipe pour une compétition
        /// </summary>
        /// <param name="serie">Série en cours de l'équipe</param>
        /// <returns>Série de l'équipe</returns>
        public static string RechercherSerieEnCoursString(int serie)
        {
            var resultat = string.Empty;
            try
            {
                // Same text as the overload taking a team, but built from a streak already
                // computed by the caller.
                if (serie != 0)
                {
                    var serieEquipe = Math.Abs(serie);
                    // This check is always true here, since serie is non-zero and so is its
                    // absolute value.
                    if (serieEquipe != 0)
                    {
                        resultat += (serieEquipe + " ");

                        if (serie < 0)
                        {
                            if (serieEquipe == 1)
                                resultat += Localisation.GetStringFromResources("STAT_SERIE_EN_COURS_DEFAITE");
                            else
                                resultat += Localisation.GetStringFromResources("STAT_SERIE_EN_COURS_DEFAITES");
                        }
                        else
                        {
                            if (serieEquipe == 1)
                                resultat += Localisation.GetStringFromResources("STAT_SERIE_EN_COURS_VICTOIRE");
                            else
                                resultat += Localisation.GetStringFromResources("STAT_SERIE_EN_COURS_VICTOIRES");
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Monitoring.Exception(e, "Equipes_SVC > " + MethodInfoHelper.GetCurrentMethod("RechercherSerieEnCoursString"), Partie_Memoire.DateActuelle);
            }
            return (resultat);
        }


        /// <summary>
        /// Recherche la série en cours d'une équipe
        /// </summary>
        /// <param name="equipe">Equipe</param>
        /// <param name="id_competition">Id de la compétition</param>
        /// <returns>Série (positive si victoire, nulle si match nul, négative si défaite)</returns>
        public static int RechercherSerieEnCours(Equipe equipe, int id_competition)
        {
            var serie = 0;
            try
            {
                int index = equipe.RechercherStatParIdCompetition(id_competition);

                if (index > -1)
                {
                    // A team with no stats for the competition gets 0, the same as a team with no
                    // streak.
                    int stats = equipe.StatsComplementaires[index].Serie;
                    if (stats != 0)
                    {
                        serie = stats; //SERIE : + VICTOIRE - DEFAITE
                    }
                }
            }
            catch (Exception e)
            {
                Monitoring.Exception(e, "Equipes_SVC > " + MethodInfoHelper.GetCurrentMethod("RechercherSerieEnCours"), Partie_Memoire.DateActuelle);
            }

            return (serie);
        }

        /// <summary>
        /// Retourne la série de l'équipe toutes compétitions confondues
        /// </summary>
        /// <param name="equipe">Equipe</param>
        /// <returns>Série de l'équipe</returns>
        public static string RechercherSerieEnCoursToutesCompetitionsConfonduesString(Equipe equipe)
        {
            var resultat = string.Empty;
            try
            {
                var serie = RechercherSerieToutesCompetitionsConfonduesEnCours(equipe);
                if (serie != 0)
                {
                    // These keys place the count themselves through the #nb token in plural texts.
                    // Singular texts are used as they are, so no number is prefixed, unlike the
                    // per-competition strings.
                    var serieEquipe = Math.Abs(serie);
                    if (serie < 0)
                    {
                        if (serieEquipe == 1)
                            resultat += Localisation.GetStringFromResources("SERIE_EQUIPE_TOUTES_COMPETITIONS_DEFAITE");
                        else
                            resultat += Localisation.GetStringFromResources("SERIE_EQUIPE_TOUTES_COMPETITIONS_DEFAITES").Replace("#nb", serieEquipe.ToString());
                    }
                    else
                    {
                        if (serieEquipe == 1)
                            resultat += Localisation.GetStringFromResources("SERIE_EQUIPE_TOUTES_COMPETITIONS_VICTOIRE");
                        else
                            resultat += Localisation.GetStringFromResources("SERIE_EQUIPE_TOUTES_COMPETITIONS_VICTOIRES").Replace("#nb", serieEquipe.ToString());
                    }
                }
            }
            catch (Exception e)
            {
                Monitoring.Exception(e, "Equipes_SVC > " + MethodInfoHelper.GetCurrentMethod("RechercherSerieEnCoursToutesCompetitionsConfonduesString"), Partie_Memoire.DateActuelle);
            }
            return (resultat);
        }

        /// <summary>
        /// Retourne la série de l'équipe toutes compétitions confondues
        /// </summary>
        /// <param name="serie">Série de l'équipe</param>
        /// <returns>Série de l'équipe</returns>
        public static string RechercherSerieEnCoursToutesCompetitionsConfonduesString(int serie)
        {
            var resultat = string.Empty;
            try
            {
                if (serie != 0)
                {
                    var serieEquipe = Math.Abs(serie);
                    if (serie < 0)
                    {
                        if (serieEquipe == 1)
                            resultat += Localisation.GetStringFromResources("SERIE_EQUIPE_TOUTES_COMPETITIONS_DEFAITE");
                        else
                            resultat += Localisation.GetStringFromResources("SERIE_EQUIPE_TOUTES_COMPETITIONS_DEFAITES").Replace("#nb", serieEquipe.ToString());
                    }
                    else
                    {
                        if (serieEquipe == 1)
                            resultat += Localisation.GetStringFromResources("SERIE_EQUIPE_TOUTES_COMPETITIONS_VICTOIRE");
                        else
                            resultat += Localisation.GetStringFromResources("SERIE_EQUIPE_TOUTES_COMPETITIONS_VICTOIRES").Replace("#nb", serieEquipe.ToString());
                    }
                }
            }
            catch (Exception e)
            {
                Monitoring.Exception(e, "Equipes_SVC > " + MethodInfoHelper.GetCurrentMethod("RechercherSerieEnCoursToutesCompetitionsConfonduesString"), Partie_Memoire.DateActuelle);
            }
            return (resultat);
        }

        /// <summary>
        /// Recherche la série de l'équipe pour toutes les compétitions confondues
        /// </summary>
        /// <param name="equipe">Equipe recherchée</param>
        /// <returns>Série actuelle de l'équipe</returns>
        public static int RechercherSerieToutesCompetitionsConfonduesEnCours(Equipe equipe)
        {
            // The streak is rebuilt from match history rather than read from the per-competition
            // stats, so it spans every competition. The list is read as newest match first: the
            // first entry seeds the sign and later entries only extend it. Example: results L, L,
            // W, L from newest to oldest give -2.
            var serie = 0;
            try
            {
                var matchs = Calendrier_DAO.RechercherMatchPassesAyantUnResultat(equipe.IdEquipe);

                var tmp = 0;
                // A match counts as a win only when the team's score is strictly higher. An equal
                // score falls into the else branch and counts as a loss, so draws extend or start
                // a losing streak.
                if (matchs.Count > 0)
                {
                    var resultat = Calendrier_SVC.RechercherResultatCompletMatch(matchs[0].IdMatch);
                    if (matchs[0].EquipeHome == equipe.IdEquipe)
                    {
                        if (resultat.ScoreHome > resultat.ScoreAway) tmp++;
                        else tmp--;
                    }
                    else
                    {
                        if (resultat.ScoreAway > resultat.ScoreHome) tmp++;
                        else tmp--;
                    }
                }

                // The loop stops at the first result whose sign differs from the running streak.
                // Older matches are never read after that, so the cost depends on the streak
                // length, not the length of the history.
                var on_a_trouve_la_fin_de_la_serie_de_l_equipe = false;
                for (var i = 1; i < matchs.Count && !on_a_trouve_la_fin_de_la_serie_de_l_equipe; i++)
                {
                    var tmpAmodifier = 0;
                    var resultat = Calendrier_SVC.RechercherResultatCompletMatch(matchs[i].IdMatch);
                    if (matchs[i].EquipeHome == equipe.IdEquipe)
                    {
                        if (resultat.ScoreHome > resultat.ScoreAway) tmpAmodifier++;
                        else tmpAmodifier--;
                    }
                    else
                    {
                        if (resultat.ScoreAway > resultat.ScoreHome) tmpAmodifier++;
                        else tmpAmodifier--;
                    }
                    
                    // tmp is never zero once the first match is read, because it always starts at
                    // +1 or -1. So exactly one of these branches extends the streak, or the loop
                    // ends. With no matches at all, the loop does not run and the result stays 0.
                    if (tmp < 0 && tmpAmodifier < 0)
                    {
                        tmp--;
                    }
                    else if (tmp > 0 && tmpAmodifier > 0)
                    {
                        tmp++;
                    }
                    else
                        on_a_trouve_la_fin_de_la_serie_de_l_equipe = true;
                }

                serie = tmp;
            }
            catch (Exception e)
            {
                Monitoring.Exception(e, "Equipes_SVC > " + MethodInfoHelper.GetCurrentMethod("RechercherSerieToutesCompetitionsConfonduesEnCours"), Partie_Memoire.DateActuelle);
            }

            return (serie);
        }

        /// <summary>
        /// recupere une chaine pour dire a quoi joue l'equipe
        /// </summary>
        /// <param name="equipe">equipe dont on veut la situation</param>
        /// <param name="competition">Competition concernée</param>
        /// <param name="afficher_nom_phase">Afficher nom de la phase</param>
        /// <returns>Situation de l'équipe</returns>
        public static string RechercherSituationDeLEquipe(Equipe equipe, Competition competition, bool afficher_nom_phase = true)
        {
            TupleSituationTeamInCompetition retour = null;
            retour = RechercherLaSituationDUneEquipeDansLaCompetition(equipe, competition, afficher_nom_phase);
            // The text is returned only when the tuple carries a competition. Otherwise the result
            // is an empty string, so callers can concatenate it without a null check.
            if (retour != null && retour.Item1 != null)
                return retour.Item2;

            return "";
        }

        /// <summary>
        /// recupere une chaine pour dire a quoi joue l'equipe
        /// </summary>
        /// <param name="equipe">equipe dont on veut la situation</param>
        /// <param name="competition">Competition concernée</param>
        /// <param name="afficher_nom_phase">Afficher nom de la phase</param>
        /// <returns>Tuple comprennant la situation de l'équipe</returns>
        public static TupleSituationTeamInCompetition RechercherLaSituationDUneEquipeDansLaCompetition(Equipe equipe, Competition competition, bool afficher_nom_phase = true)
        {
            TupleSituationTeamInCompetition retour = null;

            try
            {
                var phase = Competitions_SVC.RechercherAvancementDeLaCompetition(competition.Id);

                var chaine = "";

                var year = Classements_SVC.GetLatestYearFromCompetitionOrYearStart(competition);

                // 0xFF from the progress lookup marks a finished competition. Any other value is
                // used as the index of the phase in progress.
                if (phase == 0xFF) //si la compétition est fini, définit le nom de la phase en fonction de la position de l'équipe
                {
                    chaine += Localisation.GetStringFromResources("COMPETITION_TERMINEE");

                    //Classement Final
                    var classtFinal = Classements_SVC.RechercherClassementFinalDepuisCompetition(competition.Id, year);

                    // When a final ranking exists, the text reads "finished, ranking pos / count",
                    // e.g. "3 / 20". If the team is absent from that ranking, only the label is
                    // appended, with no position.
                    if (classtFinal.Count > 0)
                    {
                        chaine += ", " + Localisation.GetStringFromResources("SOUS_MENU_CLASSEMENT") + " ";

                        if (classtFinal.Where(u => u.IdEquipe == equipe.IdEquipe).FirstOrDefault() != null)
                        {
                            var pos = classtFinal.Where(u => u.IdEquipe == equipe.IdEquipe).FirstOrDefault().Position;
                            chaine += pos + " / " + classtFinal.Count;
                        }
                    }
                    else
                    {
                        //Recupère la dernière phase de la compétition
                        var cPhase = competition.Regles.RechercherPhaseDepuisIndex((byte)(competition.Regles.ListePhases.Count - 1));

                        if (cPhase != null)
                        {
                            retour = cPhase.RetournerLaSituationDeLEquipe(equipe, year, false, false);
                        }

                        chaine += retour != null ? ", " + retour.Item2 : "";
                    }


                    // chaine always holds at least the "finished" label at this point, so a
                    // finished competition always yields a tuple built from the competition and
                    // the text. This replaces any tuple returned by the last phase.
                    if (chaine.Length > 0)
                        retour = new TupleSituationTeamInCompetition(competition, chaine);
                }
                else
                {
                    var phasecpt = competition.Regles.RechercherPhaseDepuisIndex(phase);

                    if (phasecpt != null)
                    {
                        retour = phasecpt.RetournerLaSituationDeLEquipe(equipe, year, false, afficher_nom_phase);
                    }
                }
            }
            catch (Exception e)
            {
                Monitoring.Exception(e, "Equipes_SVC > " + MethodInfoHelper.GetCurrentMethod("RechercherLaSituationDUneEquipeDansLaCompetition"), Partie_Memoire.DateActuelle);
            }
            return retour;
        }

        /// <summary>
        /// Permet de préparer la forme des équipes qui ne sont pas jouables
        /// </summary>
        public static void PreparationFormeEquipesNonJouables()
        {
            // The transaction is committed in the finally block, so any changes applied before an
            // exception in the loop are still committed.
            SQLiteTransaction transaction = Connexion_Bdd.CommencerTransaction();

            try
            {
                // Only unplayable active clubs of any sex are reset, and each one's form is set to
                // 100. National teams are not included.
                foreach (EquipeClub equipeClub in EquipesClubs_SVC.RechercherToutesLesEquipesNonJouables(100, true))
                {
                    LibSVC.Joueurs.EtatJoueurs_SVC.ModifierFormeEquipeParValeur(equipeClub, 100f);
                }
            }
            catch (Exception e)
            {
                Monitoring.Exception(e, "Equipes_SVC > " + MethodInfoHelper.GetCurrentMethod("PreparationFormeEquipesNonJouables"), Partie_Memoire.DateActuelle);
            }
            finally
            {
                Connexion_Bdd.CommiterTransaction(transaction);
            }
        }

        #endregion
    }
}
