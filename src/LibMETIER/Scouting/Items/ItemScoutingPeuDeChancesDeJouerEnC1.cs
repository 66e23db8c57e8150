namespace LibMETIER.Scouting.Items
{
    /// <summary>
    /// The player is unlikely to play in the given competition.
    /// </summary>
    public class ItemScoutingPeuDeChancesDeJouerEnC1 : ItemScouting
    {
        public ItemScoutingPeuDeChancesDeJouerEnC1(int id_rapport, byte note, int id_competition) : base(id_rapport, note, id_competition)
        {
        }
    }
}
