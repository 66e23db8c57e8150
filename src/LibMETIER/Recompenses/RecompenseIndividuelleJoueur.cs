using System;
using System.Data.SQLite;
using LibMETIER.Calendrier;

namespace LibMETIER.Recompenses
{
    /// <summary>
    /// An award won by a player (table DYN_recompense_joueur).
    /// </summary>
    public class RecompenseIndividuelleJoueur : RecompenseIndividuelle
    {
        public int Id_joueur { get; set; }

        /// <summary>Award from a (player, type, conference, group) tuple.</summary>
        public RecompenseIndividuelleJoueur(TupleIndivAwardPlayer award, int id_competition, int id_equipe, int annee, int mois, byte journee, byte periodicite, int idPhase)
            : base(id_competition, id_equipe, award.Item2, award.Item3, award.Item4, annee, mois, journee, periodicite, idPhase)
        {
            Id_joueur = award.Item1;
        }

        public RecompenseIndividuelleJoueur(SQLiteDataReader reader)
            : base(reader)
        {
            Id_joueur = Convert.ToInt32(reader["id_joueur"]);
        }
    }
}
