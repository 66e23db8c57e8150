namespace LibMETIER.Scouting.Items
{
    /// <summary>
    /// The player is not interested in our team.
    /// </summary>
    public class ItemScoutingPasInteresseParNotreEquipe : ItemScouting
    {
        public ItemScoutingPasInteresseParNotreEquipe(int id_rapport, byte note) : base(id_rapport, note)
        {
        }
    }
}
