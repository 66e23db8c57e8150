namespace LibMETIER.Scouting.Items
{
    /// <summary>
    /// Below the level of the given league.
    /// </summary>
    public class ItemScoutingNiveauMauvais : ItemScouting
    {
        public ItemScoutingNiveauMauvais(int id_rapport, byte note, int id_ligue) : base(id_rapport, note, id_ligue)
        {
        }
    }
}
