/*
 * Negative morale factor for a lost final; the caller supplies its strength, and it records the
 * competition and, in ComplementFacteur, the phase of the final.
 */
using System;

namespace LibMETIER.Joueurs.Morals
{
    /// <summary>
    /// The team lost a final.
    /// </summary>
    public class FacteurMoralFinalePerdue : FacteurMoral
    {
        public FacteurMoralFinalePerdue(int id_joueur, DateTime date, byte iteration, int id_competition, byte phase, int valeur)
            : base(id_joueur, date, iteration, TYPE_FINALE_PERDUE, SIGNE_NEGATIF, valeur, 0, 30, 10)
        {
            IdCompetitionAssociee = id_competition;
            ComplementFacteur = phase;
        }
    }
}
