namespace LibMETIER.Scouting.Items
{
    /// <summary>
    /// An unreliable shooter, compared with the given league.
    /// </summary>
    public class ItemScoutingTirNonFiable : ItemScouting
    {
        public ItemScoutingTirNonFiable(int id_rapport, byte note, int id_ligue) : base(id_rapport, note, id_ligue)
        {
        }
    }
}
