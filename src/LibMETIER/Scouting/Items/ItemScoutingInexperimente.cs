/*
 * Scouting remark for an inexperienced player; no association is passed, so IdAssocie stays 0.
 */
namespace LibMETIER.Scouting.Items
{
    /// <summary>
    /// An inexperienced player.
    /// </summary>
    public class ItemScoutingInexperimente : ItemScouting
    {
        public ItemScoutingInexperimente(int id_rapport, byte note) : base(id_rapport, note)
        {
        }
    }
}
