/*
 * One scouting-report remark that stores its report id and its 0-100 strength.
 */
namespace LibMETIER.Scouting.Items
{
    /// <summary>
    /// A hard worker.
    /// </summary>
    public class ItemScoutingTravailleur : ItemScouting
    {
        /// <summary>
        /// No associated id is passed, so IdAssocie stays 0.
        /// </summary>
        public ItemScoutingTravailleur(int id_rapport, byte note) : base(id_rapport, note)
        {
        }
    }
}
