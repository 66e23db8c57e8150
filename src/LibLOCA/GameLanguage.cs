namespace LibLOCA
{
    /// <summary>Languages of the game's texts, named by country code.</summary>
    public enum GameLanguage
    {
        GB,
        FR,
        ES,
        RU,
        RO,
        BR,
        BW
    }
}
