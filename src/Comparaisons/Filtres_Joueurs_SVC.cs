using System.Collections.Generic;
using System.Linq;
using LibMETIER.Joueurs;
using LibTRANSVERSE.Helper;

namespace LibSVC.Comparaisons
{
    /// <summary>Filters of the player search.</summary>
    public static class Filtres_Joueurs_SVC
    {
        /// <summary>Keeps the players whose full name holds every search word (case and accents ignored).</summary>
        public static List<Joueur> TrierSelonNom(string[] mots, List<Joueur> joueurs)
        {
            var motsNormalises = (mots ?? new string[0]).Where(m => !string.IsNullOrWhiteSpace(m)).Select(m => m.ToLower().RemoveDiacritics()).ToList();
            return joueurs.Where(j => j != null && motsNormalises.All(m => (j.EtatCivil.NomComplet ?? string.Empty).ToLower().RemoveDiacritics().Contains(m))).ToList();
        }

        /// <summary>Leaves out the retired players.</summary>
        public static List<Joueur> TrierSelonRetraite(List<Joueur> joueurs)
        {
            return joueurs.Where(j => j != null && j.EtatCivil.Retraite == 0).ToList();
        }
    }
}
