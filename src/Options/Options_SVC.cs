/*
 * Loads and saves two kinds of settings as binary-serialized files in a Parameters folder under
 * the documents directory: the parameters object shared through Options_Memoire.Params, with
 * separate files for the game and for the data editor, and the game options shared through
 * Options_Memoire.OptionsDuJeu. The Charger methods read a file into that shared static state.
 * They first write a default file when none exists, and they fall back to fresh defaults when
 * reading fails. The Creer, Save and Sauvegarder methods write the current shared state back to
 * disk. Errors are reported through Monitoring.Exception with the class and method name and the
 * current game date.
 */
using LibBDD;
using LibCONSTANTES.Options;
using LibLOCA;
using LibMEMOIRE.Options;
using LibMEMOIRE.Partie;
using LibMETIER.IHM;
using LibMETIER.Options;
using LibTRANSVERSE.Helper;
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;

namespace LibSVC.Options
{
    public class Options_SVC
    {
        private const string nomClasse = "Options_SVC";

        public static bool IsDEBUG;

        public static string GetLienFichierParam()
        {
            return Path.Combine(Options_CONSTANTES.dossierMesDocuments, "Parameters", "parameters.pbm");
        }
        public static string GetLienFichierParamDataEditor()
        {
            return Path.Combine(Options_CONSTANTES.dossierMesDocuments, "Parameters", "parametersDataEditor.pbm");
        }

        public static string GetLienFichierOptions()
        {
            return Path.Combine(Options_CONSTANTES.dossierMesDocuments, "Parameters", "options.pbm");
        }

        public static string GetLienFichierLangue()
        {
            return Path.Combine(Options_CONSTANTES.dossierMesDocuments, "Parameters", "log_langue.txt");
        }

        /// <summary>
        /// Unlike the other paths, this one points to the application's own directory rather than
        /// the documents folder.
        /// </summary>
        public static string GetLienFichierLangueLocal()
        {
            return Path.Combine(Utils.RechercherLePathDeLApplication(), "log_langue.txt");
        }

        /// <summary>
        /// FileMode.Create truncates any existing file, so the whole file is replaced by the
        /// current Options_Memoire.Params. A SerializationException is only logged to the Unity
        /// console, while other errors, such as a missing Parameters folder, go to Monitoring.
        /// </summary>
        public static void CreerFichierParametre()
        {
            try
            {
                FileStream file = new FileStream(GetLienFichierParam(), FileMode.Create);
                BinaryFormatter binaryFormatter = new BinaryFormatter();
                try
                {
                    binaryFormatter.Serialize(file, Options_Memoire.Params);
                }
                catch (SerializationException e)
                {
                    Debug.Log("Failed to serialize Parameters. Reason: " + e.Message);
                }
                finally
                {
                    // Closing in finally releases the handle even when serialization fails, so
                    // later opens of the same path are not blocked.
                    file.Close();
                }
                binaryFormatter = null;
                file = null;
            }
            catch (Exception e)
            {
                Monitoring.Exception(e, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod("CreerFichierParametre"), Partie_Memoire.DateActuelle);
                return;
            }


        }
        /// <summary>
        /// Same steps as CreerFichierParametre, but targets the data editor's separate parameters
        /// file.
        /// </summary>
        public static void CreerFichierParametreDataEditor()
        {
            try
            {
                FileStream file = new FileStream(GetLienFichierParamDataEditor(), FileMode.Create);
                BinaryFormatter binaryFormatter = new BinaryFormatter();
                try
                {
                    binaryFormatter.Serialize(file, Options_Memoire.Params);
                }
                catch (SerializationException e)
                {
                    Debug.Log("Failed to serialize Parameters. Reason: " + e.Message);
                }
                finally
                {
                    file.Close();
                }
                binaryFormatter = null;
                file = null;
            }
            catch (Exception e)
            {
                Monitoring.Exception(e, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod("CreerFichierParametreDataEditor"), Partie_Memoire.DateActuelle);
                return;
            }


        }
        /// <summary>
        /// Returns true when default parameters had to be created, because the file was missing or
        /// could not be loaded, and false when an existing file was read successfully.
        /// </summary>
        public static bool ChargerLesParametres()
        {
            bool returnValue = false;
            try
            {
                string fds = GetLienFichierParam();
                if (!File.Exists(fds))
                {
                    Options_Memoire.Params = new Parameters();
                    Options_Memoire.Params.Quality3D = Quality3D.Normal;
                    // After the defaults are written, execution continues and reads that fresh
                    // file back, so a first run goes through the same load path as later runs.
                    CreerFichierParametre();
                    returnValue = true;
                }
                FileStream file = new FileStream(fds, FileMode.Open);
                try
                {
                    BinaryFormatter bf = new BinaryFormatter();
                    // On a SerializationException, the error is only logged and Params keeps
                    // whatever it held before this call, for example the defaults just created.
                    Options_Memoire.Params = (Parameters)bf.Deserialize(file);
                }
                catch (SerializationException er)
                {
                    Debug.Log("Failed to deserialize. Reason: " + er.Message);
                }
                finally
                {
                    file.Close();
                }
                // These calls come after the load so that Unity settings, currency and derived
                // note-scale values reflect the deserialized object.
                Options_Memoire.Params.LoadParametersToUnity();
                Options_Memoire.Params.LoadCurrency();
                Options_Memoire.Params.RefreshEchelleNotes();

                // A deserialized object can carry a null shortcut list. Replacing it with an empty
                // list lets callers iterate without null checks.
                if (Options_Memoire.Params.CustomShorcuts == null)
                    Options_Memoire.Params.CustomShorcuts = new List<Tuple<ShortcutType, HashSet<KeyCode>>>();
            }
            catch (Exception e)
            {

                // Any other failure, such as an I/O error while opening the file or an exception
                // from the Load calls, replaces the file with defaults and returns true as on a
                // first run. The -1 resolution and the error-report flag are set after the file is
                // written, so they stay in memory only until the next save.
                Options_Memoire.Params = new Parameters();
                File.Delete(GetLienFichierParam());
                CreerFichierParametre();
                returnValue = true;
                Options_Memoire.Params.TYPE_RESOLUTION_ACTUELLE = -1;
                Options_Memoire.Params.rapport_erreur = true;
                Options_Memoire.Params.LoadCurrency();
                Monitoring.Exception(e, "Options_SVC > " + MethodInfoHelper.GetCurrentMethod("ChargerLesParametres"), Partie_Memoire.DateActuelle);

            }
            return returnValue;
        }
        /// <summary>
        /// Follows the same flow as ChargerLesParametres, but for the data editor file. Its
        /// defaults are windowed, it does not call RefreshEchelleNotes, and it forces windowed mode
        /// after every successful load.
        /// </summary>
        public static bool ChargerLesParametresDataEditor()
        {
            bool returnValue = false;
            try
            {
                string fds = GetLienFichierParamDataEditor();
                if (!File.Exists(fds))
                {
                    Options_Memoire.Params = new Parameters();
                    Options_Memoire.Params.Quality3D = Quality3D.Normal;
                    Options_Memoire.Params.Windowed = true;
                    CreerFichierParametreDataEditor();
                    returnValue = true;
                }
                FileStream file = new FileStream(fds, FileMode.Open);
                try
                {
                    BinaryFormatter bf = new BinaryFormatter();
                    Options_Memoire.Params = (Parameters)bf.Deserialize(file);
                }
                catch (SerializationException er)
                {
                    Debug.Log("Failed to deserialize. Reason: " + er.Message);
                }
                finally
                {
                    file.Close();
                }
                Options_Memoire.Params.LoadParametersToUnity();
                Options_Memoire.Params.LoadCurrency();

                if (Options_Memoire.Params.CustomShorcuts == null)
                    Options_Memoire.Params.CustomShorcuts = new List<Tuple<ShortcutType, HashSet<KeyCode>>>();

                // Windowed mode is applied here regardless of the stored Windowed value.
                Screen.fullScreen = false;
                Screen.fullScreenMode = FullScreenMode.Windowed;
            }
            catch (Exception e)
            {

                Options_Memoire.Params = new Parameters();
                File.Delete(GetLienFichierParamDataEditor());
                CreerFichierParametreDataEditor();
                returnValue = true;
                Options_Memoire.Params.TYPE_RESOLUTION_ACTUELLE = -1;
                Options_Memoire.Params.rapport_erreur = true;
                Options_Memoire.Params.LoadCurrency();
                Monitoring.Exception(e, "Options_SVC > " + MethodInfoHelper.GetCurrentMethod("ChargerLesParametresDataEditor"), Partie_Memoire.DateActuelle);

            }
            return returnValue;
        }

        /// <summary>
        /// Stores the current Partie_Memoire.info_db as the last loaded career, then rewrites the
        /// entire parameters file so the change persists.
        /// </summary>
        public static void SaveLastCareerLoaded()
        {
            try
            {
                Options_Memoire.Params.LastCareerLoaded = Partie_Memoire.info_db;
                CreerFichierParametre();
            }
            catch (Exception e)
            {

                Monitoring.Exception(e, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod("SaveLastCareerLoaded"), Partie_Memoire.DateActuelle);
            }

        }

        /// <summary>
        /// Makes sure the options file exists and loads it into Options_Memoire.OptionsDuJeu. Any
        /// failure deletes and recreates the file and leaves fresh default options in memory.
        /// </summary>
        public static void ChargerLesOptions()
        {
            try
            {


                if (!File.Exists(GetLienFichierOptions()))
                {
                    CreerFichierOptions();
                }

                // This is checked again because CreerFichierOptions swallows its own errors, so
                // the file may still be missing. In that case the defaults it assigned stay in
                // memory.
                if (File.Exists(GetLienFichierOptions()))
                {
                    using (Stream stream = File.Open(GetLienFichierOptions(), FileMode.Open))
                    {
                        var binaryFormatter = new BinaryFormatter();
                        Options_Memoire.OptionsDuJeu = (OptionsJeu)binaryFormatter.Deserialize(stream);
                    }
                }
            }
            catch (Exception e)
            {
                File.Delete(GetLienFichierOptions());
                CreerFichierOptions();
                Options_Memoire.OptionsDuJeu = new OptionsJeu();
                Monitoring.Exception(e, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod("ChargerLesOptions"), Partie_Memoire.DateActuelle);

            }
        }
        /// <summary>
        /// Assigns default options to the shared state before saving, so memory and file hold the
        /// same defaults.
        /// </summary>
        private static void CreerFichierOptions()
        {
            try
            {
                Options_Memoire.OptionsDuJeu = new OptionsJeu();
                SauvegarderOptions();
            }
            catch (Exception e)
            {
                Monitoring.Exception(e, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod("CreerFichierOptions"), Partie_Memoire.DateActuelle);
            }

        }

        /// <summary>
        /// FileMode.Create overwrites the options file with the current
        /// Options_Memoire.OptionsDuJeu. IOException and any other exception are both reported the
        /// same way through Monitoring.
        /// </summary>
        public static void SauvegarderOptions()
        {
            try
            {
                try
                {
                    using (Stream stream = File.Open(GetLienFichierOptions(), FileMode.Create))
                    {
                        var binaryFormatter = new BinaryFormatter();
                        binaryFormatter.Serialize(stream, Options_Memoire.OptionsDuJeu);
                    }
                }
                catch (IOException e)
                {
                    Monitoring.Exception(e, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod("SauvegarderOptions"), Partie_Memoire.DateActuelle);
                }

            }
            catch (Exception e)
            {
                Monitoring.Exception(e, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod("SauvegarderOptions"), Partie_Memoire.DateActuelle);
            }

        }
    }
}
