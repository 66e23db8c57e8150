namespace LibMETIER.Scouting.Items
{
    /// <summary>
    /// A star for the given league.
    /// </summary>
    public class ItemScoutingNiveauStar : ItemScouting
    {
        public ItemScoutingNiveauStar(int id_rapport, byte note, int id_ligue) : base(id_rapport, note, id_ligue)
        {
        }
    }
}
