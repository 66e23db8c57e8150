/*
 * Positive morale factor for an individual award, with its strength given by the caller; it
 * records the competition and keeps the award's id in ComplementFacteur.
 */
using System;

namespace LibMETIER.Joueurs.Morals
{
    /// <summary>
    /// The player received an individual award.
    /// </summary>
    public class FacteurMoralRecompenseIndividuelle : FacteurMoral
    {
        public FacteurMoralRecompenseIndividuelle(int id_joueur, DateTime date, byte iteration, int id_competition, int id_recompense, int valeur)
            : base(id_joueur, date, iteration, TYPE_RECOMPENSE_INDIVIDUELLE, SIGNE_POSITIF, valeur, 0, 30, 10)
        {
            IdCompetitionAssociee = id_competition;
            ComplementFacteur = id_recompense;
        }
    }
}
