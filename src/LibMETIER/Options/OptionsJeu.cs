using System;

namespace LibMETIER.Options
{
    /// <summary>
    /// Game options saved with BinaryFormatter in Parameters/options.pbm; the front end fills them.
    /// </summary>
    [Serializable]
    public class OptionsJeu
    {
    }
}
