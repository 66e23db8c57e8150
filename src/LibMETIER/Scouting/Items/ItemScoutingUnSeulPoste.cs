namespace LibMETIER.Scouting.Items
{
    /// <summary>
    /// The player can play only one position.
    /// </summary>
    public class ItemScoutingUnSeulPoste : ItemScouting
    {
        public ItemScoutingUnSeulPoste(int id_rapport, byte note) : base(id_rapport, note)
        {
        }
    }
}
