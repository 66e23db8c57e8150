using System.Collections.Generic;
using LibMEMOIRE.Partie;

namespace LibSVC
{
    /// <summary>List helpers; Shuffle is also usable as an extension (liste.Shuffle()).</summary>
    public static class Listes_SVC
    {
        /// <summary>Fisher-Yates shuffle in place, with the game's random generator.</summary>
        public static void Shuffle<T>(this List<T> liste)
        {
            for (int i = liste.Count - 1; i > 0; i--)
            {
                int j = Partie_Memoire.random.Next(i + 1);
                T tmp = liste[i];
                liste[i] = liste[j];
                liste[j] = tmp;
            }
        }
    }
}
