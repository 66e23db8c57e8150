using LibDAO.Humains;
using LibMETIER.Humains;
using System.Collections.Generic;
using System.Linq;

namespace LibSVC.Humains
{
    /// <summary>
    /// Récupère les données des coiffures disponibles pour les personnages
    /// </summary>
    public class Coiffures_SVC
    {
        #region Constantes
        /// <summary>
        /// Nom de la classe
        /// </summary>
        private const string nomClasse = "Coiffures_SVC";
        #endregion

        #region Méthodes
        /// <summary>
        /// Recherche toutes les coiffures disponibles
        /// </summary>
        /// <returns>Des coiffures</returns>
        public static List<Coiffure> RechercherToutesLesCoiffures()
        {
            return Coiffures_DAO.RechercherToutesLesCoiffures();
        }

        /// <summary>
        /// Recherche toutes les coiffures disponibles pour un sexe
        /// </summary>
        /// <param name="sexe">Le sexe</param>
        /// <returns>Des coiffures</returns>
        public static List<Coiffure> RechercherToutesLesCoiffures(byte sexe)
        {
            // Filters in memory after loading every hairstyle; an unknown sex value gives an empty
            // list.
            return Coiffures_DAO.RechercherToutesLesCoiffures().Where(u => u.Sexe == sexe).ToList();
        }

        /// <summary>
        /// Recherche toutes les barbes
        /// </summary>
        /// <returns>Des types de barbes</returns>
        public static List<byte> RechercherToutesLesBarbes()
        {
            // The list order is not numeric (4 and 5 come before 3). Callers that index by
            // position get this order, so keep it.
            return new List<byte>()
            {
                0,
                1,
                2,
                4,
                5,
                3,
                6,
            };
        }

        /// <summary>
        /// Recherche toutes les couleurs de cheveux
        /// </summary>
        /// <returns>Des couleurs</returns>
        public static List<byte> RechercherToutesLesCouleursDeCheveux()
        {
            // Hair colour codes 0 to 6 in ascending order.
            return new List<byte>()
            {
                0,
                1,
                2,
                3,
                4,
                5,
                6
            };
        }
        #endregion
    }
}
