namespace LibMETIER.Classements
{
    /// <summary>
    /// How the teams of a previous phase are ranked to fill brackets, compared with the phase's TypeClassement
    /// (CLASSEMENT: 1 groups, 2 conferences): PARPOULES reads the conference table, PARTAILLEPOULE the group table.
    /// </summary>
    public enum EnumTypeClassement : byte
    {
        PARPOINTS = 0,
        PARPOULES = 2,
        PARTAILLEPOULE = 1
    }
}
