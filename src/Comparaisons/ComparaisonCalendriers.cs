/*
 * Static Comparison delegates that order CalendrierMatch entries by DateDuMatch, earliest or
 * latest first, for use with a List Sort call.
 */
using LibMETIER.Calendrier;
using System;

namespace LibSVC.Comparaisons
{
    public class ComparaisonCalendriers
    {
        public static Comparison<CalendrierMatch> TrierMatchsParDateAsc = delegate (CalendrierMatch p1, CalendrierMatch p2)
        {
            DateTime date1 = p1.DateDuMatch;
            DateTime date2 = p2.DateDuMatch;
            return date1.CompareTo(date2);
        };

        public static Comparison<CalendrierMatch> TrierMatchsParDateDesc = delegate (CalendrierMatch p1, CalendrierMatch p2)
        {
            DateTime date1 = p1.DateDuMatch;
            DateTime date2 = p2.DateDuMatch;
            // Negating CompareTo reverses the order so the latest match comes first; equal dates
            // still return 0 and keep no defined relative order.
            return -1 * date1.CompareTo(date2);
        };
    }
}
