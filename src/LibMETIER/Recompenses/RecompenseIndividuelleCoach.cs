using System;
using System.Data.SQLite;

namespace LibMETIER.Recompenses
{
    /// <summary>
    /// An award won by a coach (table DYN_recompense_coach).
    /// </summary>
    public class RecompenseIndividuelleCoach : RecompenseIndividuelle
    {
        public int Id_Coach { get; set; }

        /// <summary>Award from a (coach, type, conference, group) tuple.</summary>
        public RecompenseIndividuelleCoach(TupleIndivAwardCoach award, int id_competition, int id_equipe, int annee, int mois, byte journee, byte periodicite, int idPhase)
            : base(id_competition, id_equipe, award.Item2, award.Item3, award.Item4, annee, mois, journee, periodicite, idPhase)
        {
            Id_Coach = award.Item1;
        }

        public RecompenseIndividuelleCoach(SQLiteDataReader reader)
            : base(reader)
        {
            Id_Coach = Convert.ToInt32(reader["id_coach"]);
        }
    }
}
