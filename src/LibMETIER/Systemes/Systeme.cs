using System.IO;
using LibCONSTANTES.Systemes;

namespace LibMETIER.Systemes
{
    /// <summary>
    /// The play files of the library (XML), shipped with the game or made by the player.
    /// </summary>
    public static class Systeme
    {
        /// <summary>XML of a play file, looked up in the player's folder first; empty when not found.</summary>
        public static string GetXMLForDatabase(string nomFichier)
        {
            foreach (string dossier in new[] { Systemes_CONSTANTES.DOSSIER_SYSTEMES_LOCAL_CUSTOM, Systemes_CONSTANTES.DOSSIER_SYSTEMES_LOCAL })
            {
                if (string.IsNullOrEmpty(dossier))
                    continue;
                string chemin = Path.Combine(dossier, nomFichier);
                if (File.Exists(chemin))
                    return File.ReadAllText(chemin);
            }
            return string.Empty;
        }
    }
}
