using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using LibTRANSVERSE.Helper;

namespace LibLOCA
{
    /// <summary>
    /// The game's texts, read once from the resource file embedded in the assembly (Resources/strings.en.txt: one KEY=text per line,
    /// "\n" for a line break). English is the one language shipped.
    /// </summary>
    public static class Localisation
    {
        private const string NomRessource = "LibLOCA.strings.en.txt";

        private static readonly Lazy<Dictionary<string, string>> textes = new Lazy<Dictionary<string, string>>(Charger);

        public static GameLanguage CurrentLanguage => GameLanguage.GB;

        public static CultureInfo CurrentCulture => CultureInfo.GetCultureInfo("en-GB");

        /// <summary>The language's colon between a label and its value (French puts a space before it).</summary>
        public static string GetColon()
        {
            return CurrentLanguage == GameLanguage.FR ? " : " : ": ";
        }

        /// <summary>Text of a key; a missing key is logged and comes back as the key itself.</summary>
        public static string GetStringFromResources(string cle)
        {
            if (cle != null && textes.Value.TryGetValue(cle, out string texte)) return texte;
            Monitoring.Warning("Missing text for key '" + cle + "'", "Localisation > GetStringFromResources");
            return cle ?? string.Empty;
        }

        private static Dictionary<string, string> Charger()
        {
            var resultat = new Dictionary<string, string>(StringComparer.Ordinal);
            Assembly assembly = typeof(Localisation).Assembly;
            string nom = assembly.GetManifestResourceNames().FirstOrDefault(n => n == NomRessource)
                      ?? assembly.GetManifestResourceNames().FirstOrDefault(n => n.EndsWith("strings.en.txt", StringComparison.Ordinal));
            if (nom == null)
            {
                Monitoring.Error("Resource " + NomRessource + " not found in " + assembly.GetName().Name, "Localisation > Charger");
                return resultat;
            }
            using (var lecteur = new StreamReader(assembly.GetManifestResourceStream(nom), Encoding.UTF8))
            {
                string ligne;
                while ((ligne = lecteur.ReadLine()) != null)
                {
                    int egal = ligne.IndexOf('=');
                    if (egal <= 0 || ligne.StartsWith("#", StringComparison.Ordinal)) continue;
                    resultat[ligne.Substring(0, egal)] = Desechapper(ligne.Substring(egal + 1));
                }
            }
            return resultat;
        }

        // "\n" is a line break and "\\" a backslash.
        private static string Desechapper(string texte)
        {
            if (texte.IndexOf('\\') < 0) return texte;
            var sb = new StringBuilder(texte.Length);
            for (int i = 0; i < texte.Length; i++)
            {
                if (texte[i] == '\\' && i + 1 < texte.Length && (texte[i + 1] == 'n' || texte[i + 1] == '\\'))
                {
                    sb.Append(texte[i + 1] == 'n' ? '\n' : '\\');
                    i++;
                }
                else sb.Append(texte[i]);
            }
            return sb.ToString();
        }
    }
}
