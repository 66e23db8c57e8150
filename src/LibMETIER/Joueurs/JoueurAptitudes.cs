using System;

namespace LibMETIER.Joueurs
{
    /// <summary>
    /// Aptitude (0-100) of a player at each of the five positions, with his overall average and market value.
    /// </summary>
    public class JoueurAptitudes
    {
        public int Aptitude_meneur { get; set; }
        public int Aptitude_arriere { get; set; }
        public int Aptitude_ailier { get; set; }
        public int Aptitude_interieur { get; set; }
        public int Aptitude_pivot { get; set; }
        public double Moyenne { get; set; }
        /// <summary>Market value in euros.</summary>
        public double Valeur { get; set; }

        /// <summary>Aptitudes indexed by position 1 (point guard) to 5 (center); index 0 is unused.</summary>
        public int[] Poste => new[] { 0, Aptitude_meneur, Aptitude_arriere, Aptitude_ailier, Aptitude_interieur, Aptitude_pivot };

        /// <summary>Main position (1-5): the first one with the best aptitude.</summary>
        public byte AptitudePrincipale => GetAptitudePrincipale();

        public byte GetAptitudePrincipale()
        {
            int[] postes = Poste;
            byte meilleur = 1;
            for (byte i = 2; i <= 5; i++)
            {
                if (postes[i] > postes[meilleur])
                    meilleur = i;
            }
            return meilleur;
        }

        public int GetAptitude(byte poste)
        {
            return poste >= 1 && poste <= 5 ? Poste[poste] : 0;
        }

        /// <summary>
        /// Market value from the average (0-20), the potential (0-20) and the age: grows exponentially with the level,
        /// young players with potential are worth more, veterans less.
        /// </summary>
        public static double CalculerValeur(double moyenne, double potentiel, int age)
        {
            double valeur = 1000 * Math.Pow(1.6, moyenne);
            double coefAge = age <= 0 ? 1 : age < 24 ? 1 + (24 - age) * 0.05 * (potentiel / 20d) : age > 30 ? Math.Max(0.2, 1 - (age - 30) * 0.12) : 1;
            return Math.Round(valeur * coefAge);
        }
    }
}
