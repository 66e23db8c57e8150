namespace LibDAO.Parties
{
    /// <summary>
    /// Preparation of the database of a new career (DYN_date, DYN_championnat, DYN_equipe).
    /// </summary>
    public static class NouvellePartie_DAO
    {
        /// <summary>
        /// The lightened world: inactive leagues and their clubs are removed (the orphan repairs that follow
        /// clean what pointed at them).
        /// </summary>
        public static void AllegerLaBaseDeDonnees()
        {
            Requete.Modifier("DELETE FROM DYN_equipe WHERE championnat_id IN (SELECT id FROM DYN_championnat WHERE is_active=0)", null);
            Requete.Modifier("DELETE FROM DYN_championnat WHERE is_active=0", null);
        }

        /// <summary>First year of the season in which the career starts (the season starts on 1 July).</summary>
        public static int RechercherDateDebutPartie()
        {
            return Requete.Premier("SELECT date_mois, date_annee FROM DYN_date", null,
                r => System.Convert.ToInt32(r["date_annee"]) - (System.Convert.ToInt32(r["date_mois"]) < 7 ? 1 : 0));
        }
    }
}
