namespace LibMETIER.Calendrier
{
    /// <summary>
    /// Values of a player's status column.
    /// </summary>
    public enum Joueurs_Disponibilite_Libelle : byte
    {
        /// <summary>A free senior player, under contract with nobody.</summary>
        FreeAgent = 0
    }
}
