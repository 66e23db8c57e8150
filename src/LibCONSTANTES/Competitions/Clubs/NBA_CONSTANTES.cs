using System.Collections.Generic;

namespace LibCONSTANTES.Competitions.Clubs
{
    /// <summary>Money rules and clubs of the NBA-type league (championship 44).</summary>
    public static class NBA_CONSTANTES
    {
        public const int SALARY_CAP = 90000000;
        /// <summary>Least payroll a club must spend.</summary>
        public const int MINIMUM_TEAM_SALARY = 81000000;
        /// <summary>Budget of a club kept under the salary cap.</summary>
        public const int BUDGET_TEAM_SOUS_SALARY = 90000000;
        /// <summary>Budget of a club kept under the luxury-tax line.</summary>
        public const int BUDGET_TEAM_SOUS_TAX = 110000000;

        /// <summary>Ids of the league's clubs in the reference database.</summary>
        public static readonly List<int> IDT_EQUIPES = new List<int> { 4401, 4402, 4403, 4404, 4405, 4406, 4407, 4408 };
    }
}
