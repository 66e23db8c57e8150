using System;

namespace LibMETIER.Joueurs.Morals
{
    /// <summary>
    /// The role promised in the contract is not respected; weighs more on impatient players.
    /// </summary>
    public class FacteurMoralRoleNonRespecte : FacteurMoral
    {
        public FacteurMoralRoleNonRespecte(int id_joueur, DateTime date, byte iteration, Joueur joueur)
            : base(id_joueur, date, iteration, TYPE_ROLE_NON_RESPECTE, SIGNE_NEGATIF, 2, 4, 45, 10)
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
