/*
 * Scans the Mods folder under the documents directory and builds one ItemWorkshop per mod, taken
 * from its mod_info.xml or, failing that, from the folder name. It also seeds a mod folder with
 * copies of the bundled database, stats file and image folders, and checks those copies against
 * the bundled sources by checksum. Other members derive a mod's content tags from the files it
 * contains, and read ItemWorkshop values out of an unmanaged array. Every public method catches
 * its own exceptions, logs them through Monitoring.Exception, and returns whatever it had built so
 * far.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using UnityEngine;
using System.IO;
using System.Runtime.InteropServices;
using LibTRANSVERSE.Helper;
using LibMEMOIRE.Partie;
using LibMETIER.Modding;
using LibCONSTANTES.Options;
using LibBDD;
using LibLOCA;

namespace LibSVC.Modding
{
    public class Modding_SVC
    {
        #region ATTRIBUTS
        private const string nomClasse = "Modding_SVC";
        #endregion
        #region METHODES

        /// <summary>
        /// The optional built-in default entry comes first, followed by one entry per subfolder of
        /// Mods. The default entry is added only after the directory scan succeeds, so a missing
        /// Mods folder gives an empty list even when inclure_default_mod is true.
        /// </summary>
        public static System.Collections.Generic.List<ItemWorkshop> RechercherTousLesModsLocaux(bool inclure_default_mod = false, bool inclure_uniquement_mods_avec_db = false)
        {
            List<ItemWorkshop> returnValue = new List<ItemWorkshop>();
            try
            {


                Debug.Log("DEBUGPATH RechercherTousLesModsLocaux:" + Options_CONSTANTES.dossierMesDocuments);
                var searchResult = Directory.GetDirectories(Path.Combine(Options_CONSTANTES.dossierMesDocuments, "Mods"));

                if (inclure_default_mod)
                {
                    returnValue.Add(ChargerItemFromPath("Default"));
                }

                for (int i = 0; i < searchResult.Length; i++)
                {
                    var item = ChargerItemFromPath(searchResult[i]);
                    var DatabasePathLocal = Path.Combine(searchResult[i], "Database.pbmsave");
                    var StatsPathLocal = Path.Combine(searchResult[i], "Stats.pbmsave");
                    // The title compared here is the one returned by ChargerItemFromPath, after
                    // any replacement that method makes.
                    if (item.m_szTitle != "Default")
                    {
                        // When inclure_uniquement_mods_avec_db is set, a folder is kept only if
                        // both Database.pbmsave and Stats.pbmsave sit directly inside it.
                        if ((!inclure_uniquement_mods_avec_db || (File.Exists(DatabasePathLocal) && File.Exists(StatsPathLocal))))
                        {
                            // Titles of zero length are dropped.
                            if (item.m_szTitle.Length > 0)
                            {
                                returnValue.Add(item);
                            }
                        }

                    }


                }
            }
            catch (Exception e)
            {
                Monitoring.Exception(e, "Modding SVC > " + MethodInfoHelper.GetCurrentMethod("RechercherTousLesModsLocaux"), Partie_Memoire.DateActuelle);
                return returnValue;
            }


            return returnValue;
        }

        /// <summary>
        /// The title comes from one of three sources. The literal "Default" builds the built-in
        /// entry, pointing at images/modding under the application path. Any other path reads
        /// mod_info.xml, and if that gives no title, the folder name is used instead. An entry
        /// whose title ends up as "Default" then gets a preview file and localized title and
        /// description.
        /// </summary>
        private static ItemWorkshop ChargerItemFromPath(string pathMod)
        {
            ItemWorkshop returnValue = default;
            try
            {

                if (pathMod == "Default")
                {

                    // The built-in entry uses the application's images/modding/ folder as its
                    // content folder and carries the single tag "defaultMod".
                    returnValue = new ItemWorkshop(ItemWorkshop.EVisibility.TypeVisibilite.eVisibilityPublic, pathMod, string.Empty
                        , Path.Combine(Utils.RechercherLePathDeLApplication(), "images/modding/"), string.Empty
                        , new[] { "defaultMod" });

                }
                else
                {
                    string xmlPath = Path.Combine(pathMod, "mod_info.xml");
                    if (File.Exists(xmlPath))
                    {
                        returnValue = RechercherModDepuisXml(xmlPath);
                        // The content folder is set to the folder actually scanned, replacing
                        // whatever the XML held. Later preview and tag lookups therefore read from
                        // the real location.
                        returnValue.m_szContentFolder = pathMod;
                    }


                    // This fallback covers a missing XML file, an XML file that failed to
                    // deserialize, and an XML file with an empty title. For example, Mods/MyLeague
                    // with no XML gets the title "MyLeague" and no tags.
                    if (returnValue.m_szTitle == null || returnValue.m_szTitle.Length == 0)
                    {
                        string folderName = new DirectoryInfo(pathMod).Name;
                        returnValue = new ItemWorkshop(ItemWorkshop.EVisibility.TypeVisibilite.eVisibilityPublic, folderName, string.Empty, pathMod, string.Empty, new string[] { });
                    }
                }

                // This applies to the built-in entry and to any mod whose title is "Default",
                // including a folder named Default without XML. preview.png is looked up in the
                // content folder, and the title itself is replaced by the localized text.
                if (returnValue.m_szTitle == "Default")
                {
                    var previewpath = Path.Combine(returnValue.m_szContentFolder, "preview.png");
                    if (File.Exists(previewpath))
                    {
                        returnValue.m_szPreviewFile = previewpath;

                    }
                    returnValue.m_szTitle = Localisation.GetStringFromResources("MODDING_DEFAULT_MOD");
                    returnValue.m_szDescription = Localisation.GetStringFromResources("MODDING_DEFAULT_MOD_DESCRIPTION");
                }

            }
            catch (Exception e)
            {
                // On failure, whatever value returnValue held at that point is returned.
                Monitoring.Exception(e, "Modding SVC > " + MethodInfoHelper.GetCurrentMethod("ChargerItemFromPath"), Partie_Memoire.DateActuelle);
                return returnValue;
            }


            return returnValue;
        }



        /// <summary>
        /// The full path is passed, so the literal "Default" branch is not taken. The result comes
        /// from Documents/Mods/Default/mod_info.xml, or from the folder name "Default", which then
        /// triggers the localized title.
        /// </summary>
        public static ItemWorkshop RechercherLeModParDefaut()
        {
            return ChargerItemFromPath(Path.Combine(Options_CONSTANTES.dossierMesDocuments, "Mods", "Default"));
        }

        /// <summary>
        /// Returns the default ItemWorkshop value when the file is absent or deserialization
        /// throws; the exception is logged.
        /// </summary>
        public static ItemWorkshop RechercherModDepuisXml(string path)
        {
            ItemWorkshop fetcheditem = default;
            try
            {
                if (!File.Exists(path))
                {
                    return fetcheditem;
                }

                if (File.Exists(path))
                {
                    using (var stream = new StreamReader(path))
                    {
                        var serializer = new XmlSerializer(typeof(ItemWorkshop));
                        fetcheditem = (ItemWorkshop)serializer.Deserialize(stream);
                    }
                }

            }
            catch (Exception e)
            {
                Monitoring.Exception(e, "ModdingSVC > " + MethodInfoHelper.GetCurrentMethod("RechercherModDepuisXml"), Partie_Memoire.DateActuelle);
            }

            return fetcheditem;
        }



        /// <summary>
        /// Reads iNbItems consecutive values from unmanaged memory, advancing the pointer by the
        /// marshalled size each time. For example, with a size of 40 and three items, it reads
        /// offsets 0, 40 and 80. The caller must ensure the memory really holds that many elements.
        /// A negative or zero count yields an empty list.
        /// </summary>
        public static List<ItemWorkshop> GetItemsFromIntPtr(IntPtr items, int iNbItems)
        {
            var list = new List<ItemWorkshop>();
            try
            {
                int structSize = Marshal.SizeOf(typeof(ItemWorkshop));

                IntPtr arrayElementPointer = items;

                for (int i = 0; i < iNbItems; i++)
                {
                    list.Add((ItemWorkshop)Marshal.PtrToStructure(arrayElementPointer, typeof(ItemWorkshop)));
                    arrayElementPointer = arrayElementPointer + structSize;
                }
            }
            catch (Exception e)
            {
                Monitoring.Exception(e, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod("GetItemsFromIntPtr"), Partie_Memoire.DateActuelle);
            }

            return list;
        }

        /// <summary>
        /// There are two paths. When the folder or its database is missing, the folder is fully
        /// seeded. Otherwise the existing files are verified, and any copy whose checksum differs
        /// from the bundled source causes the whole folder to be deleted and rebuilt.
        /// </summary>
        public static void CopierLeModParDefautDansMesDocuments(string pathNewMod)
        {
            try
            {
                var DatabasePath = Path.Combine(pathNewMod, "Database.pbmsave");
                var StatsPath = Path.Combine(pathNewMod, "Stats.pbmsave");
                Debug.Log("DEBUGPATH - pathNewMod:" + pathNewMod);
                Debug.Log("DEBUGPATH - pathDatabase:" + DatabasePath);
                if (!Directory.Exists(pathNewMod) || !File.Exists(DatabasePath))
                {
                    Directory.CreateDirectory(pathNewMod);
                    // The folder is created first because every copy below targets paths inside
                    // it.
                    Files.GrantAccess(pathNewMod);

                    var playerFaces = Path.Combine(pathNewMod, "player_faces");
                    var coachFaces = Path.Combine(pathNewMod, "coach_faces");
                    var teamLogos = Path.Combine(pathNewMod, "team_logos");
                    var leagueLogos = Path.Combine(pathNewMod, "league_logos");
                    var flags = Path.Combine(pathNewMod, "flags");

                    var pathDefaultMod = Path.Combine(Utils.RechercherLePathDeLApplication(), "images", "modding");
                    Debug.Log("DEBUGPATH - pathDefaultMod:" + pathDefaultMod);

                    string previewFile = Path.Combine(pathDefaultMod, "preview.png");
                    if (File.Exists(previewFile))
                        File.Copy(previewFile, Path.Combine(pathNewMod, "preview.png"), true);

                    Debug.Log("LOCALPATH - pathDatabase:" + Connexion_Bdd.FOLDER_LOCAL_DATABASE);
                    // Both files come from the local database folder and are renamed to the names
                    // that RechercherTousLesModsLocaux and DeterminerLesTagsDuMod look for.
                    File.Copy(Path.Combine(Connexion_Bdd.FOLDER_LOCAL_DATABASE, "BM_database.pbmsave"), DatabasePath);
                    File.Copy(Path.Combine(Connexion_Bdd.FOLDER_LOCAL_DATABASE, "BM_database_stats.pbmsave"), StatsPath, true);
                    Files.CopyFilesFromDirectory(Path.Combine(pathDefaultMod, "player_faces"), playerFaces);
                    Files.CopyFilesFromDirectory(Path.Combine(pathDefaultMod, "coach_faces"), coachFaces);
                    Files.CopyFilesFromDirectory(Path.Combine(pathDefaultMod, "team_logos"), teamLogos, true);
                    Files.CopyFilesFromDirectory(Path.Combine(pathDefaultMod, "league_logos"), leagueLogos, true);
                    Files.CopyFilesFromDirectory(Path.Combine(pathDefaultMod, "flags"), flags, true);
                }
                else
                {

                    var DatabasePathSource = Path.Combine(Connexion_Bdd.FOLDER_LOCAL_DATABASE, "BM_database.pbmsave");
                    var StatsPathSource = Path.Combine(Connexion_Bdd.FOLDER_LOCAL_DATABASE, "BM_database_stats.pbmsave");
                    if (!File.Exists(DatabasePath))
                    {
                        File.Copy(DatabasePathSource, DatabasePath);
                    }
                    else
                    {
                        var checkSum2 = Utils.CalculateChecksum(DatabasePathSource);
                        var checkSum1 = Utils.CalculateChecksum(DatabasePath);

                        // SequenceEqual compares the two checksums element by element, so any
                        // single differing element counts as a mismatch.
                        if (!checkSum1.SequenceEqual(checkSum2))
                        {
                            Directory.Delete(pathNewMod, true);
                            // The folder no longer exists after the delete, so the recursive call
                            // takes the seeding branch and returns. The outer call then goes on to
                            // check the stats file against the fresh copies.
                            CopierLeModParDefautDansMesDocuments(pathNewMod);
                        }
                    }

                    if (!File.Exists(StatsPath))
                    {
                        File.Copy(StatsPathSource, StatsPath);
                    }
                    else
                    {
                        var checkSum2 = Utils.CalculateChecksum(StatsPathSource);
                        var checkSum1 = Utils.CalculateChecksum(StatsPath);

                        if (!checkSum1.SequenceEqual(checkSum2))
                        {
                            Directory.Delete(pathNewMod, true);
                            // Same rebuild as for the database, this time triggered by a
                            // mismatched stats file.
                            CopierLeModParDefautDansMesDocuments(pathNewMod);
                        }

                    }

                }




            }
            catch (Exception e)
            {
                Monitoring.Exception(e, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod("CopierLeModParDefautDansMesDocuments"), Partie_Memoire.DateActuelle);
            }
        }

        /// <summary>
        /// Tags are derived from the content folder. "Database" is added if Database.pbmsave is at
        /// the top level. Each other tag is added if any file, at any depth, lies under its named
        /// subfolder. An empty folder sets an empty tag list. A missing folder throws, and the
        /// exception is logged without SetTags being called.
        /// </summary>
        public static void DeterminerLesTagsDuMod(ref ItemWorkshop _item)
        {

            try
            {


                var listTags = new List<string>();

                var listFilesNested = Directory.GetFiles(_item.m_szContentFolder, "*.*", SearchOption.AllDirectories);

                if (listFilesNested.Length != 0)
                {
                    var listFilesDefaultDirectory = Directory.GetFiles(_item.m_szContentFolder, "*.*", SearchOption.TopDirectoryOnly);
                    for (int i = 0; i < listFilesNested.Length; i++)
                    {
                        // Backslashes are converted to forward slashes so these paths compare with
                        // the prefixes below, which are normalized the same way.
                        listFilesNested[i] = listFilesNested[i].Replace("\\", "/");
                    }

                    if (listFilesDefaultDirectory.Where(u => Path.GetFileName(u) == "Database.pbmsave").Count() > 0)
                    {
                        listTags.Add("Database");
                    }

                    string pathFaces = Path.Combine(_item.m_szContentFolder, "player_faces").Replace("\\", "/");
                    // This is a plain prefix match. For example, with the content folder
                    // C:\Mods\X, the prefix is "C:/Mods/X/player_faces", which matches
                    // "C:/Mods/X/player_faces/12.png".
                    if (listFilesNested.Where(u => u.StartsWith(pathFaces)).Count() > 0)
                    {
                        listTags.Add("Player Faces");
                    }
                    string pathFacesCoach = Path.Combine(_item.m_szContentFolder, "coach_faces").Replace("\\", "/");
                    if (listFilesNested.Where(u => u.StartsWith(pathFacesCoach)).Count() > 0)
                    {
                        listTags.Add("Coach Faces");
                    }


                    string pathTeamLogos = Path.Combine(_item.m_szContentFolder, "team_logos").Replace("\\", "/");
                    if (listFilesNested.Where(u => u.StartsWith(pathTeamLogos)).Count() > 0)
                    {
                        listTags.Add("Team Logos");
                    }
                    string pathLeagueLogos = Path.Combine(_item.m_szContentFolder, "league_logos").Replace("\\", "/");
                    if (listFilesNested.Where(u => u.StartsWith(pathLeagueLogos)).Count() > 0)
                    {
                        listTags.Add("League Logos");
                    }
                    string pathFlags = Path.Combine(_item.m_szContentFolder, "flags").Replace("\\", "/");
                    if (listFilesNested.Where(u => u.StartsWith(pathFlags)).Count() > 0)
                    {
                        listTags.Add("Flags");
                    }
                }




                // Tags are set in the order the checks run, so "Database" comes first whenever it
                // is present.
                _item.SetTags(listTags);


            }
            catch (Exception e)
            {
                Monitoring.Exception(e, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod("DeterminerLesTagsDuMod"), Partie_Memoire.DateActuelle);
            }
        }
        #endregion
    }
}
