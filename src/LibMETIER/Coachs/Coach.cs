namespace LibMETIER.Coachs
{
    /// <summary>
    /// Coach-level definitions; the post kinds a coach contract can cover.
    /// </summary>
    public static class Coach
    {
        /// <summary>Kind of coaching post: club head coach (0) or national coach (1).</summary>
        public enum E_TYPE_COACH : byte
        {
            COACH_GENERAL = 0,
            COACH_NATIONAL = 1
        }
    }
}
