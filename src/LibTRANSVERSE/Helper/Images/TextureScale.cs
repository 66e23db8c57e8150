/*
 * Resizes a texture by bilinear interpolation: each target pixel blends the four nearest source
 * pixels through Melanger, one channel at a time, and the new buffer then replaces the texture's
 * content at the new size.
 */
using System;
using UnityEngine;

namespace LibTRANSVERSE.Helper.Images
{
    /// <summary>Resizing of textures in place.</summary>
    public static class TextureScale
    {
        /// <summary>Resizes the texture to the given size with bilinear interpolation; the texture object itself is changed.</summary>
        public static void Bilinear(Texture2D texture, int largeur, int hauteur)
        {
            Color32[] source = texture.GetPixels32();
            int wSrc = texture.width, hSrc = texture.height;
            var cible = new Color32[largeur * hauteur];
            // Pixel centres are mapped onto each other so that both edges line up.
            float ratioX = largeur > 1 ? (wSrc - 1f) / (largeur - 1f) : 0f;
            float ratioY = hauteur > 1 ? (hSrc - 1f) / (hauteur - 1f) : 0f;
            for (int y = 0; y < hauteur; y++)
            {
                float fy = y * ratioY;
                int y0 = (int)fy, y1 = Math.Min(y0 + 1, hSrc - 1);
                float ty = fy - y0;
                for (int x = 0; x < largeur; x++)
                {
                    // With 4 source columns resized to 7, ratioX is 0.5, so target x 3 samples
                    // 1.5, halfway between columns 1 and 2.
                    float fx = x * ratioX;
                    // Clamping keeps the last column, which maps exactly onto the source edge,
                    // from reading past the row.
                    int x0 = (int)fx, x1 = Math.Min(x0 + 1, wSrc - 1);
                    float tx = fx - x0;
                    Color32 a = source[y0 * wSrc + x0], b = source[y0 * wSrc + x1];
                    Color32 c = source[y1 * wSrc + x0], d = source[y1 * wSrc + x1];
                    cible[y * largeur + x] = new Color32(
                        Melanger(a.r, b.r, c.r, d.r, tx, ty), Melanger(a.g, b.g, c.g, d.g, tx, ty),
                        Melanger(a.b, b.b, c.b, d.b, tx, ty), Melanger(a.a, b.a, c.a, d.a, tx, ty));
                }
            }
            // The source was copied out before resizing, since Reinitialize replaces the texture's
            // pixels.
            texture.Reinitialize(largeur, hauteur);
            texture.SetPixels32(cible);
            texture.Apply();
        }

        private static byte Melanger(byte a, byte b, byte c, byte d, float tx, float ty)
        {
            float haut = a + (b - a) * tx;
            float bas = c + (d - c) * tx;
            // Both passes are weighted means of byte values, so the rounded result stays within
            // 0..255.
            return (byte)Math.Round(haut + (bas - haut) * ty);
        }
    }
}
