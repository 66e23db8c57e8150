/*
 * Persists coaches' press interviews with their ordered questions and answers, and reads back the
 * interviews of a championship over a date range. Storing runs inside one transaction. An existing
 * interview is replaced and its questions are deleted, then every question is rewritten with its
 * position. Reading loads the interviews first, then all their questions in one query, and groups
 * them by interview id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LibMETIER.Competitions.Coefficients;
using LibMETIER.Journal;

namespace LibDAO.Journals
{
    /// <summary>
    /// Press interviews of the coaches (table DYN_interview; date in seconds) and their questions and answers in order
    /// (table DYN_interview_question).
    /// </summary>
    public class Interview_DAO
    {
        /// <summary>Stores the interview with its questions (a new one gets the id of its row); false when it could not be stored.</summary>
        public static bool persisterInterview(Interview interview)
        {
            // Any exception, including one from the transaction, is logged and turned into a false
            // return, so callers must check the result.
            try
            {
                Requete.EnTransaction(connexion =>
                {
                    // Null type or title strings are stored as empty strings. The same object
                    // serves for the replace, the question delete (through @id) and the insert.
                    var parametres = new
                    {
                        id = interview.id,
                        date = interview.date,
                        match = interview.id_match,
                        coach = interview.id_coach,
                        type = interview.type_interview ?? string.Empty,
                        titre = interview.id_titre_interview ?? string.Empty,
                        info1 = interview.info1,
                        info2 = interview.info2,
                        info3 = interview.info3,
                        info4 = interview.info4
                    };
                    if (interview.id > 0)
                    {
                        // INSERT OR REPLACE keeps the known id and overwrites its row. The old
                        // questions are deleted next, so the rewrite below leaves no stale
                        // answers. Example: a 5-question interview saved again with 3 questions
                        // ends with exactly 3 rows.
                        Requete.Modifier("INSERT OR REPLACE INTO DYN_interview (id, date, id_match, id_coach, type_interview, id_titre_interview, info1, info2, info3, info4) " +
                            "VALUES (@id, @date, @match, @coach, @type, @titre, @info1, @info2, @info3, @info4)", parametres, connexion);
                        Requete.Modifier("DELETE FROM DYN_interview_question WHERE id_interview=@id", parametres, connexion);
                    }
                    else
                    {
                        // A new interview gets the database id. This must happen before the loop,
                        // because each question row refers to it.
                        interview.id = Requete.Inserer("INSERT INTO DYN_interview (date, id_match, id_coach, type_interview, id_titre_interview, info1, info2, info3, info4) " +
                            "VALUES (@date, @match, @coach, @type, @titre, @info1, @info2, @info3, @info4)", parametres, connexion);
                    }
                    // The list index becomes ordre, which the reading query sorts on. The
                    // questions therefore come back in the same order: the first question gets
                    // ordre 0.
                    for (int i = 0; i < interview.questions.Count; i++)
                    {
                        QuestionReponse q = interview.questions[i];
                        Requete.Modifier("INSERT INTO DYN_interview_question (id_interview, ordre, id_question, id_reponse, info1, info2, info3, info4) " +
                            "VALUES (@interview, @ordre, @question, @reponse, @info1, @info2, @info3, @info4)", new
                            {
                                interview = interview.id,
                                ordre = i,
                                question = q.id_question ?? string.Empty,
                                reponse = q.id_reponse ?? string.Empty,
                                info1 = q.info1,
                                info2 = q.info2,
                                info3 = q.info3,
                                info4 = q.info4
                            }, connexion);
                    }
                });
                return true;
            }
            catch (Exception e)
            {
                LibTRANSVERSE.Helper.Monitoring.Exception(e, "Interview_DAO > persisterInterview");
                return false;
            }
        }

        /// <summary>Interviews given between the two dates (included) about matches of the championship, oldest first, with their questions.</summary>
        public static List<Interview> recupererInterviewChampionnatEntreDeuxDates(DateTime dateDeDepart, DateTime dateDeFin, int id_championnat)
        {
            // The join with the calendar keeps only interviews whose match belongs to the
            // championship. Both date bounds are inclusive. The stored date is in seconds and is
            // turned back into a date when read.
            List<Interview> interviews = Requete.Lire("SELECT i.* FROM DYN_interview i INNER JOIN DYN_calendrier c ON c.match_id=i.id_match " +
                "WHERE c.competition_id=@championnat AND i.date>=@debut AND i.date<=@fin ORDER BY i.date, i.id",
                new { championnat = id_championnat, debut = dateDeDepart, fin = dateDeFin }, r => new Interview
                {
                    id = Convert.ToInt32(r["id"]),
                    date = LibMETIER.Dates.DateMetier.RechercherDateDepuisSecondes(Convert.ToInt32(r["date"])),
                    id_match = Convert.ToInt32(r["id_match"]),
                    id_coach = Convert.ToInt32(r["id_coach"]),
                    type_interview = Convert.ToString(r["type_interview"]),
                    id_titre_interview = Convert.ToString(r["id_titre_interview"]),
                    info1 = Convert.ToInt32(r["info1"]),
                    info2 = Convert.ToInt32(r["info2"]),
                    info3 = Convert.ToInt32(r["info3"]),
                    info4 = Convert.ToInt32(r["info4"])
                });
            // With no interviews there is nothing to attach, so the question query is skipped.
            if (interviews.Count == 0)
                return interviews;
            // A single query fetches the questions of all the interviews. ToLookup groups them by
            // interview id and keeps the ordre order inside each group.
            ILookup<int, Tuple<int, QuestionReponse>> questions = Requete.Lire("SELECT * FROM DYN_interview_question WHERE id_interview IN (@ids) ORDER BY id_interview, ordre",
                new { ids = interviews.Select(i => i.id).ToList() }, r => Tuple.Create(Convert.ToInt32(r["id_interview"]), new QuestionReponse
                {
                    id_question = Convert.ToString(r["id_question"]),
                    id_reponse = Convert.ToString(r["id_reponse"]),
                    info1 = Convert.ToInt32(r["info1"]),
                    info2 = Convert.ToInt32(r["info2"]),
                    info3 = Convert.ToInt32(r["info3"]),
                    info4 = Convert.ToInt32(r["info4"])
                })).ToLookup(t => t.Item1);
            // An interview with no question row gets an empty list, because a lookup returns an
            // empty sequence for a missing key.
            foreach (Interview interview in interviews)
                interview.questions = questions[interview.id].Select(t => t.Item2).ToList();
            return interviews;
        }
    }
}
