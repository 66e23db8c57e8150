/*
 * One scouting-report remark that refers to no league, city, person or competition.
 */
namespace LibMETIER.Scouting.Items
{
    /// <summary>
    /// A selfish player.
    /// </summary>
    public class ItemScoutingNonCollectif : ItemScouting
    {
        /// <summary>
        /// Passes only the report id and strength, so IdAssocie stays 0.
        /// </summary>
        public ItemScoutingNonCollectif(int id_rapport, byte note) : base(id_rapport, note)
        {
        }
    }
}
