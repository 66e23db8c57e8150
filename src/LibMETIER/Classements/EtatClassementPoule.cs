namespace LibMETIER.Classements
{
    /// <summary>Position and points of a team after one matchday of a group.</summary>
    public class EtatClassementPoule
    {
        public EtatClassementPoule(short journee, byte position, short points)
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
