namespace LibMETIER.Scouting.Items
{
    /// <summary>
    /// Tall for his position, compared with the given league.
    /// </summary>
    public class ItemScoutingGrand : ItemScouting
    {
        public ItemScoutingGrand(int id_rapport, byte note, int id_ligue) : base(id_rapport, note, id_ligue)
        {
        }
    }
}
