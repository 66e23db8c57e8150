namespace LibMETIER.Scouting.Items
{
    /// <summary>
    /// The player may struggle to communicate: no language he speaks well is shared with the squad.
    /// </summary>
    public class ItemScoutingLanguage : ItemScouting
    {
        public ItemScoutingLanguage(int id_rapport, byte note) : base(id_rapport, note)
        {
        }
    }
}
