namespace LibMETIER.Competitions.Clubs
{
    /// <summary>Level band of a professional competition, with the yearly salary of each tier.</summary>
    public class CompetitionNiveauMoyenPro : CompetitionNiveauMoyen
    {
        public int SalaireAnnuelBon { get; set; }
        public int SalaireAnnuelRemplacant { get; set; }
        public int SalaireAnnuelMauvais { get; set; }
    }
}
