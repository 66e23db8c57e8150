namespace LibCONSTANTES.Entraînements
{
    /// <summary>Training rules.</summary>
    public static class Entrainement_CONSTANTES
    {
        /// <summary>
        /// Load factor of one training hour at an intensity (NiveauIntensite: 0 rest to 4 impossible); 1 for the medium intensity.
        /// </summary>
        public static float ObtenirCoefficientEvolutionSuivantIntensite(byte intensite)
        {
            switch (intensite)
            {
                case 0: return 0f;
                case 1: return 0.5f;
                case 2: return 1f;
                case 3: return 1.5f;
                case 4: return 2f;
                default: return 1f;
            }
        }
    }
}
