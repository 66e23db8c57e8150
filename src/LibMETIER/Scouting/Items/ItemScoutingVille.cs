namespace LibMETIER.Scouting.Items
{
    /// <summary>
    /// The player likes the city of our team.
    /// </summary>
    public class ItemScoutingVille : ItemScouting
    {
        public ItemScoutingVille(int id_rapport, byte note, int id_ville) : base(id_rapport, note, id_ville)
        {
        }
    }
}
