/*
 * Writes competition phases to their table and finds a phase's competition. One shared column list
 * drives both the INSERT and the UPDATE. Valeurs builds the matching parameter object for any
 * phase and fills the knockout columns only when the phase is a PhaseElimination. UpdateOrderPhase
 * writes a phase's order on its own.
 */
using LibMETIER.Competitions.Phases;

namespace LibDAO.Competitions.Regles
{
    /// <summary>
    /// Phases of the competitions (STA_competition_phase, one row per phase; the knockout columns are those of PhaseElimination).
    /// </summary>
    public static class Phases_DAO
    {
        /// <summary>
        /// Each name here must also be a property of the object Valeurs returns, because the
        /// parameter names are derived from this list, so a new column needs both. Names are
        /// separated by exactly ", ", which InsertPhase and UpdatePhase rely on. id is left out, so
        /// it is never written.
        /// </summary>
        private const string Colonnes = "id_competition, ordre, type_phase, type_classement, provenance_equipes, type_date_debut, date_debut, ecart_matchs, nombre_matchs, " +
            "nombre_groupes, nombre_equipes_par_groupe, nombre_equipes_total, nombre_equipes_qualifiees_par_groupe, numero_depart_groupes, type_nommage_groupes, " +
            "type_repartition, type_groupe, report_classement, is_active, recompenses_journee_annulees, recompenses_semaine_annulees, recompenses_mois_annulees, " +
            "type_mvp_phase, autorise_selections_nationales, priorite_matchs, nombre_equipes_qualifiees, nombre_matchs_finale, tour_max";

        private static object Valeurs(PhaseCompetition phase)
        {
            // Null for other phase types, so the three knockout columns fall back to 0.
            var elimination = phase as PhaseElimination;
            // Booleans are stored as 1 or 0, and TypeClassement and TypeDateDebut are cast to
            // byte.
            return new
            {
                id = phase.Id, id_competition = phase.IdCompetition, ordre = phase.Ordre, type_phase = phase.Type, type_classement = (byte)phase.TypeClassement,
                provenance_equipes = phase.ProvenanceEquipes, type_date_debut = (byte)phase.TypeDateDebut, date_debut = phase.DateDebut, ecart_matchs = phase.EcartMatchs,
                nombre_matchs = phase.NombreMatchs, nombre_groupes = phase.NombreGroupes, nombre_equipes_par_groupe = phase.NombreEquipesParGroupe,
                nombre_equipes_total = phase.NombreEquipesTotal, nombre_equipes_qualifiees_par_groupe = phase.NombreEquipesQualifieesParGroupe,
                numero_depart_groupes = phase.NumeroDepartGroupes, type_nommage_groupes = phase.TypeNommageGroupes, type_repartition = phase.TypeRepartition,
                type_groupe = phase.TypeGroupe, report_classement = phase.ReportClassementDeLaPhasePrecedente, is_active = phase.IsActive ? 1 : 0,
                recompenses_journee_annulees = phase.RecompensesDeLaJourneeAnnulees ? 1 : 0, recompenses_semaine_annulees = phase.RecompensesDeLaSemaineAnnulees ? 1 : 0,
                recompenses_mois_annulees = phase.RecompensesDuMoisAnnulees ? 1 : 0, type_mvp_phase = phase.TypeMVPPhase,
                autorise_selections_nationales = phase.EstCeQueLaPhaseAuthorizeLesSelectionsNationales ? 1 : 0, priorite_matchs = phase.PrioriteDesMatchs, nombre_equipes_qualifiees = elimination?.NombreEquipesQualifiees ?? 0,
                nombre_matchs_finale = elimination?.NombreMatchsFinale ?? 0, tour_max = elimination?.TourMax ?? 0
            };
        }

        /// <summary>Adds the phase and gives it its new id.</summary>
        public static void InsertPhase(PhaseCompetition phase)
        {
            // The value list is the column list with "@" before each name: "id_competition, ordre"
            // becomes "@id_competition, @ordre".
            phase.Id = Requete.Inserer("INSERT INTO STA_competition_phase (" + Colonnes + ") VALUES (@" + Colonnes.Replace(", ", ", @") + ")", Valeurs(phase));
        }

        public static void UpdatePhase(PhaseCompetition phase)
        {
            // Builds "column=@column" pairs from the same list, for example "ordre=@ordre". The
            // WHERE clause binds the id property, which is not among the columns.
            string set = string.Join(", ", System.Array.ConvertAll(Colonnes.Split(new[] { ", " }, System.StringSplitOptions.None), c => c + "=@" + c));
            Requete.Modifier("UPDATE STA_competition_phase SET " + set + " WHERE id=@id", Valeurs(phase));
        }

        public static void DeletePhase(PhaseCompetition phase)
        {
            // Removes only this row. The ordre values of the remaining phases stay as stored.
            Requete.Modifier("DELETE FROM STA_competition_phase WHERE id=@id", new { id = phase.Id });
        }

        /// <summary>Writes the phase's place in the order of its competition's phases.</summary>
        public static void UpdateOrderPhase(PhaseCompetition phase)
        {
            Requete.Modifier("UPDATE STA_competition_phase SET ordre=@ordre WHERE id=@id", new { ordre = phase.Ordre, id = phase.Id });
        }

        /// <summary>Competition of the phase, 0 when the phase does not exist.</summary>
        public static int RechercherIdCompetitionDepuisIdPhase(int id_phase)
        {
            return Requete.Entier("SELECT id_competition FROM STA_competition_phase WHERE id=@id", new { id = id_phase });
        }
    }
}
