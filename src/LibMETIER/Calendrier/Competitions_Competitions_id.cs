namespace LibMETIER.Calendrier
{
    /// <summary>
    /// Ids of competitions the code refers to by name.
    /// </summary>
    public enum Competitions_Competitions_id
    {
        /// <summary>The college league (NCAA kind).</summary>
        NCAASouth = 71
    }
}
