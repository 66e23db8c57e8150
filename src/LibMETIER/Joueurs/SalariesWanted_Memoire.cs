using System;
using System.Collections.Generic;
using System.Linq;
using LibMETIER.Contrats.Recruitment;

namespace LibMETIER.Joueurs
{
    /// <summary>
    /// In-memory scale of the salaries players ask for, by average and gender (STA_salary_wanted rows).
    /// </summary>
    public static class SalariesWanted_Memoire
    {
        private static readonly List<STA_salary_wanted> _bareme = new List<STA_salary_wanted>();

        public static void Add(STA_salary_wanted item)
        {
            if (item != null && !_bareme.Contains(item))
                _bareme.Add(item);
        }

        /// <summary>Row of that gender whose average is the closest to <paramref name="average"/> (null if none).</summary>
        public static STA_salary_wanted Get(double average, byte gender)
        {
            return _bareme.Where(u => u.Gender == gender)
                          .OrderBy(u => Math.Abs(Convert.ToDouble(u.Average) - average))
                          .FirstOrDefault();
        }
    }
}
