using System;
using System.Collections.Generic;
using LibMETIER.Joueurs;

namespace LibDAO.Joueurs
{
    /// <summary>
    /// Years players spent in schooling competitions (table DYN_cursus_joueur: id, id_joueur, id_competition, annees_effectuees)
    /// and the names of the years of each track (table STA_cursus_nom: id_competition, nombre_annees, nom).
    /// </summary>
    public static class Cursus_DAO
    {
        /// <summary>Resource key naming a year of the track (e.g. freshman), empty when none.</summary>
        public static string RechercherLeNomEnFonctionDuNombreDAnnees(int id_competition, byte nombre_annees)
        {
            return Convert.ToString(Requete.Valeur("SELECT nom FROM STA_cursus_nom WHERE id_competition=@id_competition AND nombre_annees=@annees",
                new { id_competition, annees = nombre_annees }));
        }

        public static List<JoueurCursus> RechercherTousLesCursus()
        {
            return Requete.Lire("SELECT * FROM DYN_cursus_joueur", null, r =>
                new JoueurCursus(Convert.ToInt32(r["id_joueur"]), Convert.ToInt32(r["id_competition"]), Convert.ToByte(r["annees_effectuees"]))
                {
                    Id = Convert.ToInt32(r["id"])
                });
        }

        /// <summary>Inserts the record and gives it its id.</summary>
        public static void AjouterUnCursus(JoueurCursus cursus)
        {
            cursus.Id = Requete.Inserer("INSERT INTO DYN_cursus_joueur (id_joueur, id_competition, annees_effectuees) VALUES (@id_joueur, @id_competition, @annees)",
                new { id_joueur = cursus.IdJoueur, id_competition = cursus.IdCompetition, annees = cursus.AnneesEffectuees });
        }

        /// <summary>Stores the years spent by the player in the competition (the record is added when missing).</summary>
        public static void ModifierUnCursus(JoueurCursus cursus)
        {
            if (Requete.Modifier("UPDATE DYN_cursus_joueur SET annees_effectuees=@annees WHERE id_joueur=@id_joueur AND id_competition=@id_competition",
                new { annees = cursus.AnneesEffectuees, id_joueur = cursus.IdJoueur, id_competition = cursus.IdCompetition }) == 0)
                AjouterUnCursus(cursus);
        }

        /// <summary>
        /// At a new game, every active player of a team playing in a schooling competition gets a record (0 year) for it.
        /// </summary>
        public static void GenererTousLesCursusManquants()
        {
            Requete.Modifier("INSERT INTO DYN_cursus_joueur (id_joueur, id_competition, annees_effectuees) " +
                "SELECT j.joueur_id, e.championnat_id, 0 FROM DYN_joueur j JOIN DYN_equipe e ON e.id_equipe=j.team_id " +
                "WHERE j.retraite=0 AND e.championnat_id IN (SELECT DISTINCT id_competition FROM STA_cursus_nom) " +
                "AND NOT EXISTS (SELECT 1 FROM DYN_cursus_joueur c WHERE c.id_joueur=j.joueur_id AND c.id_competition=e.championnat_id)", null);
        }
    }
}
