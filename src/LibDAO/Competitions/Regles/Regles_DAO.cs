/*
 * Inserts, updates and deletes promotion and relegation rules. Valeurs builds the one parameter
 * object that the insert and the update share.
 */
using LibMETIER.Competitions.Regles;

namespace LibDAO.Competitions.Regles
{
    /// <summary>
    /// Promotion and relegation rules (STA_competition_relegation_promotion).
    /// </summary>
    public static class Regles_DAO
    {
        /// <summary>
        /// The short names idl, future and conference bind to id_competition, id_competition_future
        /// and id_conference, so the SQL in Insert and Update must use them.
        /// </summary>
        private static object Valeurs(CompetitionRelegationPromotion p)
        {
            return new
            {
                id = p.Id, idl = p.IdCompetition, type = p.Type, ordre_phase = p.OrdrePhase, position = p.Position, future = p.IdCompetitionFuture,
                conference = p.IdConference, groupe = p.Groupe
            };
        }

        /// <summary>Adds the rule and gives it its new id.</summary>
        public static void Insert(CompetitionRelegationPromotion promotion)
        {
            // @id is not used here; Inserer's return value becomes the rule's id.
            promotion.Id = Requete.Inserer("INSERT INTO STA_competition_relegation_promotion (id_competition, type, ordre_phase, position, id_competition_future, id_conference, groupe) " +
                "VALUES (@idl, @type, @ordre_phase, @position, @future, @conference, @groupe)", Valeurs(promotion));
        }

        public static void Update(CompetitionRelegationPromotion promotion)
        {
            // Rewrites every column of the row with that id. An id matching no row changes
            // nothing, and nothing is inserted.
            Requete.Modifier("UPDATE STA_competition_relegation_promotion SET id_competition=@idl, type=@type, ordre_phase=@ordre_phase, position=@position, " +
                "id_competition_future=@future, id_conference=@conference, groupe=@groupe WHERE id=@id", Valeurs(promotion));
        }

        public static void Delete(CompetitionRelegationPromotion promotion)
        {
            Requete.Modifier("DELETE FROM STA_competition_relegation_promotion WHERE id=@id", new { id = promotion.Id });
        }
    }
}
