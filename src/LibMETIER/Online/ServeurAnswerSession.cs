namespace LibMETIER.Online
{
    /// <summary>
    /// Session part of a server answer; result is 1 when the session was opened.
    /// </summary>
    public class ServeurAnswerSession
    {
        public int result { get; set; }
    }
}
