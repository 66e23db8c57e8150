using System;

namespace LibMETIER.Online.OffLineStorage
{
    /// <summary>
    /// A request to the online standings server that could not be sent; kept (binary-serialized) to be replayed later.
    /// </summary>
    [Serializable]
    public abstract class InformationEchouee
    {
    }
}
