namespace LibMETIER.Contrats
{
    /// <summary>
    /// Contract kinds of a coach (values of ContratPerson.TypeContrat).
    /// </summary>
    public static class Contrat_Person
    {
        public enum TYPE_CONTRAT_PERSON : byte
        {
            COACH_CLUB = 0,
            COACH_NATIONAL = 1
        }
    }
}
