namespace LibMETIER.Scouting.Items
{
    /// <summary>
    /// A sociable player.
    /// </summary>
    public class ItemScoutingSociable : ItemScouting
    {
        public ItemScoutingSociable(int id_rapport, byte note) : base(id_rapport, note)
        {
        }
    }
}
