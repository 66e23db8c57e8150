using System;
using System.Collections.Generic;
using LibMETIER.Competitions.Coefficients;

namespace LibMETIER.Journal
{
    /// <summary>
    /// A press interview of a coach after a match (table DYN_interview): a title resource key with
    /// its four placeholder values, and the questions with the answers picked.
    /// </summary>
    public class Interview
    {
        public int id { get; set; }
        public DateTime date { get; set; }
        public int id_match { get; set; }
        public int id_coach { get; set; }
        public string type_interview { get; set; }
        public string id_titre_interview { get; set; }
        public int info1 { get; set; }
        public int info2 { get; set; }
        public int info3 { get; set; }
        public int info4 { get; set; }
        public List<QuestionReponse> questions { get; set; } = new List<QuestionReponse>();
    }
}
