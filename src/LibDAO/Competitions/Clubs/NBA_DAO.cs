namespace LibDAO.Competitions.Clubs
{
    /// <summary>
    /// The NBA rookie scale: yearly salary of a first-round pick by pick position and contract year
    /// (STA_nba_rookie_scale: position, annee_contrat, salaire).
    /// </summary>
    public static class NBA_DAO
    {
        /// <summary>Salary of that year of a first-round pick's contract; 0 when the scale has no such line.</summary>
        public static int RechercherSalairePremierTourDraft(int position, int annee_contrat)
        {
            return Requete.Entier("SELECT salaire FROM STA_nba_rookie_scale WHERE position=@position AND annee_contrat=@annee", new { position, annee = annee_contrat });
        }
    }
}
