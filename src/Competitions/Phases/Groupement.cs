namespace LibSVC.Competitions.Phases
{
    /// <summary>A GroupBy key (Infos) and the list of its items.</summary>
    public class Groupement<TInfos, TListe>
    {
        public Groupement(TInfos infos, TListe liste)
        {
            Infos = infos;
            Liste = liste;
        }

        public TInfos Infos { get; }
        public TListe Liste { get; }
    }
}
