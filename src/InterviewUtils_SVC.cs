using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using LibLOCA;
using LibMEMOIRE.Partie;
using LibTRANSVERSE.Helper;

namespace LibSVC
{
    /// <summary>Helpers of the interviews: random answers, random questions and the #x1 placeholders of their texts.</summary>
    public static class InterviewUtils_SVC
    {
        private static readonly Regex Variable = new Regex("#([a-z])([0-9])");

        /// <summary>Logs a resource key that has no text.</summary>
        public static void erreurVariable(string identifiant, string nomMethode)
        {
            Monitoring.Error(string.Format("La ressource {0} est introuvable.", identifiant), nomMethode);
        }

        /// <summary>Draws one of the nbMax texts prefix0..prefix(nbMax-1) (with the sex suffix): (text, key).</summary>
        public static Tuple<string, string> recupererRandomLibelleIdentifiant(string prefixe, int nbMax, string sexe)
        {
            string identifiant = prefixe + Partie_Memoire.random.Next(Math.Max(1, nbMax)) + sexe;
            string texte = Localisation.GetStringFromResources(identifiant);
            if (texte == null)
                erreurVariable(identifiant, "InterviewUtils_SVC > recupererRandomLibelleIdentifiant");
            return new Tuple<string, string>(texte ?? string.Empty, identifiant);
        }

        /// <summary>
        /// Resolves the placeholders (#t1, #k2, ...) of a text, in order of first appearance, with the caller's
        /// resolver; the first four ids are returned (0 for the missing ones).
        /// </summary>
        public static int[] recupererIdentifiantVariableTexte(string texte, int[] parametres, Func<string, int, int[], int> resoudre)
        {
            int[] valeurs = new int[4];
            var variables = Variable.Matches(texte ?? string.Empty).Cast<Match>().Select(m => m.Value).Distinct().Take(4).ToList();
            for (int i = 0; i < variables.Count; i++)
            {
                Match m = Variable.Match(variables[i]);
                valeurs[i] = resoudre(m.Groups[1].Value, int.Parse(m.Groups[2].Value), parametres);
            }
            return valeurs;
        }

        /// <summary>nbQuestions distinct question indexes drawn from 0..nbDisponibles-1, in increasing order.</summary>
        public static int[] getTabIntRandomInterview(int nbDisponibles, int nbQuestions)
        {
            var indexes = Enumerable.Range(0, nbDisponibles).ToList();
            indexes.Shuffle();
            return indexes.Take(Math.Min(nbQuestions, nbDisponibles)).OrderBy(i => i).ToArray();
        }
    }
}
