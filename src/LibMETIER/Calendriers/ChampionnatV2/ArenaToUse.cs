namespace LibMETIER.Calendriers.ChampionnatV2
{
    /// <summary>
    /// A venue a phase's games may be played in (hosted competitions); group 0 means any group.
    /// </summary>
    public class ArenaToUse
    {
        public int IdArena { get; set; }
        public int IdGroup { get; set; }
    }
}
