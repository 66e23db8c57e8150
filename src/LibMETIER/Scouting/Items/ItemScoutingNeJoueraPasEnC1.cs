namespace LibMETIER.Scouting.Items
{
    /// <summary>
    /// The player will not play in the given competition.
    /// </summary>
    public class ItemScoutingNeJoueraPasEnC1 : ItemScouting
    {
        public ItemScoutingNeJoueraPasEnC1(int id_rapport, byte note, int id_competition) : base(id_rapport, note, id_competition)
        {
        }
    }
}
