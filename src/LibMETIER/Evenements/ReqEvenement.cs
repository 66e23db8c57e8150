using System.Data.SQLite;

namespace LibMETIER.Evenements
{
    /// <summary>
    /// Request handed to an event handler: the event and, when run by the dispatcher, its connection.
    /// </summary>
    public class ReqEvenement
    {
        public IEvenement Evenement { get; set; }
        public SQLiteConnection SQLiteConnection { get; set; }
    }
}
