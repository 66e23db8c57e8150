namespace LibCONSTANTES.Achievements
{
    /// <summary>
    /// Family of an achievement (Achievement.TypeAchievement / TypeIcone, stored as a byte in success.db);
    /// the generic, title-count, international, management and multiplayer values match their icon file numbers.
    /// </summary>
    public enum TypeDeSuccess : byte
    {
        GENERIC = 0,
        CHAMPIONNAT = 1,
        COUPE = 2,
        NB_TITRES_CHAMPIONNAT = 3,
        ENVERGURE_INTERNATIONALE = 4,
        ESPACE_GESTION = 5,
        LIGUE_CHAMPIONS = 6,
        MULTIJOUEURS = 7
    }
}
