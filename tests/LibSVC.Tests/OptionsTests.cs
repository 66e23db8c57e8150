/*
 * Tests the settings files kept under the career's documents folder. The parameters file is
 * recreated when missing and read back with its saved values, and an unreadable options file is
 * replaced by one that deserializes. The coach profile file is written when a career starts and is
 * read back after saving. The first test restores the previous parameters in finally and rewrites
 * the file, so later tests find it as before.
 */
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using LibMEMOIRE.Options;
using LibMEMOIRE.Partie;
using LibMETIER.Humains;
using LibMETIER.IHM;
using LibMETIER.Options;
using LibMETIER.Persons;
using LibSVC.Humains;
using LibSVC.Options;
using LibSVC.Persons;
using Xunit;

namespace LibSVC.Tests
{
    /// <summary>The settings files: parameters, options and last career, the coach profile.</summary>
    [Collection("Carriere")]
    public class OptionsTests
    {
        [Fact]
        public void LesParametresSontCreesPuisRelusEtAppliques()
        {
            string fichier = Path.Combine(Carriere.Documents, "Parameters", "parameters.pbm");
            // The parameters and the career name are kept here and put back in finally, since the
            // test overwrites both.
            Parameters avant = Options_Memoire.Params;
            string partie = Partie_Memoire.info_db;
            try
            {
                // With the file gone the load must create it, and then it returns true; once the
                // file exists the load returns false.
                File.Delete(fichier);
                Assert.True(Options_SVC.ChargerLesParametres());
                Assert.Equal(fichier, Options_SVC.GetLienFichierParam());
                Assert.True(File.Exists(fichier));

                Options_Memoire.Params.CodeDevise = "USD";
                Options_Memoire.Params.TYPE_ECHELLE_NOTES = 1;
                Partie_Memoire.info_db = "ma-carriere";
                // Writing the last career also writes the currency and scale set just before.
                Options_SVC.SaveLastCareerLoaded(); // writes the whole file

                // Fresh parameters, so that the values checked can only come from the file.
                Options_Memoire.Params = new Parameters();
                Assert.False(Options_SVC.ChargerLesParametres());
                // The code USD reads back with the symbol $, and scale type 1 as a scale of 20.
                Assert.Equal(new object[] { "ma-carriere", "$", 20 },
                    new object[] { Options_Memoire.Params.LastCareerLoaded, Options_Memoire.Params.DevisePartie.AbreviationDevise, Options_Memoire.Params.EchelleNotes });
            }
            finally
            {
                Partie_Memoire.info_db = partie;
                Options_Memoire.Params = avant;
                Options_SVC.CreerFichierParametre();
            }
        }

        [Fact]
        public void UnFichierDOptionsIlliscibleEstRemplace()
        {
            string documents = Carriere.Documents;
            string fichier = Options_SVC.GetLienFichierOptions();
            Assert.StartsWith(documents, fichier);
            // Text that is not serialized options is written over the file.
            File.WriteAllText(fichier, "pas des options");
            Options_SVC.ChargerLesOptions();
            Assert.NotNull(Options_Memoire.OptionsDuJeu);
            using (Stream flux = File.OpenRead(fichier))
                Assert.IsType<OptionsJeu>(new BinaryFormatter().Deserialize(flux));
        }

        [Fact]
        public void LeProfilDuCoachEstEnregistrePuisRetrouve()
        {
            string fichier = Path.Combine(Carriere.Documents, "Parameters", "coach_profiles.pbm");
            Carriere.Demarree();
            // Saved when the career was created.
            Assert.True(File.Exists(fichier));
            File.Delete(fichier);
            // With the file deleted, no existing profile is found.
            Assert.Null(Profils_Coachs_SVC.GetProfilCoachExistant());

            Person coach = Persons_SVC.GetPersonById(Partie_Memoire.Coach_id);
            Profils_Coachs_SVC.SaveProfile(coach);
            HumanBeing profil = Profils_Coachs_SVC.GetProfilCoachExistant();
            Assert.IsType<Person>(profil);
            // The name, first name and id read back must be those of the career's coach.
            Assert.Equal(new object[] { "Coach", "Test", coach.IdPerson }, new object[] { profil.Nom, profil.Prenom, ((Person)profil).IdPerson });
        }
    }
}
