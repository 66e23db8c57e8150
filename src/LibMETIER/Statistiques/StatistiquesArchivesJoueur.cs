/*
 * Keeps a player's running totals for one team, competition and phase, either loaded from a table
 * row or built empty and fed one match at a time. AjouterStatistiques adds a StatistiquesJoueur
 * box score, turning its milliseconds of play into whole seconds and keeping the latest match
 * date. The reader constructor maps each total column but not DateDernierMatch, which keeps its
 * default.
 */
using System;
using System.Data.SQLite;

namespace LibMETIER.Statistiques
{
    /// <summary>
    /// A player's totals for one team, competition and phase over past seasons or the current one
    /// (table DYN_statistiques_archives_joueur). TempsDeJeu is added up in seconds.
    /// </summary>
    public class StatistiquesArchivesJoueur
    {
        public int IdJoueur { get; set; }
        public int IdEquipe { get; set; }
        public int IdCompetition { get; set; }
        public byte TypeCompetition { get; set; }
        public int IdPhase { get; set; }
        /// <summary>Date of the last match added.</summary>
        public DateTime DateDernierMatch { get; set; }
        public int NbMatchsJoues { get; set; }
        /// <summary>
        /// Seconds played, summed per match after each match's milliseconds are truncated.
        /// </summary>
        public int SecondesPeriode { get; set; }
        public int PointsTotalPeriode { get; set; }
        public int TirsTentesPeriode { get; set; }
        public int TirsReussisPeriode { get; set; }
        public int TirsA3ptsTentesPeriode { get; set; }
        public int TirsA3ptsReussisPeriode { get; set; }
        public int LFTentesPeriode { get; set; }
        public int LFReussisPeriode { get; set; }
        public int RebondsOffensifsPeriode { get; set; }
        public int RebondsDefensifsPeriode { get; set; }
        public int PassesDecisivesPeriode { get; set; }
        public int InterceptionsPeriode { get; set; }
        public int ContresPeriode { get; set; }
        public int BallesPerduesPeriode { get; set; }
        public int FautesPeriode { get; set; }
        public int FautesProvoqueesPeriode { get; set; }

        /// <summary>
        /// Total rebounds, derived from the two stored parts rather than kept as a column.
        /// </summary>
        public int RebondsPeriodes => RebondsOffensifsPeriode + RebondsDefensifsPeriode;

        /// <summary>
        /// Key of a new archive line. Every total starts at zero and DateDernierMatch at
        /// DateTime.MinValue, so the first added match sets the date.
        /// </summary>
        public StatistiquesArchivesJoueur(int idJoueur, int idEquipe, int idCompetition, byte typeCompetition, int idPhase)
        {
            IdJoueur = idJoueur;
            IdEquipe = idEquipe;
            IdCompetition = idCompetition;
            TypeCompetition = typeCompetition;
            IdPhase = idPhase;
        }

        /// <summary>
        /// Reads one row by column name. Convert.ToInt32 and Convert.ToByte throw on a NULL column,
        /// and type_competition must fit in a byte.
        /// </summary>
        public StatistiquesArchivesJoueur(SQLiteDataReader reader)
        {
            IdJoueur = Convert.ToInt32(reader["id_joueur"]);
            IdEquipe = Convert.ToInt32(reader["id_equipe"]);
            IdCompetition = Convert.ToInt32(reader["id_competition"]);
            TypeCompetition = Convert.ToByte(reader["type_competition"]);
            IdPhase = Convert.ToInt32(reader["id_phase"]);
            NbMatchsJoues = Convert.ToInt32(reader["nb_matchs"]);
            SecondesPeriode = Convert.ToInt32(reader["secondes"]);
            PointsTotalPeriode = Convert.ToInt32(reader["points"]);
            TirsTentesPeriode = Convert.ToInt32(reader["tirs_tentes"]);
            TirsReussisPeriode = Convert.ToInt32(reader["tirs_reussis"]);
            TirsA3ptsTentesPeriode = Convert.ToInt32(reader["trois_pts_tentes"]);
            TirsA3ptsReussisPeriode = Convert.ToInt32(reader["trois_pts_reussis"]);
            LFTentesPeriode = Convert.ToInt32(reader["lf_tentes"]);
            LFReussisPeriode = Convert.ToInt32(reader["lf_reussis"]);
            RebondsOffensifsPeriode = Convert.ToInt32(reader["rebonds_off"]);
            RebondsDefensifsPeriode = Convert.ToInt32(reader["rebonds_def"]);
            PassesDecisivesPeriode = Convert.ToInt32(reader["passes_decisives"]);
            InterceptionsPeriode = Convert.ToInt32(reader["interceptions"]);
            ContresPeriode = Convert.ToInt32(reader["contres"]);
            BallesPerduesPeriode = Convert.ToInt32(reader["balles_perdues"]);
            FautesPeriode = Convert.ToInt32(reader["fautes"]);
            FautesProvoqueesPeriode = Convert.ToInt32(reader["fautes_provoquees"]);
        }

        /// <summary>Adds one match box score played on dateMatch.</summary>
        public void AjouterStatistiques(StatistiquesJoueur stats, DateTime dateMatch)
        {
            // Each call counts one match, so adding the same box score twice counts it twice.
            NbMatchsJoues++;
            // Only a later date replaces the stored one, so matches can be added in any order.
            if (dateMatch > DateDernierMatch)
                DateDernierMatch = dateMatch;
            // Integer division truncates each match separately: 59,999 ms adds 59 seconds. The sum
            // can therefore fall short of the total raw time by up to a second per match.
            SecondesPeriode += stats.TempsDeJeu / 1000;
            PointsTotalPeriode += stats.Points;
            TirsTentesPeriode += stats.TirsTentes;
            TirsReussisPeriode += stats.TirsReussis;
            TirsA3ptsTentesPeriode += stats.TroisPtsTente;
            TirsA3ptsReussisPeriode += stats.TroisPtsReussi;
            LFTentesPeriode += stats.LfTentes;
            LFReussisPeriode += stats.LfReussis;
            RebondsOffensifsPeriode += stats.RebondsOff;
            RebondsDefensifsPeriode += stats.RebondsDef;
            PassesDecisivesPeriode += stats.PassesDecisives;
            InterceptionsPeriode += stats.Interceptions;
            ContresPeriode += stats.Contres;
            BallesPerduesPeriode += stats.BallesPerdues;
            FautesPeriode += stats.Fautes;
            FautesProvoqueesPeriode += stats.FautesProvoquees;
        }
    }
}
