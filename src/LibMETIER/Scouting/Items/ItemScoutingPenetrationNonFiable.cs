namespace LibMETIER.Scouting.Items
{
    /// <summary>
    /// An unreliable driver to the basket, compared with the given league.
    /// </summary>
    public class ItemScoutingPenetrationNonFiable : ItemScouting
    {
        public ItemScoutingPenetrationNonFiable(int id_rapport, byte note, int id_ligue) : base(id_rapport, note, id_ligue)
        {
        }
    }
}
