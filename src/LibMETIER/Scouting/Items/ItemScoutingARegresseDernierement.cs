namespace LibMETIER.Scouting.Items
{
    /// <summary>
    /// The player has declined lately.
    /// </summary>
    public class ItemScoutingARegresseDernierement : ItemScouting
    {
        public ItemScoutingARegresseDernierement(int id_rapport, byte note) : base(id_rapport, note)
        {
        }
    }
}
