namespace LibMETIER.Competitions.NBA
{
    /// <summary>
    /// One item of a trade: a player (Idj) or a draft pick (IdDraft) going from one team to another.
    /// </summary>
    public class Trade_NBA_Element
    {
        /// <summary>Player traded (0 for a pick).</summary>
        public int Idj { get; set; }
        /// <summary>Draft pick traded (0 for a player).</summary>
        public int IdDraft { get; set; }
        public int IdtEmet { get; set; }
        public int IdtRecep { get; set; }
    }
}
