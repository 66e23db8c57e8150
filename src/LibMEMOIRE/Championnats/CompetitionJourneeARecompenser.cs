namespace LibMEMOIRE.Championnats
{
    /// <summary>A played matchday of a competition phase whose matchday awards are still to be given.</summary>
    public class CompetitionJourneeARecompenser
    {
        public int Journee { get; set; }
        public int IdPhase { get; set; }

        public CompetitionJourneeARecompenser(int journee, int idPhase)
        {
            Journee = journee;
            IdPhase = idPhase;
        }
    }
}
