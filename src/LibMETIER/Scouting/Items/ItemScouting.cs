namespace LibMETIER.Scouting.Items
{
    /// <summary>
    /// One remark of a scouting report, with its strength (0-100) and, for some kinds, the league, city, person or competition it refers to.
    /// </summary>
    public class ItemScouting
    {
        /// <summary>Report the remark belongs to.</summary>
        public int IdRapport { get; set; }
        /// <summary>Strength of the remark, from 0 to 100.</summary>
        public byte Note { get; set; }
        /// <summary>League, city, person or competition the remark refers to (0 if none).</summary>
        public int IdAssocie { get; set; }

        public ItemScouting(int id_rapport, byte note, int id_associe = 0)
        {
            IdRapport = id_rapport;
            Note = note;
            IdAssocie = id_associe;
        }
    }
}
