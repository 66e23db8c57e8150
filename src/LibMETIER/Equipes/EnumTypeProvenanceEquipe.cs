namespace LibMETIER.Equipes
{
    /// <summary>
    /// Where the teams of a competition bracket come from (CompetitionBracket.TypeProvenanceEquipes).
    /// </summary>
    public enum EnumTypeProvenanceEquipe : byte
    {
        PHASEPRECEDENTE = 0,
        METATOURNOI = 1,
        ELIMINATIONPHASEPRECEDENTE = 2,
        POULEPHASEPRECEDENTE = 3,
        AUTRECOMPETITION = 4,
        IT = 5,
        AUTREPHASECOMPETITION = 6
    }
}
