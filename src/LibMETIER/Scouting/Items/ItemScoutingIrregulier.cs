/*
 * Scouting remark for an inconsistent player; the base constructor leaves IdAssocie at 0.
 */
namespace LibMETIER.Scouting.Items
{
    /// <summary>
    /// An inconsistent player.
    /// </summary>
    public class ItemScoutingIrregulier : ItemScouting
    {
        public ItemScoutingIrregulier(int id_rapport, byte note) : base(id_rapport, note)
        {
        }
    }
}
