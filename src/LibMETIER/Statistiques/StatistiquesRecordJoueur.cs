using System;
using System.Data.SQLite;

namespace LibMETIER.Statistiques
{
    /// <summary>
    /// A single-match record held by a player (tables DYN_records_equipe / DYN_records_competition):
    /// the value reached for one TypeRecord, where and against whom.
    /// </summary>
    [Serializable]
    public class StatistiquesRecordJoueur
    {
        public int IdJoueur { get; set; }
        public int IdEquipe { get; set; }
        public int IdCompetition { get; set; }
        public int IdPhase { get; set; }
        public byte TypeRecord { get; set; }
        public int Valeur { get; set; }
        /// <summary>Opponent id; negative when the record holder's team played at home.</summary>
        public int IdEquipeContre { get; set; }
        public DateTime Date { get; set; }

        /// <summary>Empty record, for deserialising mail payloads.</summary>
        public StatistiquesRecordJoueur()
        {
        }

        /// <summary>Record taken from a match box score.</summary>
        public StatistiquesRecordJoueur(StatistiquesJoueur stats, DateTime date, int idEquipeContre, byte typeRecord, int valeur)
            : this(stats.IdJoueur, stats.IdCompetition, stats.IdPhase, typeRecord, valeur, stats.IdEquipe, idEquipeContre, date)
        {
        }

        public StatistiquesRecordJoueur(int idJoueur, int idCompetition, int idPhase, byte typeRecord, int valeur, int idEquipe, int idEquipeContre, DateTime date)
        {
            IdJoueur = idJoueur;
            IdCompetition = idCompetition;
            IdPhase = idPhase;
            TypeRecord = typeRecord;
            Valeur = valeur;
            IdEquipe = idEquipe;
            IdEquipeContre = idEquipeContre;
            Date = date;
        }

        public StatistiquesRecordJoueur(SQLiteDataReader reader)
        {
            IdJoueur = Convert.ToInt32(reader["id_joueur"]);
            IdEquipe = Convert.ToInt32(reader["id_equipe"]);
            IdCompetition = Convert.ToInt32(reader["id_competition"]);
            IdPhase = Convert.ToInt32(reader["id_phase"]);
            TypeRecord = Convert.ToByte(reader["type_record"]);
            Valeur = Convert.ToInt32(reader["valeur"]);
            IdEquipeContre = Convert.ToInt32(reader["id_equipe_contre"]);
            Date = LibMETIER.Dates.DateMetier.RechercherDateDepuisSecondes(Convert.ToInt32(reader["date"]));
        }
    }
}
