/*
 * Holds one team's box-score totals for one match, taken from a query row that already carries the
 * sums, so the class does no adding itself; the constructor maps each column to its property by
 * name.
 */
using System;
using System.Data.SQLite;

namespace LibMETIER.Equipes
{
    /// <summary>
    /// A team's box-score totals in one match, summed from its players' lines of DYN_statistiques_joueur.
    /// </summary>
    public class StatistiquesEquipe
    {
        public int IdMatch { get; set; }
        public int IdEquipe { get; set; }
        public int Points { get; set; }
        public int TirsTentes { get; set; }
        public int TirsReussis { get; set; }
        public int TroisPtsTente { get; set; }
        public int TroisPtsReussi { get; set; }
        public int LfTentes { get; set; }
        public int LfReussis { get; set; }
        /// <summary>
        /// There is no total rebounds field: the total is RebondsOff + RebondsDef.
        /// </summary>
        public int RebondsOff { get; set; }
        public int RebondsDef { get; set; }
        public int PassesDecisives { get; set; }
        public int Interceptions { get; set; }
        public int Contres { get; set; }
        public int BallesPerdues { get; set; }
        public int Fautes { get; set; }

        /// <summary>Reads a row of sums grouped by match and team (columns named like DYN_statistiques_joueur).</summary>
        public StatistiquesEquipe(SQLiteDataReader reader)
        {
            // Every column must be present and non-NULL: a NULL sum arrives as DBNull, on which
            // Convert.ToInt32 throws, as it does for a sum outside the int range.
            IdMatch = Convert.ToInt32(reader["id_match"]);
            IdEquipe = Convert.ToInt32(reader["id_equipe"]);
            Points = Convert.ToInt32(reader["points"]);
            TirsTentes = Convert.ToInt32(reader["tirs_tentes"]);
            TirsReussis = Convert.ToInt32(reader["tirs_reussis"]);
            // The singular property names map to the plural columns trois_pts_tentes and
            // trois_pts_reussis.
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
            // Fautes is read like the other counters, though RecordsEquipe keeps no record list
            // for it.
            Fautes = Convert.ToInt32(reader["fautes"]);
        }
    }
}
