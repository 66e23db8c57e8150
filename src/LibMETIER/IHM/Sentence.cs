using System.Collections.Generic;

namespace LibMETIER.IHM
{
    /// <summary>
    /// A display sentence whose placeholders (#j1, #c1...) become links to game objects.
    /// </summary>
    public class Sentence
    {
        public string Text { get; set; } = string.Empty;
        public List<LinkSentence> Links { get; set; } = new List<LinkSentence>();
    }
}
