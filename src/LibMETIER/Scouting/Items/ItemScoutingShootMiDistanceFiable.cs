namespace LibMETIER.Scouting.Items
{
    /// <summary>
    /// A reliable mid-range shooter, compared with the given league.
    /// </summary>
    public class ItemScoutingShootMiDistanceFiable : ItemScouting
    {
        public ItemScoutingShootMiDistanceFiable(int id_rapport, byte note, int id_ligue) : base(id_rapport, note, id_ligue)
        {
        }
    }
}
