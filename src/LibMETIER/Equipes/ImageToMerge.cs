using UnityEngine;

namespace LibMETIER.Equipes
{
    /// <summary>
    /// One layer of a composed image: a texture tinted with a colour, merged in a given way.
    /// </summary>
    public class ImageToMerge
    {
        public Texture2D Texture { get; set; }
        public Color Couleur { get; set; }
        public ColorMergeType TypeMerge { get; set; }
        /// <summary>Offset of the layer on the canvas; null draws it at the merge origin.</summary>
        public Vector2? SpecificPosition { get; set; }

        public ImageToMerge(Texture2D texture, Color couleur, ColorMergeType typeMerge = ColorMergeType.Normal)
        {
            Texture = texture;
            Couleur = couleur;
            TypeMerge = typeMerge;
        }
    }
}
