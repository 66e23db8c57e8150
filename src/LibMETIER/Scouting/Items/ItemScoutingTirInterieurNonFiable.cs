namespace LibMETIER.Scouting.Items
{
    /// <summary>
    /// An unreliable inside scorer, compared with the given league.
    /// </summary>
    public class ItemScoutingTirInterieurNonFiable : ItemScouting
    {
        public ItemScoutingTirInterieurNonFiable(int id_rapport, byte note, int id_ligue) : base(id_rapport, note, id_ligue)
        {
        }
    }
}
