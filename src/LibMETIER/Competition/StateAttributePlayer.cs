namespace LibMETIER.Competition
{
    /// <summary>
    /// How one attribute of a player is shown to the user: exactly (IsVisible), as a range around its value
    /// (Min below, Max above, both 0 when there is no range), or hidden.
    /// </summary>
    public class StateAttributePlayer
    {
        public StateAttributePlayer(bool isVisible = false, short min = 0, short max = 0)
        {
            IsVisible = isVisible;
            Min = min;
            Max = max;
        }

        public bool IsVisible { get; set; }
        /// <summary>Lower offset of the range (-3..-1), 0 when no range.</summary>
        public short Min { get; set; }
        /// <summary>Upper offset of the range (1..3), 0 when no range.</summary>
        public short Max { get; set; }
    }
}
