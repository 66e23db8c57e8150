/*
 * Reads and writes players' retirement choices in DYN_retraite, one row per player, all mapped by
 * Lire. Bulk writes run inside one transaction.
 */
using System;
using System.Collections.Generic;
using LibMETIER.Humains;

namespace LibDAO.Humains
{
    /// <summary>
    /// Players' wishes to retire at the end of the season (table DYN_retraite: id_joueur, choix_retraite).
    /// </summary>
    public static class Retraite_DAO
    {
        private static Retraite Lire(System.Data.SQLite.SQLiteDataReader r)
        {
            return new Retraite(Convert.ToInt32(r["id_joueur"]), Convert.ToByte(r["choix_retraite"]));
        }

        public static List<Retraite> RechercherTousLesDesirsDeRetraites()
        {
            return Requete.Lire("SELECT id_joueur, choix_retraite FROM DYN_retraite", null, Lire);
        }

        public static Retraite RechercherLeDesirDeRetraiteDUnJoueur(int id_joueur)
        {
            // Returns the first row that Lire maps for this player.
            return Requete.Premier("SELECT id_joueur, choix_retraite FROM DYN_retraite WHERE id_joueur=@id_joueur", new { id_joueur }, Lire);
        }

        /// <summary>Stores the wishes, replacing a former wish of the same player.</summary>
        public static void InsererDesDesirsDeRetraite(List<Retraite> retraites)
        {
            // Each write is passed the cnx that EnTransaction provides, so all of them run on that
            // transaction's connection instead of separately.
            Requete.EnTransaction(cnx =>
            {
                // An empty list runs no statement. A player listed twice keeps the last choice,
                // because INSERT OR REPLACE overwrites the earlier wish.
                foreach (Retraite retraite in retraites)
                    Requete.Modifier("INSERT OR REPLACE INTO DYN_retraite (id_joueur, choix_retraite) VALUES (@id_joueur, @choix)",
                        new { id_joueur = retraite.IdJoueur, choix = retraite.ChoixRetraite }, cnx);
            });
        }

        public static void SupprimerTousLesDesirsDeRetraites()
        {
            Requete.Modifier("DELETE FROM DYN_retraite", null);
        }
    }
}
