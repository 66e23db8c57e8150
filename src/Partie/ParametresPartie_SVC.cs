/*
 * Writes the game parameters held in Partie_Memoire back to the save database through one DAO
 * call; the training flag is not among the six values passed.
 */
using LibDAO.Parties;
using LibMEMOIRE.Partie;

namespace LibSVC.Partie
{
    public class ParametresPartie_SVC
    {
        #region Mettre à jour la base de données

        public static void MettreAJourTousLesParametres()
        {
            ParametresPartie_DAO.MettreAJourTousLesParametres(
                Partie_Memoire.DisplayImportantMessages,
                Partie_Memoire.FrequenceAutoSave,
                Partie_Memoire.IgnorerOffresClubs,
                Partie_Memoire.IgnorerOffresInternationales,
                Partie_Memoire.PATH_FOLDER_MODDING,
                Partie_Memoire.ID_MOD);
        }

        #endregion
    }
}
