using System;
using System.Data.SQLite;

namespace LibMETIER.Recompenses
{
    /// <summary>
    /// An individual award of a competition: its type, period (Periodicite: day, week, month,
    /// year...) and, for conference or group awards, where it was given.
    /// </summary>
    public abstract class RecompenseIndividuelle
    {
        public int Id { get; set; }
        public int Id_competition { get; set; }
        public int Id_equipe { get; set; }
        public byte Type_recompense { get; set; }
        public int IdPhase { get; set; }
        public int IdConference { get; set; }
        public int Groupe { get; set; }
        public short Annee { get; set; }
        /// <summary>Month of the award, 255 for a yearly award.</summary>
        public int Mois { get; set; }
        /// <summary>Matchday, or week number for a weekly award.</summary>
        public int Journee { get; set; }
        public byte Periodicite { get; set; }

        protected RecompenseIndividuelle(int id_competition, int id_equipe, byte type_recompense, int idConference, int groupe, int annee, int mois, byte journee, byte periodicite, int idPhase)
        {
            Id_competition = id_competition;
            Id_equipe = id_equipe;
            Type_recompense = type_recompense;
            IdConference = idConference;
            Groupe = groupe;
            Annee = (short)annee;
            Mois = mois;
            Journee = journee;
            Periodicite = periodicite;
            IdPhase = idPhase;
        }

        /// <summary>Reads the columns shared by DYN_recompense_joueur and DYN_recompense_coach.</summary>
        protected RecompenseIndividuelle(SQLiteDataReader reader)
        {
            Id = Convert.ToInt32(reader["id"]);
            Id_competition = Convert.ToInt32(reader["id_competition"]);
            Id_equipe = Convert.ToInt32(reader["id_equipe"]);
            Type_recompense = Convert.ToByte(reader["type_recompense"]);
            IdPhase = Convert.ToInt32(reader["id_phase"]);
            IdConference = Convert.ToInt32(reader["id_conference"]);
            Groupe = Convert.ToInt32(reader["groupe"]);
            Annee = Convert.ToInt16(reader["annee"]);
            Mois = Convert.ToInt32(reader["mois"]);
            Journee = Convert.ToInt32(reader["journee"]);
            Periodicite = Convert.ToByte(reader["periodicite"]);
        }
    }
}
