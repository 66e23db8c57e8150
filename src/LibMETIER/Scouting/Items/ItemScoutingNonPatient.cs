/*
 * Scouting remark for an impatient player; the caller's id_associe is stored unchanged as
 * IdAssocie.
 */
namespace LibMETIER.Scouting.Items
{
    /// <summary>
    /// An impatient player.
    /// </summary>
    public class ItemScoutingNonPatient : ItemScouting
    {
        public ItemScoutingNonPatient(int id_rapport, byte note, int id_associe) : base(id_rapport, note, id_associe)
        {
        }
    }
}
