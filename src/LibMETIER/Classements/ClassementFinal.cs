namespace LibMETIER.Classements
{
    /// <summary>
    /// A team's final place in a season of a competition (DYN_classement_final), with the phase in which
    /// its run ended.
    /// </summary>
    public class ClassementFinal
    {
        public ClassementFinal()
        {
        }

        public ClassementFinal(int idCompetition, int idEquipe, short position, short annee, byte phaseElimination)
        {
            IdCompetition = idCompetition;
            IdEquipe = idEquipe;
            Position = position;
            Annee = annee;
            PhaseElimination = phaseElimination;
        }

        public int Id { get; set; }
        public int IdCompetition { get; set; }
        public int IdEquipe { get; set; }
        public short Position { get; set; }
        public short Annee { get; set; }
        /// <summary>Order of the phase in which the team was knocked out or finished.</summary>
        public byte PhaseElimination { get; set; }
        /// <summary>Season record, filled when the final ranking is read with results.</summary>
        public short Victoires { get; set; }
        public short Defaites { get; set; }
    }
}
