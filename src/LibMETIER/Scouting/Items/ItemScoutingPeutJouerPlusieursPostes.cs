namespace LibMETIER.Scouting.Items
{
    /// <summary>
    /// The player can play several positions.
    /// </summary>
    public class ItemScoutingPeutJouerPlusieursPostes : ItemScouting
    {
        public ItemScoutingPeutJouerPlusieursPostes(int id_rapport, byte note) : base(id_rapport, note)
        {
        }
    }
}
