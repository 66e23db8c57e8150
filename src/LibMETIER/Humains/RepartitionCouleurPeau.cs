using System;
using System.Collections.Generic;
using System.Linq;

namespace LibMETIER.Humains
{
    /// <summary>
    /// Share (weights) of each skin tone (0, 10, ... 60) among the people of a country.
    /// </summary>
    public class RepartitionCouleurPeau
    {
        public int IdPays { get; set; }
        /// <summary>Skin tone -> weight.</summary>
        public Dictionary<byte, int> Repartition { get; set; } = new Dictionary<byte, int>();

        public RepartitionCouleurPeau(int id_pays)
        {
            IdPays = id_pays;
        }

        /// <summary>Draws a skin tone according to the weights (0 when the country has none).</summary>
        public byte TirerUneCouleurDePeau(Random random)
        {
            int total = Repartition.Values.Where(v => v > 0).Sum();
            if (total <= 0)
                return 0;
            int tirage = random.Next(0, total);
            foreach (KeyValuePair<byte, int> couleur in Repartition.Where(u => u.Value > 0))
            {
                if (tirage < couleur.Value)
                    return couleur.Key;
                tirage -= couleur.Value;
            }
            return Repartition.Keys.First();
        }
    }
}
