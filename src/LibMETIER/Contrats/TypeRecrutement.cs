namespace LibMETIER.Contrats
{
    /// <summary>
    /// Recruitment type of a club team (EquipeClub.TypeRecrutement): 0 European-style, 1 NBA-style, 2 youth team.
    /// </summary>
    public enum TypeRecrutement : byte
    {
        REC = 0,
        REC_COACH = 1,
        REC_JEUNES = 2,
        CLUB_RECRUTEMENT_FREE_TRANSFERT = 0,
        CLUB_RECRUTEMENT_NBA = 1,
        CLUB_RECRUTEMENT_IA_ESPOIRS = 2
    }
}
