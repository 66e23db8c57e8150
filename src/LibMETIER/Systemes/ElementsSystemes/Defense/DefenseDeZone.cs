namespace LibMETIER.Systemes.ElementsSystemes.Defense
{
    /// <summary>
    /// Spots of the five defenders in a 2-3 zone, indexed by position minus one (guard to centre).
    /// </summary>
    public static class DefenseDeZone
    {
        private static readonly Position[] Positions =
        {
            new Position(-1.8f, 5.5f),
            new Position(1.8f, 5.5f),
            new Position(-3.5f, 2.0f),
            new Position(3.5f, 2.0f),
            new Position(0f, 1.5f)
        };

        public static Position GetWantedPosition(int index)
        {
            Position p = Positions[System.Math.Max(0, System.Math.Min(Positions.Length - 1, index))];
            return new Position(p.X, p.Y);
        }
    }
}
