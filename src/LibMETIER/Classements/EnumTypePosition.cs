namespace LibMETIER.Classements
{
    /// <summary>Kind of position a qualification rule or a bracket reads in the origin phase.</summary>
    public enum EnumTypePosition : byte
    {
        CLASSIQUE = 0,
        CLASSIQUEAUTRE = 1,
        CLASSIQUECONFERENCE = 2,
        GAGNANT = 3,
        FINALISTE = 4,
        DEMIFINALISTE = 5,
        QUARTFINALISTE = 6,
        HUITIEMEFINALISTE = 7
    }
}
