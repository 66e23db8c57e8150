using System;
using System.IO;
using System.Text;
using System.Threading;
using LibCONSTANTES.Options;
using LibMEMOIRE.Partie;
using LibMETIER.Humains;
using LibMETIER.Persons;
using LibFILE = LibTRANSVERSE.Helper.Files;
using LibMONITORING = LibTRANSVERSE.Helper.Monitoring;
using LibMETHODINFO = LibTRANSVERSE.Helper.MethodInfoHelper;
using LibSTRINGUTILS = LibTRANSVERSE.Helper.String_Utils;


namespace LibSVC.Humains
{
    /// <summary>
    /// Reads and writes the single coach profile stored as serialized text in the Parameters folder
    /// of the documents directory.
    /// </summary>
    public class Profils_Coachs_SVC
    {
        private const string nomClasse = "Profils_Coachs_SVC";

        /// <summary>
        /// Récupère le profil d'un coach s'il est enregistré
        /// </summary>
        /// <returns>Le profil du coach</returns>
        public static HumanBeing GetProfilCoachExistant()
        {
            HumanBeing personne = null;
            try
            {
                // Must stay identical to the path used in SaveProfile so that a saved profile is
                // found again.
                String fichier = Path.Combine(Options_CONSTANTES.dossierMesDocuments, "Parameters", "coach_profiles.pbm");

                if (File.Exists(fichier))
                {

                    for (double i = 0; LibFILE.IsFileLocked(new FileInfo(fichier)) && i < 10; i += 0.5) { Thread.Sleep(TimeSpan.FromSeconds(0.5)); };

                    // A Person is checked before HumanBeing so the more specific type is cast
                    // first; any other content leaves the result null.
                    Object donnees = LibSTRINGUTILS.DeserializeObject(File.ReadAllText(fichier, Encoding.UTF8));
                    if (donnees is Person)
                        personne = (Person)donnees;
                    else if (donnees is HumanBeing)
                        personne = (HumanBeing)donnees;
                }
            }
            catch (Exception e)
            {
                // On ajoute l'erreur rencontrée à notre liste d'erreurs
                LibMONITORING.Exception(e, nomClasse + " > " + LibMETHODINFO.GetCurrentMethod("GetProfilCoachExistant"), Partie_Memoire.DateActuelle);
            }

            // Null when there is no file, unreadable content, or an exception, which is logged
            // rather than rethrown.
            return personne;
        }

        /// <summary>
        /// Enregistre le profil du coach
        /// </summary>
        /// <param name="personne">le coach</param>
        public static void SaveProfile(HumanBeing personne)
        {
            try
            {
                // The Parameters folder is not created here; if it is missing the write throws and
                // is only logged.
                string fichier = Path.Combine(Options_CONSTANTES.dossierMesDocuments, "Parameters", "coach_profiles.pbm");

                /// On attend que le fichier ne soit plus utilisé.
                for (double i = 0; LibFILE.IsFileLocked(new FileInfo(fichier)) && i < 10; i += 0.5)
                {
                    // Waits in half-second steps for at most about 10 seconds, like the
                    // wait when reading, then writes anyway.
                    Thread.Sleep(TimeSpan.FromSeconds(0.5));
                };

                File.WriteAllText(fichier, LibSTRINGUTILS.SerializeObject(personne), Encoding.UTF8);
            }
            catch (Exception e)
            {
                // On ajoute l'erreur rencontrée à notre liste d'erreurs
                LibMONITORING.Exception(e, nomClasse + " > " + LibMETHODINFO.GetCurrentMethod("SaveProfile"), Partie_Memoire.DateActuelle);
            }
        }
    }
}
