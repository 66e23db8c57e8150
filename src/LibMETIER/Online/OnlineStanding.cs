namespace LibMETIER.Online
{
    /// <summary>
    /// The player's place in the online rankings (JSON "datas"): the page of the world ranking and
    /// the page of the country ranking the player appears on.
    /// </summary>
    public class OnlineStanding
    {
        public int page { get; set; }
        public int page_country { get; set; }
    }
}
