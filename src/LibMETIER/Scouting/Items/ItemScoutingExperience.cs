/*
 * One scouting-report remark that stores only its report id and its strength from 0 to 100.
 */
namespace LibMETIER.Scouting.Items
{
    /// <summary>
    /// An experienced player.
    /// </summary>
    public class ItemScoutingExperience : ItemScouting
    {
        /// <summary>
        /// IdAssocie keeps the base default of 0.
        /// </summary>
        public ItemScoutingExperience(int id_rapport, byte note) : base(id_rapport, note)
        {
        }
    }
}
