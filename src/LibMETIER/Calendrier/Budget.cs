namespace LibMETIER.Calendrier
{
    /// <summary>
    /// A club's budget for the season: its income parts, training-centre and payroll shares, and balance.
    /// </summary>
    public class Budget
    {
        public int Id_equipe { get; set; }
        /// <summary>Budget at the start of the season (sum of the income parts).</summary>
        public int Budget_init { get; set; }
        /// <summary>Running balance.</summary>
        public int Budget_actuel { get; set; }
        public int Sponsor { get; set; }
        public int Sponsor_collectivite { get; set; }
        public int Subvention { get; set; }
        public int Droit_tv { get; set; }
        public int Centre_formation { get; set; }
        public int Masse_salariale { get; set; }

        public Budget(int id_equipe)
        {
            Id_equipe = id_equipe;
        }
    }
}
