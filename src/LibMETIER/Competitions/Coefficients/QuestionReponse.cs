namespace LibMETIER.Competitions.Coefficients
{
    /// <summary>One question of an interview with the answer drawn and the ids its texts refer to.</summary>
    public class QuestionReponse
    {
        /// <summary>Resource key of the question, gender suffix included.</summary>
        public string id_question { get; set; } = string.Empty;
        /// <summary>Resource key of the answer.</summary>
        public string id_reponse { get; set; } = string.Empty;
        public int info1 { get; set; }
        public int info2 { get; set; }
        public int info3 { get; set; }
        public int info4 { get; set; }
    }
}
