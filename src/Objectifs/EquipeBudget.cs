namespace LibSVC.Objectifs
{
    /// <summary>A team and its budget, for ranking teams by budget.</summary>
    public class EquipeBudget<TEquipe, TBudget>
    {
        public EquipeBudget(TEquipe idEquipe, TBudget budget)
        {
            IdEquipe = idEquipe;
            Budget = budget;
        }

        public TEquipe IdEquipe { get; }
        public TBudget Budget { get; }
    }
}
