/*
 * Composes a club logo from up to four image layers and writes it out as a PNG. GetImage allocates
 * a canvas the size of the shape texture, blends the shape, pattern, outline and symbol over it in
 * turn through Fusionner, and keeps the result in ImageAffichee. SaveImage builds that image first
 * if needed. It then encodes the image with EncoderEnPng, which lays out the raw rows and wraps
 * them in IHDR, IDAT and IEND chunks through EcrireBloc and EcrireEntier. Forme must be set before
 * either call; the other layers are optional.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Text;
using LibMETIER.Images;
using UnityEngine;

namespace LibMETIER.Equipes.Clubs
{
    /// <summary>
    /// A generated club logo (table DYN_logo_equipe): a shape tinted with the home colour, a pattern
    /// tinted with the away colour, an outline and an optional white symbol, stacked in that order.
    /// </summary>
    public class LogoEquipe
    {
        public int IdEquipe { get; set; }
        /// <summary>Home then away colour, as ARGB32.</summary>
        public List<int> Couleurs { get; set; } = new List<int>();
        public RessourceGenerationImage Forme { get; set; }
        public RessourceGenerationImage Motif { get; set; }
        public RessourceGenerationImage Outline { get; set; }
        public RessourceGenerationImage Symbole { get; set; }
        /// <summary>Folder the logo is saved to by SaveImage.</summary>
        public string PathFolder { get; set; } = string.Empty;
        public Texture2D ImageAffichee { get; private set; }

        public LogoEquipe(int idEquipe)
        {
            IdEquipe = idEquipe;
        }

        /// <summary>Builds ImageAffichee from the layers, sized on the shape.</summary>
        public Texture2D GetImage()
        {
            // Forme is required: its size sets the canvas, and a null shape throws before any
            // layer is drawn.
            Texture2D forme = Forme.Texture;
            var pixels = new Color[forme.width * forme.height];
            // With no colour the tint is -1, whose set bits give 255 on each channel. The tint is
            // then white, so the layer keeps its own colours.
            Fusionner(pixels, forme, forme.width, forme.height, CouleurDepuisARGB(Couleurs.Count > 0 ? Couleurs[0] : -1));
            if (Motif != null)
                Fusionner(pixels, Motif.Texture, forme.width, forme.height, CouleurDepuisARGB(Couleurs.Count > 1 ? Couleurs[1] : -1));
            if (Outline != null)
                Fusionner(pixels, Outline.Texture, forme.width, forme.height, Color.white);
            if (Symbole != null)
                Fusionner(pixels, Symbole.Texture, forme.width, forme.height, Color.white);

            ImageAffichee = new Texture2D(forme.width, forme.height);
            ImageAffichee.SetPixels(pixels);
            ImageAffichee.Apply();
            return ImageAffichee;
        }

        /// <summary>Writes ImageAffichee to PathFolder/&lt;nom&gt;.png.</summary>
        public void SaveImage(string nom)
        {
            // Building the image on demand lets callers save without calling GetImage first. An
            // image that was already built is saved as it is, even if the layers changed since.
            if (ImageAffichee == null)
                GetImage();
            Directory.CreateDirectory(PathFolder);
            File.WriteAllBytes(Path.Combine(PathFolder, nom + ".png"), EncoderEnPng(ImageAffichee));
        }

        private static Color CouleurDepuisARGB(int argb)
        {
            return new Color(((argb >> 16) & 0xFF) / 255f, ((argb >> 8) & 0xFF) / 255f, (argb & 0xFF) / 255f, 1f);
        }

        // Alpha-blends the layer, tinted by multiplication, over the canvas; a layer of another size is sampled to fit.
        private static void Fusionner(Color[] canvas, Texture2D couche, int largeur, int hauteur, Color teinte)
        {
            for (int y = 0; y < hauteur; y++)
            {
                for (int x = 0; x < largeur; x++)
                {
                    // Nearest-neighbour sampling: with a 64-pixel layer on a 128-pixel canvas, x =
                    // 127 reads 127*64/128 = 63, the layer's last column.
                    Color c = couche.GetPixel(x * couche.width / largeur, y * couche.height / hauteur);
                    float a = c.a * teinte.a;
                    Color d = canvas[y * largeur + x];
                    // Porter-Duff "over": the result's alpha adds the layer's cover to whatever
                    // part of the canvas below still shows through.
                    float outA = a + d.a * (1 - a);
                    // When both pixels are fully transparent, skipping avoids a division by zero
                    // and leaves the pixel clear.
                    if (outA <= 0f)
                        continue;
                    canvas[y * largeur + x] = new Color(
                        (c.r * teinte.r * a + d.r * d.a * (1 - a)) / outA,
                        (c.g * teinte.g * a + d.g * d.a * (1 - a)) / outA,
                        (c.b * teinte.b * a + d.b * d.a * (1 - a)) / outA,
                        outA);
                }
            }
        }

        // Minimal PNG writer: 8-bit RGBA, one zlib stream, no filtering.
        private static byte[] EncoderEnPng(Texture2D image)
        {
            Color32[] pixels = image.GetPixels32();
            int w = image.width, h = image.height;
            // Each row gets one filter byte plus 4 bytes per pixel, so a 2x2 image needs 2*(2*4+1)
            // = 18 bytes.
            var brut = new byte[h * (w * 4 + 1)];
            int k = 0;
            // Unity stores pixel rows bottom-up, while PNG expects the top row first, so the rows
            // are walked in reverse.
            for (int y = h - 1; y >= 0; y--)
            {
                brut[k++] = 0;
                for (int x = 0; x < w; x++)
                {
                    Color32 p = pixels[y * w + x];
                    brut[k++] = p.r; brut[k++] = p.g; brut[k++] = p.b; brut[k++] = p.a;
                }
            }

            using (var sortie = new MemoryStream())
            {
                sortie.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
                var ihdr = new byte[13];
                EcrireEntier(ihdr, 0, (uint)w);
                EcrireEntier(ihdr, 4, (uint)h);
                // Bit depth 8 and colour type 6 (RGBA). The compression, filter and interlace
                // bytes stay 0.
                ihdr[8] = 8; ihdr[9] = 6;
                EcrireBloc(sortie, "IHDR", ihdr);

                using (var zlib = new MemoryStream())
                {
                    // This is the zlib header for a deflate stream, which DeflateStream does not
                    // write itself.
                    zlib.WriteByte(0x78); zlib.WriteByte(0x9C);
                    // leaveOpen keeps zlib usable after the deflate stream is disposed; disposing
                    // it flushes the last compressed block.
                    using (var deflate = new DeflateStream(zlib, CompressionMode.Compress, true))
                        deflate.Write(brut, 0, brut.Length);
                    uint a = 1, b = 0;
                    // Adler-32 of the uncompressed rows, written as the zlib trailer; 65521 is the
                    // largest prime below 65536.
                    foreach (byte octet in brut) { a = (a + octet) % 65521; b = (b + a) % 65521; }
                    var adler = new byte[4];
                    EcrireEntier(adler, 0, (b << 16) | a);
                    zlib.Write(adler, 0, 4);
                    EcrireBloc(sortie, "IDAT", zlib.ToArray());
                }
                EcrireBloc(sortie, "IEND", new byte[0]);
                return sortie.ToArray();
            }
        }

        /// <summary>
        /// Chunk layout: a big-endian length, the 4-byte type, the data, then a CRC-32 computed
        /// over the type and data only.
        /// </summary>
        private static void EcrireBloc(Stream sortie, string type, byte[] donnees)
        {
            var entete = new byte[4];
            EcrireEntier(entete, 0, (uint)donnees.Length);
            sortie.Write(entete, 0, 4);
            byte[] typeOctets = Encoding.ASCII.GetBytes(type);
            sortie.Write(typeOctets, 0, 4);
            sortie.Write(donnees, 0, donnees.Length);
            uint crc = 0xFFFFFFFF;
            foreach (byte octet in Concat(typeOctets, donnees))
            {
                crc ^= octet;
                for (int i = 0; i < 8; i++)
                    crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
            }
            var fin = new byte[4];
            EcrireEntier(fin, 0, crc ^ 0xFFFFFFFF);
            sortie.Write(fin, 0, 4);
        }

        private static IEnumerable<byte> Concat(byte[] a, byte[] b)
        {
            foreach (byte x in a) yield return x;
            foreach (byte x in b) yield return x;
        }

        /// <summary>
        /// Writes the value big-endian, as PNG requires: 300 is written as 00 00 01 2C.
        /// </summary>
        private static void EcrireEntier(byte[] tampon, int position, uint valeur)
        {
            tampon[position] = (byte)(valeur >> 24);
            tampon[position + 1] = (byte)(valeur >> 16);
            tampon[position + 2] = (byte)(valeur >> 8);
            tampon[position + 3] = (byte)valeur;
        }
    }
}
