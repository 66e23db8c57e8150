namespace LibMETIER.Competitions.Clubs
{
    /// <summary>
    /// Average player levels of a competition's reputation band: the rating range of its stars, good players,
    /// substitutes and weak players, and the usual number of each in a squad.
    /// </summary>
    public class CompetitionNiveauMoyen
    {
        public int Reputation { get; set; }
        /// <summary>Number of players in a squad.</summary>
        public int NbJoueur { get; set; }
        public double Min_star { get; set; }
        public double Max_star { get; set; }
        public double Min_bon { get; set; }
        public double Max_bon { get; set; }
        public double Min_remplacant { get; set; }
        public double Max_remplacant { get; set; }
        public double Min_Mauvais { get; set; }
        public double Max_mauvais { get; set; }
        public int NbStarsApprox { get; set; }
        public int NbBonsApprox { get; set; }
        public int NbRemplacantsApprox { get; set; }
        public int NbMauvaisApprox { get; set; }
        /// <summary>Average height of the players in cm.</summary>
        public byte TailleMoyenne { get; set; }
    }
}
