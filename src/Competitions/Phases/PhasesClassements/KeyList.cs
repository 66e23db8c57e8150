namespace LibSVC.Competitions.Phases.PhasesClassements
{
    /// <summary>A GroupBy key and the list of its items.</summary>
    public class KeyList<TKey, TList>
    {
        public KeyList(TKey key, TList list)
        {
            Key = key;
            List = list;
        }

        public TKey Key { get; }
        public TList List { get; }
    }
}
