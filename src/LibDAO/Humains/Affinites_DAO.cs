/*
 * Maps DYN_affinite rows to Affinite objects through Lire and Affinite.Creer, and writes them back
 * with the single parameter set built by Parametres. Updates and deletions find a row by the four
 * person columns (both types and both ids), not by id, so a pair of people identifies an affinity.
 * PersisterUneAffinite falls back to an insert when that pair has no row.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using LibMETIER.Humains.Affinites;

namespace LibDAO.Humains
{
    /// <summary>
    /// Affinities between people and towards cities (table DYN_affinite: id, type_affinite, valeur_affinite,
    /// type_personne_qui_aime, id_personne_qui_aime, type_personne_aimee, id_personne_aimee).
    /// </summary>
    public static class Affinites_DAO
    {
        private static Affinite Lire(SQLiteDataReader r)
        {
            // Creer takes the affinity type and value, then both person types, then both ids, an
            // order that differs from the table's columns.
            Affinite affinite = Affinite.Creer(Convert.ToByte(r["type_affinite"]), Convert.ToByte(r["valeur_affinite"]),
                Convert.ToByte(r["type_personne_qui_aime"]), Convert.ToByte(r["type_personne_aimee"]),
                Convert.ToInt32(r["id_personne_qui_aime"]), Convert.ToInt32(r["id_personne_aimee"]));
            // The id is set after creation because Creer does not receive it.
            affinite.Id = Convert.ToInt32(r["id"]);
            return affinite;
        }

        public static List<Affinite> RechercherToutesLesAffinites()
        {
            return Requete.Lire("SELECT * FROM DYN_affinite", null, Lire);
        }

        /// <summary>Affinities of anyone (player or coach) towards the given player.</summary>
        public static List<Affinite> RechercherToutesLesPersonnesQuiAimentCeJoueur(int id_joueur)
        {
            // The target must be of the player type, while the person who likes can be of any
            // type.
            return Requete.Lire("SELECT * FROM DYN_affinite WHERE type_personne_aimee=@type AND id_personne_aimee=@id",
                new { type = Affinite.TYPE_PERSONNE_JOUEUR, id = id_joueur }, Lire);
        }

        /// <summary>Inserts the affinity and gives it its new id.</summary>
        public static void AjouterUneAffinite(Affinite affinite)
        {
            affinite.Id = Requete.Inserer("INSERT INTO DYN_affinite (type_affinite, valeur_affinite, type_personne_qui_aime, id_personne_qui_aime, type_personne_aimee, id_personne_aimee) " +
                "VALUES (@type_affinite, @valeur, @type_qui_aime, @id_qui_aime, @type_aimee, @id_aimee)", Parametres(affinite));
        }

        /// <summary>Updates the stored affinity between the same two people (inserted if missing).</summary>
        public static void PersisterUneAffinite(Affinite affinite)
        {
            // Modifier's count of changed rows decides whether an insert is needed.
            int lignes = Requete.Modifier("UPDATE DYN_affinite SET type_affinite=@type_affinite, valeur_affinite=@valeur " +
                "WHERE type_personne_qui_aime=@type_qui_aime AND id_personne_qui_aime=@id_qui_aime AND type_personne_aimee=@type_aimee AND id_personne_aimee=@id_aimee",
                Parametres(affinite));
            // Zero rows means this pair has no stored affinity, so it is inserted and gets a new
            // id. On an update the object's Id is neither used nor changed.
            if (lignes == 0)
                AjouterUneAffinite(affinite);
        }

        public static void SupprimerUneAffinite(Affinite affinite)
        {
            // Deletes every row for this pair of people, whatever its id or type_affinite.
            Requete.Modifier("DELETE FROM DYN_affinite WHERE type_personne_qui_aime=@type_qui_aime AND id_personne_qui_aime=@id_qui_aime " +
                "AND type_personne_aimee=@type_aimee AND id_personne_aimee=@id_aimee", Parametres(affinite));
        }

        private static object Parametres(Affinite a)
        {
            // Shared by insert, update and delete, and each query binds only the names it uses.
            return new { type_affinite = a.TypeAffinite, valeur = a.ValeurAffinite, type_qui_aime = a.TypePersonneQuiAime,
                id_qui_aime = a.IdPersonneQuiAime, type_aimee = a.TypePersonneAimee, id_aimee = a.IdPersonneAimee };
        }
    }
}
