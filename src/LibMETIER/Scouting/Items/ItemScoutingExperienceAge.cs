namespace LibMETIER.Scouting.Items
{
    /// <summary>
    /// Experienced for his age.
    /// </summary>
    public class ItemScoutingExperienceAge : ItemScouting
    {
        public ItemScoutingExperienceAge(int id_rapport, byte note) : base(id_rapport, note)
        {
        }
    }
}
