/*
 * Reads how a competition's teams are split into conferences and divisions. Each team row in
 * DYN_conference_equipe points at a division, and the division points at its conference.
 * EquipesConference joins the two so team queries can filter or group by conference. Conference
 * and division rows come from their own tables through LireConference and LireDivision. No method
 * here writes.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Linq;
using LibMETIER.Competitions.Clubs;
using LibMETIER.Equipes;

namespace LibDAO.Competitions.Clubs
{
    /// <summary>
    /// Conferences (DYN_conference_championnat), their divisions (DYN_division_championnat) and the division of each team
    /// (DYN_conference_equipe: id_equipe, id_competition, division).
    /// </summary>
    public static class ConferenceChampionnat_DAO
    {
        /// <summary>
        /// ce.division holds a division id, as the join shows. The trailing space lets each caller
        /// append its WHERE clause directly.
        /// </summary>
        private const string EquipesConference = "SELECT ce.id_equipe, ce.id_competition, ce.division, d.id_conference FROM DYN_conference_equipe ce " +
            "JOIN DYN_division_championnat d ON d.id=ce.division ";

        /// <summary>
        /// has_playoffs goes through Convert.ToBoolean, so any non-zero stored value reads as true.
        /// </summary>
        private static ConferenceChampionnat LireConference(SQLiteDataReader r)
        {
            return new ConferenceChampionnat
            {
                Id = Convert.ToInt32(r["id"]),
                IdCompetition = Convert.ToInt32(r["id_competition"]),
                Nom = Convert.ToString(r["nom"]),
                HasPlayoffs = Convert.ToBoolean(r["has_playoffs"]),
                NombreEquipesPlayoffs = Convert.ToByte(r["nombre_equipes_playoffs"])
            };
        }

        private static DivisionChampionnat LireDivision(SQLiteDataReader r)
        {
            return new DivisionChampionnat { Id = Convert.ToInt32(r["id"]), IdConference = Convert.ToInt32(r["id_conference"]), Nom = Convert.ToString(r["nom"]) };
        }

        public static List<ConferenceChampionnat> getConferences(int id_competition)
        {
            return Requete.Lire("SELECT * FROM DYN_conference_championnat WHERE id_competition=@idl ORDER BY id", new { idl = id_competition }, LireConference);
        }

        public static ConferenceChampionnat RechercherConferenceParId(int conference_id)
        {
            return Requete.Premier("SELECT * FROM DYN_conference_championnat WHERE id=@id", new { id = conference_id }, LireConference);
        }

        public static DivisionChampionnat RechercherDivisionParId(int division_id)
        {
            return Requete.Premier("SELECT * FROM DYN_division_championnat WHERE id=@id", new { id = division_id }, LireDivision);
        }

        public static List<DivisionChampionnat> RechercherLesDivisionsDuChampionnat(int id_competition)
        {
            // A division has no competition column, so it is linked to the competition through its
            // conference.
            return Requete.Lire("SELECT d.* FROM DYN_division_championnat d JOIN DYN_conference_championnat c ON c.id=d.id_conference WHERE c.id_competition=@idl ORDER BY d.id",
                new { idl = id_competition }, LireDivision);
        }

        public static List<DivisionChampionnat> RechercherLesDivisionsDuChampionnatParConference(int id_competition, int id_conference)
        {
            return Requete.Lire("SELECT d.* FROM DYN_division_championnat d JOIN DYN_conference_championnat c ON c.id=d.id_conference WHERE c.id_competition=@idl AND d.id_conference=@conf ORDER BY d.id",
                new { idl = id_competition, conf = id_conference }, LireDivision);
        }

        public static List<int> RechercherEquipesParConferences(int id_conference, int id_competition)
        {
            // A team appears in a conference through the division it is assigned to, never
            // directly.
            return Requete.Lire(EquipesConference + "WHERE ce.id_competition=@idl AND d.id_conference=@conf ORDER BY ce.id_equipe",
                new { idl = id_competition, conf = id_conference }, r => Convert.ToInt32(r["id_equipe"]));
        }

        /// <summary>Team ids of each conference of the competition, by conference id.</summary>
        public static Dictionary<int, int[]> RechercherToutesLesEquipesParConference(int id_competition)
        {
            // Rows (conf 1, team 3), (conf 2, team 5) and (conf 1, team 7) give {1: [3, 7], 2:
            // [5]}. Each array is in ascending team order, and a conference with no teams has no
            // key.
            return Requete.Lire(EquipesConference + "WHERE ce.id_competition=@idl ORDER BY ce.id_equipe", new { idl = id_competition },
                    r => Tuple.Create(Convert.ToInt32(r["id_conference"]), Convert.ToInt32(r["id_equipe"])))
                .GroupBy(u => u.Item1).ToDictionary(g => g.Key, g => g.Select(u => u.Item2).ToArray());
        }

        /// <summary>Conference of the team, 0 when it has none.</summary>
        public static int getConferenceByEquipe(int idt)
        {
            // The Replace works only while its text matches the column list in EquipesConference
            // exactly; otherwise the query keeps the full list. LIMIT 1 keeps one row when a team
            // is in several competitions.
            return Requete.Entier(EquipesConference.Replace("ce.id_equipe, ce.id_competition, ce.division, d.id_conference", "d.id_conference") + "WHERE ce.id_equipe=@idt LIMIT 1", new { idt });
        }

        public static List<EquipeDivision> RechercherEquipesDeLaDivision(int id_competition, byte division)
        {
            // Filters on the raw division column of DYN_conference_equipe, without the division
            // join.
            return Requete.Lire("SELECT * FROM DYN_conference_equipe WHERE id_competition=@idl AND division=@division ORDER BY id_equipe",
                new { idl = id_competition, division }, r => new EquipeDivision(r));
        }

        public static EquipeDivision RechercherLaDivisionDuChampionnatParEquipe(int id_competition, int id_equipe)
        {
            // Returns the team's row for this competition only. A team can have rows in other
            // competitions too.
            return Requete.Premier("SELECT * FROM DYN_conference_equipe WHERE id_competition=@idl AND id_equipe=@idt", new { idl = id_competition, idt = id_equipe }, r => new EquipeDivision(r));
        }

        /// <summary>Number of teams of the competition's largest conference.</summary>
        public static int RechercherLeNombreDEquipesDeLaPlusGrosseConference(int id_competition)
        {
            // Counts teams per conference, then keeps the largest count. Conferences of 15 and 14
            // teams give 15.
            return Requete.Entier("SELECT MAX(n) FROM (SELECT COUNT(*) AS n FROM DYN_conference_equipe ce JOIN DYN_division_championnat d ON d.id=ce.division " +
                "WHERE ce.id_competition=@idl GROUP BY d.id_conference)", new { idl = id_competition });
        }
    }
}
