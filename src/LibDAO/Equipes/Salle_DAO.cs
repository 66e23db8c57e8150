using System;
using System.Collections.Generic;
using System.Linq;
using LibMETIER.Equipes.Clubs;
using LibMETIER.Equipes.Salle;

namespace LibDAO.Equipes
{
    /// <summary>
    /// Arenas (table DYN_salle) and the crowds of the matches (table DYN_affluence). capacite keeps the total of the stands of propriete_salle so that arenas can be
    /// ranked in SQL; an arena of a country (id_equipe 0) lies in a city of DYN_ville.
    /// </summary>
    public class Salle_DAO
    {
        private static SalleXML Lire(System.Data.SQLite.SQLiteDataReader r)
        {
            return new SalleXML(Convert.ToInt32(r["id_equipe"]), Convert.ToInt32(r["id_salle"]), Convert.ToString(r["nom_salle"]),
                Convert.ToString(r["propriete_salle"]), Convert.ToString(r["affluence_salle"]), Convert.ToString(r["recettes_salle"]),
                Convert.ToInt32(r["id_ville"]));
        }

        /// <summary>Every arena, by id_salle.</summary>
        public static Dictionary<int, SalleXML> getAllArenas()
        {
            return Requete.Lire("SELECT * FROM DYN_salle", null, Lire).GroupBy(s => s.IdSalle).ToDictionary(g => g.Key, g => g.First());
        }

        /// <summary>Inserts the arena and gives it the id of the new row.</summary>
        public static void InsererSalle(SalleXML salle)
        {
            salle.IdSalle = Requete.Inserer("INSERT INTO DYN_salle (id_equipe, nom_salle, propriete_salle, affluence_salle, recettes_salle, id_ville, capacite) " +
                "VALUES (@equipe, @nom, @propriete, @affluence, @recettes, @ville, @capacite)", Parametres(salle));
        }

        public static void PersisterSalle(SalleXML salle)
        {
            Requete.Modifier("UPDATE DYN_salle SET id_equipe=@equipe, nom_salle=@nom, propriete_salle=@propriete, affluence_salle=@affluence, " +
                "recettes_salle=@recettes, id_ville=@ville, capacite=@capacite WHERE id_salle=@id", Parametres(salle));
        }

        public static void UpdateNomSalle(EquipeClub equipe, string nom_salle)
        {
            Requete.Modifier("UPDATE DYN_salle SET nom_salle=@nom WHERE id_salle=@id", new { nom = nom_salle, id = equipe.IdSalle });
            if (equipe.Salle != null)
                equipe.Salle.NomSalle = nom_salle;
        }

        /// <summary>Deletes the arenas of clubs that are no longer in DYN_equipe (country arenas, id_equipe 0, stay).</summary>
        public static void SupprimerLesSallesDEquipesInexistantes()
        {
            Requete.Modifier("DELETE FROM DYN_salle WHERE id_equipe>0 AND id_equipe NOT IN (SELECT id_equipe FROM DYN_equipe)", null);
        }

        /// <summary>Id of the largest arena of each country (by the country of the arena's city).</summary>
        public static Dictionary<int, int> GetTheBiggestArenaPerCountry()
        {
            var retour = new Dictionary<int, int>();
            Requete.Lire("SELECT v.id_pays AS id_pays, s.id_salle AS id_salle FROM DYN_salle s INNER JOIN DYN_ville v ON v.id=s.id_ville " +
                "ORDER BY v.id_pays, s.capacite DESC, s.id_salle", null, r => Tuple.Create(Convert.ToInt32(r["id_pays"]), Convert.ToInt32(r["id_salle"])))
                .ForEach(t => { if (!retour.ContainsKey(t.Item1)) retour.Add(t.Item1, t.Item2); });
            return retour;
        }

        /// <summary>Ids of the <paramref name="nombre"/> largest arenas of the country, largest first.</summary>
        public static List<int> GetTheBiggestArenasOfTheCountry(int id_pays, int nombre)
        {
            return Requete.Lire("SELECT s.id_salle FROM DYN_salle s INNER JOIN DYN_ville v ON v.id=s.id_ville WHERE v.id_pays=@pays " +
                "ORDER BY s.capacite DESC, s.id_salle LIMIT @nombre", new { pays = id_pays, nombre }, r => Convert.ToInt32(r["id_salle"]));
        }

        /// <summary>Number of arenas in the cities of the country.</summary>
        public static int RechercherLeNombreDeSallesDuPays(int id_pays)
        {
            return Requete.Entier("SELECT COUNT(*) FROM DYN_salle s INNER JOIN DYN_ville v ON v.id=s.id_ville WHERE v.id_pays=@pays", new { pays = id_pays });
        }

        /// <summary>Records the crowd of a match (table DYN_affluence).</summary>
        public static void InsererAffluence(int id_match, int id_salle, int id_equipe, int affluence, DateTime date)
        {
            Requete.Modifier("INSERT OR REPLACE INTO DYN_affluence (id_match, id_salle, id_equipe, affluence, date) VALUES (@match, @salle, @equipe, @affluence, @date)",
                new { match = id_match, salle = id_salle, equipe = id_equipe, affluence, date });
        }

        public static void ViderLaTableAffluence()
        {
            Requete.Modifier("DELETE FROM DYN_affluence", null);
        }

        private static object Parametres(SalleXML s)
        {
            return new
            {
                id = s.IdSalle,
                equipe = s.IdEquipe,
                nom = s.NomSalle ?? string.Empty,
                propriete = s.ProprieteSalle ?? string.Empty,
                affluence = s.AffluenceSalle ?? string.Empty,
                recettes = s.RecettesSalle ?? string.Empty,
                ville = s.IdVille,
                capacite = s.getTribuneCapaciteTotale()
            };
        }
    }
}
