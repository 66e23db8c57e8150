namespace LibMETIER.Scouting.Items
{
    /// <summary>
    /// A reliable inside scorer, compared with the given league.
    /// </summary>
    public class ItemScoutingTirInterieurFiable : ItemScouting
    {
        public ItemScoutingTirInterieurFiable(int id_rapport, byte note, int id_ligue) : base(id_rapport, note, id_ligue)
        {
        }
    }
}
