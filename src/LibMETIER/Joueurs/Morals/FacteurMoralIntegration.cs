using System;

namespace LibMETIER.Joueurs.Morals
{
    /// <summary>
    /// The player fits in his team (speaks the language, has friends).
    /// </summary>
    public class FacteurMoralIntegration : FacteurMoral
    {
        public FacteurMoralIntegration(int id_joueur, DateTime date, byte iteration, Joueur joueur)
            : base(id_joueur, date, iteration, TYPE_INTEGRATION, SIGNE_POSITIF, 2, 3, 60, 30)
        {
            IdEquipeAssociee = joueur == null ? 0 : joueur.EtatCivil.IdEquipe;
            ValeurFacteur = CalculerValeur(joueur);
        }
    }
}
