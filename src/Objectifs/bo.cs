namespace LibSVC.Objectifs
{
    /// <summary>A team and its reputation, for ranking teams by reputation.</summary>
    public class bo<TEquipe, TRenomee>
    {
        public bo(TEquipe idEquipe, TRenomee renomee)
        {
            IdEquipe = idEquipe;
            Renomee = renomee;
        }

        public TEquipe IdEquipe { get; }
        public TRenomee Renomee { get; }
    }
}
