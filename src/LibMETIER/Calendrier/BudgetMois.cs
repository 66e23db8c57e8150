namespace LibMETIER.Calendrier
{
    /// <summary>
    /// Snapshot of a club's balance taken each month, for the budget history.
    /// </summary>
    public class BudgetMois
    {
        public int Id_equipe { get; set; }
        public int Budget { get; set; }
        public byte Mois { get; set; }
        public short Annee { get; set; }

        public BudgetMois(int id_equipe, int budget, byte mois, short annee)
        {
            Id_equipe = id_equipe;
            Budget = budget;
            Mois = mois;
            Annee = annee;
        }
    }
}
