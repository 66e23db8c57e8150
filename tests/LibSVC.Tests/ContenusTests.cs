/*
 * Checks the services that build and find game content against a started or fresh career. It
 * covers a face assembled from layered part images, a team logo drawn from its colours and stored,
 * the default mod copied and local mods listed, shipped plays loaded and copied, currency
 * conversion, and tutorials per page and league. The tests share the static career, options and
 * game memory through the Carriere xUnit collection, so they do not run in parallel with each
 * other. Any test that changes a global setting, such as the currency or the user's league, puts
 * it back in a finally block.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using System.Xml.Serialization;
using LibCONSTANTES.Humains;
using LibCONSTANTES.Systemes;
using LibDAO.Equipes.Clubs;
using LibLOCA;
using LibMEMOIRE.Joueurs;
using LibMEMOIRE.Options;
using LibMEMOIRE.Partie;
using LibMETIER.Equipes.Clubs;
using LibMETIER.Humains;
using Joueur = LibMETIER.Joueurs.Joueur;
using LibMETIER.Modding;
using LibMETIER.Systemes;
using LibMETIER.Tutoriels;
using LibSVC.Design;
using LibSVC.Devises;
using LibSVC.Humains;
using LibSVC.Images;
using LibSVC.Joueurs;
using LibSVC.Modding;
using LibSVC.Systemes;
using LibSVC.Tutoriels;
using LibTRANSVERSE.Helper;
using UnityEngine;
using Xunit;

namespace LibSVC.Tests
{
    /// <summary>The content the jobs open: faces and images, team logos, mods, plays, currencies and tutorials.</summary>
    [Collection("Carriere")]
    public class ContenusTests
    {
        [Fact]
        public void LesVisagesSontComposesDeLeursPartiesEtLesImagesSontLues()
        {
            Carriere.Demarree();
            // Null entries are skipped before EtatCivil is read, so the lookup cannot throw on an
            // empty slot; First still throws if the club has no player.
            Joueur joueur = Joueurs_Memoire.ListeJoueurs.First(j => j != null && j.EtatCivil.IdEquipe == Carriere.IdClub);

            // The parts are blank 8x8 layers: the skin, tinted with the player's skin colour, shows through those above.
            Texture2D visage = Humains_SVC.RechercherLaFaceDeLaPersonne(joueur);
            Color32 peau = Couleurs_Peau_CONSTANTES.RechercherCouleurFromType(joueur.EtatCivil.Couleur_peau);
            // (4, 4) is the centre of the 8x8 result, a pixel where only the tinted skin layer is
            // coloured.
            Color32 pixel = visage.GetPixel(4, 4);
            // Size, colour and opacity are compared as one array, so a failure shows every value
            // together.
            Assert.Equal(new[] { 8, 8, peau.r, peau.g, peau.b, 255 }, new[] { visage.width, visage.height, pixel.r, pixel.g, pixel.b, pixel.a });

            Assert.Equal(8, EtatJoueurs_SVC.RechercherLIMageDuMoralDuJoueur(joueur).width);
            Assert.Equal(8, Design_SVC.RechercherFondSelonEquipe(joueur.EtatCivil.IdEquipe).height);

            // Every hairstyle and beard offered has its part.
            foreach (Coiffure coiffure in Coiffures_SVC.RechercherToutesLesCoiffures())
                Assert.True(File.Exists(Partie(coiffure.Sexe, "hair-" + coiffure.TypeCoiffure)));
            // Beard value 0 is not checked, and every beard part is looked up in the men's folder
            // because Partie is given sex 0.
            foreach (byte barbe in Coiffures_SVC.RechercherToutesLesBarbes().Where(b => b > 0))
                Assert.True(File.Exists(Partie(0, "beard-" + barbe)));
            Assert.NotEmpty(Couleurs_Peau_SVC.RecherchertToutesLesCouleursDePeau());
        }

        [Fact]
        public void LeLogoDUneEquipeEstGenereDeSesCouleursEtEnregistre()
        {
            Carriere.Nouvelle("logos");
            EquipeClub equipe = EquipeClub_DAO.RechercherToutesLesEquipes(null, false).First();
            // The generator writes into the career's documents under team_logos, and the file is
            // named by the team id with a .png extension.
            string dossier = Path.Combine(Carriere.Documents, "team_logos");
            LogoEquipe_SVC.CreerLogoAleatoireEquipe(RessourcesGenerationImages_SVC.RechercherTouteLesRessourcesDunType(1),
                RessourcesGenerationImages_SVC.RechercherTouteLesRessourcesDunType(2), equipe, "", dossier);

            // The shape tinted with the home colour, under a blank pattern, outline and symbol.
            Color32 pixel = ImageExtensions.LoadImage(Path.Combine(dossier, equipe.IdEquipe + ".png")).GetPixel(0, 0);
            int home = equipe.CouleurHome;
            // The home colour is packed as 0xRRGGBB: for 0x1A2B3C the shifts give r 0x1A, g 0x2B
            // and b 0x3C, and the pixel must also be fully opaque.
            Assert.Equal(new[] { (home >> 16) & 0xFF, (home >> 8) & 0xFF, home & 0xFF, 255 }, new int[] { pixel.r, pixel.g, pixel.b, pixel.a });

            LogoEquipe logo = LogoEquipe_SVC.RechercherLogoEquipe(equipe.IdEquipe);
            Assert.Equal(new[] { equipe.CouleurHome, equipe.CouleurAway }, logo.Couleurs);
            // With these resource lists, the stored logo is expected to use the resources numbered
            // 1 of each kind.
            Assert.Equal(new[] { "forme1", "motif1", "outline1", "symbole1" }, new[] { logo.Forme, logo.Motif, logo.Outline, logo.Symbole }.Select(r => r.NomImage));
            LogoEquipe_SVC.SupprimerLogoEquipe(logo);
            // Deleting removes the stored record, so the lookup by team id returns null
            // afterwards.
            Assert.Null(LogoEquipe_SVC.RechercherLogoEquipe(equipe.IdEquipe));
        }

        [Fact]
        public void LeModParDefautEstCopieEtLesModsSontListes()
        {
            string docs = Carriere.Documents;
            string defaut = Path.Combine(docs, "Mods", "Default"), mien = Path.Combine(docs, "Mods", "Mine");
            // Copying into an empty target must create the database, stats, preview and a flag
            // file under flags.
            Modding_SVC.CopierLeModParDefautDansMesDocuments(defaut);
            foreach (string fichier in new[] { "Database.pbmsave", "Stats.pbmsave", "preview.png", "flags/FRA.png" })
                Assert.True(File.Exists(Path.Combine(defaut, fichier)), fichier);
            // A folder that lost its database gets it back, beside the files that it kept.
            File.Delete(Path.Combine(defaut, "Database.pbmsave"));
            Modding_SVC.CopierLeModParDefautDansMesDocuments(defaut);
            Assert.True(File.Exists(Path.Combine(defaut, "Database.pbmsave")));

            Directory.CreateDirectory(mien);
            // A folder counts as a local mod once it holds a mod_info.xml serialized from
            // ItemWorkshop, and the folder path passed in becomes its content folder.
            using (var ecrivain = new StreamWriter(Path.Combine(mien, "mod_info.xml")))
                new XmlSerializer(typeof(ItemWorkshop)).Serialize(ecrivain, new ItemWorkshop(ItemWorkshop.EVisibility.TypeVisibilite.eVisibilityPublic, "My league", "Three new clubs", mien, "", new string[0]));
            Assert.Contains(Modding_SVC.RechercherTousLesModsLocaux(), m => m.m_szTitle == "My league" && m.m_szContentFolder == mien);
            Assert.DoesNotContain(Modding_SVC.RechercherTousLesModsLocaux(false, true), m => m.m_szTitle == "My league"); // no databases
            // The default mod is listed once when asked for, and only then.
            string titreParDefaut = Localisation.GetStringFromResources("MODDING_DEFAULT_MOD");
            Assert.Single(Modding_SVC.RechercherTousLesModsLocaux(true), m => m.m_szTitle == titreParDefaut);
            Assert.DoesNotContain(Modding_SVC.RechercherTousLesModsLocaux(), m => m.m_szTitle == titreParDefaut);

            // The default mod's title comes from the localized resources, and its preview is the
            // preview.png copied into the default folder.
            ItemWorkshop parDefaut = Modding_SVC.RechercherLeModParDefaut();
            Assert.Equal(Localisation.GetStringFromResources("MODDING_DEFAULT_MOD"), parDefaut.m_szTitle);
            Assert.Equal(Path.Combine(defaut, "preview.png"), parDefaut.m_szPreviewFile);
            Modding_SVC.DeterminerLesTagsDuMod(ref parDefaut);
            // The tags are built from what the default folder holds and are joined with commas in
            // this order; ref lets the call set m_szTags on the caller's item.
            Assert.Equal("Database,Player Faces,Flags", parDefaut.m_szTags);
        }

        [Fact]
        public void LesSystemesLesDevisesEtLesTutoriels()
        {
            Carriere.Nouvelle("systemes");
            // Initialising creates the Tactics folder under the documents, and loading the systems
            // follows it.
            Systemes_SVC.InitialiserLeDossierDesSystemes();
            Assert.True(Directory.Exists(Path.Combine(Carriere.Documents, "Tactics")));
            Systemes_SVC.ChargerTouslesSystemes();
            List<DatabaseSystem> systemes = Systemes_SVC.RechercherTousLesSystemes();
            // Exactly three shipped plays are expected, in this order.
            Assert.Equal(new[] { "Flex", "Horns", "Pick and roll" }, systemes.Select(s => s.Nom));
            foreach (DatabaseSystem systeme in systemes) // each shipped play is its file of the plays library
                Assert.Equal(XElement.Parse(Systeme.GetXMLForDatabase(systeme.NomFichier)).Elements("objectif").Count(), systeme.Objectifs.Count);
            DatabaseSystem horns = Systemes_SVC.RechercherSystemParId(2);
            // For Horns, player 1 takes the shot and the play ends with a penetration.
            Assert.Equal(new[] { 1, (int)Systemes_CONSTANTES.TypeEndingPlay.Penetration }, new[] { horns.JoueurQuiTire, horns.TypeDeFinDuSysteme });

            // A copy the player can edit, then deleted.
            DatabaseSystem copie = Systemes_SVC.RechercherTousLesSystemes(1).Single(s => s.Nom == "Horns");
            // With id 0 and protection 0, the saved object becomes a new play the user may edit,
            // beside the shipped ones.
            copie.IdSysteme = 0;
            copie.Protection = 0;
            copie.Nom = "My horns";
            Systemes_SVC.PersisterUnSysteme(copie);
            Assert.Equal("My horns", Assert.Single(Systemes_SVC.RecherchesTouslesObjetsSystemesEditables()).Nom);
            // Four plays are visible: the three shipped plus the copy, while only the copy is
            // editable.
            Assert.Equal(4, Systemes_SVC.RecherchesTouslesObjetsSystemesVisualisables().Count);
            Systemes_SVC.SupprimerSysteme(copie);
            Assert.Empty(Systemes_SVC.RecherchesTouslesObjetsSystemesEditables());

            // The currency is global, so it is set to USD and reloaded, then put back to EUR in
            // finally so that other tests keep euro figures.
            Options_Memoire.Params.CodeDevise = "USD";
            Options_Memoire.Params.LoadCurrency();
            try
            {
                // The expected rate is 1.09: 1000 becomes 1090, and the conversion back for the
                // database returns 1000 to six decimal places.
                Assert.Equal(1090, Devises_SVC.ConvertirSommeDansMonnaieCourante(1000));
                Assert.Equal(1000, Devises_SVC.ConvertirDevisePourLaBDD(1090), 6);
                // With the sign flag set, the amount gets a leading plus, a thousands comma and
                // the dollar symbol after the number.
                Assert.Equal("+ 1,090 $", Devises_SVC.GetSymbolWithAmount(1090, true));
            }
            finally
            {
                Options_Memoire.Params.CodeDevise = "EUR";
                Options_Memoire.Params.LoadCurrency();
            }

            // The user's league is saved here and restored in finally, because the tutorial lists
            // depend on it.
            int ligue = Partie_Memoire.LigueJoueur;
            try
            {
                Tutoriels_SVC.InitialiserTousLesTutoriels();
                Partie_Memoire.LigueJoueur = 1;
                // The page is named HOME here and home below, and both spellings are expected to
                // find the page's tutorials.
                List<Tutoriel> accueil = Tutoriels_SVC.RechercherTousLesTutorielsDeLaPage("HOME");
                Assert.Equal(new[] { 1, 2 }, accueil.Select(t => t.Id));
                Assert.StartsWith("Welcome", Tutoriels_SVC.RechercherLeTexteDUnTutoriel(accueil[0]));
                Assert.Empty(Tutoriels_SVC.RechercherTousLesTutorielsDeLaPage("draft")); // the draft's is for the NBA league only
                Partie_Memoire.LigueJoueur = 44;
                // With league 44, the draft page has exactly one tutorial.
                Assert.Single(Tutoriels_SVC.RechercherTousLesTutorielsDeLaPage("draft"));

                Tutoriels_SVC.ChangerLaRealisationDUnTutoriel(1, true);
                // Initialising again after marking tutorial 1 as done checks that the flag was
                // kept across the reload.
                Tutoriels_SVC.InitialiserTousLesTutoriels();
                Assert.True(Tutoriels_SVC.RechercherTousLesTutorielsDeLaPage("home")[0].EstRealise);
                // Activating the page clears the done flag of its first tutorial.
                Tutoriels_SVC.ActiverLesTutorielsDeLaPage("home");
                Assert.False(Tutoriels_SVC.RechercherTousLesTutorielsDeLaPage("home")[0].EstRealise);
            }
            finally
            {
                Partie_Memoire.LigueJoueur = ligue;
            }
        }

        private static string Partie(byte sexe, string nom)
        {
            // Parts live under the application path in images/decor/faces, in men for sex 0 and in
            // women for any other value.
            return Path.Combine(Utils.RechercherLePathDeLApplication(), "images", "decor", "faces", sexe == 0 ? "men" : "women", nom + ".png");
        }
    }
}
