namespace LibMETIER.Scouting.Items
{
    /// <summary>
    /// The player has improved recently.
    /// </summary>
    public class ItemScoutingAProgresseRecemment : ItemScouting
    {
        public ItemScoutingAProgresseRecemment(int id_rapport, byte note) : base(id_rapport, note)
        {
        }
    }
}
