using System;

namespace LibDAO.Evenements
{
    /// <summary>
    /// Data access of the scheduled events (DYN_evenement). The events read and write their own rows
    /// (LibSVC.Evenements.Evenement); src only creates this class.
    /// </summary>
    public class Evenements_DAO
    {
        // --- Added for LibSVC.Evenements.Evenements_SVC (deletions) ---

        public static void SupprimerEvenement(int id)
        {
            Requete.Modifier("DELETE FROM DYN_evenement WHERE id=@id", new { id });
        }

        /// <summary>Deletes every event dated strictly before the given day.</summary>
        public static void SupprimerEvenementsAvant(DateTime date)
        {
            Requete.Modifier("DELETE FROM DYN_evenement WHERE date_annee*10000 + date_mois*100 + date_jour < @cle",
                new { cle = date.Year * 10000 + date.Month * 100 + date.Day });
        }
    }
}
