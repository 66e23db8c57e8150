namespace LibMETIER.Scouting.Items
{
    /// <summary>
    /// The player is friends with a player of our team.
    /// </summary>
    public class ItemScoutingAmiAvec : ItemScouting
    {
        public ItemScoutingAmiAvec(int id_rapport, byte note, int id_joueur) : base(id_rapport, note, id_joueur)
        {
        }
    }
}
