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
            return RequetesDAO.Lire("SELECT id_joueur, choix_retraite FROM DYN_retraite", Lire);
        }

        public static Retraite RechercherLeDesirDeRetraiteDUnJoueur(int id_joueur)
        {
            return RequetesDAO.LireUn("SELECT id_joueur, choix_retraite FROM DYN_retraite WHERE id_joueur=@id_joueur", Lire, "@id_joueur", id_joueur);
        }

        /// <summary>Stores the wishes, replacing a former wish of the same player.</summary>
        public static void InsererDesDesirsDeRetraite(List<Retraite> retraites)
        {
            RequetesDAO.EnTransaction(cnx =>
            {
                foreach (Retraite retraite in retraites)
                    RequetesDAO.Ecrire(cnx, "INSERT OR REPLACE INTO DYN_retraite (id_joueur, choix_retraite) VALUES (@id_joueur, @choix)",
                        "@id_joueur", retraite.IdJoueur, "@choix", retraite.ChoixRetraite);
            });
        }

        public static void SupprimerTousLesDesirsDeRetraites()
        {
            RequetesDAO.Ecrire("DELETE FROM DYN_retraite");
        }
    }
}
