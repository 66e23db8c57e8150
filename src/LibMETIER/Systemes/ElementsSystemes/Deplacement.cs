namespace LibMETIER.Systemes.ElementsSystemes
{
    /// <summary>
    /// A move of a player to a spot of the court.
    /// </summary>
    public class Deplacement : ElementSysteme
    {
        public override string Type => "deplacement";

        public Deplacement(Position cible)
            : base(cible)
        {
        }
    }
}
