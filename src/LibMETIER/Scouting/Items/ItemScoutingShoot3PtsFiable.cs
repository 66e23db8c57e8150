namespace LibMETIER.Scouting.Items
{
    /// <summary>
    /// A reliable three-point shooter, compared with the given league.
    /// </summary>
    public class ItemScoutingShoot3PtsFiable : ItemScouting
    {
        public ItemScoutingShoot3PtsFiable(int id_rapport, byte note, int id_ligue) : base(id_rapport, note, id_ligue)
        {
        }
    }
}
