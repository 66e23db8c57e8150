// Stand-in for the Unity engine host (UnityEngine), which is not rebuilt here.
using System;

namespace UnityEngine
{
    /// <summary>
    /// RGBA32 texture held in memory. As in the engine, pixel arrays run left to right, bottom row first,
    /// and (x, y) = (0, 0) is the bottom-left pixel.
    /// </summary>
    public class Texture2D : Object
    {
        // Engine-like start value: a new texture is not transparent.
        private static readonly Color32 InitialPixel = new Color32(205, 205, 205, 205);

        private Color32[] _pixels;

        public int width { get; private set; }
        public int height { get; private set; }

        public Texture2D(int width, int height)
        {
            Reinitialize(width, height);
        }

        /// <summary>Resizes the texture; its content is reset.</summary>
        public bool Reinitialize(int width, int height)
        {
            if (width <= 0 || height <= 0) throw new ArgumentException("Texture size must be positive: " + width + "x" + height);
            this.width = width;
            this.height = height;
            _pixels = new Color32[width * height];
            for (int i = 0; i < _pixels.Length; i++) _pixels[i] = InitialPixel;
            return true;
        }

        /// <summary>Older name of Reinitialize.</summary>
        public bool Resize(int width, int height) => Reinitialize(width, height);

        public Color32[] GetPixels32() => (Color32[])Pixels.Clone();

        public void SetPixels32(Color32[] colors)
        {
            CheckLength(colors.Length);
            Array.Copy(colors, Pixels, colors.Length);
        }

        public Color[] GetPixels()
        {
            var src = Pixels;
            var colors = new Color[src.Length];
            for (int i = 0; i < src.Length; i++) colors[i] = src[i];
            return colors;
        }

        public void SetPixels(Color[] colors)
        {
            CheckLength(colors.Length);
            var dst = Pixels;
            for (int i = 0; i < colors.Length; i++) dst[i] = colors[i];
        }

        /// <summary>Coordinates outside the texture are clamped to the edge, as with the engine's default clamp mode.</summary>
        public Color GetPixel(int x, int y) => Pixels[Index(x, y)];

        public void SetPixel(int x, int y, Color color)
        {
            if (x < 0 || y < 0 || x >= width || y >= height) return;
            Pixels[y * width + x] = color;
        }

        /// <summary>Uploads to the GPU in the engine; pixels live only in memory here, so it only checks the texture is alive.</summary>
        public void Apply()
        {
            _ = Pixels;
        }

        protected override void ReleaseResources()
        {
            _pixels = null;
        }

        private Color32[] Pixels => _pixels ?? throw new InvalidOperationException("The texture has been destroyed.");

        private int Index(int x, int y) => Math.Max(0, Math.Min(height - 1, y)) * width + Math.Max(0, Math.Min(width - 1, x));

        private void CheckLength(int length)
        {
            if (length != width * height) throw new ArgumentException("Array size " + length + " does not match texture " + width + "x" + height);
        }
    }
}
