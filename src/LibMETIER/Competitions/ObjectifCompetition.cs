namespace LibMETIER.Competitions
{
    /// <summary>
    /// Board objective available in a competition: reach a phase / position (TypeObjectif) of IdCompetitionObjectif,
    /// for teams whose budget or renown rank is PositionBudgetOuRenomee.
    /// </summary>
    public class ObjectifCompetition
    {
        public ObjectifCompetition(int idCompetition, byte ordrePhaseObjectif, byte typeObjectif, short positionBudgetOuRenomee, int idCompetitionObjectif)
        {
            IdCompetition = idCompetition;
            OrdrePhaseObjectif = ordrePhaseObjectif;
            TypeObjectif = typeObjectif;
            PositionBudgetOuRenomee = positionBudgetOuRenomee;
            IdCompetitionObjectif = idCompetitionObjectif;
        }

        public int IdCompetition { get; set; }
        public byte OrdrePhaseObjectif { get; set; }
        public byte TypeObjectif { get; set; }
        public short PositionBudgetOuRenomee { get; set; }
        public int IdCompetitionObjectif { get; set; }
    }
}
