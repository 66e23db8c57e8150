/*
 * Turns raw image bytes into Unity textures: Decoder picks a reader from the leading bytes,
 * LirePng walks the chunk list, joins the compressed data, inflates it and undoes each row's
 * filter before mapping bytes to colours, and LireBmp reads header fields and copies padded rows.
 * Both readers fill a Color32 array whose first row is the image's bottom row and pass it to a new
 * Texture2D without calling Apply, so uploading is left to the caller. Layouts outside those
 * handled end in an exception naming the source.
 */
using System;
using System.IO;
using System.IO.Compression;
using UnityEngine;

namespace LibTRANSVERSE.Helper
{
    /// <summary>Small PNG and BMP readers giving textures (rows stored bottom first, as in Texture2D).</summary>
    internal static class ImageDecoder
    {
        private static readonly byte[] SignaturePng = { 137, 80, 78, 71, 13, 10, 26, 10 };

        internal static Texture2D Decoder(byte[] octets, string nom)
        {
            // The length checks keep the signature and header reads inside the array: a PNG needs
            // more than its 8 signature bytes, and a BMP more than the 54 bytes of file and info
            // headers.
            if (octets.Length > 8 && EstPng(octets)) return LirePng(octets, nom);
            if (octets.Length > 54 && octets[0] == 'B' && octets[1] == 'M') return LireBmp(octets, nom);
            throw new NotSupportedException("Not a PNG or BMP image: " + nom);
        }

        private static bool EstPng(byte[] o)
        {
            for (int i = 0; i < SignaturePng.Length; i++) if (o[i] != SignaturePng[i]) return false;
            return true;
        }

        private static Texture2D LirePng(byte[] o, string nom)
        {
            int largeur = 0, hauteur = 0, profondeur = 0, typeCouleur = 0, entrelacement = 0;
            byte[] palette = null, transparence = null;
            var donnees = new MemoryStream();
            int pos = 8;
            // Each chunk is a 4-byte big-endian length, a 4-byte type, the data and a 4-byte CRC;
            // unknown types are skipped, and IDAT data from several chunks is appended in order
            // because together it forms one compressed stream.
            while (pos + 8 <= o.Length)
            {
                int longueur = LireEntierBE(o, pos);
                string type = System.Text.Encoding.ASCII.GetString(o, pos + 4, 4);
                int debut = pos + 8;
                if (longueur < 0 || debut + longueur > o.Length) throw new InvalidDataException("Truncated PNG: " + nom);
                switch (type)
                {
                    // IHDR holds width and height, then bit depth at +8, colour type at +9 and
                    // interlace method at +12; the compression and filter method bytes between
                    // them are not read.
                    case "IHDR":
                        largeur = LireEntierBE(o, debut);
                        hauteur = LireEntierBE(o, debut + 4);
                        profondeur = o[debut + 8];
                        typeCouleur = o[debut + 9];
                        entrelacement = o[debut + 12];
                        break;
                    case "PLTE":
                        palette = Copier(o, debut, longueur);
                        break;
                    case "tRNS":
                        transparence = Copier(o, debut, longueur);
                        break;
                    case "IDAT":
                        donnees.Write(o, debut, longueur);
                        break;
                }
                if (type == "IEND") break;
                // Steps over the data and the 4-byte CRC to reach the next chunk header.
                pos = debut + longueur + 4;
            }
            // With the depth fixed at 8, every sample is one byte, so the channel count below is
            // also the byte count per pixel.
            if (profondeur != 8 || entrelacement != 0 || (typeCouleur == 3 && palette == null))
                throw new NotSupportedException("Only 8-bit, non-interlaced PNG images are read: " + nom);
            int canaux;
            switch (typeCouleur)
            {
                case 0: canaux = 1; break;
                case 2: canaux = 3; break;
                case 3: canaux = 1; break;
                case 4: canaux = 2; break;
                case 6: canaux = 4; break;
                default: throw new NotSupportedException("Unknown PNG colour type " + typeCouleur + ": " + nom);
            }

            // Each decompressed row is one filter-type byte followed by largeur * canaux sample
            // bytes, e.g. a 10-pixel RGBA image has 41-byte rows.
            int pas = largeur * canaux;
            byte[] brut = new byte[(pas + 1) * hauteur];
            donnees.Position = 2; // zlib header; DeflateStream reads the raw deflate data after it
            using (var inflate = new DeflateStream(donnees, CompressionMode.Decompress))
            {
                int lu = 0, n;
                while (lu < brut.Length && (n = inflate.Read(brut, lu, brut.Length - lu)) > 0) lu += n;
                // Read may return fewer bytes than asked, hence the loop; ending with fewer than
                // needed means the data was cut short.
                if (lu < brut.Length) throw new InvalidDataException("PNG data too short: " + nom);
            }

            var pixels = new Color32[largeur * hauteur];
            // precedente starts as zeros, which the filters then treat as the row above the first
            // row.
            byte[] precedente = new byte[pas], ligne = new byte[pas];
            for (int y = 0; y < hauteur; y++)
            {
                int filtre = brut[y * (pas + 1)];
                Buffer.BlockCopy(brut, y * (pas + 1) + 1, ligne, 0, pas);
                Defiltrer(filtre, ligne, precedente, canaux);
                int rangee = (hauteur - 1 - y) * largeur; // PNG rows run top first
                for (int x = 0; x < largeur; x++)
                    pixels[rangee + x] = Pixel(ligne, x * canaux, typeCouleur, palette, transparence);
                // The just-unfiltered row becomes the row above for the next pass; the old buffer
                // is reused and overwritten by the next BlockCopy.
                var t = precedente; precedente = ligne; ligne = t;
            }
            var texture = new Texture2D(largeur, hauteur);
            texture.SetPixels32(pixels);
            return texture;
        }

        private static void Defiltrer(int filtre, byte[] l, byte[] p, int bpp)
        {
            for (int i = 0; i < l.Length; i++)
            {
                // a, b and c are the byte bpp positions to the left, the byte above and the one
                // above-left, all already unfiltered; positions left of the first pixel count as
                // zero. Example with Average (filter 3), a = 100 and b = 51: (151 >> 1) = 75 is
                // added, and the byte cast wraps sums past 255.
                int a = i >= bpp ? l[i - bpp] : 0, b = p[i], c = i >= bpp ? p[i - bpp] : 0;
                switch (filtre)
                {
                    case 0: break;
                    case 1: l[i] = (byte)(l[i] + a); break;
                    case 2: l[i] = (byte)(l[i] + b); break;
                    case 3: l[i] = (byte)(l[i] + ((a + b) >> 1)); break;
                    case 4: l[i] = (byte)(l[i] + Paeth(a, b, c)); break;
                    default: throw new InvalidDataException("Unknown PNG filter " + filtre);
                }
            }
        }

        /// <summary>
        /// Picks whichever neighbour is nearest to a + b - c, preferring a, then b; e.g. a = 10, b
        /// = 20, c = 15 gives p = 15 and distances 5, 5, 0, so c is returned.
        /// </summary>
        private static int Paeth(int a, int b, int c)
        {
            int p = a + b - c, pa = Math.Abs(p - a), pb = Math.Abs(p - b), pc = Math.Abs(p - c);
            return pa <= pb && pa <= pc ? a : pb <= pc ? b : c;
        }

        private static Color32 Pixel(byte[] l, int i, int typeCouleur, byte[] palette, byte[] trns)
        {
            switch (typeCouleur)
            {
                case 0:
                    // For grey and RGB, tRNS holds one 16-bit big-endian sample per channel; with
                    // 8-bit samples the high byte must be zero and the low byte equal the pixel's
                    // value for it to become fully transparent.
                    return new Color32(l[i], l[i], l[i], (byte)(trns != null && trns.Length >= 2 && trns[1] == l[i] && trns[0] == 0 ? 0 : 255));
                case 2:
                    bool cle = trns != null && trns.Length >= 6 && trns[0] == 0 && trns[1] == l[i] && trns[2] == 0 && trns[3] == l[i + 1] && trns[4] == 0 && trns[5] == l[i + 2];
                    return new Color32(l[i], l[i + 1], l[i + 2], (byte)(cle ? 0 : 255));
                case 3:
                    int k = l[i];
                    // Palette entries are three bytes each; tRNS gives alpha only for the first
                    // palette indices, and later indices stay opaque.
                    return new Color32(palette[3 * k], palette[3 * k + 1], palette[3 * k + 2], trns != null && k < trns.Length ? trns[k] : (byte)255);
                case 4:
                    return new Color32(l[i], l[i], l[i], l[i + 1]);
                default:
                    // Covers colour type 6 (RGBA), since LirePng rejects every other unknown type
                    // before reaching here.
                    return new Color32(l[i], l[i + 1], l[i + 2], l[i + 3]);
            }
        }

        private static Texture2D LireBmp(byte[] o, string nom)
        {
            // Little-endian header fields: pixel data offset at 10, width at 18, signed height at
            // 22, bits per pixel at 28 and compression at 30.
            int decalage = BitConverter.ToInt32(o, 10);
            int largeur = BitConverter.ToInt32(o, 18);
            int hauteurSignee = BitConverter.ToInt32(o, 22);
            int bits = BitConverter.ToUInt16(o, 28);
            int compression = BitConverter.ToInt32(o, 30);
            if ((bits != 24 && bits != 32) || (compression != 0 && compression != 3))
                throw new NotSupportedException("Only uncompressed 24/32-bit BMP images are read: " + nom);
            int hauteur = Math.Abs(hauteurSignee);
            int octetsParPixel = bits / 8;
            // Rows are padded to a multiple of 4 bytes: a 5-pixel 24-bit row has 15 bytes and
            // occupies (15 + 3) & ~3 = 16.
            int pas = (largeur * octetsParPixel + 3) & ~3;
            var pixels = new Color32[largeur * hauteur];
            for (int y = 0; y < hauteur; y++)
            {
                // BMP rows run bottom first unless the height is negative.
                int rangee = hauteurSignee > 0 ? y : hauteur - 1 - y;
                int debut = decalage + y * pas;
                for (int x = 0; x < largeur; x++)
                {
                    // Pixels are stored blue, green, red, so the bytes are read in reverse to
                    // build the colour.
                    int i = debut + x * octetsParPixel;
                    // The fourth byte of 32-bit BMPs is usually unused, so pixels are read as opaque.
                    pixels[rangee * largeur + x] = new Color32(o[i + 2], o[i + 1], o[i], 255);
                }
            }
            var texture = new Texture2D(largeur, hauteur);
            texture.SetPixels32(pixels);
            return texture;
        }

        /// <summary>
        /// Reads four bytes as a big-endian integer, the order PNG uses for chunk lengths and image
        /// dimensions.
        /// </summary>
        private static int LireEntierBE(byte[] o, int i) => (o[i] << 24) | (o[i + 1] << 16) | (o[i + 2] << 8) | o[i + 3];

        private static byte[] Copier(byte[] o, int debut, int longueur)
        {
            var copie = new byte[longueur];
            Buffer.BlockCopy(o, debut, copie, 0, longueur);
            return copie;
        }
    }
}
