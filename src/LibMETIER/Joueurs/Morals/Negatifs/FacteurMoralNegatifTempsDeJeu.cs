using LibMETIER.Joueurs.Morals;
using System;

namespace LibMETIER.Joueurs.Morals.Negatifs
{
    /// <summary>
    /// The player does not get enough playing time; weighs more on impatient players.
    /// </summary>
    public class FacteurMoralNegatifTempsDeJeu : FacteurMoral
    {
        public FacteurMoralNegatifTempsDeJeu(int id_joueur, DateTime date, byte iteration, Joueur joueur)
            : base(id_joueur, date, iteration, TYPE_NEGATIF_TEMPS_DE_JEU, SIGNE_NEGATIF, 2, 5, 45, 10)
        {
            ValeurFacteur = CalculerValeur(joueur);
        }

        protected override int CalculerValeur(Joueur joueur)
        {
            int valeur = base.CalculerValeur(joueur);
            return joueur == null ? valeur : (int)Math.Round(valeur * (1.5 - joueur.Mental.Patience / 20d));
        }
    }
}
