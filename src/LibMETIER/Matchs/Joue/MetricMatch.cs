namespace LibMETIER.Matchs.Joue
{
    /// <summary>
    /// Usage figures of a played match sent to the metrics server: seconds spent in each view and speed.
    /// </summary>
    public class MetricMatch
    {
        public double Time2D { get; set; }
        public double Time3D { get; set; }
        public double TimeX1 { get; set; }
        public double TimeX2 { get; set; }
        public double TimeX4 { get; set; }
        public double TimePause { get; set; }
        public int NbQuarterSimulated { get; set; }
    }
}
