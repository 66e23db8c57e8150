/*
 * Negative morale factor for a losing streak in a given competition; its value is the base
 * calculation scaled by the player's confidence.
 */
using System;

namespace LibMETIER.Joueurs.Morals
{
    /// <summary>
    /// The team is on a losing streak.
    /// </summary>
    public class FacteurMoralSerieDefaites : FacteurMoral
    {
        public FacteurMoralSerieDefaites(int id_joueur, DateTime date, byte iteration, int id_competition, Joueur joueur)
            : base(id_joueur, date, iteration, TYPE_SERIE_DEFAITES, SIGNE_NEGATIF, 1, 5, 21, 7)
        {
            IdCompetitionAssociee = id_competition;
            ValeurFacteur = CalculerValeur(joueur);
        }

        protected override int CalculerValeur(Joueur joueur)
        {
            int valeur = base.CalculerValeur(joueur);
            // The multiplier 1.5 - Confiance/20 halves the value at confidence 20 and keeps it at
            // 10. A base of 4 with confidence 4 gives 4 × 1.3 = 5.2, rounded to 5.
            return joueur == null ? valeur : (int)Math.Round(valeur * (1.5 - joueur.Mental.Confiance / 20d));
        }
    }
}
