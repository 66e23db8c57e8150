/*
 * Holds one player's box score for one match, either set field by field or read from a table row.
 * From it derive total rebounds, an efficiency value and shooting percentages.
 * StatistiquesArchivesJoueur adds these fields into running totals, and StatistiquesMoyennes
 * copies them into a line that can be summed and averaged.
 */
using System;
using System.Data.SQLite;

namespace LibMETIER.Statistiques
{
    /// <summary>
    /// A player's box score in one match (table DYN_statistiques_joueur). TempsDeJeu is in milliseconds.
    /// </summary>
    public class StatistiquesJoueur
    {
        public int IdJoueur { get; set; }
        public int IdEquipe { get; set; }
        public int IdMatch { get; set; }
        public int IdCompetition { get; set; }
        public int IdPhase { get; set; }
        public byte TypeCompetition { get; set; }
        /// <summary>1 when the player started the match.</summary>
        public byte CinqMajeur { get; set; }
        /// <summary>
        /// Milliseconds: divided by 1000 for the archive totals and by 60000 for the minutes in
        /// averages.
        /// </summary>
        public int TempsDeJeu { get; set; }
        public int Points { get; set; }
        public int TirsTentes { get; set; }
        public int TirsReussis { get; set; }
        public int TroisPtsTente { get; set; }
        public int TroisPtsReussi { get; set; }
        public int LfTentes { get; set; }
        public int LfReussis { get; set; }
        public int RebondsOff { get; set; }
        public int RebondsDef { get; set; }
        public int PassesDecisives { get; set; }
        public int Interceptions { get; set; }
        public int Contres { get; set; }
        public int BallesPerdues { get; set; }
        public int Fautes { get; set; }
        public int FautesProvoquees { get; set; }

        /// <summary>
        /// Also feeds Evaluation. For example, 20 points, 8 rebounds, 5 assists, 1 steal, 1 block,
        /// 8 of 15 shots, 3 of 4 free throws and 2 turnovers give 20+8+5+1+1-7-1-2 = 25.
        /// </summary>
        public int Rebonds => RebondsOff + RebondsDef;

        /// <summary>Efficiency: points, rebounds, assists, steals and blocks minus missed shots, missed free throws and turnovers.</summary>
        public int Evaluation => Points + Rebonds + PassesDecisives + Interceptions + Contres
            - (TirsTentes - TirsReussis) - (LfTentes - LfReussis) - BallesPerdues;

        /// <summary>Field-goal percentage (0-100, one decimal).</summary>
        public float _Pourcentage2pts => TirsTentes > 0 ? (float)Math.Round(100.0 * TirsReussis / TirsTentes, 1) : 0f;

        /// <summary>Three-point percentage (0-100, one decimal).</summary>
        public float _Pourcentage3pts => TroisPtsTente > 0 ? (float)Math.Round(100.0 * TroisPtsReussi / TroisPtsTente, 1) : 0f;

        /// <summary>
        /// Empty box score with every figure at zero, for a caller to fill in.
        /// </summary>
        public StatistiquesJoueur()
        {
        }

        /// <summary>
        /// Maps one row of the match table by column name. A NULL column makes Convert throw, and
        /// type_competition and cinq_majeur must fit in a byte.
        /// </summary>
        public StatistiquesJoueur(SQLiteDataReader reader)
        {
            IdJoueur = Convert.ToInt32(reader["id_joueur"]);
            IdEquipe = Convert.ToInt32(reader["id_equipe"]);
            IdMatch = Convert.ToInt32(reader["id_match"]);
            IdCompetition = Convert.ToInt32(reader["id_competition"]);
            IdPhase = Convert.ToInt32(reader["id_phase"]);
            TypeCompetition = Convert.ToByte(reader["type_competition"]);
            CinqMajeur = Convert.ToByte(reader["cinq_majeur"]);
            TempsDeJeu = Convert.ToInt32(reader["temps_de_jeu"]);
            Points = Convert.ToInt32(reader["points"]);
            TirsTentes = Convert.ToInt32(reader["tirs_tentes"]);
            TirsReussis = Convert.ToInt32(reader["tirs_reussis"]);
            TroisPtsTente = Convert.ToInt32(reader["trois_pts_tentes"]);
            TroisPtsReussi = Convert.ToInt32(reader["trois_pts_reussis"]);
            LfTentes = Convert.ToInt32(reader["lf_tentes"]);
            LfReussis = Convert.ToInt32(reader["lf_reussis"]);
            RebondsOff = Convert.ToInt32(reader["rebonds_off"]);
            RebondsDef = Convert.ToInt32(reader["rebonds_def"]);
            PassesDecisives = Convert.ToInt32(reader["passes_decisives"]);
            Interceptions = Convert.ToInt32(reader["interceptions"]);
            Contres = Convert.ToInt32(reader["contres"]);
            BallesPerdues = Convert.ToInt32(reader["balles_perdues"]);
            Fautes = Convert.ToInt32(reader["fautes"]);
            FautesProvoquees = Convert.ToInt32(reader["fautes_provoquees"]);
        }
    }
}
