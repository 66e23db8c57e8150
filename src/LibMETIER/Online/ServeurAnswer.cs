namespace LibMETIER.Online
{
    /// <summary>
    /// Generic JSON answer of the online standings server.
    /// </summary>
    public class ServeurAnswer
    {
        /// <summary>1 on success.</summary>
        public int result { get; set; }
        /// <summary>Error code such as "PBMce02", null on success.</summary>
        public string code { get; set; }
        public ServeurAnswerError[] errors { get; set; }
        public UserOnlineStanding user { get; set; }
        public ServeurAnswerSession session { get; set; }
        public ServerPartie partie { get; set; }
    }
}
