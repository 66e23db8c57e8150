namespace LibMETIER.Scouting.Items
{
    /// <summary>
    /// A poor rebounder, compared with the given league.
    /// </summary>
    public class ItemScoutingMauvaisRebondeur : ItemScouting
    {
        public ItemScoutingMauvaisRebondeur(int id_rapport, byte note, int id_ligue) : base(id_rapport, note, id_ligue)
        {
        }
    }
}
