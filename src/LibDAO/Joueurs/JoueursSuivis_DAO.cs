namespace LibDAO.Joueurs
{
    /// <summary>
    /// Players the user follows (table DYN_Liste: id_joueur).
    /// </summary>
    public static class JoueursSuivis_DAO
    {
        /// <summary>Adds the player to the list; a player already followed is not added twice.</summary>
        public static void AjouterUnJoueurSuivi(int id_joueur)
        {
            Requete.Modifier("INSERT INTO DYN_Liste (id_joueur) SELECT @id_joueur WHERE NOT EXISTS (SELECT 1 FROM DYN_Liste WHERE id_joueur=@id_joueur)",
                new { id_joueur });
        }

        public static void SupprimerUnJoueurSuivi(int id_joueur)
        {
            Requete.Modifier("DELETE FROM DYN_Liste WHERE id_joueur=@id_joueur", new { id_joueur });
        }
    }
}
