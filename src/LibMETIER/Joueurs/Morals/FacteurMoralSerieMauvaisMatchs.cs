/*
 * Records a negative morale factor for a run of bad games: the base computation gives its value,
 * then the player's confidence scales it.
 */
using System;

namespace LibMETIER.Joueurs.Morals
{
    /// <summary>
    /// The player strings bad games together; weighs more on players lacking confidence.
    /// </summary>
    public class FacteurMoralSerieMauvaisMatchs : FacteurMoral
    {
        public FacteurMoralSerieMauvaisMatchs(int id_joueur, DateTime date, byte iteration, Joueur joueur)
            : base(id_joueur, date, iteration, TYPE_SERIE_MAUVAIS_MATCHS, SIGNE_NEGATIF, 1, 5, 21, 7)
        {
            ValeurFacteur = CalculerValeur(joueur);
        }

        protected override int CalculerValeur(Joueur joueur)
        {
            int valeur = base.CalculerValeur(joueur);
            // The multiplier is 1.5 minus confidence/20, so confidence 10 keeps the value; e.g. 4
            // at confidence 4 gives 4 × 1.3 = 5.2, rounded to 5. A null player keeps the base
            // value.
            return joueur == null ? valeur : (int)Math.Round(valeur * (1.5 - joueur.Mental.Confiance / 20d));
        }
    }
}
