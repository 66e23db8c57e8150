/*
 * Negative morale factor for individual training that doesn't suit the player; the base
 * calculation gives its value, which the player's motivation then scales.
 */
using LibMETIER.Joueurs.Morals;
using System;

namespace LibMETIER.Joueurs.Morals.Negatifs
{
    /// <summary>
    /// The individual training does not suit the player.
    /// </summary>
    public class FacteurMoralNegatifEntrainementInadapte : FacteurMoral
    {
        public FacteurMoralNegatifEntrainementInadapte(int id_joueur, DateTime date, byte iteration, Joueur joueur)
            : base(id_joueur, date, iteration, TYPE_ENTRAINEMENT_INADAPTE, SIGNE_NEGATIF, 1, 5, 30, 7)
        {
            ValeurFacteur = CalculerValeur(joueur);
        }

        protected override int CalculerValeur(Joueur joueur)
        {
            int valeur = base.CalculerValeur(joueur);
            // The multiplier runs from 1.5 at motivation 0 to 0.5 at 20, so a base of 3 at
            // motivation 10 stays 3. A null player keeps the unscaled value.
            return joueur == null ? valeur : (int)Math.Round(valeur * (1.5 - joueur.Attributs.Attribut_motivation / 20d));
        }
    }
}
