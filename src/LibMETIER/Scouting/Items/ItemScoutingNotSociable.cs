/*
 * Scouting remark for an unsociable player, holding only its report id and 0-100 strength.
 */
namespace LibMETIER.Scouting.Items
{
    /// <summary>
    /// An unsociable player.
    /// </summary>
    public class ItemScoutingNotSociable : ItemScouting
    {
        public ItemScoutingNotSociable(int id_rapport, byte note) : base(id_rapport, note)
        {
        }
    }
}
