namespace LibMETIER.Scouting.Items
{
    /// <summary>
    /// The player is about to decline.
    /// </summary>
    public class ItemScoutingRegressionAVenir : ItemScouting
    {
        public ItemScoutingRegressionAVenir(int id_rapport, byte note) : base(id_rapport, note)
        {
        }
    }
}
