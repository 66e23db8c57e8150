namespace LibMETIER.Online
{
    /// <summary>
    /// JSON answer of the ranking request.
    /// </summary>
    public class ServeurAnswerStandings
    {
        public int result { get; set; }
        public OnlineStanding datas { get; set; }
    }
}
