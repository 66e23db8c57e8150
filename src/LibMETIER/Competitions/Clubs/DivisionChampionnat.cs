/*
 * Holds one division row: its id, the id of its conference and its name.
 */
namespace LibMETIER.Competitions.Clubs
{
    /// <summary>Division of a conference (DYN_division_championnat).</summary>
    public class DivisionChampionnat
    {
        public int Id { get; set; }
        public int IdConference { get; set; }
        public string Nom { get; set; } = string.Empty;
    }
}
