/*
 * Positive morale factor built with a provisional value of 1; the constructor then replaces it
 * with the base CalculerValeur result for the player, which this class leaves unscaled.
 */
using System;

namespace LibMETIER.Joueurs.Morals
{
    /// <summary>
    /// The training load suits the player.
    /// </summary>
    public class FacteurMoralEntrainementSatisfaisant : FacteurMoral
    {
        public FacteurMoralEntrainementSatisfaisant(int id_joueur, DateTime date, byte iteration, Joueur joueur)
            : base(id_joueur, date, iteration, TYPE_ENTRAINEMENT_SATISFAISANT, SIGNE_POSITIF, 1, 5, 30, 7)
        {
            ValeurFacteur = CalculerValeur(joueur);
        }
    }
}
