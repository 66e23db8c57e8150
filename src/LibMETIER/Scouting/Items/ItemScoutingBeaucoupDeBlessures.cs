namespace LibMETIER.Scouting.Items
{
    /// <summary>
    /// The player is often injured.
    /// </summary>
    public class ItemScoutingBeaucoupDeBlessures : ItemScouting
    {
        public ItemScoutingBeaucoupDeBlessures(int id_rapport, byte note) : base(id_rapport, note)
        {
        }
    }
}
