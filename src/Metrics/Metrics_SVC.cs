/*
 * Sends usage metrics to a stats server over HTTP, and asks a version endpoint whether the game
 * build is current. InitialiserLaSession should run first, because it sets the user and session
 * identifiers that every later metric carries, taking them from the physical address of the first
 * network interface that is up. Every metric goes through EnvoyerUneMetric, which serializes the
 * payload to JSON and posts it with a timestamp, the session id and the user id, but only while
 * Options_Memoire.Params.rapport_erreur is true. The version check sends a GET query with the user
 * id, the address, a flag, the version number and a checksum of steam_api.dll, then splits the
 * semicolon-separated reply into RetourServer. Exceptions are caught and logged, never rethrown.
 */
using LibMETIER.Dates;
using LibMEMOIRE.Options;
using LibMEMOIRE.Partie;
using LibMEMOIRE.Steam;
using LibSVC.Online;
using LibTRANSVERSE.Helper;
using System;
using System.Collections.Specialized;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Web.Script.Serialization;
using UnityEngine;

namespace LibSVC.Metrics
{
    public class Metrics_SVC
    {
        #region Variables private

        private const string nomClasse = "Metrics_SVC";

        /// <summary>
        /// Public and mutable, so other code can change the endpoint; EnvoyerUneMetric reads it on
        /// each send.
        /// </summary>
        public static string url_metric = "http://www.stats-server.example/stats/metrics.php";

        /// <summary>
        /// Public and mutable like url_metric; it is also the address tested by the connection
        /// check before a version request.
        /// </summary>
        public static string url_server_version = "http://www.stats-server.example/stats/server_version.php";

        /// <summary>
        /// Query template filled by plain string replacement in EnvoyerUneMetric, so with type 4
        /// the #type token becomes 4.
        /// </summary>
        private const string parameters = "type=#type&jeu=BPM#annee";

        /// <summary>
        /// Each #token is replaced as-is by EstCeQueLeJeuEstAJour; a token missing from this
        /// template would stay unreplaced in the URL.
        /// </summary>
        private const string parameters_version = "type=#type&jeu=BPM#annee&idu=#idu&macu=#macu&steamc=#steamc&version=#version&code=#code";

        /// <summary>
        /// Metric type codes 1 to 8, sent as the type query value so the server can tell how to
        /// read the data field.
        /// </summary>
        private const int TYPE_CREATION_PARTIE = 1;

        private const int TYPE_VALIDATION_OPTIONS = 2;

        private const int TYPE_PASSAGE_PAGES = 3;

        private const int TYPE_INIT_SESSION = 4;

        private const int TYPE_END_SESSION = 5;

        private const int TYPE_CONFIGURATION_SESSION = 6;

        private const int TYPE_PASSAGE_PAGES_UNITAIRE = 7;

        private const int TYPE_MATCH = 8;

        /// <summary>
        /// Empty until InitialiserLaSession runs, so any metric sent before it carries an empty
        /// session id and an empty user id.
        /// </summary>
        private static string ID_SESSION = "";

        private static string resolution_ecran = "";

        private static string ID_USER = "";

        #endregion Variables private

        #region Enum

        /// <summary>
        /// Null until VerifierQueLeJeuEstAJour runs; after that it holds either the server's fields
        /// or a ten-element array of nulls.
        /// </summary>
        public static string[] RetourServer = null;

        /// <summary>
        /// Action codes for reading the server's reply; this class only declares them and never
        /// compares against them.
        /// </summary>
        public const byte TYPE_ACTION_AUCUNE = 0;

        public const byte TYPE_ACTION_AFFICHER_MESSAGE = 1;

        public const byte TYPE_ACTION_BLOQUER_JEU_PIRATES = 2;

        public const byte TYPE_ACTION_BLOQUER_JEUX_NON_A_JOUR = 3;

        public const byte TYPE_ACTION_NE_PAS_BLOQUER_PIRATES_MAIS_REMEMBER = 4;

        /// <summary>
        /// Value placed in #type by the version request.
        /// </summary>
        public const byte TYPE_REQUETE_SERVER_MAJ = 1;

        #endregion Enum

        #region Méthode public

        /// <summary>
        /// The identifiers are set before the init metric so that it already carries them, and the
        /// configuration metric follows; the init payload is the address, userID and the cracked
        /// flag, all as strings.
        /// </summary>
        public static void InitialiserLaSession(string reso_ecran, string userID)
        {
            try
            {
                Metrics_SVC.resolution_ecran = reso_ecran;

                // Picks the first interface whose status is Up; if none is up, mac is null and
                // concatenation treats it as empty, so ID_SESSION becomes just the seconds value.
                string mac = NetworkInterface.GetAllNetworkInterfaces()
                                             .Where(nic => nic.OperationalStatus == OperationalStatus.Up)
                                             .Select(nic => nic.GetPhysicalAddress().ToString())
                                             .FirstOrDefault();

                string[] data = new string[] { mac, userID, Steam_Memoire.IsJeuSteamCrackedInitialized.ToString() };

                ID_USER = mac;
                // For example, address 001A2B3C4D5E and 1000 seconds give the session id
                // 001A2B3C4D5E1000.
                ID_SESSION = mac + DateMetier.RechercherNombreSecondesDansLaDate(DateTime.Now);

                EnvoyerUneMetric(TYPE_INIT_SESSION, data, true, true);

                EnvoyerUneMetricSurLaConfiguration(Metrics_SVC.resolution_ecran);
            }
            catch (Exception exception)
            {
                Monitoring.Exception(exception, "Metrics_SVC > " + MethodInfoHelper.GetCurrentMethod("InitialiserLaSession"), Partie_Memoire.DateActuelle);
            }
        }

        /// <summary>
        /// Stores the result instead of returning it; the caller waits while the synchronous
        /// download runs.
        /// </summary>
        public static void VerifierQueLeJeuEstAJour(int version, string userID)
        {
            Metrics_SVC.RetourServer = Metrics_SVC.EstCeQueLeJeuEstAJour(version, userID);
        }

        /// <summary>
        /// Returns the reply split on ';', or new string[10] (ten nulls) when the connection check
        /// fails, the reply is empty or any exception occurs, so callers can index positions 0 to 9
        /// even on failure.
        /// </summary>
        public static string[] EstCeQueLeJeuEstAJour(int version, string userID)
        {
            try
            {
                try
                {
                    if (ConnexionInternet_SVC.VerifierConnexion(url_server_version))
                    {
                        using (WebClient wc = new WebClient())
                        {
                            string mac = NetworkInterface.GetAllNetworkInterfaces()
                                .Where(nic => nic.OperationalStatus == OperationalStatus.Up)
                                .Select(nic => nic.GetPhysicalAddress().ToString())
                                .FirstOrDefault();
                            string code = string.Empty;
                            // The checksum is taken only if the DLL sits in the application path;
                            // otherwise code stays empty and is sent as an empty value.
                            string path = Utils.RechercherLePathDeLApplication() + "/steam_api.dll";
                            if (File.Exists(path))
                            {
                                byte[] checksum = Utils.CalculateChecksum(path);
                                // Each byte is appended as decimal text with no separator, so
                                // bytes 1, 200 and 7 give 12007.
                                for (int i = 0; i < checksum.Length; i++)
                                {
                                    code += checksum[i].ToString();
                                }
                            }

                            // #annee gets a fixed number, not the current year, and the order of
                            // the Replace calls does not matter because the tokens do not overlap.
                            Uri uri = new Uri(url_server_version + "?" + parameters_version
                                .Replace("#type", Metrics_SVC.TYPE_REQUETE_SERVER_MAJ.ToString())
                                .Replace("#annee", 2022.ToString())
                                .Replace("#idu", userID)
                                .Replace("#steamc", Steam_Memoire.IsJeuSteamCrackedInitialized.ToString())
                                .Replace("#macu", mac)
                                .Replace("#version", version.ToString())
                                .Replace("#code", code.ToString()));

                            // effectuer une requete en GET
                            string resultat = wc.DownloadString(uri);
                            // An empty reply falls through to the ten-element default below.
                            if (resultat.Length > 0)
                            {
                                return resultat.Split(';').ToArray();
                            }
                        }
                    }
                    return new string[10];
                }
                catch (WebException ex)
                {
                    // The error response body is read and discarded, and the method then returns
                    // the same default as a failed check.
                    using (var reader = new StreamReader(ex.Response.GetResponseStream()))
                    {
                        reader.ReadToEnd();
                    }
                    return new string[10];
                }
            }
            catch (Exception exception)
            {
                Monitoring.Exception(exception, "Metrics_SVC > " + MethodInfoHelper.GetCurrentMethod("EstCeQueLeJeuEstAJour"), Partie_Memoire.DateActuelle);
                return new string[10];
            }
        }

        /// <summary>
        /// Sends an empty string as the payload, which serializes to a JSON empty string rather
        /// than an array.
        /// </summary>
        public static void TerminerLaSession()
        {
            try
            {
                EnvoyerUneMetric(TYPE_END_SESSION, "", true, false);
            }
            catch (Exception exception)
            {
                Monitoring.Exception(exception, "Metrics_SVC > " + MethodInfoHelper.GetCurrentMethod("TerminerLaSession"), Partie_Memoire.DateActuelle);
            }
        }

        #endregion Méthode public

        #region Méthode private

        private static void EnvoyerUneMetricSurLaConfiguration(string reso_ecran)
        {
            try
            {
                // Field order is what the server receives: OS version, screen resolution, a fixed
                // "64", CPU name and frequency, GPU name, an empty field, processor count, UI
                // culture name, cracked flag.
                string[] data = new string[] { Environment.OSVersion.ToString(), reso_ecran, "64", Metrics_SVC.GetNameCPU(), Metrics_SVC.GetNameGPU(), "", SystemInfo.processorCount.ToString(), CultureInfo.InstalledUICulture.Name, Steam_Memoire.IsJeuSteamCrackedInitialized.ToString() };
                Metrics_SVC.EnvoyerUneMetric(TYPE_CONFIGURATION_SESSION, data, true, false);
            }
            catch (Exception exception)
            {
                Monitoring.Exception(exception, "Metrics_SVC > " + MethodInfoHelper.GetCurrentMethod("EnvoyerUneMetricSurLaConfiguration"), Partie_Memoire.DateActuelle);
            }
        }

        /// <summary>
        /// Without match info it sends eight zeros; with it, a leading "1" marks real data,
        /// followed by the six timing values and the simulated quarter count.
        /// </summary>
        public static void EnvoyerUneMetricSurUnMatch(LibMETIER.Matchs.Joue.MetricMatch infoMatch = null)
        {
            try
            {
                string[] data = new string[8] { "0", "0", "0", "0", "0", "0", "0", "0" };
                if (infoMatch != null)
                {
                    data = new string[8] { "1", infoMatch.Time2D.ToString(), infoMatch.Time3D.ToString(), infoMatch.TimeX1.ToString(), infoMatch.TimeX2.ToString(), infoMatch.TimeX4.ToString(), infoMatch.TimePause.ToString(), infoMatch.NbQuarterSimulated.ToString() };
                }
                Metrics_SVC.EnvoyerUneMetric(TYPE_MATCH, data, true, false);
            }
            catch (Exception exception)
            {
                Monitoring.Exception(exception, "Metrics_SVC > " + MethodInfoHelper.GetCurrentMethod("EnvoyerUneMetricSurUnMatch"), Partie_Memoire.DateActuelle);
            }
        }

        public static void EnvoyerUneMetricALaCreationDePartie(int id_equipe, bool creation, int id_championnat, int id_pays, string nom_bdd_initiale)
        {
            try
            {
                // creation is sent as "1" or "0" through Convert.ToInt32; exceptions in this
                // method go to the console, not to Monitoring.
                string[] data = new string[5] { id_equipe.ToString(), Convert.ToInt32(creation).ToString(), id_championnat.ToString(), id_pays.ToString(), nom_bdd_initiale };
                Metrics_SVC.EnvoyerUneMetric(TYPE_CREATION_PARTIE, data, true, false);
            }
            catch (Exception exception)
            {
                Console.WriteLine("Metrics_SVC > " + MethodInfoHelper.GetCurrentMethod("EnvoyerUneMetricALaCreationDePartie") + " > " + exception.Message);
            }
        }

        public static void EnvoyerUneMetricApresValidationDesOptions(int reso, int fenetre, byte trade, int monnaie, byte resolution3D, string resolution_ecran)
        {
            try
            {
                // The screen resolution is passed in by the caller here, not read from the stored
                // resolution_ecran.
                string[] data = new string[8] { reso.ToString(), fenetre.ToString(), trade.ToString(), monnaie.ToString(), resolution3D.ToString(), Environment.OSVersion.ToString(), CultureInfo.InstalledUICulture.Name, resolution_ecran };
                Metrics_SVC.EnvoyerUneMetric(TYPE_VALIDATION_OPTIONS, data, true, false);
            }
            catch (Exception exception)
            {
                Console.WriteLine("Metrics_SVC > " + MethodInfoHelper.GetCurrentMethod("EnvoyerUneMetricApresValidationDesOptions") + " > " + exception.Message);
            }
        }

        public static void EnvoyerUneMetricSurUnChangementDePageManuel(string page)
        {
            try
            {
                string data = page;
                // The page name is sent as a single string, so its JSON is a string rather than an
                // array.
                Metrics_SVC.EnvoyerUneMetric(TYPE_PASSAGE_PAGES_UNITAIRE, data, true, false);
            }
            catch (Exception exception)
            {
                Monitoring.Exception(exception, "Metrics_SVC > " + MethodInfoHelper.GetCurrentMethod("EnvoyerUneMetricSurUnChangementDePageManuel"), Partie_Memoire.DateActuelle);
            }
        }

        /// <summary>
        /// Returns the server's response bytes only on the synchronous path; when the upload is
        /// async or reporting is disabled, it returns an empty array, and every caller in this
        /// class passes isAsync true.
        /// </summary>
        private static byte[] EnvoyerUneMetric(int type, object data, bool isAsync = true, bool isInit = false)
        {
            byte[] retour = new byte[0];
            try
            {
                // When this option is off, nothing is sent and no identifiers are checked.
                if (Options_Memoire.Params.rapport_erreur)
                {
                    try
                    {
                        // Envoi métrique
                        using (WebClient wc = new WebClient())
                        {
                            NameValueCollection data_metric = new NameValueCollection();
                            // JavaScriptSerializer turns a string array into a JSON array and a
                            // single string into a JSON string.
                            data_metric.Add("data", new JavaScriptSerializer().Serialize(data));
                            // The timestamp uses the same seconds conversion as the session id,
                            // taken at send time.
                            data_metric.Add("timestamp", DateMetier.RechercherNombreSecondesDansLaDate(DateTime.Now).ToString());
                            data_metric.Add("id_session", ID_SESSION);
                            data_metric.Add("id_user", ID_USER);
                            Uri uri = new Uri(url_metric + "?" + parameters
                                .Replace("#type", type.ToString())
                                .Replace("#annee", 2022.ToString()));
                            if (isAsync)
                            {
                                // No completion handler is attached, so the result of an async
                                // upload is never observed here.
                                wc.UploadValuesAsync(uri, "POST", data_metric);
                            }
                            else
                            {
                                retour = wc.UploadValues(uri, "POST", data_metric);
                            }
                        }
                    }
                    catch (WebException ex)
                    {
                        // The server's error body is logged to the Unity console, and the method
                        // still returns the empty array.
                        using (var reader = new StreamReader(ex.Response.GetResponseStream()))
                        {
                            string jsonError = reader.ReadToEnd();

                            Debug.LogError("pb envoyer metrics :" + jsonError);
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                Monitoring.Exception(exception, "Metrics_SVC > " + MethodInfoHelper.GetCurrentMethod("EnvoyerUneMetric") + " > " + exception.Message);
            }
            return retour;
        }

        private static void wc_UploadValuesCompleted(object sender, UploadValuesCompletedEventArgs e)
        {
        }

        public static string GetNameGPU()
        {
            return SystemInfo.graphicsDeviceName;
        }

        public static string GetNameCPU()
        {
            // Unity reports processorFrequency in MHz, so the result is the processor name
            // followed by a number such as 3600.
            return SystemInfo.processorType + " " + SystemInfo.processorFrequency;
        }

        #endregion Méthode private
    }
}
