using System.Collections.Generic;

namespace LibCONSTANTES
{
    /// <summary>
    /// Shape of the after-match coach interviews, per interview type (the type names the resource keys
    /// INTERVIEW_&lt;type&gt;_QUESTION&lt;n&gt;[_REPONSE&lt;m&gt;]).
    /// </summary>
    public static class Interviews_CONSTANTES
    {
        /// <summary>Number of questions asked in one interview of each type.</summary>
        public static readonly Dictionary<string, int> NB_QUESTION_INTERVIEW = new Dictionary<string, int>
        {
            { "VICTOIRE", 3 },
            { "DEFAITE", 3 }
        };

        /// <summary>For each type, the number of possible answers of each question it can draw (-1: unknown).</summary>
        public static readonly Dictionary<string, int[]> NB_REPONSE_QUESTION_TYPE_INTERVIEW = new Dictionary<string, int[]>
        {
            { "VICTOIRE", new[] { 3, 3, 3, 3 } },
            { "DEFAITE", new[] { 3, 3, 3, 3 } }
        };
    }
}
