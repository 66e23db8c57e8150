namespace LibMETIER.IHM
{
    /// <summary>
    /// Actions of the interface that the player can bind to custom keys (Parameters.CustomShorcuts).
    /// </summary>
    public enum ShortcutType
    {
    }
}
