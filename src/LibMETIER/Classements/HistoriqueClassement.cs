/*
 * Converts a standings history to its stored text and back. Serialiser joins each entry's values
 * with ';' and the entries with '|', so {3,1,9} and {4,2,10} give "3;1;9|4;2;10", and Lire splits
 * that text back into the same arrays.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace LibMETIER.Classements
{
    /// <summary>Text form of a standings history as stored in the standings tables: "journee;position;...|journee;...".</summary>
    internal static class HistoriqueClassement
    {
        public static string Serialiser(IEnumerable<short[]> etats)
        {
            return string.Join("|", etats.Select(e => string.Join(";", e)));
        }

        public static List<short[]> Lire(string texte)
        {
            if (string.IsNullOrWhiteSpace(texte))
                return new List<short[]>();
            // Empty entries between '|' are skipped, but an empty value between ';' or a number
            // outside the short range makes Convert.ToInt16 throw.
            return texte.Split(new[] { '|' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(e => e.Split(';').Select(v => Convert.ToInt16(v)).ToArray())
                .ToList();
        }
    }
}
