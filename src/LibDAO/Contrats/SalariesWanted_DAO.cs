using System;
using System.Collections.Generic;
using LibMETIER.Contrats.Recruitment;

namespace LibDAO.Contrats
{
    /// <summary>
    /// Yearly salary asked for by players of a given average and gender (table STA_salary_wanted: average, gender, salary_year_euros).
    /// </summary>
    public static class SalariesWanted_DAO
    {
        public static List<STA_salary_wanted> GetAll()
        {
            return Requete.Lire("SELECT average, gender, salary_year_euros FROM STA_salary_wanted ORDER BY gender, average", null, r => new STA_salary_wanted
            {
                Average = Convert.ToDouble(r["average"]),
                Gender = Convert.ToByte(r["gender"]),
                SalaryYearEuros = Convert.ToInt32(r["salary_year_euros"])
            });
        }
    }
}
