namespace LibMETIER.Competition
{
    /// <summary>How many attributes of a group to show exactly and how many as a range.</summary>
    public class DisplayCharacteristicsAmountToUnlock
    {
        public DisplayCharacteristicsAmountToUnlock(int fullVisibility, int rangeVisibility)
        {
            FullVisibility = fullVisibility;
            RangeVisibility = rangeVisibility;
        }

        public int FullVisibility { get; }
        public int RangeVisibility { get; }
    }
}
