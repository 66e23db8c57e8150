/*
 * Stores and reads league news items in DYN_information_championnat. Lire is the one row mapper
 * for every query, turning the stored date from seconds back into a date and NULL info10 into an
 * empty string. The write methods add one item at a time, or delete every item dated before a
 * cutoff, whatever its league.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using LibMETIER.Championnat;
using LibMETIER.Dates;

namespace LibDAO.Competitions
{
    /// <summary>
    /// League news (DYN_information_championnat: id, date in seconds, ligue_id, sujet, type, info1..info9, info10).
    /// </summary>
    public class InformationsChampionnat_DAO
    {
        /// <summary>
        /// The date is read as a number of seconds and converted through DateMetier. info10 is the
        /// only column whose NULL is handled.
        /// </summary>
        private static InformationChampionnat Lire(SQLiteDataReader r)
        {
            return new InformationChampionnat
            {
                Id = Convert.ToInt32(r["id"]),
                Date = DateMetier.RechercherDateDepuisSecondes(Convert.ToInt32(r["date"])),
                LigueId = Convert.ToInt32(r["ligue_id"]),
                Sujet = Convert.ToString(r["sujet"]),
                Type = Convert.ToInt32(r["type"]),
                Info1 = Convert.ToInt32(r["info1"]),
                Info2 = Convert.ToInt32(r["info2"]),
                Info3 = Convert.ToInt32(r["info3"]),
                Info4 = Convert.ToInt32(r["info4"]),
                Info5 = Convert.ToInt32(r["info5"]),
                Info6 = Convert.ToInt32(r["info6"]),
                Info7 = Convert.ToInt32(r["info7"]),
                Info8 = Convert.ToInt32(r["info8"]),
                Info9 = Convert.ToInt32(r["info9"]),
                Info10 = r["info10"] == DBNull.Value ? string.Empty : Convert.ToString(r["info10"])
            };
        }

        public static InformationChampionnat RechercherInformationCompetitionParId(int id)
        {
            return Requete.Premier("SELECT * FROM DYN_information_championnat WHERE id=@id", new { id }, Lire);
        }

        /// <summary>The competition's news, newest first.</summary>
        public static List<InformationChampionnat> RechercherLesInformationsCompetition(int id_competition)
        {
            // Items sharing a date are ordered by id descending, so the one inserted last comes
            // first.
            return Requete.Lire("SELECT * FROM DYN_information_championnat WHERE ligue_id=@id ORDER BY date DESC, id DESC", new { id = id_competition }, Lire);
        }

        public static int RechercherLeNombreDInformationsDeLaCompetition(int id_competition)
        {
            // Counts by the same ligue_id filter as the list above, without loading the rows.
            return Requete.Entier("SELECT COUNT(*) FROM DYN_information_championnat WHERE ligue_id=@id", new { id = id_competition });
        }

        public static void envoyerInformationLigue(DateTime date, int ligue_id, string sujet, int type, int info1, int info2, int info3, int info4,
            int info5, int info6, int info7, int info8, int info9, string info10)
        {
            // A null sujet or info10 is stored as an empty string, so these columns are not
            // written as NULL from here.
            Requete.Modifier("INSERT INTO DYN_information_championnat (date, ligue_id, sujet, type, info1, info2, info3, info4, info5, info6, info7, info8, info9, info10) " +
                "VALUES (@date, @ligue_id, @sujet, @type, @info1, @info2, @info3, @info4, @info5, @info6, @info7, @info8, @info9, @info10)",
                new { date, ligue_id, sujet = sujet ?? string.Empty, type, info1, info2, info3, info4, info5, info6, info7, info8, info9, info10 = info10 ?? string.Empty });
        }

        /// <summary>Deletes the news dated before the given date.</summary>
        public void SupprimerInfosLigue(DateTime date)
        {
            // The comparison is strict, so items dated exactly at the cutoff are kept. The delete
            // applies to every league.
            Requete.Modifier("DELETE FROM DYN_information_championnat WHERE date<@date", new { date });
        }
    }
}
