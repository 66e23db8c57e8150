namespace LibMETIER.Joueurs
{
    /// <summary>
    /// Value of Joueur.Statut.
    /// </summary>
    public enum JoueurStatut : byte
    {
        PRO = 0,
        ESPOIRS = 1
    }
}
