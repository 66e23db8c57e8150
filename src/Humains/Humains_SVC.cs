/*
 * Builds portrait textures for players and coaches, either by stacking tinted PNG layers from the
 * application's faces folder or by masking a supplied photo into a square. The Joueur and Person
 * overloads read the physical attributes and team id and forward them to the byte-based builder:
 * players get team shirt layers and coaches get a jacket and tie. Each builder collects
 * ImageToMerge entries in list order, sizes a transparent canvas, and passes both to
 * ImageExtensions.ConstruireImageAPartirDuneColorMatrix. Team colours come from Equipes_SVC only
 * when the team id is positive; otherwise they stay white. Exceptions are reported through
 * Monitoring, and no_photo.bmp is returned in their place.
 */
using LibCONSTANTES.Humains;
using LibMETIER.Equipes;
using LibMETIER.Joueurs;
using Joueur = LibMETIER.Joueurs.Joueur;
using LibMETIER.Persons;
using LibMEMOIRE.Partie;
using LibSVC.Equipes;
using LibTRANSVERSE.Helper;
using LibTRANSVERSE.Helper.Images;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace LibSVC.Humains
{
    public class Humains_SVC
    {
        private const string nomClasse = "Humains_SVC";

        /// <summary>
        /// Player overload: reads every attribute from EtatCivil and passes maillot true, so the
        /// face wears the team's home and away shirt colours.
        /// </summary>
        public static UnityEngine.Texture2D RechercherLaFaceDeLaPersonne(Joueur joueur, bool addCircle = true, bool addTopCircle = true)
        {
            return Humains_SVC.RechercherLaFaceDeLaPersonne(joueur.EtatCivil.Sexe, joueur.EtatCivil.IdEquipe, joueur.EtatCivil.Couleur_peau, joueur.EtatCivil.CouleurCheveux, joueur.EtatCivil.TypeBarbe, joueur.EtatCivil.TypeCoiffure, maillot: true, addCircle: addCircle, addTopCircle: addTopCircle);
        }

        /// <summary>
        /// Coach overload: maillot is false, so the face gets an undershirt, tie and jacket instead
        /// of a shirt.
        /// </summary>
        public static UnityEngine.Texture2D RechercherLaFaceDeLaPersonne(Person coach, bool addCircle = true, bool addTopCircle = true)
        {
            return Humains_SVC.RechercherLaFaceDeLaPersonne(coach.Sexe, coach.EquipeId, coach.CouleurDePeau, coach.CouleurCheveux, coach.TypeBarbe, coach.TypeCoiffure, maillot: false, addCircle: addCircle, addTopCircle: addTopCircle);
        }

        /// <summary>
        /// Layers are added from background to foreground: circle, skin, eyes, beard, eyebrows,
        /// hairline, hair, then clothing. The shadow and top circle are appended after the canvas
        /// size has been taken, so they never enlarge it.
        /// </summary>
        public static UnityEngine.Texture2D RechercherLaFaceDeLaPersonne(byte sexe, int id_equipe, byte couleur_peau, byte couleur_cheveux, byte type_barbe, byte type_coiffure, bool maillot, bool addCircle = true, bool addTopCircle = true)
        {
            var list = new List<ImageToMerge>();
            try
            {
                var base_path = Path.Combine(Utils.RechercherLePathDeLApplication(), "images/decor/faces");
                // Only 0 selects the men folder; any other value, including 2 or 255, selects
                // women.
                if (sexe == 0)
                {
                    base_path = Path.Combine(base_path, "men");
                }
                else
                {
                    base_path = Path.Combine(base_path, "women");
                }

                var couleur_HOME = UnityEngine.Color.white;
                var couleur_AWAY = UnityEngine.Color.white;
                // With a team id of 0 or less there is no team lookup, so shirt layers are tinted
                // white and the tie stays black.
                if (id_equipe > 0)
                {
                    var equipe_HOME = Equipes_SVC.RechercherEquipeParId(id_equipe);
                    couleur_HOME = equipe_HOME.CouleurHome.GetColorFromARGB32();
                    couleur_AWAY = equipe_HOME.CouleurAway.GetColorFromARGB32();
                }

                // circle
                if (addCircle)
                {
                    var circle_ = ImageExtensions.LoadImage(Path.Combine(base_path, "circle-bg.png"));
                    // The background circle is tinted a fixed mid grey, whatever the team.
                    list.Add(new ImageToMerge(circle_, new UnityEngine.Color(0.5725f, 0.5725f, 0.5725f, 1f)));
                }

                // skin
                var skin = ImageExtensions.LoadImage(Path.Combine(base_path, "skin.png"));
                // The skin layer's tint comes from the skin colour type; the shadow added later is
                // derived from the same value.
                list.Add(new ImageToMerge(skin, Couleurs_Peau_CONSTANTES.RechercherCouleurFromType(couleur_peau)));

                // eyes
                var eyeswhite = ImageExtensions.LoadImage(Path.Combine(base_path, "eyes_white.png"));
                list.Add(new ImageToMerge(eyeswhite, UnityEngine.Color.white));

                var eyes = ImageExtensions.LoadImage(Path.Combine(base_path, "eyes.png"));
                list.Add(new ImageToMerge(eyes, UnityEngine.Color.white));

                // barbe
                if (type_barbe != (byte)0)
                {
                    // The file name is built from the number, e.g. type_barbe 3 gives beard-3.png.
                    // A 0 means no beard, and a missing file is skipped without error.
                    var path = Path.Combine(base_path, @"beard-" + type_barbe.ToString() + ".png");
                    if (File.Exists(path))
                    {
                        var barbe = ImageExtensions.LoadImage(path);
                        // The beard uses the same hair-colour lookup as the eyebrows and hair
                        // below, so facial and head hair always match.
                        list.Add(new ImageToMerge(barbe, Coiffures_CONSTANTES.RechercherCouleurFromTypeCouleur(couleur_cheveux)));
                    }
                }

                // coiffure
                var couleur_capillaire = Coiffures_CONSTANTES.RechercherCouleurFromTypeCouleur(couleur_cheveux);

                // couleur_capillaire is computed once and shared by the eyebrows and the hair
                // layer.
                var eyesbrown = ImageExtensions.LoadImage(Path.Combine(base_path, "eyebrows.png"));
                list.Add(new ImageToMerge(eyesbrown, couleur_capillaire));

                var hairline = ImageExtensions.LoadImage(Path.Combine(base_path, "hairline.png"));
                list.Add(new ImageToMerge(hairline, UnityEngine.Color.white));

                // Unlike the beard, there is no zero check here: type_coiffure 0 looks for
                // hair-0.png and is skipped only if that file is absent.
                var coiffure_path = Path.Combine(base_path, @"hair-" + type_coiffure.ToString() + ".png");
                if (File.Exists(coiffure_path))
                {
                    var coiffure = ImageExtensions.LoadImage(coiffure_path);
                    list.Add(new ImageToMerge(coiffure, couleur_capillaire));
                }

                if (maillot)
                {
                    var shirt1 = ImageExtensions.LoadImage(Path.Combine(base_path, "shirt-color1.png"));
                    var shirt2 = ImageExtensions.LoadImage(Path.Combine(base_path, "shirt-color2.png"));
                    list.Add(new ImageToMerge(shirt1, couleur_HOME));
                    list.Add(new ImageToMerge(shirt2, couleur_AWAY));
                }
                else
                {
                    // jacket_undershirt
                    var jacket_undershirt = ImageExtensions.LoadImage(Path.Combine(base_path, "jacket_undershirt.png"));
                    list.Add(new ImageToMerge(jacket_undershirt, new UnityEngine.Color(0.6706f, 0.8431f, 0.9137f)));

                    //jacket_tie
                    var tie_color = UnityEngine.Color.black;
                    // Tie colour choice: home colour if its grey value is below 200, else away
                    // colour if below 200, else black. Without a team it stays black.
                    if (id_equipe > 0)
                    {
                        if (Couleurs.GetGrisFromColor(couleur_HOME) < 200)
                        {
                            tie_color = couleur_HOME;
                        }
                        else if (Couleurs.GetGrisFromColor(couleur_AWAY) < 200)
                        {
                            tie_color = couleur_AWAY;
                        }
                    }
                    var jacket_tie = ImageExtensions.LoadImage(Path.Combine(base_path, "jacket_tie.png"));
                    list.Add(new ImageToMerge(jacket_tie, tie_color));

                    var jacket = ImageExtensions.LoadImage(Path.Combine(base_path, "jacket.png"));
                    list.Add(new ImageToMerge(jacket, UnityEngine.Color.black));

                    var jacket_shirt_shadow = ImageExtensions.LoadImage(Path.Combine(base_path, "jacket_shirt_shadow.png"));
                    list.Add(new ImageToMerge(jacket_shirt_shadow, new UnityEngine.Color(0.30196f, 0.4157f, 0.4627f)));
                }

                // Despite its name, lowest_top is the greatest height among the layers so far. The
                // canvas takes that height and the greatest width, which may come from two
                // different layers.
                int lowest_top = list.OrderByDescending(u => u.Texture.height).FirstOrDefault().Texture.height;

                var face = new UnityEngine.Texture2D( list.OrderByDescending( u => u.Texture.width ).FirstOrDefault().Texture.width, lowest_top );

                // une trame transparente
                var transparent = new UnityEngine.Color32(255, 255, 255, 0);
                // Every pixel is set to fully transparent white so areas no layer covers stay
                // see-through instead of keeping the new texture's initial content.
                var transparents = face.GetPixels32();
                for (int i = 0; i < transparents.Length; i++)
                {
                    transparents[i] = transparent;
                }
                face.SetPixels32(transparents);

                // The shadow is added after the canvas is sized, so a larger shadow image is not
                // used to size it.
                var shadow = ImageExtensions.LoadImage(Path.Combine(base_path, "shadow.png"));
                var shadow_color = Couleurs_Peau_CONSTANTES.GetShadowColorFromSkinColor(couleur_peau);

                list.Add(new ImageToMerge(shadow, shadow_color));

                // The top circle is the last layer in the list.
                if (addTopCircle)
                {
                    var circle_top = ImageExtensions.LoadImage(Path.Combine(base_path, "circle-top.png"));
                    list.Add(new ImageToMerge(circle_top, UnityEngine.Color.white));
                }

                // merge
                face = ImageExtensions.ConstruireImageAPartirDuneColorMatrix(face, list, 0, 0, true);
                // The texture returned is the one produced by the merge, which replaces the blank
                // canvas.
                return face;
            }
            catch (Exception ex)
            {
                // Any failure while loading or merging, such as a missing layer file, is logged
                // with the current game date and does not propagate.
                Monitoring.Exception(ex, "Humains_SVC > " + MethodInfoHelper.GetCurrentMethod("RechercherLaFaceDeLaPersonne"), date_to_save: Partie_Memoire.DateActuelle);
                // The fallback is loaded outside the try block, so an error while loading it is
                // not caught here.
                return ImageExtensions.LoadImage(Utils.RechercherLePathDeLApplication() + @"/images/modding/player_faces/no_photo.bmp");
            }

        }

        /// <summary>
        /// Only the person's team id is used; the face comes entirely from the photo at url.
        /// </summary>
        public static UnityEngine.Texture2D RechercherLaFaceDeLaPersonneFromURL(Person person, string url, bool addMaskCircle = false, bool addTopCircle = false)
        {
            return Humains_SVC.RechercherLaFaceDeLaPersonneFromURL(url, person.EquipeId, addMaskCircle, addTopCircle);
        }

        /// <summary>
        /// Same as the Person overload, taking the team id from the player's EtatCivil.
        /// </summary>
        public static UnityEngine.Texture2D RechercherLaFaceDeLaPersonneFromURL(Joueur player, string url, bool addMaskCircle = false, bool addTopCircle = false)
        {
            return Humains_SVC.RechercherLaFaceDeLaPersonneFromURL(url, player.EtatCivil.IdEquipe, addMaskCircle, addTopCircle);
        }

        /// <summary>
        /// Without a mask the photo is returned as loaded, with no team lookup and no try/catch, so
        /// load errors reach the caller.
        /// </summary>
        public static UnityEngine.Texture2D RechercherLaFaceDeLaPersonneFromURL(string url, int id_equipe, bool addMaskCircle = false, bool addTopCircle = false)
        {
            if (!addMaskCircle) return ImageExtensions.LoadImage(url);

            var list = new List<ImageToMerge>();
            try
            {
                var base_path = Path.Combine(Utils.RechercherLePathDeLApplication(), "images/decor/faces");

                var couleur_HOME = UnityEngine.Color.white;
                var couleur_AWAY = UnityEngine.Color.white;

                if (id_equipe > 0)
                {
                    var equipe_HOME = Equipes_SVC.RechercherEquipeParId(id_equipe);
                    couleur_HOME = equipe_HOME.CouleurHome.GetColorFromARGB32();
                    couleur_AWAY = equipe_HOME.CouleurAway.GetColorFromARGB32();
                }

                // photo
                var photo = ImageExtensions.LoadImage(url);
                var height = photo.height;
                var width = photo.width;
                // A non-square photo is centred on a square whose side is its longer edge. For a
                // 300×400 photo the square is 400×400 and the offset is ((400−300)/2, 0) = (50,
                // 0), merged with ColorMergeType.Middle.
                if (photo.height != photo.width)
                {
                    height = Math.Max(photo.width, photo.height);
                    width = height;
                    list.Add(new ImageToMerge(photo, new UnityEngine.Color(1, 1, 1, 1), ColorMergeType.Middle) { SpecificPosition = new UnityEngine.Vector2(UnityEngine.Mathf.FloorToInt((width - photo.width) / 2.0f), UnityEngine.Mathf.FloorToInt((height - photo.height) / 2.0f)) });
                }
                else
                {
                    // A square photo is merged at the origin with ColorMergeType.Normal.
                    list.Add(new ImageToMerge(photo, new UnityEngine.Color(1, 1, 1, 1), ColorMergeType.Normal));
                }

                if (height == width)
                {
                    // A 350-wide square uses a dedicated 350×350 mask. Any other size uses
                    // mask.png, which is rescaled bilinearly to the photo size when its dimensions
                    // differ, e.g. to 500×500 for a 500×500 photo.
                    var mask = width == 350 ? ImageExtensions.LoadImage(Path.Combine(base_path, @"mask_350_350.png")) : ImageExtensions.LoadImage(Path.Combine(base_path, @"mask.png"));
                    if (mask.width != width || mask.height != height) TextureScale.Bilinear(mask, width, height);
                    // The mask is merged with ColorMergeType.MaskTransparency, which shapes the
                    // transparency of the photo layer beneath it.
                    list.Add(new ImageToMerge(mask, new UnityEngine.Color(1, 1, 1, 1), ColorMergeType.MaskTransparency));
                }

                if (width == height && addTopCircle)
                {
                    var circle_top = ImageExtensions.LoadImage(Path.Combine(base_path, "circle-top.png"));
                    // The top circle is stretched to the same square size so it lines up with the
                    // mask.
                    if (circle_top.width != width || circle_top.height != height) TextureScale.Bilinear(circle_top, width, height);
                    list.Add(new ImageToMerge(circle_top, UnityEngine.Color.white, ColorMergeType.Normal));
                }

                // une trame transparente
                var face = new UnityEngine.Texture2D(width, height);
                // The canvas is the square size worked out above, cleared to transparent so the
                // padding around a non-square photo stays see-through.
                var transparent = new UnityEngine.Color32(255, 255, 255, 0);
                var transparents = face.GetPixels32();
                for (int i = 0; i < transparents.Length; i++)
                {
                    transparents[i] = transparent;
                }
                face.SetPixels32(transparents);

                // The merge starts at offset 0,0; the padded photo layer carries its own
                // SpecificPosition instead.
                face = ImageExtensions.ConstruireImageAPartirDuneColorMatrix(face, list, 0, 0, true);
                return face;
            }
            catch (Exception ex)
            {
                // Errors are logged and answered with the same fallback image as the layered
                // builder.
                Monitoring.Exception(ex, "Humains_SVC > " + MethodInfoHelper.GetCurrentMethod("RechercherLaFaceDeLaPersonneFromURL"), date_to_save: Partie_Memoire.DateActuelle);
                return ImageExtensions.LoadImage(Utils.RechercherLePathDeLApplication() + @"/images/modding/player_faces/no_photo.bmp");
            }

        }
    }
}
