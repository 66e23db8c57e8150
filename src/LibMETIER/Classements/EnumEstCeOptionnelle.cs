namespace LibMETIER.Classements
{
    /// <summary>How a qualification rule is completed when its team cannot be found.</summary>
    public enum EnumEstCeOptionnelle : byte
    {
        OBLIGATOIRE = 0,
        COMPLETERAVECTIRAGEAUSORT = 1,
        COMPLETERPARCONTINENT = 2,
        COMPLETERPARGROUPE = 3
    }
}
