namespace LibSVC.Objectifs
{
    /// <summary>A team and its reputation, for ranking teams by reputation.</summary>
    public class EquipeRenommee<TEquipe, TRenomee>
    {
        public EquipeRenommee(TEquipe idEquipe, TRenomee renomee)
        {
            IdEquipe = idEquipe;
            Renomee = renomee;
        }

        public TEquipe IdEquipe { get; }
        public TRenomee Renomee { get; }
    }
}
