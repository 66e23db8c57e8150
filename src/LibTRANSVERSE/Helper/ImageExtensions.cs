using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using LibMETIER.Equipes;
using UnityEngine;

namespace LibTRANSVERSE.Helper
{
    /// <summary>Loading of image files into textures, and composition of layered pictures (faces, masks).</summary>
    public static class ImageExtensions
    {
        /// <summary>
        /// Loads a PNG (8-bit grey, RGB, palette, grey+alpha or RGBA, not interlaced) or BMP (24/32-bit, uncompressed)
        /// from a file path, a file:// address or an http(s) address. Throws when the file is missing or the format is not one of those.
        /// </summary>
        public static Texture2D LoadImage(string chemin)
        {
            byte[] octets;
            if (Uri.TryCreate(chemin, UriKind.Absolute, out Uri uri) && (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps))
            {
                using (var client = new WebClient()) octets = client.DownloadData(uri);
            }
            else
            {
                octets = File.ReadAllBytes(chemin.StartsWith("file:", StringComparison.OrdinalIgnoreCase) ? new Uri(chemin).LocalPath : chemin);
            }
            return ImageDecoder.Decoder(octets, chemin);
        }

        /// <summary>
        /// Merges the layers, in list order, into the picture whose bottom-left corner is offset by (x, y);
        /// Normal/Middle layers are tinted by their colour and alpha-blended over the picture (Middle centred when it has no position), MaskTransparency layers multiply the picture's alpha. Returns the same picture, uploaded when appliquer is true.
        /// </summary>
        public static Texture2D ConstruireImageAPartirDuneColorMatrix(Texture2D image, List<ImageToMerge> calques, int x, int y, bool appliquer)
        {
            Color32[] pixels = image.GetPixels32();
            int largeur = image.width, hauteur = image.height;
            foreach (var calque in calques)
            {
                Texture2D texture = calque.Texture;
                Color32[] source = texture.GetPixels32();
                int ox = x, oy = y;
                if (calque.SpecificPosition.HasValue)
                {
                    ox += (int)calque.SpecificPosition.Value.x;
                    oy += (int)calque.SpecificPosition.Value.y;
                }
                else if (calque.TypeMerge == ColorMergeType.Middle)
                {
                    ox += (largeur - texture.width) / 2;
                    oy += (hauteur - texture.height) / 2;
                }
                Color teinte = calque.Couleur;
                for (int ty = 0; ty < texture.height; ty++)
                {
                    int py = oy + ty;
                    if (py < 0 || py >= hauteur) continue;
                    for (int tx = 0; tx < texture.width; tx++)
                    {
                        int px = ox + tx;
                        if (px < 0 || px >= largeur) continue;
                        int i = py * largeur + px;
                        Color32 s = source[ty * texture.width + tx];
                        if (calque.TypeMerge == ColorMergeType.MaskTransparency)
                            pixels[i].a = (byte)Math.Round(pixels[i].a * (s.a / 255f) * teinte.a);
                        else
                            pixels[i] = Superposer(pixels[i], s, teinte);
                    }
                }
            }
            image.SetPixels32(pixels);
            if (appliquer) image.Apply();
            return image;
        }

        // "Over" operator: the tinted layer pixel drawn over the picture pixel.
        private static Color32 Superposer(Color32 fond, Color32 calque, Color teinte)
        {
            float sa = calque.a / 255f * teinte.a;
            if (sa <= 0f) return fond;
            float da = fond.a / 255f;
            float a = sa + da * (1f - sa);
            float Canal(byte s, float t, byte d) => (s / 255f * t * sa + d / 255f * da * (1f - sa)) / a;
            return new Color(Canal(calque.r, teinte.r, fond.r), Canal(calque.g, teinte.g, fond.g), Canal(calque.b, teinte.b, fond.b), a);
        }
    }
}
