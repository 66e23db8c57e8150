namespace LibMETIER.Scouting.Items
{
    /// <summary>
    /// The player likes a city close to ours (the given city).
    /// </summary>
    public class ItemScoutingVilleProche : ItemScouting
    {
        public ItemScoutingVilleProche(int id_rapport, byte note, int id_ville) : base(id_rapport, note, id_ville)
        {
        }
    }
}
