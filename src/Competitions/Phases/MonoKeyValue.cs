namespace LibSVC.Competitions.Phases
{
    /// <summary>A GroupBy key (Infos) and the list of its items.</summary>
    public class MonoKeyValue<TInfos, TListe>
    {
        public MonoKeyValue(TInfos infos, TListe liste)
        {
            Infos = infos;
            Liste = liste;
        }

        public TInfos Infos { get; }
        public TListe Liste { get; }
    }
}
