using LibMETIER.Competitions;
using System;

namespace LibMETIER.Joueurs.Morals
{
    /// <summary>
    /// The team was knocked out of a competition.
    /// </summary>
    public class FacteurMoralElimination : FacteurMoral
    {
        public FacteurMoralElimination(int id_joueur, DateTime date, byte iteration, Competitions.Competition competition, byte phase)
            : base(id_joueur, date, iteration, TYPE_ELIMINATION, SIGNE_NEGATIF, ValeurSelonReputation(competition), 0, 30, 10)
        {
            IdCompetitionAssociee = competition == null ? 0 : competition.Id;
            ComplementFacteur = phase;
        }

        /// <summary>The more prestigious the competition, the stronger the effect: 3 to 8 points.</summary>
        private static int ValeurSelonReputation(Competitions.Competition competition)
        {
            return competition == null ? 3 : 3 + Math.Min(5, Convert.ToInt32(competition.Reputation) / 20);
        }
    }
}
