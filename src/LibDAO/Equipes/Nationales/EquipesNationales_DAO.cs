/*
 * Reads national teams and manages each team's current squad and two per-team flags. Squad rows
 * are added or replaced, removed one by one or cleared per team, and queried either as player-id
 * lists split by the reserviste flag or as counts. The en_selection and effectif_modifiable flags
 * of DYN_equipe_nationale are set for one team or for all teams at once. Booleans are always
 * written as 1 or 0.
 */
using System;
using System.Collections.Generic;
using LibMETIER.Equipes.Nationales;

namespace LibDAO.Equipes.Nationales
{
    /// <summary>
    /// National teams (table DYN_equipe_nationale) and their current squad (table DYN_selection: one row per
    /// called-up player, reserviste 1 for a player on stand-by).
    /// </summary>
    public class EquipesNationales_DAO
    {
        public static List<EquipeNationale> RechercherToutesLesEquipes()
        {
            // Teams come back ordered by id_equipe, each built from its row by the EquipeNationale
            // constructor.
            return Requete.Lire("SELECT * FROM DYN_equipe_nationale ORDER BY id_equipe", null, r => new EquipeNationale(r));
        }

        public static void AjouterUnJoueurALaSelectionActuelle(int id_equipe, int id_joueur, byte reserviste)
        {
            // INSERT OR REPLACE replaces any row that collides on a unique key of DYN_selection
            // instead of failing.
            Requete.Modifier("INSERT OR REPLACE INTO DYN_selection (id_equipe, id_joueur, reserviste) VALUES (@equipe, @joueur, @reserviste)",
                new { equipe = id_equipe, joueur = id_joueur, reserviste });
        }

        public static void RetirerUnJoueurDeLaSelectionActuelle(int id_equipe, int id_joueur)
        {
            // Only the row of this player in this team's squad is removed.
            Requete.Modifier("DELETE FROM DYN_selection WHERE id_equipe=@equipe AND id_joueur=@joueur", new { equipe = id_equipe, joueur = id_joueur });
        }

        public static void SupprimerLaSelectionActuelle(int id_equipe)
        {
            // Clears the whole squad of one team, players and reservists alike.
            Requete.Modifier("DELETE FROM DYN_selection WHERE id_equipe=@equipe", new { equipe = id_equipe });
        }

        /// <summary>Players called up (reservists when <paramref name="reserviste"/>) in the current squad.</summary>
        public static List<int> RechercherLesJoueursSelectionnes(int id_equipe, bool reserviste)
        {
            // The bool is bound as 1 or 0 and the ids come back in ascending order.
            return Requete.Lire("SELECT id_joueur FROM DYN_selection WHERE id_equipe=@equipe AND reserviste=@reserviste ORDER BY id_joueur",
                new { equipe = id_equipe, reserviste = reserviste ? 1 : 0 }, r => Convert.ToInt32(r["id_joueur"]));
        }

        /// <summary>Size of the current squad: Item1 the players called up, Item2 the reservists.</summary>
        public static Tuple<int, int> RechercherCountSelection(int id_equipe)
        {
            // One scan gives both counts, because COUNT skips the NULL that CASE yields for rows
            // it does not match. An aggregate without GROUP BY always returns a row, so a team
            // with no squad gives (0, 0), and 11 players plus 3 reservists give (11, 3).
            return Requete.Premier("SELECT COUNT(CASE WHEN reserviste=0 THEN 1 END) AS joueurs, COUNT(CASE WHEN reserviste<>0 THEN 1 END) AS reservistes " +
                "FROM DYN_selection WHERE id_equipe=@equipe", new { equipe = id_equipe },
                r => Tuple.Create(Convert.ToInt32(r["joueurs"]), Convert.ToInt32(r["reservistes"])));
        }

        public static void ChangerLeStatutEnSelection(int id_equipe, bool en_selection)
        {
            Requete.Modifier("UPDATE DYN_equipe_nationale SET en_selection=@valeur WHERE id_equipe=@equipe", new { valeur = en_selection ? 1 : 0, equipe = id_equipe });
        }

        public static void ChangerLeStatutEnSelectionDeToutesLesEquipes(bool en_selection)
        {
            // There is no WHERE clause, so every national team gets the same en_selection value.
            Requete.Modifier("UPDATE DYN_equipe_nationale SET en_selection=@valeur", new { valeur = en_selection ? 1 : 0 });
        }

        public static void ChangerLeStatutModifiableDeLEffectif(int id_equipe, bool modifiable)
        {
            Requete.Modifier("UPDATE DYN_equipe_nationale SET effectif_modifiable=@valeur WHERE id_equipe=@equipe", new { valeur = modifiable ? 1 : 0, equipe = id_equipe });
        }

        public static void PasserTousLesEffectifsModifiables(bool modifiable)
        {
            // There is no WHERE clause, so every national team's effectif_modifiable flag is set
            // to the same value.
            Requete.Modifier("UPDATE DYN_equipe_nationale SET effectif_modifiable=@valeur", new { valeur = modifiable ? 1 : 0 });
        }
    }
}
