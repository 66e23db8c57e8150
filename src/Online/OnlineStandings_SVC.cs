/*
 * Talks to an online ranking web API: it logs a player in, registers accounts, resets passwords,
 * creates, loads and ends games, uploads match results, trophies and achievements, and fetches the
 * ranking. Each public call builds a GET query URL, adds the user id and token kept in static
 * fields, and sends it through AppelerLeServeurNonAsync, either directly or on a thread-pool
 * thread through AppelerLeServeur. That method hands the reply text to the matching Fin… handler,
 * which parses the JSON and then updates shared state or calls a stored callback. A successful
 * login sets IsConnected and _user, and every game call checks both; creating or loading a game
 * sets _currentPartie, which match uploads need. Game requests that cannot be sent are queued as
 * InformationEchouee objects, written to and read back from a binary file, and replayed after the
 * next successful login, so InitialiserLesClassementsEnLigne must run before anything is queued.
 */
using LibCONSTANTES.Options;
using LibTRANSVERSE.Helper;
using LibLOCA;
using LibMETIER.Calendrier;
using LibMETIER.Competitions;
using LibMETIER.Matchs;
using LibMETIER.Matchs.Joue;
using LibMETIER.Matchs.Simule;
using LibMEMOIRE.Partie;
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using LibMETIER.Online.OffLineStorage;
using LibMETIER.Online;
using System.Web.Script.Serialization;
using System.Net;
using System.Web;
using System.Globalization;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;

#pragma warning disable CS0618 // Le type ou le membre est obsolète

namespace LibSVC.Online
{
    /// <summary>
    /// Every member is static, so the whole process shares one login, one current game, one
    /// callback per request kind and one offline queue, whichever thread sends the request.
    /// </summary>
    public class OnlineStandings_SVC
    {
        #region CONSTANTES
        /// <summary>
        /// API URL
        /// </summary>
        public static String _urlAPI = "http://www.gamestats.example/apipbm/";

        /// <summary>
        /// Site des classements en ligne (testé avant chaque envoi, et hôte de la page du classement)
        /// </summary>
        public static String UrlSite = "http://www.gamestats.example";

        /// <summary>
        /// Adresse testée pour savoir si la machine est connectée
        /// </summary>
        public static String UrlTestConnexion = "http://www.google.com";

        /// <summary>
        /// Nom de la classe
        /// </summary>
        private const String nomClasse = "OnlineStandings_SVC";

        /// <summary>
        /// Numéro de version envoyé au serveur
        /// </summary>
        private const int NUMERO_VERSION = 2022;

        /// <summary>
        /// Fichier contenant les informations hors ligne
        /// </summary>
        private static String _fileOffLineStorage = "";
        #endregion

        #region CHAMPS
        /// <summary>
        /// JSON Deserialize object
        /// </summary>
        static JavaScriptSerializer serializer = new JavaScriptSerializer();
        #endregion

        #region INTERFACE
        /// <summary>
        /// Objet utilisateur
        /// </summary>
        private static UserOnlineStanding _user;

        /// <summary>
        /// Objet partie en cours
        /// </summary>
        private static ServerPartie _currentPartie;

        /// <summary>
        /// Each callback receives a result code once the reply, or the lack of one, has been
        /// handled. When the request was sent with the async flag, the callback runs on a
        /// thread-pool thread and not on the caller's thread.
        /// </summary>
        public delegate void CallBackConnexion(TYPE_ERREUR_CONNEXION retour);
        public delegate void CallBackResetPassWord(TYPE_ERREUR_RESET_PASSWORD retour);
        public delegate void CallBackRegister(TYPE_ERREUR_INSCRIPTION retour);
        public delegate void RafraichissementTermine();
        /// <summary>
        /// RafraichissementEnCours receives a localised status text when the replay of queued
        /// requests starts, and RafraichissementTermine is called when that replay ends.
        /// </summary>
        public delegate void RafraichissementEnCours(String operation);
        public delegate void CallBackClassement(OnlineStanding classement);

        private static WebClient client = new WebClient();

        /// <summary>
        /// The request kind picks the Fin… handler that parses the reply in both dispatch switches;
        /// DEBUT_SESSION has no case there, so a reply to it would be returned without being
        /// parsed.
        /// </summary>
        public enum TYPE_REQUETE
        {
            CONNEXION,
            INSCRIPTION,
            RESET_PASS,
            DEBUT_SESSION,
            FIN_SESSION,
            CREER_PARTIE,
            CHARGER_PARTIE,
            AJOUT_RESULTAT_MATCH,
            AJOUT_SUCCES,
            AJOUT_TROPHEE,
            GET_RANKING
        }
        /// <summary>
        /// UNKNOWN_ERROR is also the value reported when the reply is empty, cannot be parsed, or
        /// carries a code the handler does not map.
        /// </summary>
        public enum TYPE_ERREUR_CONNEXION
        {
            SUCCESS,
            NO_CONNECTION,
            UNKNOWN_ERROR,
            WRONG_LOGIN_PASS
        }
        public enum TYPE_ERREUR_RESET_PASSWORD
        {
            SUCCESS,
            WRONG_EMAIL,
            NO_CONNECTION,
            UNKNOWN_ERROR
        }
        /// <summary>
        /// The four specific failure values come from the first recognised sub-code in the error
        /// list of the registration reply.
        /// </summary>
        public enum TYPE_ERREUR_INSCRIPTION
        {
            SUCCESS,
            EXISTING_USERNAME,
            EXISTING_EMAIL,
            NO_CONNECTION,
            UNKNOWN_ERROR,
            INVALID_NICKNAME,
            INVALID_EMAIL
        }
        /// <summary>
        /// The game, session, match, trophy and achievement handlers return these two-value
        /// results; SUCCESS needs result == 1 in the reply, and game creation and game loading also
        /// need extra fields.
        /// </summary>
        public enum TYPE_CREATION_PARTIE
        {
            SUCCESS,         
            UNKNOWN_ERROR
        }
        public enum TYPE_CHARGER_PARTIE
        {
            SUCCESS,
            UNKNOWN_ERROR
        }
        public enum TYPE_TERMINER_SESSION
        {
            SUCCESS,
            UNKNOWN_ERROR
        }
        public enum TYPE_RESULTAT_MATCH
        {
            SUCCESS,
            UNKNOWN_ERROR
        }
        public enum TYPE_AJOUT_TROPHEE
        {
            SUCCESS,
            UNKNOWN_ERROR
        }
        public enum TYPE_AJOUT_SUCCES
        {
            SUCCESS,
            UNKNOWN_ERROR
        }

        /// <summary>
        /// Only a successful login reply sets this to true. Login and password-reset requests set
        /// it back to false before they call the server, and the upload and ranking calls check it
        /// before sending.
        /// </summary>
        public static bool IsConnected = false;
        #endregion

        #region CALLBACKS
        /// <summary>
        /// Each callback field holds the delegate from the latest request of its kind and the
        /// handler reads the field when the reply arrives, so a second request made before the
        /// first reply replaces the callback that the first reply will call.
        /// </summary>
        public static CallBackConnexion _callBackConnection;        
        private static CallBackResetPassWord _callBackResetPassword;
        private static CallBackRegister _callBackRegister;
        private static RafraichissementEnCours _callbackRafraichissement;
        private static RafraichissementTermine _callbackRafraichissementTermine;
        #endregion

        #region OFF LINE STORAGE
        /// <summary>
        /// Holds the requests that could not be sent. It stays null until
        /// InitialiserLesClassementsEnLigne runs, and until then AjouterInformationEchouee drops
        /// whatever it is given.
        /// </summary>
        private static List<InformationEchouee> _informationsEchouees;
        #endregion

        #region CLASSEMENT EN LIGNE
        private static CallBackClassement _callBackClassement;
        #endregion

        #region METHODES PUBLIQUES
        /// <summary>
        /// The callback is stored first so the reply handler can reach it. IsConnected is cleared
        /// so that a failed attempt leaves the player logged out. With isAsync false, the callback
        /// has already run when this method returns.
        /// </summary>
        public static void ConnecterLUtilisateur(String pseudo, String password, CallBackConnexion callback, Boolean isAsync = false)
        {
            try
            {
                _callBackConnection = callback;
                IsConnected = false;
                String url = _urlAPI + "login/?pseudo=" + pseudo + "&pass=" + password + "&v=" + NUMERO_VERSION.ToString();

                // Without connectivity to UrlTestConnexion, the callback gets NO_CONNECTION
                // straight away and nothing is sent or queued; unlike game uploads, a login is
                // never kept for later.
                if (!ConnexionInternet_SVC.VerifierConnexion(UrlTestConnexion))
                {
                    callback(TYPE_ERREUR_CONNEXION.NO_CONNECTION);
                }
                else
                {
                    if (isAsync)
                        AppelerLeServeur(url, TYPE_REQUETE.CONNEXION);
                    else
                        AppelerLeServeurNonAsync(url, TYPE_REQUETE.CONNEXION);
                }
            }
            catch (Exception ex)
            {
                Monitoring.Exception(ex, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod("ConnecterLUtilisateur"), Partie_Memoire.DateActuelle);
                // Exceptions from the reply path are caught inside AppelerLeServeurNonAsync, so
                // this branch mostly covers failures before the request, such as the connectivity
                // check.
                callback(TYPE_ERREUR_CONNEXION.UNKNOWN_ERROR);
            }           
        }

        /// <summary>
        /// Parses the login reply. The stored callback is called after the try/catch, so it runs on
        /// every path, exceptions included. For example, result 1 with a user gives SUCCESS and
        /// stores the user; result 0 with code PBMce02 gives WRONG_LOGIN_PASS; any other code, no
        /// code or an empty reply leaves UNKNOWN_ERROR.
        /// </summary>
        private static void FinRequeteConnexion(String retour_requete)
        {
            // The value starts as UNKNOWN_ERROR, so any path that neither succeeds nor matches a
            // known code reports it without setting it again.
            TYPE_ERREUR_CONNEXION erreur = TYPE_ERREUR_CONNEXION.UNKNOWN_ERROR;

            try
            {
                if (String.IsNullOrEmpty(retour_requete))
                {
                    erreur = TYPE_ERREUR_CONNEXION.UNKNOWN_ERROR;
                }
                else
                {
                    ServeurAnswer retour = serializer.Deserialize<ServeurAnswer>(retour_requete);

                    // result == 1 is the success flag in the reply. The returned user's id and
                    // token sign every later request and the ranking link.
                    if (retour != null && retour.result == 1)
                    {
                        erreur = TYPE_ERREUR_CONNEXION.SUCCESS;
                        IsConnected = true;
                        _user = retour.user;
                    }
                    else if (retour != null)
                    {
                        if (retour.code != null)
                        {
                            // Only this exact code is mapped; any other code keeps the starting
                            // UNKNOWN_ERROR.
                            if (retour.code == "PBMce02")
                            {
                                erreur = TYPE_ERREUR_CONNEXION.WRONG_LOGIN_PASS;
                            }
                        }
                        else
                            erreur = TYPE_ERREUR_CONNEXION.UNKNOWN_ERROR;
                    }
                    else
                        erreur = TYPE_ERREUR_CONNEXION.UNKNOWN_ERROR;
                }

                // Queued requests are replayed only after IsConnected and _user are set, because
                // each replayed call checks them. The replay is synchronous and runs before the
                // login callback, so the callback comes only after every queued item has been
                // tried.
                if (erreur == TYPE_ERREUR_CONNEXION.SUCCESS)
                {
                    EnvoyerLesInformationsEchouees();
                }
            }
            catch (Exception ex)
            {
                Monitoring.Exception(ex, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod("FinRequeteConnexion"), Partie_Memoire.DateActuelle);
            }

            if (_callBackConnection != null)
            {
                _callBackConnection(erreur);
            }
        }
        /// <summary>
        /// Asks the server to reset the password for an email, always synchronously. It also clears
        /// IsConnected, so uploads made afterwards are queued until the next successful login.
        /// </summary>
        public static void ResetPassword(String email, CallBackResetPassWord callback)
        {
            try
            {
                _callBackResetPassword = callback;
                IsConnected = false;
                String url = _urlAPI + "resetpass/?email=" + email;

                // With no connectivity the method reports NO_CONNECTION at once; a password reset
                // is never queued.
                if (!ConnexionInternet_SVC.VerifierConnexion(UrlTestConnexion))
                {
                    callback(TYPE_ERREUR_RESET_PASSWORD.NO_CONNECTION);
                }
                else
                {
                    AppelerLeServeurNonAsync(url, TYPE_REQUETE.RESET_PASS);
                }
            }
            catch (Exception ex)
            {
                Monitoring.Exception(ex, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod("ResetPassword"), Partie_Memoire.DateActuelle);
                callback(TYPE_ERREUR_RESET_PASSWORD.UNKNOWN_ERROR);
            }
        }

        /// <summary>
        /// Uses the same decision shape as the login handler: result 1 gives SUCCESS, code PBMce04
        /// gives WRONG_EMAIL and everything else gives UNKNOWN_ERROR. The stored callback is called
        /// after the try/catch on every path.
        /// </summary>
        private static void FinRequeteResetPass(String retour_requete)
        {
            TYPE_ERREUR_RESET_PASSWORD erreur = TYPE_ERREUR_RESET_PASSWORD.UNKNOWN_ERROR;

            try
            {
                if (String.IsNullOrEmpty(retour_requete))
                {
                    erreur = TYPE_ERREUR_RESET_PASSWORD.UNKNOWN_ERROR;
                }
                else
                {
                    ServeurAnswer retour = serializer.Deserialize<ServeurAnswer>(retour_requete);

                    if (retour != null && retour.result == 1)
                    {
                        erreur = TYPE_ERREUR_RESET_PASSWORD.SUCCESS;
                    }
                    else if (retour != null)
                    {
                        if (retour.code != null)
                        {
                            if (retour.code == "PBMce04")
                            {
                                erreur = TYPE_ERREUR_RESET_PASSWORD.WRONG_EMAIL;
                            }
                        }
                        else
                            erreur = TYPE_ERREUR_RESET_PASSWORD.UNKNOWN_ERROR;
                    }
                    else
                        erreur = TYPE_ERREUR_RESET_PASSWORD.UNKNOWN_ERROR;
                }
            }
            catch (Exception ex)
            {
                Monitoring.Exception(ex, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod("FinRequeteResetPass"), Partie_Memoire.DateActuelle);
            }

            if (_callBackResetPassword != null)
            {
                _callBackResetPassword(erreur);
            }
        }

        /// <summary>
        /// Registers an account synchronously and sends id_pays as the country parameter.
        /// Registering does not log the player in: IsConnected and _user are left as they were. A
        /// failed connectivity check reports NO_CONNECTION and nothing is queued.
        /// </summary>
        public static void InscrireLUtilisateur(String pseudo, String mdp, String email, int id_pays, CallBackRegister callback)
        {
            try
            {
                _callBackRegister = callback;
                String url = _urlAPI + "subscribe/?pseudo=" + pseudo + "&pass=" + mdp + "&email=" + email + "&country=" + id_pays.ToString();

                if (!ConnexionInternet_SVC.VerifierConnexion(UrlTestConnexion))
                {
                    callback(TYPE_ERREUR_INSCRIPTION.NO_CONNECTION);
                }
                else
                {
                    AppelerLeServeurNonAsync(url, TYPE_REQUETE.INSCRIPTION);
                 }
            }
            catch (Exception ex)
            {
                Monitoring.Exception(ex, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod("InscrireLUtilisateur"), Partie_Memoire.DateActuelle);
                callback(TYPE_ERREUR_INSCRIPTION.UNKNOWN_ERROR);
            }
        }

        /// <summary>
        /// A failed registration comes back as code PBMce03 with a list of sub-errors. The handler
        /// scans that list in order and keeps the first sub-code it recognises.
        /// </summary>
        private static void FinRequeteInscription(String retour_requete)
        {
            TYPE_ERREUR_INSCRIPTION erreur = TYPE_ERREUR_INSCRIPTION.UNKNOWN_ERROR;

            try
            {
                if (String.IsNullOrEmpty(retour_requete))
                {
                    erreur = TYPE_ERREUR_INSCRIPTION.UNKNOWN_ERROR;
                }
                else
                {
                    ServeurAnswer retour = serializer.Deserialize<ServeurAnswer>(retour_requete);

                    if (retour != null && retour.result == 1)
                    {
                        erreur = TYPE_ERREUR_INSCRIPTION.SUCCESS;
                    }
                    else if (retour != null)
                    {
                        if (retour.code != null)
                        {
                            if (retour.code == "PBMce03")
                            {
                                // When the code is PBMce03 but errors is null, or when the code is
                                // anything else, the result stays UNKNOWN_ERROR.
                                if (retour.errors != null)
                                {
                                    // SUCCESS here only marks that nothing has been found yet, and
                                    // serves as the loop condition; the check after the loop turns
                                    // it back into UNKNOWN_ERROR if no sub-code matched.
                                    erreur = TYPE_ERREUR_INSCRIPTION.SUCCESS;

                                    int i = 0;
                                    // Example: errors [unrecognised, PBMce03b, PBMce03a]. The
                                    // first entry leaves SUCCESS, the second sets
                                    // EXISTING_USERNAME and ends the loop, so INVALID_NICKNAME is
                                    // never reported. An empty array skips the loop entirely.
                                    while (i < retour.errors.Length && erreur == TYPE_ERREUR_INSCRIPTION.SUCCESS)
                                    {
                                        switch (retour.errors[i].code)
                                        {
                                            case "PBMce03a": erreur = TYPE_ERREUR_INSCRIPTION.INVALID_NICKNAME; break;
                                            case "PBMce03b": erreur = TYPE_ERREUR_INSCRIPTION.EXISTING_USERNAME; break;
                                            case "PBMce03d": erreur = TYPE_ERREUR_INSCRIPTION.INVALID_EMAIL; break;
                                            case "PBMce03e": erreur = TYPE_ERREUR_INSCRIPTION.EXISTING_EMAIL; break;
                                            default: break;
                                        }

                                        i++;
                                    }

                                    // An error list with no recognised sub-code must not be
                                    // reported as a successful registration.
                                    if (erreur == TYPE_ERREUR_INSCRIPTION.SUCCESS)
                                        erreur = TYPE_ERREUR_INSCRIPTION.UNKNOWN_ERROR;
                                }
                            }
                        }
                        else
                            erreur = TYPE_ERREUR_INSCRIPTION.UNKNOWN_ERROR;
                    }
                    else
                        erreur = TYPE_ERREUR_INSCRIPTION.UNKNOWN_ERROR;
                }
            }
            catch (Exception ex)
            {
                Monitoring.Exception(ex, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod("FinRequeteInscription"), Partie_Memoire.DateActuelle);
            }

            if (_callBackRegister != null)
            {
                _callBackRegister(erreur);
            }
        }

        /// <summary>
        /// Registers a new game on the server; a successful reply stores the returned game as
        /// _currentPartie, which match uploads need. An empty date_start becomes the local time in
        /// yyyy-MM-dd HH:mm:ss before any queuing, so a later replay sends the original start time
        /// and not the replay time.
        /// </summary>
        public static void CreerUnePartie(Boolean async, String nomPartie, int id_equipe_club, int id_championnat, int id_equipe_nationale, String date_start="")
        {
            try
            {
                if (date_start.Length == 0)
                    date_start = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");

                // Game calls check reachability of UrlSite rather than UrlTestConnexion, and they
                // also need a logged-in user. If any check fails, the request is queued instead of
                // being lost.
                if (ConnexionInternet_SVC.VerifierConnexion(UrlSite) && OnlineStandings_SVC.IsConnected && _user != null)
                {
                    // NUMERO_VERSION is sent twice, once as annee_jeu and once as v.
                    String url = _urlAPI + "game/?action=create&id=" + _user.id.ToString() + "&token=" + _user.token + "&date_start=" + date_start + "&id_equipe_club=" + id_equipe_club.ToString() + "&id_equipe_nationale=" + id_equipe_nationale.ToString() + "&id_championnat=" + id_championnat.ToString() + "&nom_partie=" + nomPartie + "&annee_jeu=" + NUMERO_VERSION.ToString() + "&v=" + NUMERO_VERSION.ToString();

                    if (async)
                        AppelerLeServeur(url, TYPE_REQUETE.CREER_PARTIE);
                    else
                        AppelerLeServeurNonAsync(url, TYPE_REQUETE.CREER_PARTIE);
                }
                else
                {
                    // The request is queued with the date already filled in.
                    // EnvoyerInformationEchouee later replays it through this same method with
                    // async false.
                    AjouterInformationEchouee(new CreationPartie(nomPartie, id_equipe_club, id_championnat, id_equipe_nationale, date_start));
                }
            }
            catch (Exception ex)
            {
                Monitoring.Exception(ex, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod("CreerUnePartie"), Partie_Memoire.DateActuelle);
            }
        }
        /// <summary>
        /// Success needs all four conditions: result 1, a session object, session.result 1 and a
        /// partie object; only then is _currentPartie replaced. A reply that deserialises to null
        /// throws when result is read, is logged, and gives UNKNOWN_ERROR.
        /// </summary>
        private static TYPE_CREATION_PARTIE FinCreationPartie(String retour)
        {
            TYPE_CREATION_PARTIE erreur = TYPE_CREATION_PARTIE.UNKNOWN_ERROR;

            try
            {
                if (String.IsNullOrEmpty(retour))
                {
                    erreur = TYPE_CREATION_PARTIE.UNKNOWN_ERROR;
                }
                else
                {
                    ServeurAnswer reponse = serializer.Deserialize<ServeurAnswer>(retour);

                    if (reponse.result == 1 && reponse.session != null && reponse.session.result == 1 && reponse.partie != null) 
                    {
                        erreur = TYPE_CREATION_PARTIE.SUCCESS;

                        _currentPartie = reponse.partie;
                    }
                    else
                    {
                        erreur = TYPE_CREATION_PARTIE.UNKNOWN_ERROR;
                    }
                }
            }
            catch (Exception ex)
            {
                Monitoring.Exception(ex, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod("FinCreationPartie"), Partie_Memoire.DateActuelle);
            }

            return erreur;
        }

        /// <summary>
        /// Resumes a game by name: the name is sent as id_partie together with by_name=1, and a
        /// successful reply sets _currentPartie. Only the synchronous path returns the raw reply
        /// text. Async or queued calls return an empty string, and so does a request that fails
        /// with a WebException.
        /// </summary>
        public static String ChargerUnePartie(Boolean async, String nomPartie, String date_start = "")
        {
            String retourEcran = String.Empty;
            try
            {
                if (date_start.Length == 0)
                    date_start = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");

                if (ConnexionInternet_SVC.VerifierConnexion(UrlSite) && OnlineStandings_SVC.IsConnected && _user != null)
                {
                    String url = _urlAPI + "game/?action=start&id=" + _user.id.ToString() + "&token=" + _user.token + "&date_start=" + date_start + "&by_name=1&id_partie=" + nomPartie + "&v=" + NUMERO_VERSION.ToString();

                    if (async)
                        AppelerLeServeur(url, TYPE_REQUETE.CHARGER_PARTIE);
                    else
                        retourEcran = AppelerLeServeurNonAsync(url, TYPE_REQUETE.CHARGER_PARTIE);
                }
                else
                {
                    AjouterInformationEchouee(new ChargerPartie(nomPartie, date_start));
                }
            }
            catch (Exception ex)
            {
                Monitoring.Exception(ex, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod("ChargerUnePartie"), Partie_Memoire.DateActuelle);
            }
            return retourEcran;
        }
        /// <summary>
        /// Loading needs only result 1 and a partie object; unlike creation, no session fields are
        /// checked.
        /// </summary>
        private static TYPE_CHARGER_PARTIE FinChargerPartie(String retour)
        {
            TYPE_CHARGER_PARTIE erreur = TYPE_CHARGER_PARTIE.UNKNOWN_ERROR;
            try
            {
                if (String.IsNullOrEmpty(retour))
                {
                    erreur = TYPE_CHARGER_PARTIE.UNKNOWN_ERROR;
                }
                else
                {
                    ServeurAnswer reponse = serializer.Deserialize<ServeurAnswer>(retour);

                    if (reponse.result == 1 && reponse.partie != null)
                    {
                        erreur = TYPE_CHARGER_PARTIE.SUCCESS;

                        _currentPartie = reponse.partie;
                    }
                    else
                    {
                        erreur = TYPE_CHARGER_PARTIE.UNKNOWN_ERROR;
                    }
                }
            }
            catch (Exception ex)
            {
                Monitoring.Exception(ex, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod("FinChargerPartie"), Partie_Memoire.DateActuelle);
            }

            return erreur;
        }
        public static void DemarrerSession()
        {

        }

        /// <summary>
        /// _currentPartie is cleared before anything else, whatever happens next. After this call,
        /// match results sent while online are dropped and trophies are not queued until a game is
        /// created or loaded again. The end time defaults to now and is queued with the request
        /// when the checks fail.
        /// </summary>
        public static String TerminerSession(Boolean async, String date_end = "")
        {
            String retourEcran = String.Empty;
            _currentPartie = null;
            try
            {
                if(date_end.Length == 0)
                    date_end = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");

                if (ConnexionInternet_SVC.VerifierConnexion(UrlSite) && OnlineStandings_SVC.IsConnected && _user != null)
                {
                    String url = _urlAPI + "game/?action=end&id=" + _user.id.ToString() + "&token=" + _user.token + "&date_end=" + date_end + "&v=" + NUMERO_VERSION.ToString();

                    if (async)
                        AppelerLeServeur(url, TYPE_REQUETE.FIN_SESSION);
                    else
                        retourEcran = AppelerLeServeurNonAsync(url, TYPE_REQUETE.FIN_SESSION);
                }
                else
                {
                    AjouterInformationEchouee(new FinSession(date_end));
                }
            }
            catch (Exception ex)
            {
                Monitoring.Exception(ex, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod("TerminerSession"), Partie_Memoire.DateActuelle);
            }

            return retourEcran;
        }
        /// <summary>
        /// Only result == 1 counts as success. A reply that deserialises to null throws, is logged,
        /// and gives UNKNOWN_ERROR.
        /// </summary>
        private static TYPE_TERMINER_SESSION FinTerminerSession(String retour)
        {
            TYPE_TERMINER_SESSION erreur = TYPE_TERMINER_SESSION.UNKNOWN_ERROR;
            try
            {
                if (String.IsNullOrEmpty(retour))
                {
                    erreur = TYPE_TERMINER_SESSION.UNKNOWN_ERROR;
                }
                else
                {
                    ServeurAnswer reponse = serializer.Deserialize<ServeurAnswer>(retour);

                    if (reponse.result == 1)
                    {
                        erreur = TYPE_TERMINER_SESSION.SUCCESS;                        
                    }
                    else
                    {
                        erreur = TYPE_TERMINER_SESSION.UNKNOWN_ERROR;
                    }
                }
            }
            catch (Exception ex)
            {
                Monitoring.Exception(ex, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod("FinTerminerSession"), Partie_Memoire.DateActuelle);
            }

            return erreur;
        }

        /// <summary>
        /// Turns a played match into the flat parameters of the private overload, seen from the
        /// player's side. The player's team index comes from match.UserId and the opponent's from
        /// Match.GetRankOtherTeam. The request is always sent async and flagged as not simulated.
        /// </summary>
        public static void AjouterUnMatch(MatchJoue match)
        {
            try
            {
                byte _idEquipeJoueur = match.UserId;
                // When UserId is 10, nothing is sent or queued for this match.
                if (_idEquipeJoueur != 10)
                {
                    // The filter below uses a signed difference, player average minus opponent
                    // average. For example, 76 vs 73 gives 3 and is skipped, 75.5 vs 73 gives 2.5
                    // and is sent, and 60 vs 80 gives -20 and is sent, so a weaker player team
                    // always passes.
                    byte _idEquipeAutre = Match.GetRankOtherTeam(_idEquipeJoueur);

                    //Si l'écart de moyenne avec l'autre équipe est supérieur ou égal à 3 -> Non envoyé
                    if ((match.Equipes[_idEquipeJoueur].Moyennej - match.Equipes[_idEquipeAutre].Moyennej) < 3)
                    {
                        // Scores are mapped by team index: index 0 takes the home score and index
                        // 1 the away score. Example: player index 0 with home 3 and away 1 gives
                        // score_equipe_joueur 3 and score_equipe_autre 1; player index 1 swaps
                        // them. Renown values are converted to int.
                        AjouterUnMatch(true, false, match.ObjetMatch.IdMatch, match.Equipes[_idEquipeJoueur].ObjetEquipe.IdEquipe,
                            match.Equipes[_idEquipeAutre].ObjetEquipe.IdEquipe,
                            _idEquipeJoueur == match.EquipeQuiJoueADomicile, match.Equipes[_idEquipeAutre].Moyennej, match.Equipes[_idEquipeJoueur].Moyennej,
                            Convert.ToInt32(match.Equipes[_idEquipeAutre].ObjetEquipe.Renomee),
                            Convert.ToInt32(match.Equipes[_idEquipeJoueur].ObjetEquipe.Renomee),
                            _idEquipeJoueur == 0 ? match.Score.GetPointsAway() : match.Score.GetPointsHome(),
                            _idEquipeJoueur == 0 ? match.Score.GetPointsHome() : match.Score.GetPointsAway(), match.CompetitionDuMatch.Id);
                    }
                }
            }
            catch (Exception ex)
            {
                Monitoring.Exception(ex, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod("AjouterUnMatch"), Partie_Memoire.DateActuelle);
            }
        }
        /// <summary>
        /// Does the same conversion as the played-match overload, but the scores come from
        /// ScoreHome and ScoreAway, and the request is flagged as simulated.
        /// </summary>
        public static void AjouterUnMatch(MatchSimule match)
        {
            try
            {
                byte _idEquipeJoueur = match.UserId;
                if (_idEquipeJoueur != 10)
                {
                    byte _idEquipeAutre = Match.GetRankOtherTeam(_idEquipeJoueur);

                    //Si l'écart de moyenne avec l'autre équipe est supérieur ou égal à 3 -> Non envoyé
                    if ((match.Equipes[_idEquipeJoueur].Moyennej - match.Equipes[_idEquipeAutre].Moyennej) < 3)
                    {
                        // Index 0 again takes the home score. For example, ScoreHome 2 and
                        // ScoreAway 0 with player index 1 give the player 0 and the opponent 2.
                        AjouterUnMatch(true, true, match.ObjetMatch.IdMatch, match.Equipes[_idEquipeJoueur].ObjetEquipe.IdEquipe,
                            match.Equipes[_idEquipeAutre].ObjetEquipe.IdEquipe,
                            _idEquipeJoueur == match.EquipeQuiJoueADomicile, match.Equipes[_idEquipeAutre].Moyennej, match.Equipes[_idEquipeJoueur].Moyennej,
                            Convert.ToInt32(match.Equipes[_idEquipeAutre].ObjetEquipe.Renomee),
                            Convert.ToInt32(match.Equipes[_idEquipeJoueur].ObjetEquipe.Renomee),
                            _idEquipeJoueur == 0 ? match.ScoreAway : match.ScoreHome,
                            _idEquipeJoueur == 0 ? match.ScoreHome : match.ScoreAway, match.CompetitionDuMatch.Id);
                    }
                }
            }
            catch (Exception ex)
            {
                Monitoring.Exception(ex, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod("AjouterUnMatch"), Partie_Memoire.DateActuelle);
            }
        }
        /// <summary>
        /// Sends one match result for the current game, or queues it when offline or logged out.
        /// When online and logged in but with no current game, the result is neither sent nor
        /// queued. A queued entry holds no game id, so on replay it is attached to whichever game
        /// is current at that time.
        /// </summary>
        private static void AjouterUnMatch(Boolean async, Boolean isSimule, int id_match, int id_equipe_joueur, int id_equipe_autre, Boolean is_equipe_joueur_a_domicile, double moyenne_equipe_autre, double moyenne_equipe_joueur, int renommee_equipe_autre, int renommee_equipe_joueur, int score_equipe_autre, int score_equipe_joueur, int id_competition)
        {
            try
            {
                if (ConnexionInternet_SVC.VerifierConnexion(UrlSite) && OnlineStandings_SVC.IsConnected && _user != null)
                {
                    if (_currentPartie != null)
                    {
                        // Averages are formatted with the invariant culture, so the decimal
                        // separator is a dot on every locale (72.5, never 72,5). The boolean flags
                        // are sent as 1 or 0.
                        String url = _urlAPI + "game/?action=match&id=" + _user.id.ToString() + "&token=" + _user.token + "&id_partie=" + _currentPartie.id.ToString() + "&id_equipe_joueur=" + id_equipe_joueur.ToString() + "&id_equipe_autre=" + id_equipe_autre.ToString() + "&is_equipe_joueur_a_domicile=" + (is_equipe_joueur_a_domicile ? "1" : "0") + "&moyenne_equipe_autre=" + moyenne_equipe_autre.ToString(CultureInfo.InvariantCulture) + "&moyenne_equipe_joueur=" + moyenne_equipe_joueur.ToString(CultureInfo.InvariantCulture) + "&renomee_equipe_autre=" + renommee_equipe_autre.ToString() + "&renomee_equipe_joueur=" + renommee_equipe_joueur.ToString() + "&is_match_simule=" + (isSimule ? "1" : "0") + "&score_equipe_autre=" + score_equipe_autre.ToString() + "&score_equipe_joueur=" + score_equipe_joueur.ToString() + "&id_match=" + id_match.ToString() + "&id_competition=" + id_competition.ToString() + "&v=" + NUMERO_VERSION.ToString();

                        if (async)
                            AppelerLeServeur(url, TYPE_REQUETE.AJOUT_RESULTAT_MATCH);
                        else
                            AppelerLeServeurNonAsync(url, TYPE_REQUETE.AJOUT_RESULTAT_MATCH);
                    }
                }
                else
                {
                    AjouterInformationEchouee(new AjoutResultatMatch(isSimule, id_match, id_equipe_joueur, id_equipe_autre, is_equipe_joueur_a_domicile, moyenne_equipe_autre, moyenne_equipe_joueur, renommee_equipe_autre, renommee_equipe_joueur, score_equipe_autre, score_equipe_joueur, id_competition));
                }
            }
            catch (Exception ex)
            {
                Monitoring.Exception(ex, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod("AjouterUnMatch"), Partie_Memoire.DateActuelle);
            }
        }
        /// <summary>
        /// A rejected upload is not queued again: only requests that never reached the server go
        /// into the offline queue.
        /// </summary>
        private static TYPE_RESULTAT_MATCH FinAjoutResultatMatch(String retour)
        {
            TYPE_RESULTAT_MATCH erreur = TYPE_RESULTAT_MATCH.UNKNOWN_ERROR;
            try
            {
                if (String.IsNullOrEmpty(retour))
                {
                    erreur = TYPE_RESULTAT_MATCH.UNKNOWN_ERROR;
                }
                else
                {
                    ServeurAnswer reponse = serializer.Deserialize<ServeurAnswer>(retour);

                    if (reponse.result == 1)
                    {
                        erreur = TYPE_RESULTAT_MATCH.SUCCESS;
                    }
                    else
                    {
                        erreur = TYPE_RESULTAT_MATCH.UNKNOWN_ERROR;
                    }
                }
            }
            catch (Exception ex)
            {
                Monitoring.Exception(ex, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod("FinAjoutResultatMatch"), Partie_Memoire.DateActuelle);
            }
            return erreur;
        }

        /// <summary>
        /// Only trophies with a positive competition id are sent. The competition's reputation is
        /// looked up by that id, and the season is the year of Partie_Memoire.DateActuelle.
        /// </summary>
        public static void AjouterUnTrophee(Trophee trophee)
        {
            try
            {
                if (trophee.IdCompetition > 0)
                {
                    AjouterUnTrophee(true, trophee.IdCompetition, trophee.IdEquipe, (int)trophee.Position, LibSVC.Competitions.Competitions_SVC.RechercherCompetitionParId(trophee.IdCompetition).Reputation, Partie_Memoire.DateActuelle.Year);
                }
            }
            catch (Exception ex)
            {
                Monitoring.Exception(ex, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod("AjouterUnTrophee"), Partie_Memoire.DateActuelle);
            }
        }

        /// <summary>
        /// In this class only the replay of a queued trophy passes a non-zero id_partie. That id
        /// takes precedence over _currentPartie, so a queued trophy is sent for the game recorded
        /// when it was queued, even if another game is now current.
        /// </summary>
        private static void AjouterUnTrophee(Boolean async, int id_competition, int id_equipe, int position_equipe, int reputation_competition, int annee, int id_partie=0)
        {
            try
            {
                // Besides connectivity and login, the request needs either a current game or an
                // explicit game id; when neither is present, the else branch runs.
                if (ConnexionInternet_SVC.VerifierConnexion(UrlSite) && OnlineStandings_SVC.IsConnected && _user != null && (_currentPartie != null || id_partie>0))
                {
                    String url = _urlAPI + "game/?action=trophy&id=" + _user.id.ToString() + "&token=" + _user.token + "&id_partie=" + (id_partie > 0 ? id_partie : _currentPartie.id).ToString() + "&id_competition=" + id_competition.ToString() + "&id_equipe=" + id_equipe.ToString() + "&position_equipe=" + position_equipe.ToString() + "&reputation_competition=" + reputation_competition.ToString() + "&saison=" + annee.ToString() + "&v=" + NUMERO_VERSION.ToString();

                    if (async)
                        AppelerLeServeur(url, TYPE_REQUETE.AJOUT_TROPHEE);
                    else
                        AppelerLeServeurNonAsync(url, TYPE_REQUETE.AJOUT_TROPHEE);
                }
                else
                {
                    // Without a current game the trophy is dropped rather than queued, because the
                    // queue entry needs a game id. Example: offline with _currentPartie.id 42
                    // queues the trophy with id_partie 42.
                    if(_currentPartie != null)
                        AjouterInformationEchouee(new AjoutTrophee(id_competition, id_equipe, position_equipe, reputation_competition, annee, _currentPartie.id));
                }
            }
            catch (Exception ex)
            {
                Monitoring.Exception(ex, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod("AjouterUnTrophee"), Partie_Memoire.DateActuelle);
            }
        }
        /// <summary>
        /// Only result == 1 counts as success; other values, a null reply or a parse error give
        /// UNKNOWN_ERROR.
        /// </summary>
        private static TYPE_AJOUT_TROPHEE FinAjoutTrophee(String retour)
        {
            TYPE_AJOUT_TROPHEE erreur = TYPE_AJOUT_TROPHEE.UNKNOWN_ERROR;
            try
            {
                if (String.IsNullOrEmpty(retour))
                {
                    erreur = TYPE_AJOUT_TROPHEE.UNKNOWN_ERROR;
                }
                else
                {
                    ServeurAnswer reponse = serializer.Deserialize<ServeurAnswer>(retour);

                    if (reponse.result == 1)
                    {
                        erreur = TYPE_AJOUT_TROPHEE.SUCCESS;
                    }
                    else
                    {
                        erreur = TYPE_AJOUT_TROPHEE.UNKNOWN_ERROR;
                    }
                }
            }
            catch (Exception ex)
            {
                Monitoring.Exception(ex, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod("FinAjoutTrophee"), Partie_Memoire.DateActuelle);
            }
            return erreur;
        }


        /// <summary>
        /// Sends an achievement key to the success endpoint. It needs a logged-in user but no
        /// current game. When a check fails, the key is queued and replayed synchronously after the
        /// next login.
        /// </summary>
        public static void AjouterUnSucces(Boolean async, String cle_succes)
        {
            try
            {
                if (ConnexionInternet_SVC.VerifierConnexion(UrlSite) && OnlineStandings_SVC.IsConnected && _user != null)
                {
                    String url = _urlAPI + "success/?action=trophy&id=" + _user.id.ToString() + "&token=" + _user.token + "&cle_succes=" + cle_succes + "&v=" + NUMERO_VERSION.ToString();

                    if (async)
                        AppelerLeServeur(url, TYPE_REQUETE.AJOUT_SUCCES);
                    else
                        AppelerLeServeurNonAsync(url, TYPE_REQUETE.AJOUT_SUCCES);
                }
                else
                {
                    AjouterInformationEchouee(new AjoutSucces(cle_succes));
                }
            }
            catch (Exception ex)
            {
                Monitoring.Exception(ex, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod("AjouterUnSucces"), Partie_Memoire.DateActuelle);
            }
        }
        /// <summary>
        /// Only result == 1 counts as success; the dispatch switches do not use the returned value.
        /// </summary>
        private static TYPE_AJOUT_SUCCES FinAjoutSucces(String retour)
        {
            TYPE_AJOUT_SUCCES erreur = TYPE_AJOUT_SUCCES.UNKNOWN_ERROR;
            try
            {
                if (String.IsNullOrEmpty(retour))
                {
                    erreur = TYPE_AJOUT_SUCCES.UNKNOWN_ERROR;
                }
                else
                {
                    ServeurAnswer reponse = serializer.Deserialize<ServeurAnswer>(retour);

                    if (reponse.result == 1)
                    {
                        erreur = TYPE_AJOUT_SUCCES.SUCCESS;
                    }
                    else
                    {
                        erreur = TYPE_AJOUT_SUCCES.UNKNOWN_ERROR;
                    }
                }
            }
            catch (Exception ex)
            {
                Monitoring.Exception(ex, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod("FinAjoutSucces"), Partie_Memoire.DateActuelle);
            }
            return erreur;
        }
        #endregion

        #region OFF LINE STORAGE
        /// <summary>
        /// Replays every queued request once UrlTestConnexion is reachable, with the progress
        /// callbacks called around the run. An empty queue, or no connectivity, does nothing and
        /// calls neither callback.
        /// </summary>
        public static void EnvoyerLesInformationsEchouees()
        {
            try
            {
                if (_informationsEchouees.Count > 0 && ConnexionInternet_SVC.VerifierConnexion(UrlTestConnexion))
                {
                    if (_callbackRafraichissement != null)
                        _callbackRafraichissement(Localisation.GetStringFromResources("ONLINE_RAFRAICHISSEMENT_ENCOURS"));

                    // The queue is copied and emptied before the loop because each replay goes
                    // back through the normal send methods, which add the item again if it still
                    // cannot be sent. Example: three queued items of which one still fails leave a
                    // queue of one.
                    List<InformationEchouee> tabTemp = new List<InformationEchouee>(_informationsEchouees);
                    _informationsEchouees.Clear();

                    // Items are replayed in queue order and synchronously, so a queued game
                    // creation or load sets _currentPartie before the match results queued after
                    // it are sent.
                    for (int i = 0; i < tabTemp.Count; i++)
                    {
                        EnvoyerInformationEchouee(tabTemp[i]);
                    }

                    if (_callbackRafraichissementTermine != null)
                        _callbackRafraichissementTermine();
                }
            }
            catch (Exception ex)
            {
                Monitoring.Exception(ex, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod("EnvoyerLesInformationsEchouees"), Partie_Memoire.DateActuelle);

                // After an unexpected exception the queue is emptied, and whatever it holds at
                // that point is dropped.
                _informationsEchouees.Clear();
            }
        }
        /// <summary>
        /// Picks the send method from the runtime type of the queued item and calls it with async
        /// false, so each replay, reply handling included, finishes before the next one starts. An
        /// item of a type not listed here is skipped without a log entry.
        /// </summary>
        private static void EnvoyerInformationEchouee(InformationEchouee informationEchouee)
        {
            try
            {
                if (informationEchouee is AjoutResultatMatch)
                {
                    AjoutResultatMatch ajoutResultatMatch = (AjoutResultatMatch)informationEchouee;
                    AjouterUnMatch(false, ajoutResultatMatch.isSimule, ajoutResultatMatch.id_match, ajoutResultatMatch.id_equipe_joueur, ajoutResultatMatch.id_equipe_autre, ajoutResultatMatch.is_equipe_joueur_a_domicile, ajoutResultatMatch.moyenne_equipe_autre, ajoutResultatMatch.moyenne_equipe_joueur, ajoutResultatMatch.renommee_equipe_autre, ajoutResultatMatch.renommee_equipe_joueur,ajoutResultatMatch.score_equipe_autre,ajoutResultatMatch.score_equipe_joueur, ajoutResultatMatch.id_competition);
                }
                else if (informationEchouee is AjoutSucces)
                {
                    AjoutSucces ajoutSucces = (AjoutSucces)informationEchouee;
                    AjouterUnSucces(false, ajoutSucces.cle_succes);
                }
                else if (informationEchouee is AjoutTrophee)
                {
                    AjoutTrophee ajoutTrophee = (AjoutTrophee)informationEchouee;
                    AjouterUnTrophee(false, ajoutTrophee.id_competition, ajoutTrophee.id_equipe, ajoutTrophee.position_equipe, ajoutTrophee.reputation_competition, ajoutTrophee.annee, ajoutTrophee.id_partie);
                }
                else if (informationEchouee is ChargerPartie)
                {
                    ChargerPartie chargerPartie = (ChargerPartie)informationEchouee;
                    ChargerUnePartie(false, chargerPartie.nomPartie, chargerPartie.date_start);
                }
                else if (informationEchouee is CreationPartie)
                {
                    CreationPartie creationPartie = (CreationPartie)informationEchouee;
                    CreerUnePartie(false, creationPartie._nomPartie, creationPartie._idEquipeClub, creationPartie._idChampionnat, creationPartie._idEquipeNationale, creationPartie.date_start);
                }
                else if (informationEchouee is FinSession)
                {
                    FinSession finSession = (FinSession)informationEchouee;
                    TerminerSession(false, finSession.date_end);
                }
            }
            catch (Exception ex)
            {
                Monitoring.Exception(ex, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod("EnvoyerInformationEchouee"), Partie_Memoire.DateActuelle);
            }
        }

        /// <summary>
        /// Adds to the in-memory queue only; nothing reaches the disk until
        /// SauvegarderLesInformationsEchouees runs.
        /// </summary>
        public static void AjouterInformationEchouee(InformationEchouee information)
        {
            if (_informationsEchouees != null)
            {
                _informationsEchouees.Add(information);
            }
        }

        /// <summary>
        /// Must run before any call that can queue or replay requests. It creates the queue, clears
        /// the current game, stores the progress callbacks and reloads the queue saved by
        /// SauvegarderLesInformationsEchouees. A missing file leaves an empty queue.
        /// </summary>
        public static void InitialiserLesClassementsEnLigne(RafraichissementEnCours callback, RafraichissementTermine callback_fin)
        {
            try
            {
                _callbackRafraichissement = callback;
                _callbackRafraichissementTermine = callback_fin;
                _informationsEchouees = new List<InformationEchouee>();

                _currentPartie = null;
                // The path is also used by SauvegarderLesInformationsEchouees, so saving before
                // this method has run has no file to write to.
                _fileOffLineStorage = Path.Combine(Options_CONSTANTES.dossierMesDocuments, "Parameters", "offlineStorage.pbm");
                try
                {
                    if(File.Exists(_fileOffLineStorage))
                    {
                        // A successful load replaces the empty list created above. An IOException
                        // is swallowed and keeps that empty list. Any other failure, including a
                        // type refused by the binder, reaches the outer catch, is logged, and also
                        // keeps the empty list.
                        using (Stream stream = File.Open(_fileOffLineStorage, FileMode.Open))
                        {
                            BinaryFormatter binaryFormatter = new BinaryFormatter();
                            // The binder decides which type names stored in the file may be turned
                            // into objects.
                            binaryFormatter.Binder = new InformationsEchoueesBinder();
                            _informationsEchouees = (List<InformationEchouee>)binaryFormatter.Deserialize(stream);
                        }
                    }
                }
                catch (IOException) { }
            }
            catch (Exception ex)
            {
                Monitoring.Exception(ex, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod("InitialiserLesClassementsEnLigne"), Partie_Memoire.DateActuelle);
            }
        }

        /// <summary>
        /// Writes the whole queue to the file chosen at initialisation, replacing its content
        /// because the file is opened with FileMode.Create. Nothing is written when the queue was
        /// never created.
        /// </summary>
        public static void SauvegarderLesInformationsEchouees()
        {
            try
            {
                if (_informationsEchouees != null)
                {
                    // Caps the queue. Above 250 entries, the 50 oldest, which sit at the front
                    // because new items are appended, are removed from memory as well as from the
                    // file. Example: 260 entries become 210; exactly 250 are kept.
                    if (_informationsEchouees.Count > 250)
                        _informationsEchouees.RemoveRange(0, 50);

                    try
                    {
                        using (Stream stream = File.Open(_fileOffLineStorage, FileMode.Create))
                        {
                            BinaryFormatter binaryFormatter = new BinaryFormatter();
                            binaryFormatter.Serialize(stream, _informationsEchouees);
                        }
                    }
                    catch(IOException ioEx) { Monitoring.Exception(ioEx, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod("SauvegarderLesInformationsEchouees"), Partie_Memoire.DateActuelle); }
                }
            }
            catch (Exception ex)
            {
                Monitoring.Exception(ex, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod("SauvegarderLesInformationsEchouees"), Partie_Memoire.DateActuelle);
            }
        }

        /// <summary>
        /// N'autorise que les types du stockage hors ligne lors de la lecture du fichier
        /// </summary>
        private sealed class InformationsEchoueesBinder : SerializationBinder
        {
            /// <summary>
            /// Resolves the type from the names stored in the stream without throwing when it
            /// cannot be found. The type is accepted only if it is InformationEchouee or a type
            /// derived from it, List&lt;InformationEchouee&gt; or InformationEchouee[]. Any other
            /// name, or one that cannot be resolved, throws SerializationException, which stops the
            /// whole load.
            /// </summary>
            public override Type BindToType(String assemblyName, String typeName)
            {
                Type type = Type.GetType(typeName + ", " + assemblyName, false);

                if (type != null && (typeof(InformationEchouee).IsAssignableFrom(type) || type == typeof(List<InformationEchouee>) || type == typeof(InformationEchouee[])))
                    return type;

                throw new SerializationException("Type non autorisé : " + typeName);
            }
        }
        #endregion

        #region CLASSEMENT EN LIGNE
        /// <summary>
        /// Asks for the player's ranking, always async; the callback later receives the parsed
        /// standing or null. When offline or logged out, nothing is sent and the stored callback is
        /// never called.
        /// </summary>
        public static void GetClassement(CallBackClassement callback)
        {
            try
            {
                _callBackClassement = callback;

                if (ConnexionInternet_SVC.VerifierConnexion(UrlSite) && IsConnected && _user != null)
                {
                    String url = _urlAPI + "ranking/?id=" + _user.id.ToString() + "&token=" + _user.token + "&v=" + NUMERO_VERSION.ToString();
                    AppelerLeServeur(url, TYPE_REQUETE.GET_RANKING);
                }
            }
            catch (Exception ex)
            {
                Monitoring.Exception(ex, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod("GetClassement"), Partie_Memoire.DateActuelle);
            }
        }

        /// <summary>
        /// Uses a separate reply type whose datas field carries the standing. An empty reply, a
        /// result other than 1, missing datas or a parse error all pass null to the callback.
        /// </summary>
        private static void FinGetClassement(String retour_requete)
        {
            OnlineStanding classement = null;
            try
            {
                if (String.IsNullOrEmpty(retour_requete))
                {
                    classement = null;
                }
                else
                {
                    ServeurAnswerStandings retour = serializer.Deserialize<ServeurAnswerStandings>(retour_requete);

                    if (retour != null && retour.result == 1 && retour.datas != null)
                    {
                        classement = retour.datas;
                    }
                }
            }
            catch (Exception ex)
            {
                Monitoring.Exception(ex, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod("FinGetClassement"), Partie_Memoire.DateActuelle);
            }

            if (_callBackClassement != null)
            {
                _callBackClassement(classement);
            }
        }

        /// <summary>
        /// Builds the link to the ranking page, with the language fixed to FR. is_national takes
        /// classement.page_country and adds countryr=1; otherwise classement.page is used. Example:
        /// page 3, not national, gives pager=3 with no country flag. Returns an empty string when
        /// nobody is logged in.
        /// </summary>
        public static String GetLinkClassement(OnlineStanding classement, Boolean is_national)
        {
            if(_user == null || !IsConnected)
                return String.Empty;

            return UrlSite + "/getBPM.php?type=rank&lang=FR&v=" + NUMERO_VERSION.ToString() + "&idr=" + _user.id.ToString() + "&tokenr=" + _user.token + "&pager=" + (is_national ? classement.page_country.ToString() : classement.page.ToString()) + ( is_national ? "&countryr=1" : "") + "&v=" + NUMERO_VERSION.ToString();
        }
        #endregion

        #region METHODES PRIVEES
        /// <summary>
        /// Returns at once, so the caller only sees the outcome through callbacks or the shared
        /// fields.
        /// </summary>
        private static void AppelerLeServeur(String url, TYPE_REQUETE type)
        {
            // The same request and answer handling as the synchronous call, on a thread of the pool.
            System.Threading.ThreadPool.QueueUserWorkItem(etat => AppelerLeServeurNonAsync(url, type));
        }

        /// <summary>
        /// Sends a blocking GET and returns the whole body, decoded with Encoding.Default, which on
        /// .NET Framework is the system ANSI code page. A non-success HTTP status or a network
        /// failure comes out of GetResponse as a WebException, which AppelerLeServeurNonAsync
        /// handles.
        /// </summary>
        public static String ReadHTMLPage(String url)
        {
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
            using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
            using (Stream stream = response.GetResponseStream())
            using (StreamReader sr = new StreamReader(stream, System.Text.Encoding.Default))
            {
                return sr.ReadToEnd();
            }
        }

        /// <summary>
        /// Reads the body of a response that has already been received and passes it to the same
        /// handlers as AppelerLeServeurNonAsync. It returns the text, or null after logging any
        /// exception.
        /// </summary>
        private static String ReadStreamFromResponse(WebResponse response, TYPE_REQUETE type)
        {
            try
            {
                using (Stream responseStream = response.GetResponseStream())
                using (StreamReader sr = new System.IO.StreamReader(responseStream))
                {
                    var content = sr.ReadToEnd();

                    switch (type)
                    {
                        case TYPE_REQUETE.CONNEXION: FinRequeteConnexion(content); break;
                        case TYPE_REQUETE.INSCRIPTION: FinRequeteInscription(content); break;
                        case TYPE_REQUETE.RESET_PASS: FinRequeteResetPass(content); break;
                        case TYPE_REQUETE.CREER_PARTIE: FinCreationPartie(content); break;
                        case TYPE_REQUETE.AJOUT_RESULTAT_MATCH: FinAjoutResultatMatch(content); break;
                        case TYPE_REQUETE.FIN_SESSION: FinTerminerSession(content); break;
                        case TYPE_REQUETE.AJOUT_TROPHEE: FinAjoutTrophee(content); break;
                        case TYPE_REQUETE.AJOUT_SUCCES: FinAjoutSucces(content); break;
                        case TYPE_REQUETE.CHARGER_PARTIE: FinChargerPartie(content); break;
                        case TYPE_REQUETE.GET_RANKING: FinGetClassement(content); break;
                    }

                    return content;
                }
            }
            catch (Exception ex)
            {
                Monitoring.Exception(ex, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod("ReadStreamFromResponse"), Partie_Memoire.DateActuelle);
                return null;
            }
        }

        /// <summary>
        /// The send path for both modes: it fetches the URL, hands the text to the handler for the
        /// request type and returns that text. On a WebException each handler gets null, which it
        /// maps to its failure value, so the login, reset, registration and ranking callbacks still
        /// fire. Any other exception is only logged: no handler runs and an empty string is
        /// returned.
        /// </summary>
        private static String AppelerLeServeurNonAsync(String url, TYPE_REQUETE type)
        {
            String retour = "";
            try
            {
                try
                {
                    retour = ReadHTMLPage(url);

                    switch (type)
                    {
                        case TYPE_REQUETE.CONNEXION: FinRequeteConnexion(retour); break;
                        case TYPE_REQUETE.INSCRIPTION: FinRequeteInscription(retour); break;
                        case TYPE_REQUETE.RESET_PASS: FinRequeteResetPass(retour); break;
                        case TYPE_REQUETE.CREER_PARTIE: FinCreationPartie(retour); break;
                        case TYPE_REQUETE.AJOUT_RESULTAT_MATCH: FinAjoutResultatMatch(retour); break;
                        case TYPE_REQUETE.FIN_SESSION: FinTerminerSession(retour); break;
                        case TYPE_REQUETE.AJOUT_TROPHEE: FinAjoutTrophee(retour); break;
                        case TYPE_REQUETE.AJOUT_SUCCES: FinAjoutSucces(retour); break;
                        case TYPE_REQUETE.CHARGER_PARTIE: FinChargerPartie(retour); break;
                        case TYPE_REQUETE.GET_RANKING: FinGetClassement(retour); break;
                    }
                }
                catch (WebException we)
                {
                    // The error body is read and closed, but the handlers below receive null
                    // rather than that content.
                    if (we.Response != null)
                    {
                        using (StreamReader sr2 = new StreamReader(we.Response.GetResponseStream()))
                        {
                            String json = sr2.ReadToEnd();
                        }
                    }

                    switch (type)
                    {
                        case TYPE_REQUETE.CONNEXION: FinRequeteConnexion(null); break;
                        case TYPE_REQUETE.INSCRIPTION: FinRequeteInscription(null); break;
                        case TYPE_REQUETE.RESET_PASS: FinRequeteResetPass(null); break;
                        case TYPE_REQUETE.CREER_PARTIE: FinCreationPartie(null); break;
                        case TYPE_REQUETE.AJOUT_RESULTAT_MATCH: FinAjoutResultatMatch(null); break;
                        case TYPE_REQUETE.FIN_SESSION: FinTerminerSession(null); break;
                        case TYPE_REQUETE.AJOUT_TROPHEE: FinAjoutTrophee(null); break;
                        case TYPE_REQUETE.AJOUT_SUCCES: FinAjoutSucces(null); break;
                        case TYPE_REQUETE.CHARGER_PARTIE: FinChargerPartie(null); break;
                        case TYPE_REQUETE.GET_RANKING: FinGetClassement(null); break;
                    }
                }
            }
            catch (Exception ex)
            {
                Monitoring.Exception(ex, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod("AppelerLeServeurNonAsync") + " > " + ex.Message, null);
            }
            return retour;
        }
        #endregion

        #region GETTERS ET SETTERS
        /// <summary>
        /// Returns the user stored by the last successful login, or null if there has been none. A
        /// later failed login leaves that user in place while IsConnected is false.
        /// </summary>
        public static UserOnlineStanding GetUser()
        {
            return _user;
        }
        #endregion
    }
}
