using UnityEngine;

namespace LibTRANSVERSE.Helper
{
    /// <summary>Colour conversions for the Unity colour types.</summary>
    public static class ColorExtensions
    {
        /// <summary>Colour from a packed 32-bit ARGB value: alpha in the top byte, then red, green, blue (e.g. unchecked((int)0xFF1E90FF)).</summary>
        public static Color GetColorFromARGB32(this int argb)
        {
            return new Color32((byte)((argb >> 16) & 0xFF), (byte)((argb >> 8) & 0xFF), (byte)(argb & 0xFF), (byte)((argb >> 24) & 0xFF));
        }
    }
}
