namespace LibMETIER.IHM
{
    /// <summary>
    /// Quality level of the 3D match view.
    /// </summary>
    public enum Quality3D
    {
        Normal = 1
    }
}
