namespace LibMETIER.Scouting.Items
{
    /// <summary>
    /// A team player.
    /// </summary>
    public class ItemScoutingCollectif : ItemScouting
    {
        public ItemScoutingCollectif(int id_rapport, byte note) : base(id_rapport, note)
        {
        }
    }
}
