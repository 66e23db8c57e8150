using LibMETIER.Humains.Affinites;
using System;

namespace LibMETIER.Joueurs.Morals
{
    /// <summary>
    /// A friend joined the player's team.
    /// </summary>
    public class FacteurMoralArriveeAmi : FacteurMoral
    {
        public FacteurMoralArriveeAmi(int id_joueur, DateTime date, byte iteration, int id_ami, Affinite affinite)
            : base(id_joueur, date, iteration, TYPE_ARRIVEE_AMI, SIGNE_POSITIF, ValeurSelonAffinite(affinite), 0, 60, 30)
        {
            IdJoueurAssocie = id_ami;
        }

        /// <summary>The closer the relation, the stronger the effect: one point per 10 of affinity, at least 2.</summary>
        private static int ValeurSelonAffinite(Affinite affinite)
        {
            return affinite == null ? 2 : Math.Max(2, affinite.ValeurAffinite / 10);
        }
    }
}
