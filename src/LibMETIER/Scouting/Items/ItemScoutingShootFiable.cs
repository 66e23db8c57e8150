namespace LibMETIER.Scouting.Items
{
    /// <summary>
    /// A reliable shooter, compared with the given league.
    /// </summary>
    public class ItemScoutingShootFiable : ItemScouting
    {
        public ItemScoutingShootFiable(int id_rapport, byte note, int id_ligue) : base(id_rapport, note, id_ligue)
        {
        }
    }
}
