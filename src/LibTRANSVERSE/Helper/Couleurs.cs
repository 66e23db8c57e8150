using UnityEngine;

namespace LibTRANSVERSE.Helper
{
    /// <summary>Colour measures.</summary>
    public static class Couleurs
    {
        /// <summary>Grey level (perceived luminance, ITU-R BT.601 weights) of a colour, from 0 (black) to 255 (white).</summary>
        public static float GetGrisFromColor(Color couleur)
        {
            return (0.299f * couleur.r + 0.587f * couleur.g + 0.114f * couleur.b) * 255f;
        }
    }
}
