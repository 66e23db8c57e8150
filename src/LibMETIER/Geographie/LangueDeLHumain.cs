using System;

namespace LibMETIER.Geographie
{
    /// <summary>
    /// A language spoken by a person or player, with its mastery from 0 to 100.
    /// </summary>
    public abstract class LangueDeLHumain
    {
        /// <summary>Row id; 0 until the language is first stored.</summary>
        public int Id { get; set; }
        public int IdHumain { get; set; }
        public int IdLangue { get; set; }
        public int Apprentissage { get; set; }

        protected LangueDeLHumain()
        {
        }

        protected LangueDeLHumain(int idHumain, int idLangue, int apprentissage)
        {
            IdHumain = idHumain;
            IdLangue = idLangue;
            Apprentissage = Math.Max(0, Math.Min(100, apprentissage));
        }

        /// <summary>One training session in the language's country: 1 to 3 points depending on morale (0-100).</summary>
        public void ProgressionDeLaLangue(double moral)
        {
            int gain = moral >= 70 ? 3 : (moral >= 40 ? 2 : 1);
            Apprentissage = Math.Min(100, Apprentissage + gain);
        }
    }
}
