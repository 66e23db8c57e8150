namespace LibMETIER.Systemes.ElementsSystemes.Attaque
{
    /// <summary>
    /// A drive of the ball handler to the basket.
    /// </summary>
    public class Penetration : ElementSysteme
    {
        public override string Type => "penetration";

        public Penetration(Position cible)
            : base(cible)
        {
        }
    }
}
