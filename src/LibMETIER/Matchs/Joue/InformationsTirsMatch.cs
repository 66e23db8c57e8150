namespace LibMETIER.Matchs.Joue
{
    /// <summary>
    /// Shooting references of a competition for a match of a given length, which the real-time engine aims at.
    /// </summary>
    public class InformationsTirsMatch
    {
        public double PourcentageReussite2Pts { get; set; }
        public double PourcentageReussite3Pts { get; set; }
        public double PourcentageReussiteLF { get; set; }
        /// <summary>Share of the field-goal attempts taken from behind the arc, 0-1.</summary>
        public double PartTirsA3Pts { get; set; }
    }
}
