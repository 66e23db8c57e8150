namespace LibMETIER.Scouting.Items
{
    /// <summary>
    /// The player is close to his best level.
    /// </summary>
    public class ItemScoutingMaxPotentiel : ItemScouting
    {
        public ItemScoutingMaxPotentiel(int id_rapport, byte note) : base(id_rapport, note)
        {
        }
    }
}
