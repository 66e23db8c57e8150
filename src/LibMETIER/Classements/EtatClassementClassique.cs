namespace LibMETIER.Classements
{
    /// <summary>Position and points of a team after one matchday of a league table.</summary>
    public class EtatClassementClassique
    {
        public EtatClassementClassique(short journee, byte position, short points)
        {
            Journee = journee;
            Position = position;
            Points = points;
        }

        public short Journee { get; set; }
        public byte Position { get; set; }
        public short Points { get; set; }
    }
}
