using LibMETIER.Contrats;
using LibMETIER.Joueurs.Morals;
using System;

namespace LibMETIER.Joueurs.Morals.Positifs
{
    /// <summary>
    /// The player's role in the team was raised by his contract.
    /// </summary>
    public class FacteurMoralPositifAugmentationRole : FacteurMoral
    {
        public FacteurMoralPositifAugmentationRole(int id_joueur, DateTime date, byte iteration, int puissance_evolution, ContratJoueur contrat)
            : base(id_joueur, date, iteration, TYPE_AUGMENTATION_ROLE, SIGNE_POSITIF, Math.Abs(puissance_evolution), 0, 90, 30)
        {
            IdEquipeAssociee = contrat == null ? 0 : contrat.Id_equipe;
        }
    }
}
