using System;
using System.Collections.Generic;
using System.Linq;
using LibMETIER.Competitions.NBA;
using LibMETIER.Contrats;

namespace LibDAO.Contrats
{
    /// <summary>
    /// Teams' recruitment needs (table DYN_besoin_joueur_equipe: id, id_equipe, type, phase, nationalite, prix_souhaite,
    /// prix_max, status, poste) and the players approached for each (table DYN_besoin_joueur_equipe_joueur: id_besoin, id_joueur).
    /// </summary>
    public static class BesoinJoueurEquipe_DAO
    {
        // Phases of a need besides those the services set (2 offer sent, 3 trade sent, 5 interest shown).
        /// <summary>The team asked for an analysis of its squad, not done yet.</summary>
        private const byte PHASE_ANALYSE_DEMANDEE = 0;
        /// <summary>The team looks for a player.</summary>
        private const byte PHASE_RECHERCHE = 1;
        /// <summary>The need is met.</summary>
        private const byte PHASE_SATISFAIT = 4;

        private static List<BesoinJoueurEquipe> Rechercher(string where, object parametres = null)
        {
            List<BesoinJoueurEquipe> besoins = Requete.Lire("SELECT * FROM DYN_besoin_joueur_equipe WHERE " + where, parametres, r => new BesoinJoueurEquipe
            {
                Id = Convert.ToInt32(r["id"]),
                Id_equipe = Convert.ToInt32(r["id_equipe"]),
                Type = Convert.ToByte(r["type"]),
                Phase = Convert.ToByte(r["phase"]),
                Nationalite = Convert.ToInt32(r["nationalite"]),
                PrixSouhaite = Convert.ToInt32(r["prix_souhaite"]),
                PrixMax = Convert.ToInt32(r["prix_max"]),
                Status = Convert.ToByte(r["status"]),
                Poste = Convert.ToByte(r["poste"])
            });
            Dictionary<int, BesoinJoueurEquipe> parId = besoins.ToDictionary(u => u.Id);
            foreach (var lien in Requete.Lire("SELECT id_besoin, id_joueur FROM DYN_besoin_joueur_equipe_joueur",
                null, r => new { IdBesoin = Convert.ToInt32(r["id_besoin"]), IdJoueur = Convert.ToInt32(r["id_joueur"]) }))
            {
                if (parId.TryGetValue(lien.IdBesoin, out BesoinJoueurEquipe besoin))
                    besoin.Joueurs.Add(lien.IdJoueur);
            }
            return besoins;
        }

        /// <summary>Every need still being worked on (neither a pending analysis request nor met).</summary>
        public static List<BesoinJoueurEquipe> RechercherAllBesoinEquipeEnRecherche()
        {
            return Rechercher("phase NOT IN (@analyse, @satisfait)", new { analyse = PHASE_ANALYSE_DEMANDEE, satisfait = PHASE_SATISFAIT });
        }

        /// <summary>Teams with a pending request for a squad analysis.</summary>
        public static List<int> RechercherToutesLesEquipesEnBesoinDAnalyse()
        {
            return Requete.Lire("SELECT DISTINCT id_equipe FROM DYN_besoin_joueur_equipe WHERE phase=@analyse", new { analyse = PHASE_ANALYSE_DEMANDEE },
                r => Convert.ToInt32(r["id_equipe"]));
        }

        /// <summary>Teams with a need at the searching phase.</summary>
        public static List<int> RechercherToutesLesEquipesEnRechercheDeJoueurs()
        {
            return Requete.Lire("SELECT DISTINCT id_equipe FROM DYN_besoin_joueur_equipe WHERE phase=@recherche", new { recherche = PHASE_RECHERCHE },
                r => Convert.ToInt32(r["id_equipe"]));
        }

        public static bool EstCeQueLeBesoinExisteToujours(int id_besoin)
        {
            return Requete.Entier("SELECT COUNT(*) FROM DYN_besoin_joueur_equipe WHERE id=@id AND phase<>@satisfait", new { id = id_besoin, satisfait = PHASE_SATISFAIT }) > 0;
        }

        /// <summary>The team's open need for which the player was approached, 0 if none.</summary>
        public static int RechercherLIdDuBesoin(int id_equipe, int id_joueur)
        {
            return Requete.Entier("SELECT b.id FROM DYN_besoin_joueur_equipe b JOIN DYN_besoin_joueur_equipe_joueur j ON j.id_besoin=b.id " +
                "WHERE b.id_equipe=@id_equipe AND j.id_joueur=@id_joueur AND b.phase<>@satisfait ORDER BY b.id DESC LIMIT 1",
                new { id_equipe, id_joueur, satisfait = PHASE_SATISFAIT });
        }

        /// <summary>Inserts the need (giving it its id) or updates it, with the list of approached players.</summary>
        public static void PersistBesoinJoueurEquipe(BesoinJoueurEquipe b)
        {
            Requete.EnTransaction(cnx =>
            {
                var parametres = new { id = b.Id, id_equipe = b.Id_equipe, type = b.Type, phase = b.Phase, nationalite = b.Nationalite,
                    prix_souhaite = b.PrixSouhaite, prix_max = b.PrixMax, status = b.Status, poste = b.Poste };
                if (b.Id <= 0 || Requete.Modifier("UPDATE DYN_besoin_joueur_equipe SET id_equipe=@id_equipe, type=@type, phase=@phase, nationalite=@nationalite, " +
                    "prix_souhaite=@prix_souhaite, prix_max=@prix_max, status=@status, poste=@poste WHERE id=@id", parametres, cnx) == 0)
                {
                    b.Id = Requete.Inserer("INSERT INTO DYN_besoin_joueur_equipe (id_equipe, type, phase, nationalite, prix_souhaite, prix_max, status, poste) " +
                        "VALUES (@id_equipe, @type, @phase, @nationalite, @prix_souhaite, @prix_max, @status, @poste)", parametres, cnx);
                }
                Requete.Modifier("DELETE FROM DYN_besoin_joueur_equipe_joueur WHERE id_besoin=@id", new { id = b.Id }, cnx);
                foreach (int id_joueur in b.Joueurs.Distinct())
                    Requete.Modifier("INSERT INTO DYN_besoin_joueur_equipe_joueur (id_besoin, id_joueur) VALUES (@id, @id_joueur)", new { id = b.Id, id_joueur }, cnx);
            });
        }

        /// <summary>Outcome of the trade started for a need: met when it went through, otherwise the team searches again.</summary>
        public static void UpdateBesoinEquipeTrade(Trade_NBA trade, bool reussi)
        {
            Requete.Modifier("UPDATE DYN_besoin_joueur_equipe SET phase=@phase WHERE id=@id", new { phase = reussi ? PHASE_SATISFAIT : PHASE_RECHERCHE, id = trade.IdBesoin });
        }
    
        /// <summary>Open needs of one team (searching, offer or trade sent, interest shown).</summary>
        public static List<BesoinJoueurEquipe> RechercherLesBesoinsEnRechercheDeLEquipe(int id_equipe)
        {
            return Rechercher("id_equipe=@id_equipe AND phase NOT IN (@analyse, @satisfait)", new { id_equipe, analyse = PHASE_ANALYSE_DEMANDEE, satisfait = PHASE_SATISFAIT });
        }

        /// <summary>Drops the team's pending analysis requests once the analysis is done.</summary>
        public static void SupprimerLesDemandesDAnalyse(int id_equipe)
        {
            Requete.Modifier("DELETE FROM DYN_besoin_joueur_equipe WHERE id_equipe=@id_equipe AND phase=@analyse", new { id_equipe, analyse = PHASE_ANALYSE_DEMANDEE });
        }

        /// <summary>Drops every need and approached player (end of season).</summary>
        public static void ViderTable()
        {
            Requete.EnTransaction(cnx =>
            {
                Requete.Modifier("DELETE FROM DYN_besoin_joueur_equipe_joueur", null, cnx);
                Requete.Modifier("DELETE FROM DYN_besoin_joueur_equipe", null, cnx);
            });
        }
    }
}
