namespace LibMETIER.Scouting.Items
{
    /// <summary>
    /// Short for his position, compared with the given league.
    /// </summary>
    public class ItemScoutingPetit : ItemScouting
    {
        public ItemScoutingPetit(int id_rapport, byte note, int id_ligue) : base(id_rapport, note, id_ligue)
        {
        }
    }
}
