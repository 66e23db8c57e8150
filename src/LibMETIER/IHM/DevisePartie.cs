using System;

namespace LibMETIER.IHM
{
    /// <summary>
    /// The currency amounts are shown in: its name, abbreviation and value for one euro.
    /// </summary>
    [Serializable]
    public class DevisePartie
    {
        public string NomDevise { get; set; }
        public string AbreviationDevise { get; set; }
        public double ValeurPourUnEuro { get; set; }

        public DevisePartie(string nomDevise, string abreviationDevise, double valeurPourUnEuro)
        {
            NomDevise = nomDevise;
            AbreviationDevise = abreviationDevise;
            ValeurPourUnEuro = valeurPourUnEuro;
        }
    }
}
