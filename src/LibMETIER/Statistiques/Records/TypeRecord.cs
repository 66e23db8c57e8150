/*
 * Numbers the statistics a single-match record can be kept for. These byte values are what
 * StatistiquesRecordJoueur.TypeRecord stores and reads back from the record tables.
 */
namespace LibMETIER.Statistiques.Records
{
    /// <summary>
    /// Kinds of single-match records (StatistiquesRecordJoueur.TypeRecord).
    /// </summary>
    public enum TypeRecord : byte
    {
        /// <summary>
        /// Time played in the match.
        /// </summary>
        Temps = 0,
        Points = 1,
        TirsTentes = 2,
        TirsReussis = 3,
        Trois_Points_Tentes = 4,
        Trois_Points_Reussis = 5,
        Rebonds = 6,
        RebondsOff = 7,
        RebondsDef = 8,
        LF_Tentes = 9,
        LF_Reussis = 10,
        PassesDecisives = 11,
        Interceptions = 12,
        Contres = 13,
        BallesPerdues = 14,
        EVAL = 15
    }
}
