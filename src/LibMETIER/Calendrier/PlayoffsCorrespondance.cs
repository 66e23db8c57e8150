namespace LibMETIER.Calendrier
{
    /// <summary>
    /// Place of a match in a playoff series (table DYN_playoff_correspondance).
    /// </summary>
    public class PlayoffsCorrespondance
    {
        public int IdMatch { get; set; }
        public int IdCompetition { get; set; }
        public int IdPhase { get; set; }
        /// <summary>Round of the bracket.</summary>
        public byte Tour { get; set; }
        public short Annee { get; set; }
        /// <summary>Series within the round.</summary>
        public byte IndexMatch { get; set; }
        /// <summary>Game number within the series.</summary>
        public byte MatchNb { get; set; }
        public int Conference { get; set; }
        public byte Groupe { get; set; }
    }
}
