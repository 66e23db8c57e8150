namespace LibMETIER.Joueurs
{
    /// <summary>
    /// Transfer availability of a player (JoueurEtatCivil.DisponibiliteTransfert).
    /// </summary>
    public enum DispoJoueur : byte
    {
        Dispo = 0
    }
}
