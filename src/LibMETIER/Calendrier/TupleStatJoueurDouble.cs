using System;

namespace LibMETIER.Calendrier
{
    /// <summary>
    /// A player id (Item1) with one statistic value of his (Item2), e.g. a shooting percentage.
    /// </summary>
    public class TupleStatJoueurDouble : Tuple<int, double>
    {
        public TupleStatJoueurDouble(int idJoueur, double valeur) : base(idJoueur, valeur)
        {
        }
    }
}
