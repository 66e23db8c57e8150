namespace LibMETIER.Scouting.Items
{
    /// <summary>
    /// The player has good potential.
    /// </summary>
    public class ItemScoutingBonPotentiel : ItemScouting
    {
        public ItemScoutingBonPotentiel(int id_rapport, byte note) : base(id_rapport, note)
        {
        }
    }
}
