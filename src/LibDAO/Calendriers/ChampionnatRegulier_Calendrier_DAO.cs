using System.Collections.Generic;
using LibMETIER.Calendrier;

namespace LibDAO.Calendriers
{
    /// <summary>
    /// Schedule look-ups of playoff series (DYN_calendrier joined with DYN_playoff_correspondance).
    /// </summary>
    public static class ChampionnatRegulier_Calendrier_DAO
    {
        /// <summary>
        /// Games of a series still without a result. conf_groupe is the caller's extra condition on
        /// DYN_playoff_correspondance (its conference and group), built from ids.
        /// </summary>
        public static List<CalendrierMatch> RechercherMatchPlayoffsNotInResultats(int id_competition, int tour, short annee, int index_match, int id_phase, string conf_groupe)
        {
            return Requete.Lire("SELECT DYN_calendrier.* FROM DYN_calendrier JOIN DYN_playoff_correspondance ON DYN_playoff_correspondance.id_match=DYN_calendrier.match_id " +
                "WHERE DYN_playoff_correspondance.id_competition=@idl AND DYN_playoff_correspondance.tour=@tour AND DYN_playoff_correspondance.annee=@annee " +
                "AND DYN_playoff_correspondance.index_match=@index AND DYN_playoff_correspondance.id_phase=@id_phase " +
                "AND DYN_calendrier.match_id NOT IN (SELECT id_match FROM DYN_resultat)" + conf_groupe,
                new { idl = id_competition, tour, annee, index = index_match, id_phase }, r => new CalendrierMatch(r));
        }
    }
}
