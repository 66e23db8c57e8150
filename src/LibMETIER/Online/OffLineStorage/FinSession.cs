using System;

namespace LibMETIER.Online.OffLineStorage
{
    /// <summary>
    /// Pending "session ended" request.
    /// </summary>
    [Serializable]
    public class FinSession : InformationEchouee
    {
        public string date_end;

        /// <summary>
        /// End time is kept as an unparsed string, stored as given.
        /// </summary>
        public FinSession(string date_end)
        {
            this.date_end = date_end;
        }
    }
}
