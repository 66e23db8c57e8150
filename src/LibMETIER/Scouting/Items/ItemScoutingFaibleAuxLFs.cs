namespace LibMETIER.Scouting.Items
{
    /// <summary>
    /// Weak at free throws, compared with the given league.
    /// </summary>
    public class ItemScoutingFaibleAuxLFs : ItemScouting
    {
        public ItemScoutingFaibleAuxLFs(int id_rapport, byte note, int id_ligue) : base(id_rapport, note, id_ligue)
        {
        }
    }
}
