namespace LibMETIER.Classements
{
    /// <summary>
    /// A team's final place in a season of a competition (DYN_classement_final), with the phase in which
    /// its run ended.
    /// </summary>
    public class ClassementFinal : Classement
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

        /// <summary>Order of the phase in which the team was knocked out or finished.</summary>
        public byte PhaseElimination { get; set; }
    }
}
