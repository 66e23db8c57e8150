namespace LibMETIER.Scouting.Items
{
    /// <summary>
    /// Defends both inside and outside, compared with the given league.
    /// </summary>
    public class ItemScoutingDefenseurInterieurEtExterieur : ItemScouting
    {
        public ItemScoutingDefenseurInterieurEtExterieur(int id_rapport, byte note, int id_ligue) : base(id_rapport, note, id_ligue)
        {
        }
    }
}
