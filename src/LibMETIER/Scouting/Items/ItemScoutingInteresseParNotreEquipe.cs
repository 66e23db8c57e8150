namespace LibMETIER.Scouting.Items
{
    /// <summary>
    /// The player is interested in our team.
    /// </summary>
    public class ItemScoutingInteresseParNotreEquipe : ItemScouting
    {
        public ItemScoutingInteresseParNotreEquipe(int id_rapport, byte note) : base(id_rapport, note)
        {
        }
    }
}
