namespace LibMETIER.Scouting.Items
{
    /// <summary>
    /// A good player for the given league.
    /// </summary>
    public class ItemScoutingNiveauBon : ItemScouting
    {
        public ItemScoutingNiveauBon(int id_rapport, byte note, int id_ligue) : base(id_rapport, note, id_ligue)
        {
        }
    }
}
