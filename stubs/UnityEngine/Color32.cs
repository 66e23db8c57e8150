// Stand-in for the Unity engine host (UnityEngine), which is not rebuilt here.
using System;

namespace UnityEngine
{
    /// <summary>RGBA colour with byte channels (0..255), as in the engine.</summary>
    [Serializable]
    public struct Color32
    {
        public byte r;
        public byte g;
        public byte b;
        public byte a;

        public Color32(byte r, byte g, byte b, byte a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        // Channels are clamped to 0..1 and rounded, like the engine's conversion.
        public static implicit operator Color32(Color c) => new Color32(ToByte(c.r), ToByte(c.g), ToByte(c.b), ToByte(c.a));

        private static byte ToByte(float v) => (byte)Math.Round(Math.Max(0f, Math.Min(1f, v)) * 255f);

        public override string ToString() => $"RGBA({r}, {g}, {b}, {a})";
    }
}
