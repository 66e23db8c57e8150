namespace LibMETIER.Scouting.Items
{
    /// <summary>
    /// A player with great stamina.
    /// </summary>
    public class ItemScoutingTresEndurant : ItemScouting
    {
        public ItemScoutingTresEndurant(int id_rapport, byte note) : base(id_rapport, note)
        {
        }
    }
}
