namespace LibMETIER.Scouting.Items
{
    /// <summary>
    /// An unreliable mid-range shooter, compared with the given league.
    /// </summary>
    public class ItemScoutingTirMiDistanceNonFiable : ItemScouting
    {
        public ItemScoutingTirMiDistanceNonFiable(int id_rapport, byte note, int id_ligue) : base(id_rapport, note, id_ligue)
        {
        }
    }
}
