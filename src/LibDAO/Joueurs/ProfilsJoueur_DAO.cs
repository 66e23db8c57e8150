/*
 * Loads player profiles and attaches each profile's main attributes. First the profiles are read.
 * They are then indexed by id, and the attribute rows are read in a second query and added to the
 * matching profile. The lookup by id rebuilds the full list and searches it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LibMETIER.Joueurs;

namespace LibDAO.Joueurs
{
    /// <summary>
    /// Player profiles (table STA_profil_joueur: id, nom, poste) and their main attributes
    /// (table STA_profil_joueur_attribut: id_profil, type_attribut).
    /// </summary>
    public static class ProfilsJoueur_DAO
    {
        public static List<ProfilJoueur> RechercherTousLesProfilsDeJoueur()
        {
            List<ProfilJoueur> profils = Requete.Lire("SELECT id, nom, poste FROM STA_profil_joueur ORDER BY id", null, r => new ProfilJoueur
            {
                Id = Convert.ToInt32(r["id"]),
                Nom = Convert.ToString(r["nom"]),
                Poste = Convert.ToByte(r["poste"])
            });
            // ToDictionary throws if two profiles share an id. The dictionary holds the same
            // objects as the list, so attributes added through it appear in the returned list.
            Dictionary<int, ProfilJoueur> parId = profils.ToDictionary(u => u.Id);
            // Ordering by rowid keeps each profile's attributes in the order they were stored.
            foreach (var attribut in Requete.Lire("SELECT id_profil, type_attribut FROM STA_profil_joueur_attribut ORDER BY id_profil, rowid",
                null, r => new { IdProfil = Convert.ToInt32(r["id_profil"]), Type = Convert.ToByte(r["type_attribut"]) }))
            {
                // Attributes whose id_profil matches no profile are ignored.
                if (parId.TryGetValue(attribut.IdProfil, out ProfilJoueur profil))
                    profil.AttributsPrincipaux.Add(attribut.Type);
            }
            return profils;
        }

        public static ProfilJoueur RechercherProfilParId(int id_profil)
        {
            // Both queries run on every call. The result is null when no profile has this id.
            return RechercherTousLesProfilsDeJoueur().FirstOrDefault(u => u.Id == id_profil);
        }
    }
}
