/*
 * A scouting-report remark whose only data are its report id and strength.
 */
namespace LibMETIER.Scouting.Items
{
    /// <summary>
    /// A consistent player.
    /// </summary>
    public class ItemScoutingRegulier : ItemScouting
    {
        /// <summary>
        /// IdAssocie is left at the base default of 0.
        /// </summary>
        public ItemScoutingRegulier(int id_rapport, byte note) : base(id_rapport, note)
        {
        }
    }
}
