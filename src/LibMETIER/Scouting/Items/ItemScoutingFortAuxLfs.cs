namespace LibMETIER.Scouting.Items
{
    /// <summary>
    /// Strong at free throws, compared with the given league.
    /// </summary>
    public class ItemScoutingFortAuxLfs : ItemScouting
    {
        public ItemScoutingFortAuxLfs(int id_rapport, byte note, int id_ligue) : base(id_rapport, note, id_ligue)
        {
        }
    }
}
