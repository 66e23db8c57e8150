/*
 * Static helpers for screen layout, colours and UI links. RetournerLaResolution43LaPlusProche
 * picks the largest 4:3 size from _listeResolutions43 that fits a screen and stores it in the
 * public static tailleActuelleCentre. The colour helpers move RGB channels one step at a time
 * toward a grey threshold. Sentences_SVC turns a link's type and payload into the entity it points
 * to by querying the matching service. Errors in the resolution and colour helpers are logged
 * through Monitoring instead of thrown.
 */
using LibCONSTANTES.IHM;
using LibMEMOIRE.Partie;
using LibTRANSVERSE.Helper;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using UnityEngine;

namespace LibSVC.Design
{
    public class Design_SVC
    {
        private const string nomClasse = "Design_SVC";

        /// <summary>
        /// Thresholds on a 0-255 scale: lightening stops once grey reaches SEUIL_SOMBRE and never
        /// pushes a channel past SEUIL_CLAIR, while darkening works the other way round.
        /// </summary>
        private const int SEUIL_SOMBRE = 70;

        private const int SEUIL_CLAIR = 200;

        /// <summary>
        /// All entries are 4:3; the search sorts them itself, so their order here does not affect
        /// the result.
        /// </summary>
        public static List<Size> _listeResolutions43 = new List<Size>
        {
            new Size(960, 720),
            new Size(1024, 768),
            new Size(1152, 864),
            new Size(1280, 960),
            new Size(1400, 1050),
            new Size(1440, 1080),
            new Size(1600, 1200),
            new Size(1792, 1344),
            new Size(1856, 1392),
            new Size(1920, 1440)
        };

        public static int HEIGHT = 0;

        public static int WIDTH = 0;

        public static Size dimensionsSouhaitees = new Size(1024, 768);

        /// <summary>
        /// Starts at the smallest 4:3 entry and is overwritten by each successful call to
        /// RetournerLaResolution43LaPlusProche.
        /// </summary>
        public static Size tailleActuelleCentre = new Size(960, 720);

        public static double HEIGHT_BARRE_HAUT = 0.0;

        /// <summary>
        /// Example: a 1366x768 screen fits 960x720 and 1024x768 only, and the height-first sort
        /// returns 1024x768; 1920x1080 returns 1440x1080. On an exception the input size is
        /// returned unchanged.
        /// </summary>
        public static Size RetournerLaResolution43LaPlusProche(double width, double height)
        {
            Size result = new Size(width, height);
            try
            {
                // Sorting by height then width picks the largest fitting entry; if the screen is
                // smaller than 960x720, the input size is kept.
                result = (from i in (from u in Design_SVC._listeResolutions43
                                     where u.Height <= height && u.Width <= width
                                     select u).OrderByDescending((Size i) => i.Height).ThenByDescending((Size j) => j.Width)
                          select i).DefaultIfEmpty(result).First();
                // When no entry fits, the centre size becomes the input size.
                Design_SVC.tailleActuelleCentre = result;
            }
            catch (Exception e)
            {
                Monitoring.Exception(e, "Design_SVC > " + MethodInfoHelper.GetCurrentMethod(), Partie_Memoire.DateActuelle);
            }
            return result;
        }

        public static string RechercherStringSexe(byte sexe)
        {
            return IHM_CONSTANTES.GetStringGender(sexe);
        }

        public static Texture2D RechercherFondSelonEquipe(int id_equipe)
        {
            // The path is the application folder joined with images/design/background and then
            // bg-2.png, loaded into a texture by ImageExtensions.LoadImage.
            string path_image_background = Path.Combine(Path.Combine(Utils.RechercherLePathDeLApplication(),
                                                               "images/design/background"), "bg-2.png");
            Texture2D tex = ImageExtensions.LoadImage(path_image_background);
            return tex;
        }

        private static Color EclaircirCouleur(Color color)
        {
            try
            {
                int increments = 0;
                // Each pass raises every channel still below SEUIL_CLAIR by one step (1/255). A
                // channel already at or above it adds to increments instead, so the loop ends when
                // grey reaches SEUIL_SOMBRE or after 150 such skips.
                while (Couleurs.GetGrisFromColor(color) < SEUIL_SOMBRE && increments < 150)
                {
                    if (color.b * 255f < SEUIL_CLAIR)
                    {
                        // Channels are floats in 0-1, so the value is scaled to 0-255, raised by 1
                        // and scaled back.
                        color.b = (color.b * 255f + 1f) / 255f;
                    }
                    else
                    {
                        increments++;
                    }
                    if (color.r * 255f < SEUIL_CLAIR)
                    {
                        color.r = (color.r * 255f + 1f) / 255f;
                    }
                    else
                    {
                        increments++;
                    }
                    if (color.g * 255f < SEUIL_CLAIR)
                    {
                        color.g = (color.g * 255f + 1f) / 255f;
                    }
                    else
                    {
                        increments++;
                    }
                }
                return color;
            }
            catch (Exception e)
            {
                Monitoring.Exception(e, "Design_SVC > " + MethodInfoHelper.GetCurrentMethod(), Partie_Memoire.DateActuelle);
            }
            return color;
        }

        private static Color AssombrirCouleur(Color color)
        {
            try
            {
                int increments = 0;
                // Mirror of EclaircirCouleur: while grey stays above SEUIL_CLAIR, every channel
                // still above SEUIL_SOMBRE drops one step; channels at or below it count toward
                // the same cap of 150 skips.
                while (Couleurs.GetGrisFromColor(color) > SEUIL_CLAIR && increments < 150)
                {
                    if (color.b * 255f > SEUIL_SOMBRE)
                    {
                        color.b = (color.b * 255f - 1f) / 255f;
                    }
                    else
                    {
                        increments++;
                    }
                    if (color.r * 255f > SEUIL_SOMBRE)
                    {
                        color.r = (color.r * 255f - 1f) / 255f;
                    }
                    else
                    {
                        increments++;
                    }
                    if (color.g * 255f > SEUIL_SOMBRE)
                    {
                        color.g = (color.g * 255f - 1f) / 255f;
                    }
                    else
                    {
                        increments++;
                    }
                }
            }
            catch (Exception e)
            {
                Monitoring.Exception(e, "Design_SVC > " + MethodInfoHelper.GetCurrentMethod(), Partie_Memoire.DateActuelle);
            }
            return color;
        }
    }

    public class Sentences_SVC
    {
        /// <summary>
        /// Returns an object whose type depends on TypeLien, so callers must cast according to the
        /// link type; an unrecognised type yields null.
        /// </summary>
        public static object GetAssociatedObject(LibMETIER.IHM.LinkSentence link)
        {
            object result = null;
            switch (link.TypeLien)
            {
                case LibCONSTANTES.IHM.IHM_CONSTANTES.TYPE_LINK_JOUEUR:
                    {
                        result = LibSVC.Joueurs.Joueurs_SVC.RechercherJoueurParId(Convert.ToInt32(link.ObjetAssocie));
                        break;
                    }
                case LibCONSTANTES.IHM.IHM_CONSTANTES.TYPE_LINK_COMPETITION:
                    {
                        result = LibSVC.Competitions.Competitions_SVC.RechercherCompetitionParId(Convert.ToInt32(link.ObjetAssocie));
                        break;
                    }
                case LibCONSTANTES.IHM.IHM_CONSTANTES.TYPE_LINK_PHASE:
                    {
                        // For a phase link, ObjetAssocie must be an object array holding the
                        // competition id at index 0 and the phase id at index 1.
                        var obj = (object[])link.ObjetAssocie;
                        LibMETIER.Competitions.Competition comp = LibSVC.Competitions.Competitions_SVC.RechercherCompetitionParId(Convert.ToInt32(obj[0]));
                        // The result pairs the competition with its phase, found through the
                        // competition's Regles, as a two-element array.
                        result = new object[]
                            {
                                comp,
                                comp.Regles.RechercherPhaseDepuisId(Convert.ToInt32(obj[1]), true)
                            };
                        break;
                    }
                case LibCONSTANTES.IHM.IHM_CONSTANTES.TYPE_LINK_CLUB:
                    {
                        result = LibSVC.Equipes.Equipes_SVC.RechercherEquipeParId(Convert.ToInt32(link.ObjetAssocie));
                        break;
                    }
                case LibCONSTANTES.IHM.IHM_CONSTANTES.TYPE_LINK_PERSON:
                    {
                        result = LibSVC.Persons.Persons_SVC.GetPersonById(Convert.ToInt32(link.ObjetAssocie));
                        break;
                    }
                case LibCONSTANTES.IHM.IHM_CONSTANTES.TYPE_LINK_NB_MONTHS:
                    {
                        // A month count has no entity behind it, so the payload itself comes back
                        // as a boxed int.
                        result = Convert.ToInt32(link.ObjetAssocie);
                        break;
                    }
                default:
                    {
                        result = null;
                        break;
                    }
            }
            return result;
        }
    }
}
