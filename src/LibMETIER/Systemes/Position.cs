namespace LibMETIER.Systemes
{
    /// <summary>
    /// A spot on the half court, in metres from the middle of the baseline (X across, Y towards midcourt).
    /// </summary>
    public class Position
    {
        public float X { get; set; }
        public float Y { get; set; }

        public Position(float x, float y)
        {
            X = x;
            Y = y;
        }
    }
}
