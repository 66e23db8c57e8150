using System;

namespace LibMETIER.Contrats.ExceptionNBA
{
    /// <summary>
    /// A salary-cap exception of the NBA-style league: the salary, length and raise bounds of a contract signed under it.
    /// </summary>
    public class ExceptionNBA
    {
        /// <summary>Exception code (see ContratType), stored as the contract's TypeException.</summary>
        public byte TypeException { get; set; }
        /// <summary>Shortest and longest contract, in years.</summary>
        public int Duree_min { get; set; }
        public int Duree_max { get; set; }
        /// <summary>Bounds of the yearly raise, in percent.</summary>
        public float Augmentation_min { get; set; }
        public float Augmentation_max { get; set; }
        /// <summary>Bounds of the yearly salary.</summary>
        public int Salaire_min { get; set; }
        public int Salaire_max { get; set; }
        /// <summary>True when the exception lets a team sign above the salary cap.</summary>
        public bool PossibleAuDessusSalaryCap { get; set; }

        /// <summary>
        /// Brings a yearly salary within the exception's bounds. A salary above the maximum becomes
        /// the maximum less a random margin of up to 5% of the range, so capped offers differ.
        /// </summary>
        public int VerifSalaire(int salaire, Random random)
        {
            if (salaire < Salaire_min)
                return Salaire_min;
            if (Salaire_max > 0 && salaire > Salaire_max)
            {
                int marge = (Salaire_max - Salaire_min) / 20;
                return Salaire_max - (marge > 0 ? random.Next(0, marge + 1) : 0);
            }
            return salaire;
        }
    }
}
