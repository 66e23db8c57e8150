using System;
using System.Collections.Generic;
using LibMETIER.Joueurs;

namespace LibDAO.Joueurs
{
    /// <summary>
    /// Values reached by players' characteristics over time (table DYN_progression_joueur: id, id_joueur,
    /// type_caracteristique, valeur, type_valeur, type_evolution, date).
    /// </summary>
    public static class Progression_Joueur_DAO
    {
        /// <summary>The player's progression records, oldest first.</summary>
        public static List<ProgressionJoueur> RechercherLaProgressionDUnJoueur(int id_joueur)
        {
            return Requete.Lire("SELECT * FROM DYN_progression_joueur WHERE id_joueur=@id_joueur ORDER BY date, id", new { id_joueur }, r =>
                new ProgressionJoueur(Convert.ToInt32(r["id_joueur"]), Convert.ToByte(r["type_caracteristique"]), Convert.ToSingle(r["valeur"]),
                    Convert.ToByte(r["type_valeur"]), Convert.ToByte(r["type_evolution"]), Requete.Date(r["date"]))
                {
                    Id = Convert.ToInt32(r["id"])
                });
        }

        /// <summary>Inserts the record (giving it its id) or updates the stored one.</summary>
        public static void Persister(ProgressionJoueur p)
        {
            var parametres = new { id = p.Id, id_joueur = p.IdJoueur, type = p.TypeCaracteristique, valeur = p.Valeur, type_valeur = p.TypeValeur,
                evolution = p.TypeEvolution, date = p.Date };
            if (p.Id > 0 && Requete.Modifier("UPDATE DYN_progression_joueur SET id_joueur=@id_joueur, type_caracteristique=@type, valeur=@valeur, " +
                "type_valeur=@type_valeur, type_evolution=@evolution, date=@date WHERE id=@id", parametres) > 0)
                return;
            p.Id = Requete.Inserer("INSERT INTO DYN_progression_joueur (id_joueur, type_caracteristique, valeur, type_valeur, type_evolution, date) " +
                "VALUES (@id_joueur, @type, @valeur, @type_valeur, @evolution, @date)", parametres);
        }
    }
}
