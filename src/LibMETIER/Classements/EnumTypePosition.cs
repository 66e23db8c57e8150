namespace LibMETIER.Classements
{
    /// <summary>
    /// Kind of position a qualification rule or a bracket reads in the origin phase: like GAMEPLAY.CLASSEMENTS, 0 is
    /// the rank in the whole sorted table, 2 in the conference, 1 the stored position of the phase's own standings
    /// (table, group or conference, as the generated brackets use).
    /// </summary>
    public enum EnumTypePosition : byte
    {
        CLASSIQUEAUTRE = 0,
        CLASSIQUE = 1,
        CLASSIQUECONFERENCE = 2,
        GAGNANT = 3,
        FINALISTE = 4,
        DEMIFINALISTE = 5,
        QUARTFINALISTE = 6,
        HUITIEMEFINALISTE = 7
    }
}
