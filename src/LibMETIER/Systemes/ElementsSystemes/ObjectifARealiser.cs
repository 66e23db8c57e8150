namespace LibMETIER.Systemes.ElementsSystemes
{
    /// <summary>
    /// One step of a play: the player (position 1-5) and the action to perform.
    /// </summary>
    public class ObjectifARealiser
    {
        public int Joueur { get; set; }
        public ElementSysteme ElementDESystemeAAccomplir { get; set; }

        public ObjectifARealiser(int joueur, ElementSysteme element)
        {
            Joueur = joueur;
            ElementDESystemeAAccomplir = element;
        }
    }
}
