namespace LibMETIER.Classements
{
    /// <summary>How a qualification rule gives its place: to the team at the position, by draw, or to a fixed team.</summary>
    public enum EnumTypeQualification : byte
    {
        POURVU = 0,
        TIRAGEATITRE = 1,
        TIRAGEPOURVU = 2
    }
}
