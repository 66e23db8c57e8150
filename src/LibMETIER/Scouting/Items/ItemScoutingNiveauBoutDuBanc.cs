namespace LibMETIER.Scouting.Items
{
    /// <summary>
    /// An end-of-bench player for the given league.
    /// </summary>
    public class ItemScoutingNiveauBoutDuBanc : ItemScouting
    {
        public ItemScoutingNiveauBoutDuBanc(int id_rapport, byte note, int id_ligue) : base(id_rapport, note, id_ligue)
        {
        }
    }
}
