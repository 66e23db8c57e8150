/*
 * Passes the lookups used for logo generation straight to the data layer. These return the
 * resources of one type, where the logo code passes 1 for shapes and 2 for symbols. They also
 * return the patterns and the single outline linked to a shape id.
 */
using System.Collections.Generic;

using LibDAO.Images;
using LibMETIER.Images;

namespace LibSVC.Images
{
    public class RessourcesGenerationImages_SVC
    {
        public static List<RessourceGenerationImage> RechercherTouteLesRessourcesDunType(int typeRessource)
        {
            return Ressources_Generation_Images_DAO.RechercherTouteLesRessourcesDunType(typeRessource);
        }

        public static List<RessourceGenerationImage> RechercherTouteLesMotifsLiesAUneForme(int idForme)
        {
            return Ressources_Generation_Images_DAO.RechercherTouteLesMotifsLiesAUneForme(idForme);
        }

        public static RessourceGenerationImage RechercherOutlineLieAUneForme(int idForme)
        {
            return Ressources_Generation_Images_DAO.RechercherOutlineLieAUneForme(idForme);
        }
    }
}
