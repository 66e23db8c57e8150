/*
 * Builds a post-match interview for a coach and saves it. creerInterviewCoach picks the coach's
 * gender suffix, uses the counts in Interviews_CONSTANTES to decide which question indices to ask,
 * and calls traitementQuestionReponses for each. That method loads the localized question, draws a
 * random answer, and resolves up to four identifiers through InterviewUtils_SVC, with
 * recupererIdentifiantVariableInterview as the callback. The title is resolved the same way, and
 * only then is the interview persisted. A missing text, a missing count or an exception makes
 * creerInterviewCoach return false before anything is saved.
 */
#region using

using System;
using LibCONSTANTES;
using LibMETIER.Journal;
using LibSVC;
using LibTRANSVERSE.Helper;
using LibLOCA;
using LibTRANSVERSE;
using LibSVC.Calendriers;
using LibSVC.Competitions;
using LibMETIER.Competitions.Coefficients;
using LibSVC.Persons;
using LibMETIER.Competitions.Nationales;

#endregion

namespace LibDOMAINES.Interviews
{
    class InterviewApresMatchCoach_SVC
    {
        /// <summary>
        /// Resource key of the title text, also stored on the interview as id_titre_interview so
        /// the title can be rebuilt from it.
        /// </summary>
        static string id_titre_interview = "INTERVIEW_COACH_TITRE";

        /// <summary>
        /// Callback that turns a placeholder (a letter plus a number) into an id, using parametres
        /// as [id_coach, id_match] in the order the callers build it. t1 is the coach's team, t2
        /// the other team in the match, k1 the coach, k2 the other team's coach, and c1 the coach's
        /// championship. Any other letter or number returns 0, and so does any exception.
        /// </summary>
        static private int recupererIdentifiantVariableInterview(string lettre, int numero, int[] parametres)
        {
            try
            {
                int valeur = 0;
                
                int id_coach = parametres[0];
                int id_match = parametres[1];

                if (lettre == "t")
                {
                    if (numero == 1)
                    {
                        valeur = Persons_SVC.RechercherEquipeIdCoach(id_coach);
                    }
                    else if (numero == 2)
                    {
                        int equipeId = Persons_SVC.RechercherEquipeIdCoach(id_coach);
                        var match = Calendrier_SVC.RechercherMatchParId(id_match);

                        int away = match.EquipeAway;
                        int home = match.EquipeHome;

                        // The opponent is the side that is not the coach's team. For example, with
                        // home 12, away 7 and coach team 7, this gives 12. If the coach's team is
                        // neither side, the away team is taken.
                        valeur = away == equipeId ? home : away;
                    }
                }
                else if (lettre == "k")
                {
                    if (numero == 1)
                    {
                        valeur = id_coach;
                    }
                    else if (numero == 2)
                    {
                        int equipeId = Persons_SVC.RechercherEquipeIdCoach(id_coach);
                        var match = Calendrier_SVC.RechercherMatchParId(id_match);

                        int away = match.EquipeAway;
                        int home = match.EquipeHome;

                        int equipeAdverseId = away == equipeId ? home : away;

                        // Looks up the opponent's coach through the opposing team id found above.
                        var coachAdverse = Persons_SVC.RechercherCoachIdEquipe(equipeAdverseId);

                        valeur = coachAdverse;
                    }
                }
                else if (lettre == "c")
                {
                    if (numero == 1)
                    {
                        int championnatId = Persons_SVC.RechercherChampionnatCoach(id_coach);
                        valeur = championnatId;
                    }
                }
                return valeur;
            }
            catch
            {
                return 0;
            }
        }

        /// <summary>
        /// Builds one question and its answer for question number indiceQuestion. It returns null
        /// when the localized text or the answer count is missing, or when an exception occurs, and
        /// creerInterviewCoach treats null as failure of the whole interview.
        /// </summary>
        private static QuestionReponse traitementQuestionReponses(string typeInterview, int indiceQuestion, 
                                                                 string sexeCoach, int id_coach, int id_match)
        {
            string nomMethode = MethodInfoHelper.GetCurrentMethod("traitementQuestionReponses").ToString();
            try
            {
                var qr = new QuestionReponse();

                // The unsuffixed key is the base for the answer keys, and the suffixed key names
                // the question text. For example, type T, index 2 and suffix F give
                // INTERVIEW_T_QUESTION2 and INTERVIEW_T_QUESTION2F.
                string idQuestion = String.Format("INTERVIEW_{0}_QUESTION{1}", typeInterview, indiceQuestion);
                string idQuestionComplete = String.Format("{0}{1}", idQuestion, sexeCoach);
                qr.id_question = idQuestionComplete;

                string questionTexte = Localisation.GetStringFromResources(idQuestion + sexeCoach);
                if (questionTexte == null)
                {
                    InterviewUtils_SVC.erreurVariable(idQuestion + sexeCoach, nomMethode);
                    return null;
                }

                // For each interview type, this table holds an array of answer counts indexed by
                // question number, and -1 means no count is defined.
                int nbReponseMax = Interviews_CONSTANTES.NB_REPONSE_QUESTION_TYPE_INTERVIEW[typeInterview][indiceQuestion];
                if (nbReponseMax == -1)
                {
                    Monitoring.Error(String.Format("Le nombre de réponse n'a pas été trouvé pour l'interview de type {0} et pour la question numéro {1}", typeInterview, indiceQuestion), nomMethode);
                    return null;
                }

                // Draws one of nbReponseMax answers under the _REPONSE key. Item1 is joined to the
                // question text below, and Item2 is stored as the answer id.
                var retour = InterviewUtils_SVC.recupererRandomLibelleIdentifiant(idQuestion + "_REPONSE", nbReponseMax, sexeCoach);

                qr.id_reponse = retour.Item2;

                // Question and answer texts are joined with a dot so the placeholders in both are
                // resolved in one pass. The result is read as four values, so the helper's array
                // must hold at least four entries.
                int[] val = InterviewUtils_SVC.recupererIdentifiantVariableTexte(string.Format("{0}.{1}", questionTexte, retour.Item1), new int[] { id_coach, id_match }, recupererIdentifiantVariableInterview);
                qr.info1 = val[0];
                qr.info2 = val[1];
                qr.info3 = val[2];
                qr.info4 = val[3];

                return qr;

            }
            catch(Exception e)
            {
                String err = e.Message;
                Monitoring.Exception(e, nomMethode);
                return null;
            }

        }


        /// <summary>
        /// Returns true only if every chosen question was built, the title text exists and
        /// persistence succeeded.
        /// </summary>
        public static bool creerInterviewCoach(string type_interview, DateTime date, int id_coach, int id_match)
        {
            string nomMethode = MethodInfoHelper.GetCurrentMethod("creerInterviewCoach").ToString();

            try
            {
                // The suffix defaults to M, and only the value 1 from RechercherSexeCoach selects
                // F. It is appended to every question and answer key.
                string sexeCoach = "M";
                byte? sex = (byte)Persons_SVC.RechercherSexeCoach(id_coach);
                if (sex == 1) { sexeCoach = "F"; }

                // Number of questions this interview type should contain, with -1 meaning the type
                // is unknown.
                int nbQuestionEnregistre = Interviews_CONSTANTES.NB_QUESTION_INTERVIEW[type_interview];
                if (nbQuestionEnregistre == -1)
                {
                    return false;
                }

                // Number of questions available for the type, taken as the length of its
                // per-question answer-count array.
                int nbTypeReponse = Interviews_CONSTANTES.NB_REPONSE_QUESTION_TYPE_INTERVIEW[type_interview].Length;
                if(nbTypeReponse == -1)
                {
                    return false;
                }

                var interview = new Interview();
                interview.date = date;
                interview.id_match = id_match;
                interview.id_coach = id_coach;
                interview.type_interview = type_interview;

                // When fewer questions are wanted than exist, the helper chooses which indices to
                // ask. For example, with 5 available and 3 wanted, it gets
                // getTabIntRandomInterview(5, 3).
                if (nbQuestionEnregistre < nbTypeReponse)
                {
                    int[] idQuestion = InterviewUtils_SVC.getTabIntRandomInterview(nbTypeReponse, nbQuestionEnregistre);

                    for (int i = 0; i < idQuestion.Length; i++)
                    {
                        string idQuestionTexte = string.Format("INTERVIEW_{0}_QUESTION{1}", type_interview, idQuestion[i]);
                        string idQuestionComplete = string.Format("{0}{1}", idQuestionTexte, sexeCoach);

                        QuestionReponse question = traitementQuestionReponses(type_interview, idQuestion[i], sexeCoach, id_coach, id_match);

                        // The first question that cannot be built aborts the interview, so a
                        // partial interview is never saved.
                        if (question != null)
                        {
                            interview.questions.Add(question);
                        }
                        else { return false; }
                        
                    }
                }
                else if (nbQuestionEnregistre == nbTypeReponse)
                {
                    // When the counts are equal, every question is asked in index order from 0 to
                    // nbTypeReponse - 1.
                    for (int i = 0; i < nbTypeReponse; i++)
                    {
                        string idQuestionTexte = string.Format("INTERVIEW_{0}_QUESTION{1}", type_interview, i.ToString());
                        string idQuestionComplete = string.Format("{0}{1}", idQuestionTexte, sexeCoach);
                        QuestionReponse question = traitementQuestionReponses(type_interview, i, sexeCoach, id_coach, id_match);
                        if (question != null)
                        {
                            interview.questions.Add(question);
                        }
                        else { return false; }
                    }

                }
                else
                {
                    // Reached when more questions are wanted than the type defines.
                    Monitoring.Error(String.Format("Il n'y a pas assez de question pour remplir l'interview de type {0}.", type_interview), nomMethode);
                    return false;
                }

                string titre = Localisation.GetStringFromResources(id_titre_interview);
                if(titre == null)
                {
                    InterviewUtils_SVC.erreurVariable(id_titre_interview, nomMethode);
                    return false;
                }

                // Title placeholders use the same callback, and the results go on the interview
                // itself rather than on a question.
                int[] vals = InterviewUtils_SVC.recupererIdentifiantVariableTexte(titre, new int[] { id_coach, id_match }, recupererIdentifiantVariableInterview);
                interview.id_titre_interview = id_titre_interview;
                interview.info1 = vals[0];
                interview.info2 = vals[1];
                interview.info3 = vals[2];
                interview.info4 = vals[3];
                

            // The return value is exactly the result of persistence.
            if (Interview_SVC.persisterInterview(interview))
                {
                    return true;
                }
                
                return false;
            }
            catch (Exception e)
            {
                Monitoring.Exception(e, nomMethode);
                return false;
            }
        }
    }

}
