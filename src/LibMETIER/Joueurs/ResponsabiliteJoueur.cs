namespace LibMETIER.Joueurs
{
    /// <summary>
    /// Responsibility promised in a contract, from none to star; values in between are plain levels.
    /// </summary>
    public enum ResponsabiliteJoueur : byte
    {
        Nulle = 0,
        N = 2,
        Star = 4
    }
}
