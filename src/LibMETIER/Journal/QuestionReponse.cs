namespace LibMETIER.Journal
{
    /// <summary>
    /// A question of an interview and the answer picked: resource keys and four placeholder values
    /// (table DYN_interview_question).
    /// </summary>
    public class QuestionReponse
    {
        public int id_interview { get; set; }
        public string id_question { get; set; }
        public string id_reponse { get; set; }
        public int info1 { get; set; }
        public int info2 { get; set; }
        public int info3 { get; set; }
        public int info4 { get; set; }
    }
}
