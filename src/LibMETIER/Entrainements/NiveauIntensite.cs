namespace LibMETIER.Entrainements
{
    /// <summary>
    /// Intensity of a training session (byte stored in Entrainement.Intensite); above Moyenne counts as heavy.
    /// </summary>
    public enum NiveauIntensite : byte
    {
        Repos = 0,
        Facile = 1,
        Moyenne = 2,
        Difficile = 3,
        Impossible = 4
    }
}
