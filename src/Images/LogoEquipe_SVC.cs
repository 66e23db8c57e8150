/*
 * Generates random team logos from shape and symbol image resources and stores them, and also
 * offers thin wrappers to add, look up and delete stored logo records. CreationLogoToutesEquipes
 * loads both resource lists once and hands them to CreerLogoAleatoireEquipe for each active team
 * that has no logo file yet. It disposes the lists only after that loop. Each logo takes a shape,
 * then a pattern and an outline tied to that shape, then an optional symbol. It is rendered with
 * resources read from one folder and saved to another. Failures are logged through Monitoring and
 * not rethrown.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;

using LibDAO.Equipes;
using LibDAO.Equipes.Clubs;
using LibDAO.Images;
using LibMEMOIRE.Partie;
using LibMETIER.Equipes.Clubs;
using LibMETIER.Images;
using LibTRANSVERSE.Helper;

namespace LibSVC.Images
{
    public static class LogoEquipe_SVC
    {
        #region Attributs

        private const String nomClasse = "LogoEquipe_SVC";

        /// <summary>
        /// One generator is shared by every call, so successive logos draw from a single sequence
        /// instead of being reseeded for each team.
        /// </summary>
        private static readonly Random random = new Random();

        #endregion

        #region Méthodes

        #region Génération

        /// <summary>
        /// Génère les logos de toutes les équipes actives qui n'en ont pas encore
        /// </summary>
        /// <param name="path_folder">Le dossier racine des ressources</param>
        /// <param name="nom_bdd">Le nom de la base de données</param>
        public static void CreationLogoToutesEquipes(String path_folder = "", String nom_bdd = "")
        {
            try
            {
                // The timing covers only the team loop, because the watch is stopped before the
                // resources are disposed.
                Stopwatch chrono = new Stopwatch();
                Console.WriteLine(" ");
                Console.WriteLine("===");
                Console.WriteLine("Starting logos' generation (" + nom_bdd + ")");
                Console.WriteLine("===");
                Console.WriteLine(" ");
                chrono.Start();

                // 1 : formes, 2 : symboles
                List<RessourceGenerationImage> formes = RessourcesGenerationImages_SVC.RechercherTouteLesRessourcesDunType(1);
                // Both lists are loaded once and reused for every team, so the resources are read
                // once per run.
                List<RessourceGenerationImage> symboles = RessourcesGenerationImages_SVC.RechercherTouteLesRessourcesDunType(2);
                List<EquipeClub> equipes = EquipeClub_DAO.RechercherToutesLesEquipes(null, false);

                // Stored logo records are kept; the record of each team whose logo is regenerated
                // is replaced when the new logo is stored.
                foreach(EquipeClub equipe in equipes)
                {
                    // The file name is the team id plus .png; for example, id 42 gives 42.png
                    // under images/modding/team_logos inside path_folder. An existing file means
                    // the team is skipped, so a rerun only fills in missing logos.
                    String cheminLogo = Path.Combine(path_folder, "images/modding/team_logos", equipe.IdEquipe.ToString() + ".png");
                    if(equipe.IsEquipeActive && !File.Exists(cheminLogo))
                        CreerLogoAleatoireEquipe(formes, symboles, equipe, path_folder, Path.Combine(path_folder, "images/modding/team_logos"));
                }
                chrono.Stop();

                // Disposal waits until every team is done, because each generated logo keeps
                // references to these same shared resource objects.
                foreach(RessourceGenerationImage forme in formes)
                {
                    forme.Dispose();
                }
                foreach(RessourceGenerationImage symbole in symboles)
                {
                    symbole.Dispose();
                }

                Console.WriteLine("Logos' generation finished");
                Console.WriteLine("Execution time : " + chrono.Elapsed.ToString());
            }
            catch(Exception ex)
            {
                Monitoring.Exception(ex, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod("CreationLogoToutesEquipes"), Partie_Memoire.DateActuelle);
            }
        }

        /// <summary>
        /// Crée un logo aléatoire pour une équipe et l'enregistre
        /// </summary>
        /// <param name="formes">Les formes disponibles</param>
        /// <param name="symboles">Les symboles disponibles</param>
        /// <param name="equipe">L'équipe</param>
        /// <param name="path_folder_resources">Le dossier des ressources</param>
        /// <param name="path_folder_save">Le dossier de sauvegarde du logo</param>
        public static void CreerLogoAleatoireEquipe(List<RessourceGenerationImage> formes, List<RessourceGenerationImage> symboles, EquipeClub equipe, String path_folder_resources = "", String path_folder_save = "")
        {
            try
            {
                LogoEquipe logo = new LogoEquipe(equipe.IdEquipe);
                // The home colour comes first and the away colour second.
                logo.Couleurs = new List<int>() { equipe.CouleurHome, equipe.CouleurAway };

                RessourceGenerationImage forme = null;
                // At most 30 random draws are made. A draw is reset to null when a reserved shape
                // does not fit the team, and that keeps the loop going.
                for(Int32 i = 0; forme == null && i < 30; i++)
                {
                    forme = formes[random.Next(0, formes.Count)];
                    // forme11 to forme14 are used only for teams whose ChampionnatId is 71. For
                    // those teams, the first letter of the short name picks the shape: 's' gives
                    // forme11, 'c' forme12, 'o' forme13 and 'b' forme14, and any other letter
                    // gives a random non-reserved shape. For example, a short name starting with
                    // 'c' that draws forme14 ends up with forme12. The check is case-sensitive. If
                    // the named shape is absent, FirstOrDefault gives null and another draw
                    // follows.
                    if(forme.NomImage == "forme11" || forme.NomImage == "forme12" || forme.NomImage == "forme13" || forme.NomImage == "forme14")
                    {
                        // Ces formes sont réservées au championnat 71
                        if(equipe.ChampionnatId != 71)
                            forme = null;
                        else if(equipe.NomCourtEquipe.Length > 0 && equipe.NomCourtEquipe[0] == 's')
                            forme = formes.FirstOrDefault(u => u.NomImage == "forme11");
                        else if(equipe.NomCourtEquipe.Length > 0 && equipe.NomCourtEquipe[0] == 'c')
                            forme = formes.FirstOrDefault(u => u.NomImage == "forme12");
                        else if(equipe.NomCourtEquipe.Length > 0 && equipe.NomCourtEquipe[0] == 'o')
                            forme = formes.FirstOrDefault(u => u.NomImage == "forme13");
                        else if(equipe.NomCourtEquipe.Length > 0 && equipe.NomCourtEquipe[0] == 'b')
                            forme = formes.FirstOrDefault(u => u.NomImage == "forme14");
                        else
                            forme = formes.Where(u => u.NomImage != "forme11" && u.NomImage != "forme12" && u.NomImage != "forme13" && u.NomImage != "forme14")
                                          .OrderBy(u => Guid.NewGuid())
                                          .FirstOrDefault();
                    }
                }
                // This runs when all 30 draws were rejected, and it takes any shape without the
                // reservation check. An empty shape list has already thrown at the first draw, and
                // the catch logs it.
                if(forme == null)
                    forme = formes[random.Next(0, formes.Count)];

                logo.Forme = forme;
                // PathFolder is set on the shared resource object, so the value carries over to
                // later teams; each call sets it again before rendering.
                logo.Forme.PathFolder = path_folder_resources;

                List<RessourceGenerationImage> motifs = RessourcesGenerationImages_SVC.RechercherTouteLesMotifsLiesAUneForme(logo.Forme.Id);
                // Patterns and the outline depend on the chosen shape id. An empty pattern list
                // throws here, and the catch skips this team's logo.
                logo.Motif = motifs[random.Next(0, motifs.Count)];
                logo.Motif.PathFolder = path_folder_resources;

                logo.Outline = RessourcesGenerationImages_SVC.RechercherOutlineLieAUneForme(logo.Forme.Id);
                logo.Outline.PathFolder = path_folder_resources;

                // The symbol is optional, so an empty symbol list leaves the logo without one
                // instead of failing.
                logo.Symbole = symboles.Count > 0 ? symboles[random.Next(0, symboles.Count)] : null;
                if(logo.Symbole != null)
                    logo.Symbole.PathFolder = path_folder_resources;

                // GetImage runs while PathFolder points at the resources folder, and SaveImage
                // runs only after it is switched to the save folder, so the order of these
                // assignments matters.
                logo.PathFolder = path_folder_resources;
                TruquerLesCouleursDuLogo(logo);
                logo.GetImage();

                logo.PathFolder = path_folder_save;
                // The image is named by the team id, the same id the existence check in
                // CreationLogoToutesEquipes uses.
                logo.SaveImage(equipe.IdEquipe.ToString());
                // The record is stored directly through the DAO, so unlike AjouterLogoEquipe, the
                // team's colours are not rewritten here.
                Logos_Equipes_DAO.AjouterLogoEquipe(logo, DateTime.Now);

                // The rendered Unity object is released at once, since one batch run can create a
                // logo for many teams.
                if(logo.ImageAffichee != null)
                    UnityEngine.Object.DestroyImmediate(logo.ImageAffichee);
            }
            catch(Exception ex)
            {
                Monitoring.Exception(ex, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod("CreerLogoAleatoireEquipe"), Partie_Memoire.DateActuelle);
            }
        }

        /// <summary>
        /// Ajuste les couleurs du logo
        /// </summary>
        /// <param name="logo">Le logo</param>
        public static void TruquerLesCouleursDuLogo(LogoEquipe logo)
        {
        }

        #endregion

        #region Persistance

        /// <summary>
        /// Ajoute le logo d'une équipe et met à jour les couleurs de l'équipe
        /// </summary>
        /// <param name="logo">Le logo</param>
        /// <param name="time">La date d'ajout</param>
        public static void AjouterLogoEquipe(LogoEquipe logo, DateTime time)
        {
            // The logo record is written first, and then the team's colours are replaced with
            // logo.Couleurs.
            Logos_Equipes_DAO.AjouterLogoEquipe(logo, time);
            Equipe_DAO.ModifierLesCouleursEquipe(logo.IdEquipe, logo.Couleurs);
        }

        /// <summary>
        /// Recherche le logo d'une équipe
        /// </summary>
        /// <param name="idEquipe">L'id de l'équipe</param>
        /// <returns>Le logo de l'équipe</returns>
        public static LogoEquipe RechercherLogoEquipe(int idEquipe)
        {
            return Logos_Equipes_DAO.RechercherLogoEquipe(idEquipe);
        }

        /// <summary>
        /// Supprime le logo d'une équipe
        /// </summary>
        /// <param name="logo">Le logo</param>
        public static void SupprimerLogoEquipe(LogoEquipe logo)
        {
            Logos_Equipes_DAO.SupprimerLogoEquipe(logo);
        }

        #endregion

        #endregion
    }
}
