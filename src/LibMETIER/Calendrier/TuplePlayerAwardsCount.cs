using System;

namespace LibMETIER.Calendrier
{
    /// <summary>
    /// How many times a player (Item1) won an award type (Item2): Item3.
    /// </summary>
    public class TuplePlayerAwardsCount : Tuple<int, byte, int>
    {
        public TuplePlayerAwardsCount(int idJoueur, byte recompense, int nombre) : base(idJoueur, recompense, nombre)
        {
        }
    }
}
