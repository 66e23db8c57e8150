using LibMETIER.Humains.Affinites;
using System;

namespace LibMETIER.Joueurs.Morals
{
    /// <summary>
    /// A coach the player appreciates arrived.
    /// </summary>
    public class FacteurMoralArriveeCoachApprecie : FacteurMoral
    {
        public FacteurMoralArriveeCoachApprecie(int id_joueur, DateTime date, byte iteration, int id_coach, Affinite affinite)
            : base(id_joueur, date, iteration, TYPE_ARRIVEE_COACH_APPRECIE, SIGNE_POSITIF, ValeurSelonAffinite(affinite), 0, 90, 30)
        {
            IdCoachAssocie = id_coach;
        }

        /// <summary>The closer the relation, the stronger the effect: one point per 10 of affinity, at least 2.</summary>
        private static int ValeurSelonAffinite(Affinite affinite)
        {
            return affinite == null ? 2 : Math.Max(2, affinite.ValeurAffinite / 10);
        }
    }
}
