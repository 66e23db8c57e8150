namespace LibMETIER.Classements
{
    /// <summary>Which season of the origin ranking a qualification rule reads.</summary>
    public enum EnumTypeAnteriorite : byte
    {
        MEMEPHASE = 0,
        SAISONPRECEDENTE = 1
    }
}
