using System;

namespace LibMETIER.Joueurs.Morals
{
    /// <summary>
    /// The training is too hard for the player; weighs more on players with little motivation.
    /// </summary>
    public class FacteurMoralEntrainementTropDur : FacteurMoral
    {
        public FacteurMoralEntrainementTropDur(int id_joueur, DateTime date, byte iteration, Joueur joueur)
            : base(id_joueur, date, iteration, TYPE_ENTRAINEMENT_TROP_DUR, SIGNE_NEGATIF, 1, 5, 30, 7)
        {
            ValeurFacteur = CalculerValeur(joueur);
        }

        protected override int CalculerValeur(Joueur joueur)
        {
            int valeur = base.CalculerValeur(joueur);
            return joueur == null ? valeur : (int)Math.Round(valeur * (1.5 - joueur.Attributs.Attribut_motivation / 20d));
        }
    }
}
