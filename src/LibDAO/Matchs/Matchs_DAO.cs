/*
 * Stores and reads match results with their quarter-by-quarter scores. The private reader builds a
 * result without quarter scores. Only the single-match lookup fills them, from a second query.
 * Storing replaces the result row, then deletes and rewrites the match's quarter rows.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Linq;
using LibMETIER.Calendrier;
using LibMETIER.Matchs;

namespace LibDAO.Matchs
{
    /// <summary>
    /// Match results (DYN_resultat: id_match, home_score, away_score, homme_match, avance_max_home, avance_max_away)
    /// and their quarter scores (DYN_resultat_qt: id_match, quart_temps, score_home, score_away).
    /// </summary>
    public static class Matchs_DAO
    {
        /// <summary>
        /// The quarter scores are passed as null here. Callers that need them must load them
        /// separately, as RechercherResultatCompletMatch does.
        /// </summary>
        private static ResultatMatch Lire(SQLiteDataReader r)
        {
            return new ResultatMatch(Convert.ToInt32(r["id_match"]), Convert.ToInt16(r["home_score"]), Convert.ToInt16(r["away_score"]),
                Convert.ToInt32(r["homme_match"]), Convert.ToInt16(r["avance_max_home"]), Convert.ToInt16(r["avance_max_away"]), null);
        }

        /// <summary>Stores the result of a match, replacing an earlier one.</summary>
        public static void InsererResultat(ResultatMatch resultat)
        {
            // INSERT OR REPLACE lets a match's result be stored again without first checking
            // whether a row exists.
            Requete.Modifier("INSERT OR REPLACE INTO DYN_resultat (id_match, home_score, away_score, homme_match, avance_max_home, avance_max_away) " +
                "VALUES (@id, @home, @away, @homme, @avance_home, @avance_away)",
                new { id = resultat.IdMatch, home = resultat.ScoreHome, away = resultat.ScoreAway, homme = resultat.HommeDuMatch, avance_home = resultat.AvanceMaxHome, avance_away = resultat.AvanceMaxAway });
            // The old quarter rows are deleted before the new ones are inserted. Without this,
            // storing a result again would add a second set of rows, for example eight quarters
            // instead of four.
            Requete.Modifier("DELETE FROM DYN_resultat_qt WHERE id_match=@id", new { id = resultat.IdMatch });
            foreach (ScoreQT qt in resultat.ScoresQT)
                Requete.Modifier("INSERT INTO DYN_resultat_qt (id_match, quart_temps, score_home, score_away) VALUES (@id, @qt, @home, @away)",
                    new { id = resultat.IdMatch, qt = qt.QuartTemps, home = qt.ScoreHome, away = qt.ScoreAway });
        }

        private static List<ScoreQT> LireQuartsTemps(int id_match)
        {
            return Requete.Lire("SELECT * FROM DYN_resultat_qt WHERE id_match=@id ORDER BY quart_temps", new { id = id_match },
                r => new ScoreQT(Convert.ToByte(r["quart_temps"]), Convert.ToInt16(r["score_home"]), Convert.ToInt16(r["score_away"])));
        }

        /// <summary>{home score, away score}; {0, 0} when the match has no result.</summary>
        public static int[] RechercherResultatMatch(int id_match)
        {
            // With no result row, Premier's null is replaced by new int[2], which gives {0, 0}.
            // Callers therefore cannot tell a missing result from a 0–0 score.
            return Requete.Premier("SELECT home_score, away_score FROM DYN_resultat WHERE id_match=@id", new { id = id_match },
                r => new[] { Convert.ToInt32(r["home_score"]), Convert.ToInt32(r["away_score"]) }) ?? new int[2];
        }

        /// <summary>The result of a match, null when it has none.</summary>
        public static ResultatMatch RechercherResultatCompletMatch(int id_match)
        {
            // The quarter query runs only when a result exists, so a match without a result
            // returns null without a second query.
            ResultatMatch resultat = Requete.Premier("SELECT * FROM DYN_resultat WHERE id_match=@id", new { id = id_match }, Lire);
            if (resultat != null)
                resultat.ScoresQT = LireQuartsTemps(id_match);
            return resultat;
        }

        /// <summary>The results of those matches of the list that have one.</summary>
        public static List<ResultatMatch> RechercherResultatCompletMatchs(List<CalendrierMatch> matchs)
        {
            // One query covers every listed match. Matches without a result are simply absent, and
            // the returned results carry no quarter scores because Lire leaves them null.
            return Requete.Lire("SELECT * FROM DYN_resultat WHERE id_match IN (@ids)", new { ids = matchs.Select(u => u.IdMatch).ToList() }, Lire);
        }

        public static int RechercherCountResultat(int id_match)
        {
            // Gives 0 when the match has no stored result.
            return Requete.Entier("SELECT COUNT(*) FROM DYN_resultat WHERE id_match=@id", new { id = id_match });
        }
    }
}
