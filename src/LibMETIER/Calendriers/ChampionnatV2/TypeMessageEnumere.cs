namespace LibMETIER.Calendriers.ChampionnatV2
{
    /// <summary>
    /// Mail types about a competition's progress (the number of their TITRE_MESSAGE_* text).
    /// </summary>
    public enum TypeMessageEnumere : short
    {
        SUMMARY_END_OF_THE_COMPETITION = 113,
        QUALIFICATION_CHAMPIONNAT = 115
    }
}
