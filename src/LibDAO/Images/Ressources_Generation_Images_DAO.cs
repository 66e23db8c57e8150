using System.Collections.Generic;
using LibMETIER.Images;

namespace LibDAO.Images
{
    /// <summary>
    /// Images used to generate logos (table STA_ressource_generation_image: type 1 shapes, 2 symbols, 3 patterns,
    /// 4 outlines). STA_ressource_generation_image_forme links a shape to the patterns and the outline drawn with it.
    /// </summary>
    public class Ressources_Generation_Images_DAO
    {
        public const int TYPE_MOTIF = 3;
        public const int TYPE_OUTLINE = 4;

        public static List<RessourceGenerationImage> RechercherTouteLesRessourcesDunType(int type)
        {
            return Requete.Lire("SELECT * FROM STA_ressource_generation_image WHERE type=@type ORDER BY id", new { type }, r => new RessourceGenerationImage(r));
        }

        public static List<RessourceGenerationImage> RechercherTouteLesMotifsLiesAUneForme(int id_forme)
        {
            return Requete.Lire("SELECT i.* FROM STA_ressource_generation_image i INNER JOIN STA_ressource_generation_image_forme f ON f.id_ressource=i.id " +
                "WHERE f.id_forme=@forme AND i.type=@type ORDER BY i.id", new { forme = id_forme, type = TYPE_MOTIF }, r => new RessourceGenerationImage(r));
        }

        /// <summary>The outline drawn with the shape (null when it has none).</summary>
        public static RessourceGenerationImage RechercherOutlineLieAUneForme(int id_forme)
        {
            return Requete.Premier("SELECT i.* FROM STA_ressource_generation_image i INNER JOIN STA_ressource_generation_image_forme f ON f.id_ressource=i.id " +
                "WHERE f.id_forme=@forme AND i.type=@type ORDER BY i.id", new { forme = id_forme, type = TYPE_OUTLINE }, r => new RessourceGenerationImage(r));
        }

        /// <summary>One resource by id (null when absent).</summary>
        internal static RessourceGenerationImage RechercherRessourceParId(int id)
        {
            return Requete.Premier("SELECT * FROM STA_ressource_generation_image WHERE id=@id", new { id }, r => new RessourceGenerationImage(r));
        }
    }
}
