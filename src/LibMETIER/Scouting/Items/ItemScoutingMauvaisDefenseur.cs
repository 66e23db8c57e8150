namespace LibMETIER.Scouting.Items
{
    /// <summary>
    /// A poor defender, compared with the given league.
    /// </summary>
    public class ItemScoutingMauvaisDefenseur : ItemScouting
    {
        public ItemScoutingMauvaisDefenseur(int id_rapport, byte note, int id_ligue) : base(id_rapport, note, id_ligue)
        {
        }
    }
}
