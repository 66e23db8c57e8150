/*
 * Positive morale factor for a won competition; the caller supplies its strength, and the factor
 * records which competition it came from.
 */
using System;

namespace LibMETIER.Joueurs.Morals
{
    /// <summary>
    /// The team won a competition.
    /// </summary>
    public class FacteurMoralRecompenseCollective : FacteurMoral
    {
        public FacteurMoralRecompenseCollective(int id_joueur, DateTime date, byte iteration, int id_competition, int valeur)
            : base(id_joueur, date, iteration, TYPE_RECOMPENSE_COLLECTIVE, SIGNE_POSITIF, valeur, 0, 45, 15)
        {
            IdCompetitionAssociee = id_competition;
        }
    }
}
