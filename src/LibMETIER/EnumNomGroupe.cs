namespace LibMETIER
{
    /// <summary>
    /// How the groups of a phase are named (PhaseCompetition.TypeNommageGroupes): A, B, C... or a, b, c...
    /// </summary>
    public enum EnumNomGroupe : byte
    {
        LETTRE_MAJUSCULE = 0,
        LETTRE_MINUSCULE = 1
    }
}
