using System;
using System.Collections.Generic;

namespace LibMETIER.IHM
{
    /// <summary>
    /// A display sentence whose placeholders (#j1, #c1...) become links to game objects.
    /// </summary>
    [Serializable]
    public class Sentence
    {
        public string Text { get; set; } = string.Empty;
        public List<LinkSentence> Links { get; set; } = new List<LinkSentence>();
        /// <summary>Resource key the text was built from (empty when none).</summary>
        public string Key { get; set; } = string.Empty;
        /// <summary>What the sentence is about (a group number, a conference id...), used to sort or group sentences.</summary>
        public object Tag { get; set; }
    }
}
