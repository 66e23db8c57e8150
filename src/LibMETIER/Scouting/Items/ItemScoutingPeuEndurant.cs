namespace LibMETIER.Scouting.Items
{
    /// <summary>
    /// A player with little stamina.
    /// </summary>
    public class ItemScoutingPeuEndurant : ItemScouting
    {
        public ItemScoutingPeuEndurant(int id_rapport, byte note) : base(id_rapport, note)
        {
        }
    }
}
