namespace LibDAO.Parties
{
    /// <summary>
    /// The career settings: the single row of DYN_param_partie.
    /// </summary>
    public static class ParametresPartie_DAO
    {
        /// <summary>Writes the settings (the row is created when the save has none); the training flag is left as it is.</summary>
        public static void MettreAJourTousLesParametres(bool displayImportantMessages, byte frequenceAutoSave, bool ignorerOffresClubs,
            bool ignorerOffresInternationales, string pathMod, string idMod)
        {
            if (Requete.Entier("SELECT COUNT(*) FROM DYN_param_partie", null) == 0)
                Requete.Modifier("INSERT INTO DYN_param_partie (entrainement_on) VALUES (0)", null);
            Requete.Modifier("UPDATE DYN_param_partie SET display_important_messages=@messages, frequence_auto_save=@frequence, avoid_club_offers=@clubs, " +
                "avoid_international_offers=@internationales, path_mod_associe=@path, id_mod_associe=@id",
                new
                {
                    messages = displayImportantMessages ? 1 : 0, frequence = frequenceAutoSave, clubs = ignorerOffresClubs ? 1 : 0,
                    internationales = ignorerOffresInternationales ? 1 : 0, path = pathMod ?? string.Empty, id = idMod ?? string.Empty
                });
        }
    }
}
