using LibMETIER.Competitions;
using LibMETIER.Joueurs.Morals;
using System;

namespace LibMETIER.Joueurs.Morals.Positifs
{
    /// <summary>
    /// The team qualified out of a phase of a competition.
    /// </summary>
    public class FacteurMoralPositifQualificationPhase : FacteurMoral
    {
        public FacteurMoralPositifQualificationPhase(int id_joueur, DateTime date, byte iteration, Competitions.Competition competition, int ordre_phase)
            : base(id_joueur, date, iteration, TYPE_QUALIFICATION_PHASE, SIGNE_POSITIF, ValeurSelonReputation(competition), 0, 30, 10)
        {
            IdCompetitionAssociee = competition == null ? 0 : competition.Id;
            ComplementFacteur = ordre_phase;
        }

        /// <summary>The more prestigious the competition, the stronger the effect: 3 to 8 points.</summary>
        private static int ValeurSelonReputation(Competitions.Competition competition)
        {
            return competition == null ? 3 : 3 + Math.Min(5, Convert.ToInt32(competition.Reputation) / 20);
        }
    }
}
