/*
 * Maps loan rows to Pret objects and back, with every read going through Lire. Single-row lookups
 * sort by id descending, so the newest matching row is the one taken, while list lookups sort by
 * ascending id. The accepte column separates offers from running loans through the two constants;
 * the value for an ended loan has no constant here, and the deletes that filter on offers leave
 * those rows alone. InsertOrupdate tries an update first and falls back to an insert, writing the
 * new id back onto the object.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using LibMETIER.Contrats;

namespace LibDAO.Contrats
{
    /// <summary>
    /// Loans (table DYN_pret: id, id_joueur, idt_emission, idt_reception, accepte, date). accepte: 0 offer waiting
    /// for an answer, 1 loan running, 2 loan over (kept as history).
    /// </summary>
    public static class Pret_DAO
    {
        private const byte OFFRE = 0;
        private const byte EN_COURS = 1;

        /// <summary>
        /// Each column is read by name and converted with Convert, so a NULL in an integer column
        /// would make the conversion throw; the date goes through the shared Requete.Date helper.
        /// </summary>
        private static Pret Lire(SQLiteDataReader r)
        {
            return new Pret
            {
                Id = Convert.ToInt32(r["id"]),
                Id_Joueur = Convert.ToInt32(r["id_joueur"]),
                IdtEmission = Convert.ToInt32(r["idt_emission"]),
                IdtReception = Convert.ToInt32(r["idt_reception"]),
                Accepte = Convert.ToByte(r["accepte"]),
                Date = Requete.Date(r["date"])
            };
        }

        /// <summary>
        /// The where text is concatenated into the SQL, so callers put only fixed clauses there (an
        /// ORDER BY may follow) and pass every value through parametres.
        /// </summary>
        private static List<Pret> Rechercher(string where, object parametres = null)
        {
            return Requete.Lire("SELECT * FROM DYN_pret WHERE " + where, parametres, Lire);
        }

        public static Pret RecherchePretById(int id_pret)
        {
            return Requete.Premier("SELECT * FROM DYN_pret WHERE id=@id", new { id = id_pret }, Lire);
        }

        /// <summary>The player's running loan, null if none.</summary>
        public static Pret RecherchePretEnCours(int id_joueur)
        {
            // If the player has several running loans, ORDER BY id DESC makes the most recently
            // created one the result.
            return Requete.Premier("SELECT * FROM DYN_pret WHERE id_joueur=@id_joueur AND accepte=@en_cours ORDER BY id DESC",
                new { id_joueur, en_cours = EN_COURS }, Lire);
        }

        /// <summary>The player's running loan involving the given club (lending or receiving), null if none.</summary>
        public static Pret RecherchePretEnCours(int id_joueur, int id_equipe)
        {
            // The parentheses keep the OR inside the player and status filters; without them any
            // row with the club on either side would match, whatever its player or status.
            return Requete.Premier("SELECT * FROM DYN_pret WHERE id_joueur=@id_joueur AND accepte=@en_cours AND (idt_emission=@id_equipe OR idt_reception=@id_equipe) " +
                "ORDER BY id DESC", new { id_joueur, en_cours = EN_COURS, id_equipe }, Lire);
        }

        /// <summary>
        /// Here the club is the sender of the offer (idt_emission).
        /// </summary>
        public static Pret RecherchePropositionPretFaitParEquipe(int id_joueur, int id_equipe)
        {
            return Requete.Premier("SELECT * FROM DYN_pret WHERE id_joueur=@id_joueur AND idt_emission=@id_equipe AND accepte=@offre ORDER BY id DESC",
                new { id_joueur, id_equipe, offre = OFFRE }, Lire);
        }

        /// <summary>
        /// Mirror of the previous lookup, with the club on the receiving side (idt_reception).
        /// </summary>
        public static Pret RecherchePropositionPretRecueParEquipe(int id_joueur, int id_equipe)
        {
            return Requete.Premier("SELECT * FROM DYN_pret WHERE id_joueur=@id_joueur AND idt_reception=@id_equipe AND accepte=@offre ORDER BY id DESC",
                new { id_joueur, id_equipe, offre = OFFRE }, Lire);
        }

        /// <summary>
        /// Oldest offer first, by ascending id.
        /// </summary>
        public static List<Pret> RechercherToutesLesOffresDePretRecues(int id_equipe)
        {
            return Rechercher("idt_reception=@id_equipe AND accepte=@offre ORDER BY id", new { id_equipe, offre = OFFRE });
        }

        public static List<Pret> RechercherToutesLesOffresDePretEnvoyees(int id_equipe)
        {
            return Rechercher("idt_emission=@id_equipe AND accepte=@offre ORDER BY id", new { id_equipe, offre = OFFRE });
        }

        /// <summary>Inserts the loan (giving it its id) or updates the stored one.</summary>
        public static void InsertOrupdate(Pret p)
        {
            // One parameter object serves both statements; the insert does not use @id.
            var parametres = new { id = p.Id, id_joueur = p.Id_Joueur, emission = p.IdtEmission, reception = p.IdtReception, accepte = p.Accepte, date = p.Date };
            // Example: Id 0 skips the update and inserts. Id 12 with its row present updates one
            // row and returns. Id 12 whose row is gone updates nothing, so it falls through to an
            // insert and the object takes a new id.
            if (p.Id > 0 && Requete.Modifier("UPDATE DYN_pret SET id_joueur=@id_joueur, idt_emission=@emission, idt_reception=@reception, accepte=@accepte, date=@date " +
                "WHERE id=@id", parametres) > 0)
                return;
            // The value returned by Requete.Inserer replaces p.Id.
            p.Id = Requete.Inserer("INSERT INTO DYN_pret (id_joueur, idt_emission, idt_reception, accepte, date) VALUES (@id_joueur, @emission, @reception, @accepte, @date)",
                parametres);
        }

        /// <summary>Drops the loan offers on the player (only those involving the given club when one is given); running and past loans stay.</summary>
        public static void DeleteAllPretExceptAncienByIdJoueur(int id_joueur, int id_equipe = 0)
        {
            // When id_equipe keeps its default 0, @id_equipe=0 is true and every offer on the
            // player goes; with 5, only offers where club 5 sends or receives are deleted.
            Requete.Modifier("DELETE FROM DYN_pret WHERE id_joueur=@id_joueur AND accepte=@offre AND (@id_equipe=0 OR idt_emission=@id_equipe OR idt_reception=@id_equipe)",
                new { id_joueur, offre = OFFRE, id_equipe });
        }

        /// <summary>
        /// Deletes by id whatever the status, running or ended loans included.
        /// </summary>
        public static void SupprimerPret(int id_pret)
        {
            Requete.Modifier("DELETE FROM DYN_pret WHERE id=@id", new { id = id_pret });
        }
    }
}
