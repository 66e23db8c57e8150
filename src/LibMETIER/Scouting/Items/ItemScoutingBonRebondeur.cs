namespace LibMETIER.Scouting.Items
{
    /// <summary>
    /// A good rebounder, compared with the given league.
    /// </summary>
    public class ItemScoutingBonRebondeur : ItemScouting
    {
        public ItemScoutingBonRebondeur(int id_rapport, byte note, int id_ligue) : base(id_rapport, note, id_ligue)
        {
        }
    }
}
