/*
 * Persists each team's season objectives in DYN_objectif, keyed by team and competition, and reads
 * the fixed objective grid of a competition from STA_objectif_competition. Parametres builds one
 * set of named values shared by the insert and the update, so both statements must keep the same
 * placeholder names. Rows are written by InsererUnObjectif or UpdateUnObjectif, read back one at a
 * time or per team, and wiped for every team at once by DeleteTable.
 */
using System;
using System.Collections.Generic;
using LibMETIER.Competitions;
using LibMETIER.Objectifs;

namespace LibDAO.Objectifs
{
    /// <summary>
    /// Season objectives of the teams (table DYN_objectif) and the objectives offered in a competition
    /// (table STA_objectif_competition).
    /// </summary>
    public class Objectif_DAO
    {
        /// <summary>
        /// These names are the placeholders of both InsererUnObjectif and UpdateUnObjectif; equipe
        /// and competition also serve as the key in the update's WHERE.
        /// </summary>
        private static object Parametres(Objectif o)
        {
            return new
            {
                equipe = o.Id_equipe,
                competition = o.IdCompetition,
                dirigeant = o.Objectif_dirigeant,
                ordre = o.OrdrePhaseObjectif,
                competition_objectif = o.IdCompetitionObjectif,
                coach = o.Objectif_coach,
                ordre_coach = o.OrdrePhaseObjectifCoach,
                competition_coach = o.IdCompetitionObjectifCoach,
                poid = o.Poid_competition,
                note = o.Note_satisfaction,
                pre_decale = o.TypeObjectifPreDecale
            };
        }

        public static void InsererUnObjectif(Objectif objectif)
        {
            // INSERT OR REPLACE is SQLite syntax: a row that clashes with a unique or primary key
            // is deleted and the new one written, instead of the insert failing.
            Requete.Modifier("INSERT OR REPLACE INTO DYN_objectif (id_equipe, id_competition, objectif_dirigeant, ordre_phase_objectif, id_competition_objectif, " +
                "objectif_coach, ordre_phase_objectif_coach, id_competition_objectif_coach, poid_competition, note_satisfaction, type_objectif_pre_decale) " +
                "VALUES (@equipe, @competition, @dirigeant, @ordre, @competition_objectif, @coach, @ordre_coach, @competition_coach, @poid, @note, @pre_decale)",
                Parametres(objectif));
        }

        public static void UpdateUnObjectif(Objectif objectif)
        {
            // Changes only an existing row for the team and competition; when there is no such
            // row, nothing is written.
            Requete.Modifier("UPDATE DYN_objectif SET objectif_dirigeant=@dirigeant, ordre_phase_objectif=@ordre, id_competition_objectif=@competition_objectif, " +
                "objectif_coach=@coach, ordre_phase_objectif_coach=@ordre_coach, id_competition_objectif_coach=@competition_coach, poid_competition=@poid, " +
                "note_satisfaction=@note, type_objectif_pre_decale=@pre_decale WHERE id_equipe=@equipe AND id_competition=@competition", Parametres(objectif));
        }

        /// <summary>
        /// Takes the competition before the team, the reverse order of
        /// RechercheObjectifByIdEquipeChamp, so callers must watch the argument order.
        /// </summary>
        public static bool RechercheExistanceObjetObjectif(int id_competition, int id_equipe)
        {
            return Requete.Entier("SELECT COUNT(*) FROM DYN_objectif WHERE id_equipe=@equipe AND id_competition=@competition",
                new { equipe = id_equipe, competition = id_competition }) > 0;
        }

        /// <summary>The team's objective in the competition (null when it has none).</summary>
        public static Objectif RechercheObjectifByIdEquipeChamp(int id_equipe, int id_competition)
        {
            return Requete.Premier("SELECT * FROM DYN_objectif WHERE id_equipe=@equipe AND id_competition=@competition",
                new { equipe = id_equipe, competition = id_competition }, r => new Objectif(r));
        }

        public static List<Objectif> RechercheTousLesObjectifsByEquipe(int id_equipe)
        {
            // Heaviest competition weight first; ties fall back to ascending competition id.
            return Requete.Lire("SELECT * FROM DYN_objectif WHERE id_equipe=@equipe ORDER BY poid_competition DESC, id_competition",
                new { equipe = id_equipe }, r => new Objectif(r));
        }

        /// <summary>Objectives offered in the competition, from the hardest (best budget or renown rank) down.</summary>
        public static List<ObjectifCompetition> RechercherTousLesObjectifsSTADUneCompetition(int id_competition)
        {
            // Sorted by ascending position_budget_ou_renomee; each column is converted to the
            // width the ObjectifCompetition constructor takes.
            return Requete.Lire("SELECT * FROM STA_objectif_competition WHERE id_competition=@competition ORDER BY position_budget_ou_renomee",
                new { competition = id_competition }, r => new ObjectifCompetition(Convert.ToInt32(r["id_competition"]), Convert.ToByte(r["ordre_phase_objectif"]),
                    Convert.ToByte(r["type_objectif"]), Convert.ToInt16(r["position_budget_ou_renomee"]), Convert.ToInt32(r["id_competition_objectif"])));
        }

        /// <summary>Empties the objectives at the end of a season.</summary>
        public static void DeleteTable()
        {
            Requete.Modifier("DELETE FROM DYN_objectif", null);
        }
    }
}
