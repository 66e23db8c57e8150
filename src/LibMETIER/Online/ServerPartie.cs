namespace LibMETIER.Online
{
    /// <summary>
    /// A career as registered on the online standings server (JSON "partie").
    /// </summary>
    public class ServerPartie
    {
        public int id { get; set; }
    }
}
