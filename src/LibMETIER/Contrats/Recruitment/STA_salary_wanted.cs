namespace LibMETIER.Contrats.Recruitment
{
    /// <summary>
    /// One row of STA_salary_wanted: the yearly salary a player of a given average and gender asks for.
    /// </summary>
    public class STA_salary_wanted
    {
        /// <summary>Player average (rating) the row applies to.</summary>
        public double Average { get; set; }
        public byte Gender { get; set; }
        public int SalaryYearEuros { get; set; }
    }
}
