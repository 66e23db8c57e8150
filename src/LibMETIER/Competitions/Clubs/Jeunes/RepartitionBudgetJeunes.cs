namespace LibMETIER.Competitions.Clubs.Jeunes
{
    /// <summary>Youth budget split of a youth competition for teams from a given national renown upwards.</summary>
    public class RepartitionBudgetJeunes
    {
        /// <summary>Lowest national renown of a team this split applies to.</summary>
        public int Reputation { get; set; }
        /// <summary>Target number of players in the squad.</summary>
        public int NombreDeJoueursParEquipe { get; set; }
        /// <summary>Budget of one scholarship (one missing place).</summary>
        public int BudgetParBourse { get; set; }
        public int BudgetStaff { get; set; }
    }
}
