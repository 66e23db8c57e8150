namespace LibMETIER.Competitions.Clubs
{
    /// <summary>Conference of a conference league (DYN_conference_championnat), with its own playoffs for college leagues.</summary>
    public class ConferenceChampionnat
    {
        public int Id { get; set; }
        public int IdCompetition { get; set; }
        public string Nom { get; set; } = string.Empty;
        public bool HasPlayoffs { get; set; }
        public byte NombreEquipesPlayoffs { get; set; }
    }
}
