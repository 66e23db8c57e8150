/*
 * Static Steam-side services: stub Workshop callbacks, a relative-path helper, a startup check of
 * the game folder and a hook for adding achievements. InitialiserSteam computes a checksum of the
 * library file and looks for three named files in the application folder, then records the result
 * in Steam_Memoire. The five file-name and checksum strings are not stored as text; each one is
 * rebuilt from a pair of byte arrays whenever it is read. Achievements go through
 * Call_Add_Achievement, a delegate that another component must assign before AjouterAchievment has
 * any effect.
 */
using LibMEMOIRE.Partie;
using LibMEMOIRE.Steam;
using LibMETIER.Modding;
using LibSVC.Modding;
using LibTRANSVERSE.Helper;
using System;
using System.IO;

namespace LibSVC.Steam
{
    public class Steam_SVC
    {
        private const string nomClasse = "SteamSVC";

        #region DLL
        /// <summary>
        /// Signature of the achievement hook; it takes the achievement key, and the bool it returns
        /// is ignored by AjouterAchievment.
        /// </summary>
        public delegate bool AchievementDelegate(string key);
        #endregion

        internal static byte[] strangeFile1PrivateKey = { 0 };
        internal static byte[] strangeFile1PublicKey = { 0 };
        internal static byte[] strangeFile2PrivateKey = { 0 };
        internal static byte[] strangeFile2PublicKey = { 0 };
        internal static byte[] strangeFile3PrivateKey = { 0 };
        internal static byte[] strangeFile3PublicKey = { 0 };
        internal static byte[] GoodChecksumPrivateKey = { 0 };
        internal static byte[] GoodChecksumPublicKey = { 0 };
        internal static byte[] SteamAPIDllPrivateKey = { 0 };
        internal static byte[] SteamAPIDllPublicKey = { 0 };
        /// <summary>
        /// Each get calls Cryptage.ComputeChaineNecessaire on the matching private/public key pair;
        /// nothing is cached, so a later change to the arrays changes the next value read.
        /// </summary>
        internal static string strangeFile1 { get => Cryptage.ComputeChaineNecessaire(strangeFile1PrivateKey, strangeFile1PublicKey); }
        internal static string strangeFile2 { get => Cryptage.ComputeChaineNecessaire(strangeFile2PrivateKey, strangeFile2PublicKey); }
        internal static string strangeFile3 { get => Cryptage.ComputeChaineNecessaire(strangeFile3PrivateKey, strangeFile3PublicKey); }
        internal static string GoodChecksum { get => Cryptage.ComputeChaineNecessaire(GoodChecksumPrivateKey, GoodChecksumPublicKey); }
        internal static string SteamAPIDll { get => Cryptage.ComputeChaineNecessaire(SteamAPIDllPrivateKey, SteamAPIDllPublicKey); }

        /// <summary>
        /// Static and public, so any caller can replace it; while it is null, AjouterAchievment
        /// does nothing.
        /// </summary>
        public static AchievementDelegate Call_Add_Achievement;

        #region callbacks

        /// <summary>
        /// Each Workshop callback here only writes its own name to the console; the item, error
        /// code and userdata arguments are not read.
        /// </summary>
        public static void callBackErrorsItems(ref ItemWorkshop item, uint error, ulong userdata = 0)
        {
            Console.WriteLine("callbackErrorsItems ");
        }

        public static void callBackSuscribeItem(ref ItemWorkshop item, ulong userdata)
        {
            Console.WriteLine("callBackSuscribeItem ");
        }

        public static void callBackFnItemSubmitOnProgress(ref ItemWorkshop item, ulong param1, ulong param2, ulong userdata = 0)
        {
            Console.WriteLine("callBackFnItemSubmitOnProgress ");
        }

        public static void callBackFnItemSubmitOnDone(ref ItemWorkshop item, ulong userdata = 0)
        {
            Console.WriteLine("callBackFnItemSubmitOnDone ");
        }

        public static void callBackFnQueryOnItem(ref ItemWorkshop item, int iItem, int iNbItems, ulong userdata = 0)
        {
            Console.WriteLine("callBackFnQueryOnItem ");
        }

        /// <summary>
        /// Only this callback does real work: it passes the native item pointer and the item count
        /// straight on to Modding_SVC.GetItemsFromIntPtr to build the items.
        /// </summary>
        public static void callBackFnItemQueryOnDone(IntPtr items, int iNbItems, ulong userdata = 0)
        {
            Console.WriteLine("callBackFnItemsQueryOnDone ");
            Modding_SVC.GetItemsFromIntPtr(items, iNbItems);
        }
        #endregion

        #region methods

        /// <summary>
        /// Builds the path through Uri.MakeRelativeUri: for example, from "C:\Game" to
        /// "C:\Game\Mods\a.txt", "C:\Game" becomes "C:\Game\", the result is "Mods/a.txt", and on
        /// Windows the separators become "Mods\a.txt".
        /// </summary>
        public static string GetRelativePath(string fromPath, string toPath)
        {
            if (string.IsNullOrEmpty(fromPath))
                throw new ArgumentNullException("fromPath");

            if (string.IsNullOrEmpty(toPath))
                throw new ArgumentNullException("toPath");

            // Both paths must be absolute, because the Uri constructor throws UriFormatException
            // on a relative path.
            Uri fromUri = new Uri(AppendDirectorySeparatorChar(fromPath));
            Uri toUri = new Uri(AppendDirectorySeparatorChar(toPath));

            // Paths with different schemes have no relative form, so toPath is returned unchanged.
            if (fromUri.Scheme != toUri.Scheme)
                return toPath;

            // MakeRelativeUri gives escaped text, so a space comes back as "%20"; unescaping turns
            // it back into a normal file-system name.
            string relative = Uri.UnescapeDataString(fromUri.MakeRelativeUri(toUri).ToString());

            if (string.Equals(toUri.Scheme, Uri.UriSchemeFile, StringComparison.OrdinalIgnoreCase))
                relative = relative.Replace(Path.AltDirectorySeparatorChar, Path.DirectorySeparatorChar);

            return relative;
        }

        /// <summary>
        /// Adds a trailing separator so that Uri treats the path as a folder: "C:\Game" becomes
        /// "C:\Game\". Path.HasExtension makes the choice, so any last segment that contains a dot
        /// is left as it is, like a file.
        /// </summary>
        private static string AppendDirectorySeparatorChar(string path)
        {
            if (!Path.HasExtension(path) && !path.EndsWith(Path.DirectorySeparatorChar.ToString()))
                return path + Path.DirectorySeparatorChar;
            return path;
        }

        /// <summary>
        /// Sets Steam_Memoire.IsJeuSteamCrackedInitialized to true when any of the three named
        /// files is in the application folder or the checksum does not match GoodChecksum. This
        /// method never sets the flag back to false.
        /// </summary>
        public static void InitialiserSteam()
        {
            try
            {
                // This test uses the process's current working directory, while the checks below
                // use the path from RechercherLePathDeLApplication.
                if (File.Exists("steam_api.dll"))
                {
                    string checksum = string.Empty;

                    string pathSteam = Path.Combine(Utils.RechercherLePathDeLApplication(), SteamAPIDll);
                    // If the file is not found, checksum stays empty and that empty string is what
                    // gets compared below.
                    if (File.Exists(pathSteam))
                    {
                        byte[] biteCheksum = Utils.CalculateChecksum(pathSteam);
                        for (int i = 0; i < biteCheksum.Length; i++)
                        {
                            // Each byte is appended in decimal with no separator; for example,
                            // bytes {1, 23, 200} give "123200".
                            checksum += biteCheksum[i].ToString();
                        }
                    }

                    //check file is missing or is there an other executable in the game folder
                    if (File.Exists(Utils.RechercherLePathDeLApplication() + "/" + strangeFile1) ||
                        File.Exists(Utils.RechercherLePathDeLApplication() + "/" + strangeFile2) ||
                        File.Exists(Utils.RechercherLePathDeLApplication() + "/" + strangeFile3) ||
                        !GoodChecksum.Equals(checksum))
                    {
                        Steam_Memoire.IsJeuSteamCrackedInitialized = true;
                    }

                }
            }
            catch (Exception e)
            {
                Monitoring.Exception(e, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod(), Partie_Memoire.DateActuelle);
                // On any exception, only IsJeuSteamInitialized is cleared; the cracked flag keeps
                // whatever value it had.
                Steam_Memoire.IsJeuSteamInitialized = false;
            }
        }

        /// <summary>
        /// Calls the delegate synchronously and discards its bool result.
        /// </summary>
        public static void AjouterAchievment(string key)
        {
            if (Call_Add_Achievement != null)
            {
                Call_Add_Achievement(key);
            }
        }

        #endregion
    }
}
