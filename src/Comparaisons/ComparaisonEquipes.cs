/*
 * Comparison delegates for EquipeClub lists that order teams either by short name ascending or by
 * average descending, reading values after casting each item to Equipe.
 */
using LibMETIER.Equipes;
using LibMETIER.Equipes.Clubs;
using LibSVC.Equipes;
using System;

namespace LibSVC.Comparaisons
{
    public class ComparaisonEquipes
    {
        public static Comparison<EquipeClub> TrierEquipesParNomCourtAsc = delegate (EquipeClub p1, EquipeClub p2)
        {
            Equipe equipe1 = (Equipe)p1;
            Equipe equipe2 = (Equipe)p2;

            return equipe1.NomCourtEquipe.CompareTo(equipe2.NomCourtEquipe);
        };

        /// <summary>
        /// Both averages are fetched through Equipes_SVC on every comparison, so sorting n teams
        /// triggers many more than n lookups; the negation puts the highest average first.
        /// </summary>
        public static Comparison<EquipeClub> TrierEquipesParMoyenneDesc = (item1, item2) => -1 * Equipes_SVC.RechercherMoyenneEquipe(((Equipe)item1).IdEquipe).CompareTo(Equipes_SVC.RechercherMoyenneEquipe(((Equipe)item2).IdEquipe));
    }
}
