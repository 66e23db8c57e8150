/*
 * Loads and saves team training plans, each plan joined to the individual plans of its team.
 * Reading runs two queries and matches the rows in memory by team id. Writing and deleting run
 * inside Requete.EnTransaction, and every statement receives the connection it hands out, so a
 * plan and its individual rows go through the same transaction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LibMETIER.Entrainements;

namespace LibDAO.Entrainements
{
    /// <summary>Training plans of the teams (table DYN_entrainement) with the players' individual plans (table DYN_entrainement_individuel).</summary>
    public class Entrainement_DAO
    {
        /// <summary>Every team's plan with its individual plans.</summary>
        public static List<Entrainement> RechercherTousLesEntrainements()
        {
            // One Entrainement per team row; Convert.ToBoolean on the stored integer turns 0 into
            // false and any other value into true.
            List<Entrainement> entrainements = Requete.Lire("SELECT * FROM DYN_entrainement ORDER BY id_equipe", null, r => new Entrainement(
                Convert.ToInt32(r["id_equipe"]), Convert.ToByte(r["intensite"]), Convert.ToByte(r["heures_equipe"]), Convert.ToByte(r["heures_individuel"]),
                Convert.ToByte(r["heures_veille_match"]), Convert.ToByte(r["heures_lendemain_match"]), Convert.ToBoolean(r["entrainement_vacances"])));
            // All individual rows are read in a single query as (team id, plan) pairs and grouped
            // by team, which avoids one query per team.
            ILookup<int, Tuple<int, EntrainementIndividuel>> individuels = Requete.Lire("SELECT * FROM DYN_entrainement_individuel ORDER BY id_equipe, id_joueur", null,
                r => Tuple.Create(Convert.ToInt32(r["id_equipe"]), new EntrainementIndividuel(Convert.ToInt32(r["id_joueur"]), Convert.ToByte(r["intensite"]),
                    Convert.ToBoolean(r["est_en_repos"]), Convert.ToByte(r["poste_secondaire"])))).ToLookup(t => t.Item1);
            // A lookup returns an empty sequence for an unknown key, so a team without individual
            // rows gets an empty list, not null; individual rows whose team has no plan row are
            // dropped.
            foreach (Entrainement entrainement in entrainements)
                entrainement.EntrainementsIndividuels = individuels[entrainement.IDEquipe].Select(t => t.Item2).ToList();
            return entrainements;
        }

        /// <summary>Stores the team's plan and its individual plans, replacing the previous ones.</summary>
        public static void InsererEntrainement(Entrainement entrainement)
        {
            // The team row, the delete and the re-inserts all pass the same connection, so they
            // share one transaction.
            Requete.EnTransaction(connexion =>
            {
                // INSERT OR REPLACE removes any row that would break a uniqueness constraint
                // before inserting, and booleans are stored as 1 or 0.
                Requete.Modifier("INSERT OR REPLACE INTO DYN_entrainement (id_equipe, intensite, heures_equipe, heures_individuel, heures_veille_match, " +
                    "heures_lendemain_match, entrainement_vacances) VALUES (@equipe, @intensite, @equipe_h, @individuel_h, @veille, @lendemain, @vacances)", new
                    {
                        equipe = entrainement.IDEquipe,
                        intensite = entrainement.Intensite,
                        equipe_h = entrainement.NombreHeureEquipe,
                        individuel_h = entrainement.NombreHeureIndividuel,
                        veille = entrainement.NombreHeuresVeilleMatch,
                        lendemain = entrainement.NombreHeuresLendemainMatch,
                        vacances = entrainement.EntrainementVacances ? 1 : 0
                    }, connexion);
                // Deleting the team's individual rows before re-inserting means players dropped
                // from the plan do not keep stale rows.
                Requete.Modifier("DELETE FROM DYN_entrainement_individuel WHERE id_equipe=@equipe", new { equipe = entrainement.IDEquipe }, connexion);
                // With an empty list the team ends up with no individual rows at all.
                foreach (EntrainementIndividuel individuel in entrainement.EntrainementsIndividuels)
                {
                    Requete.Modifier("INSERT OR REPLACE INTO DYN_entrainement_individuel (id_equipe, id_joueur, intensite, est_en_repos, poste_secondaire) " +
                        "VALUES (@equipe, @joueur, @intensite, @repos, @poste)", new
                        {
                            equipe = entrainement.IDEquipe,
                            joueur = individuel.IdJoueur,
                            intensite = individuel.Intensite,
                            repos = individuel.EstEnRepos ? 1 : 0,
                            poste = individuel.PosteSecondaireTravaille
                        }, connexion);
                }
            });
        }

        /// <summary>
        /// Individual rows are removed before the team row, both in one transaction.
        /// </summary>
        public static void SupprimerEntrainement(int id_equipe)
        {
            Requete.EnTransaction(connexion =>
            {
                Requete.Modifier("DELETE FROM DYN_entrainement_individuel WHERE id_equipe=@equipe", new { equipe = id_equipe }, connexion);
                Requete.Modifier("DELETE FROM DYN_entrainement WHERE id_equipe=@equipe", new { equipe = id_equipe }, connexion);
            });
        }
    }
}
