namespace LibMETIER.Online
{
    /// <summary>
    /// The player's account on the online standings server (JSON "user"): id and session token.
    /// </summary>
    public class UserOnlineStanding
    {
        public int id { get; set; }
        public string token { get; set; }
    }
}
