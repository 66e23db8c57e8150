using LibDAO.Humains;
using LibMETIER.Humains;
using System.Collections.Generic;

namespace LibSVC.Humains
{
    /// <summary>
    /// Récupère les données des couleurs des peau
    /// </summary>
    public class Couleurs_Peau_SVC
    {
        #region Constantes
        /// <summary>
        /// Nom de la classe
        /// </summary>
        private const string nomClasse = "Couleurs_Peau_SVC";
        #endregion

        #region Méthodes
        /// <summary>
        /// Recherche la répartition des couleurs de peaux possibles pour un pays
        /// </summary>
        /// <param name="id_pays">L'identifiant du pays</param>
        /// <returns>La répartition des couleurs de peaux possibles</returns>
        public static RepartitionCouleurPeau RechercherLaRepartitionDesCouleursDePeauDuPays(int id_pays)
        {
            return Couleurs_Peau_DAO.RechercherToutesLesCouleursDePeauPossiblesPourLaNationalite(id_pays);
        }

        /// <summary>
        /// Recherche toutes couleurs de peaux possibles
        /// </summary>
        /// <returns>Les couleurs de peaux possibles</returns>
        public static List<byte> RecherchertToutesLesCouleursDePeau()
        {
            // The tone values are not in ascending order (60 comes before 20). Callers relying on
            // position get this order, so keep it.
            return new List<byte>()
            {
                0,
                10,
                60,
                20,
                30,
                40,
                50
            };
        }
        #endregion
    }
}
