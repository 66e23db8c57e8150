/*
 * One Comparison that sorts JoueurMatch entries by their Stats.valeurHommeDuMatch, highest first,
 * so the first entry holds the largest value.
 */
using LibMETIER.Matchs;
using System;

namespace LibSVC.Comparaisons
{
    public class ComparaisonStatistiques
    {
        public static Comparison<JoueurMatch> TrierStatistiquesParValeurHommeDuMatchDesc = delegate (JoueurMatch p1, JoueurMatch p2)
        {
            return -1 * p1.Stats.valeurHommeDuMatch.CompareTo(p2.Stats.valeurHommeDuMatch);
        };
    }
}
