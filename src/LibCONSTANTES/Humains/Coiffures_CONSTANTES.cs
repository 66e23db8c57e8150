using UnityEngine;

namespace LibCONSTANTES.Humains
{
    /// <summary>Tints of the hair colour codes 0 to 6 (hair, beard and eyebrows).</summary>
    public static class Coiffures_CONSTANTES
    {
        /// <summary>Tint of a hair colour code; an unknown code gets black.</summary>
        public static Color RechercherCouleurFromTypeCouleur(byte couleur_cheveux)
        {
            switch (couleur_cheveux)
            {
                case 1: return new Color32(70, 45, 28, 255);    // dark brown
                case 2: return new Color32(120, 80, 45, 255);   // brown
                case 3: return new Color32(160, 110, 60, 255);  // light brown
                case 4: return new Color32(225, 190, 120, 255); // blond
                case 5: return new Color32(170, 70, 35, 255);   // red
                case 6: return new Color32(190, 190, 190, 255); // grey
                default: return new Color32(25, 20, 18, 255);   // black
            }
        }
    }
}
