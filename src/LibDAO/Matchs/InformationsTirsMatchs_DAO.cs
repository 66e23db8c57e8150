using System;
using LibMETIER.Matchs.Joue;

namespace LibDAO.Matchs
{
    /// <summary>
    /// Shooting references of the competitions by match length (STA_informations_tirs_matchs: id_competition, duree_match in
    /// minutes, pourcentage_2pts, pourcentage_3pts, pourcentage_lf, part_tirs_3pts); id_competition 0 holds the defaults.
    /// </summary>
    public static class InformationsTirsMatchs_DAO
    {
        /// <summary>The competition's line closest to the match length, else the default one closest to it; null when none.</summary>
        public static InformationsTirsMatch RechercherLesInformationsEnFonctionDuMatch(int id_competition, int duree_match)
        {
            return Requete.Premier("SELECT * FROM STA_informations_tirs_matchs WHERE id_competition IN (@idl, 0) " +
                "ORDER BY (id_competition=@idl) DESC, ABS(duree_match-@duree) LIMIT 1", new { idl = id_competition, duree = duree_match }, r => new InformationsTirsMatch
                {
                    PourcentageReussite2Pts = Convert.ToDouble(r["pourcentage_2pts"]),
                    PourcentageReussite3Pts = Convert.ToDouble(r["pourcentage_3pts"]),
                    PourcentageReussiteLF = Convert.ToDouble(r["pourcentage_lf"]),
                    PartTirsA3Pts = Convert.ToDouble(r["part_tirs_3pts"])
                });
        }
    }
}
