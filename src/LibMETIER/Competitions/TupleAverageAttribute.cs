using System;

namespace LibMETIER.Competitions
{
    /// <summary>An attribute number (Item1) with the players' average of it (Item2).</summary>
    public class TupleAverageAttribute : Tuple<byte, double>
    {
        public TupleAverageAttribute(byte attribut, double moyenne) : base(attribut, moyenne)
        {
        }
    }
}
