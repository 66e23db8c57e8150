namespace LibDAO.Competitions
{
    /// <summary>
    /// Repairs of the clubs of the leagues (DYN_equipe.championnat_id, DYN_championnat).
    /// </summary>
    public static class ChampionnatNormal_DAO
    {
        /// <summary>At the start of a career, removes the clubs whose league no longer exists.</summary>
        public static void FixInactiveTeamsStartCareer()
        {
            Requete.Modifier("DELETE FROM DYN_equipe WHERE championnat_id<>0 AND championnat_id NOT IN (SELECT id FROM DYN_championnat)", null);
        }
    }
}
