namespace LibMETIER.Scouting.Items
{
    /// <summary>
    /// The player has very high potential.
    /// </summary>
    public class ItemScoutingTresGrosPotentiel : ItemScouting
    {
        public ItemScoutingTresGrosPotentiel(int id_rapport, byte note) : base(id_rapport, note)
        {
        }
    }
}
