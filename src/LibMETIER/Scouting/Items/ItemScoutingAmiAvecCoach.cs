namespace LibMETIER.Scouting.Items
{
    /// <summary>
    /// The player likes our coach.
    /// </summary>
    public class ItemScoutingAmiAvecCoach : ItemScouting
    {
        public ItemScoutingAmiAvecCoach(int id_rapport, byte note) : base(id_rapport, note)
        {
        }
    }
}
