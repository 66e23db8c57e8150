namespace LibMETIER.Scouting.Items
{
    /// <summary>
    /// A reliable driver to the basket, compared with the given league.
    /// </summary>
    public class ItemScoutingDriveFiable : ItemScouting
    {
        public ItemScoutingDriveFiable(int id_rapport, byte note, int id_ligue) : base(id_rapport, note, id_ligue)
        {
        }
    }
}
