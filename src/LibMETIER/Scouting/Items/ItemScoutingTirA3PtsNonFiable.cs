namespace LibMETIER.Scouting.Items
{
    /// <summary>
    /// An unreliable three-point shooter, compared with the given league.
    /// </summary>
    public class ItemScoutingTirA3PtsNonFiable : ItemScouting
    {
        public ItemScoutingTirA3PtsNonFiable(int id_rapport, byte note, int id_ligue) : base(id_rapport, note, id_ligue)
        {
        }
    }
}
