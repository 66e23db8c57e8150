using UnityEngine;

namespace LibCONSTANTES.Humains
{
    /// <summary>Tints of the skin codes 0 (lightest) to 60 (darkest) used to draw faces.</summary>
    public static class Couleurs_Peau_CONSTANTES
    {
        /// <summary>Tint of the skin layer; an unknown code gets the middle tone.</summary>
        public static Color RechercherCouleurFromType(byte couleur_peau)
        {
            switch (couleur_peau)
            {
                case 0: return new Color32(255, 224, 196, 255);
                case 10: return new Color32(241, 194, 160, 255);
                case 20: return new Color32(224, 172, 128, 255);
                case 30: return new Color32(198, 140, 97, 255);
                case 40: return new Color32(161, 106, 67, 255);
                case 50: return new Color32(120, 76, 46, 255);
                case 60: return new Color32(84, 52, 33, 255);
                default: return new Color32(198, 140, 97, 255);
            }
        }

        /// <summary>Tint of the shadow layer: the skin tone darkened by 30 %, half transparent.</summary>
        public static Color GetShadowColorFromSkinColor(byte couleur_peau)
        {
            Color peau = RechercherCouleurFromType(couleur_peau);
            return new Color(peau.r * 0.7f, peau.g * 0.7f, peau.b * 0.7f, 0.5f);
        }
    }
}
