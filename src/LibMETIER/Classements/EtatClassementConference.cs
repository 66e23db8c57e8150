namespace LibMETIER.Classements
{
    /// <summary>Conference and division positions and points of a team after one matchday.</summary>
    public class EtatClassementConference
    {
        public EtatClassementConference(short journee, byte position, short positionDivision, short points)
        {
            Journee = journee;
            Position = position;
            PositionDivision = positionDivision;
            Points = points;
        }

        public short Journee { get; set; }
        public byte Position { get; set; }
        public short PositionDivision { get; set; }
        public short Points { get; set; }
    }
}
