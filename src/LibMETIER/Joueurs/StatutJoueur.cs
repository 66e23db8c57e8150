namespace LibMETIER.Joueurs
{
    /// <summary>
    /// Role of a player in his team as promised by his contract (byte stored in the contract).
    /// </summary>
    public enum StatutJoueur : byte
    {
        Titulaire = 0,
        Titulaire_Confirme = 1,
        Titulaire_Simple = 2,
        Remplacant_Avec_6eme_Homme = 3,
        Remplacant = 4,
        Espoir_Surclasse = 5,
        Rotationneur = 6,
        Aucun = 255
    }
}
