/*
 * Positive morale factor for a winning streak in a given competition; unlike the losing-streak
 * factor, its value is the base calculation with no trait scaling.
 */
using System;

namespace LibMETIER.Joueurs.Morals
{
    /// <summary>
    /// The team is on a winning streak.
    /// </summary>
    public class FacteurMoralSerieVictoires : FacteurMoral
    {
        public FacteurMoralSerieVictoires(int id_joueur, DateTime date, byte iteration, int id_competition, Joueur joueur)
            : base(id_joueur, date, iteration, TYPE_SERIE_VICTOIRES, SIGNE_POSITIF, 1, 5, 21, 7)
        {
            IdCompetitionAssociee = id_competition;
            ValeurFacteur = CalculerValeur(joueur);
        }
    }
}
