using System;
using LibMETIER.Humains;

namespace LibDAO.Humains
{
    /// <summary>
    /// Share of each skin tone among the people of a country (table STA_couleur_peau_pays: id_pays, couleur_peau, poids).
    /// </summary>
    public static class Couleurs_Peau_DAO
    {
        public static RepartitionCouleurPeau RechercherToutesLesCouleursDePeauPossiblesPourLaNationalite(int id_pays)
        {
            var repartition = new RepartitionCouleurPeau(id_pays);
            foreach (var ligne in Requete.Lire("SELECT couleur_peau, poids FROM STA_couleur_peau_pays WHERE id_pays=@id_pays ORDER BY couleur_peau",
                new { id_pays }, r => new { Couleur = Convert.ToByte(r["couleur_peau"]), Poids = Convert.ToInt32(r["poids"]) }))
            {
                repartition.Repartition[ligne.Couleur] = ligne.Poids;
            }
            return repartition;
        }
    }
}
