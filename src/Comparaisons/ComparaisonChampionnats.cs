/*
 * Comparison delegates for CompetitionClub lists: one orders by competition name, the other by
 * Division, both reading those values after casting each item to Competition.
 */
using LibMETIER.Competitions;
using LibMETIER.Competitions.Clubs;
using System;

namespace LibSVC.Comparaisons
{
    public class ComparaisonChampionnats
    {
        public static Comparison<CompetitionClub> TrierChampionnatParNomAsc = delegate (CompetitionClub p1, CompetitionClub p2)
        {
            Competition comp1 = (Competition)p1;
            Competition comp2 = (Competition)p2;

            return comp1.NomCompetition.CompareTo(comp2.NomCompetition);
        };

        public static Comparison<CompetitionClub> TrierParDivisionAsc = delegate (CompetitionClub p1, CompetitionClub p2)
        {
            // Division's own CompareTo decides the order, so the lowest Division value comes
            // first.
            return ((Competition)p1).Division.CompareTo(((Competition)p2).Division);
        };
    }
}
