namespace LibMETIER.Online
{
    /// <summary>
    /// One detailed error of a server answer (e.g. "PBMce03a" for an invalid nickname).
    /// </summary>
    public class ServeurAnswerError
    {
        public string code { get; set; }
    }
}
