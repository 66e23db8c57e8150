/*
 * Two holders describe a player's contract situation. ContractPlayerAccepted pairs one contract
 * with its player, a satisfaction value and whether the offering team is the user's.
 * ContractPlayerChoices groups a player's signed contract with lists of accepted and refused
 * choices.
 */
using System.Collections.Generic;
using LibMETIER.Joueurs;
using LibMETIER.Equipes;

namespace LibSVC.Contrats
{
    public class ContractPlayerAccepted
    {
        public ContractPlayerAccepted(
            LibMETIER.Contrats.ContratJoueur contract,
            LibMETIER.Joueurs.Joueur player,
            double satisfaction)
        {
            this.Contract = contract;
            this.Player = player;
            this.Satisfaction = satisfaction;
            this.HasAcceptedUsersOffer = false;
            // This flag is computed once from contract.Id_equipe, so contract must not be null
            // here. Assigning Contract later does not recompute it.
            this.IsOfferFromUser =
                LibSVC.Equipes.Equipes_SVC.EstCeQueJeControleCetteEquipe(
                    contract.Id_equipe);
        }

        public LibMETIER.Contrats.ContratJoueur Contract { get; set; }
        public LibMETIER.Joueurs.Joueur Player { get; set; }
        public double Satisfaction { get; set; }
        public bool IsOfferFromUser { get; set; }
        public bool HasAcceptedUsersOffer { get; set; }
    }
    public class ContractPlayerChoices
    {
        public ContractPlayerChoices(Joueur player)
        {
            this.Player = player;
            // Both lists start empty, and ContractSigned stays null until a caller sets it.
            this.ContractsAccepted = new List<ContratChoix.ContratChoixJoueur>();
            this.ContractsRefused = new List<ContratChoix.ContratChoixJoueur>();
        }

        public Joueur Player { get; set; }
        public LibMETIER.Contrats.ContratJoueur ContractSigned { get; set; }
        public List<ContratChoix.ContratChoixJoueur> ContractsAccepted { get; set; }
        public List<ContratChoix.ContratChoixJoueur> ContractsRefused { get; set; }
    }
}
