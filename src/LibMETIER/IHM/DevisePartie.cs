using System;

namespace LibMETIER.IHM
{
    /// <summary>
    /// The currency amounts are shown in: its abbreviation and its value for one euro.
    /// </summary>
    [Serializable]
    public class DevisePartie
    {
        public string AbreviationDevise { get; set; }
        public double ValeurPourUnEuro { get; set; }

        public DevisePartie(string abreviationDevise, double valeurPourUnEuro)
        {
            AbreviationDevise = abreviationDevise;
            ValeurPourUnEuro = valeurPourUnEuro;
        }
    }
}
