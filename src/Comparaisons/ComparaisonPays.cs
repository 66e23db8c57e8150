/*
 * Comparison delegates that sort Pays alphabetically, either by NomPays or by
 * NationaliteMasculine, using each value's default CompareTo.
 */
using LibMETIER.Geographie;
using System;

namespace LibSVC.Comparaisons
{
    public class ComparaisonPays
    {
        public static Comparison<Pays> TrierPaysParNomAsc = delegate (Pays p1, Pays p2)
        {
            return p1.NomPays.CompareTo(p2.NomPays);
        };

        public static Comparison<Pays> TrierPaysParNationaliteAsc = delegate (Pays p1, Pays p2)
        {
            return p1.NationaliteMasculine.CompareTo(p2.NationaliteMasculine);
        };
    }
}
