namespace LibMETIER.Scouting.Items
{
    /// <summary>
    /// A good defender, compared with the given league.
    /// </summary>
    public class ItemScoutingBonDefenseur : ItemScouting
    {
        public ItemScoutingBonDefenseur(int id_rapport, byte note, int id_ligue) : base(id_rapport, note, id_ligue)
        {
        }
    }
}
