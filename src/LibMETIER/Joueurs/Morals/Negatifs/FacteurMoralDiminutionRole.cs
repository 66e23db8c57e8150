using LibMETIER.Contrats;
using LibMETIER.Joueurs.Morals;
using System;

namespace LibMETIER.Joueurs.Morals.Negatifs
{
    /// <summary>
    /// The player's role in the team was lowered by his contract.
    /// </summary>
    public class FacteurMoralDiminutionRole : FacteurMoral
    {
        public FacteurMoralDiminutionRole(int id_joueur, DateTime date, byte iteration, int puissance_evolution, ContratJoueur contrat, Joueur joueur)
            : base(id_joueur, date, iteration, TYPE_DIMINUTION_ROLE, SIGNE_NEGATIF, Math.Abs(puissance_evolution), 0, 90, 30)
        {
            IdEquipeAssociee = contrat == null ? 0 : contrat.Id_equipe;
        }
    }
}
