namespace LibMETIER.Classements
{
    /// <summary>Main leagues or mixed (men and women) leagues.</summary>
    public enum TypeChampionnatMixte : byte
    {
        Principal = 0,
        Mixte = 1
    }
}
