using LibMETIER.Matchs;

namespace LibMETIER.Calendrier
{
    /// <summary>
    /// A fixture with its result; Result is null while the match has not been played.
    /// </summary>
    public class TupleGameAndResult
    {
        public CalendrierMatch Game { get; set; }
        public ResultatMatch Result { get; set; }

        public TupleGameAndResult(CalendrierMatch game, ResultatMatch result)
        {
            Game = game;
            Result = result;
        }
    }
}
