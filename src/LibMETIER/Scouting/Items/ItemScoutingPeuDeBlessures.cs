namespace LibMETIER.Scouting.Items
{
    /// <summary>
    /// The player is rarely injured.
    /// </summary>
    public class ItemScoutingPeuDeBlessures : ItemScouting
    {
        public ItemScoutingPeuDeBlessures(int id_rapport, byte note) : base(id_rapport, note)
        {
        }
    }
}
