using System;
using System.Collections.Generic;
using System.Data.SQLite;
using LibMETIER.Contrats;

namespace LibDAO.Contrats
{
    /// <summary>
    /// Transfer bids (table DYN_transfert: id, id_joueur, idt_emission, idt_reception, accepte, montant, ancien).
    /// A bid is in progress until it is validated, which marks it as old (ancien=1) and keeps it as history.
    /// </summary>
    public static class Transfert_DAO
    {
        private static Transfert Lire(SQLiteDataReader r)
        {
            return new Transfert
            {
                Id = Convert.ToInt32(r["id"]),
                Id_Joueur = Convert.ToInt32(r["id_joueur"]),
                Idt_Emission = Convert.ToInt32(r["idt_emission"]),
                Idt_Reception = Convert.ToInt32(r["idt_reception"]),
                Accepte = Convert.ToByte(r["accepte"]),
                Montant = Convert.ToInt32(r["montant"])
            };
        }

        private static List<Transfert> Rechercher(string where, object parametres = null)
        {
            return Requete.Lire("SELECT * FROM DYN_transfert WHERE " + where, parametres, Lire);
        }

        public static Transfert RechercheObjetTransfertById(int id)
        {
            return Requete.Premier("SELECT * FROM DYN_transfert WHERE id=@id", new { id }, Lire);
        }

        /// <summary>Bid in progress of the given club for the player.</summary>
        public static Transfert RechercheTransfertEnCoursByIdjEtEmisParIdt(int id_joueur, int id_equipe)
        {
            return Requete.Premier("SELECT * FROM DYN_transfert WHERE id_joueur=@id_joueur AND idt_emission=@id_equipe AND ancien=0 ORDER BY id DESC",
                new { id_joueur, id_equipe }, Lire);
        }

        /// <summary>Bid in progress received by the given club (the player's) for the player.</summary>
        public static Transfert RechercheTransfertEnCoursByIdjEtRecuParIdt(int id_joueur, int id_equipe)
        {
            return Requete.Premier("SELECT * FROM DYN_transfert WHERE id_joueur=@id_joueur AND idt_reception=@id_equipe AND ancien=0 ORDER BY id DESC",
                new { id_joueur, id_equipe }, Lire);
        }

        public static List<Transfert> RechercherToutesLesOffresDeTransfertRecuesParLEquipe(int id_equipe)
        {
            return Rechercher("idt_reception=@id_equipe AND ancien=0 ORDER BY id", new { id_equipe });
        }

        public static List<Transfert> RechercherToutesLesOffresDeTransfertEnvoyeesParLEquipe(int id_equipe)
        {
            return Rechercher("idt_emission=@id_equipe AND ancien=0 ORDER BY id", new { id_equipe });
        }

        /// <summary>Inserts the bid (giving it its id) or updates the stored one.</summary>
        public static void UpdateInsertObjetTransfert(Transfert t)
        {
            var parametres = new { id = t.Id, id_joueur = t.Id_Joueur, emission = t.Idt_Emission, reception = t.Idt_Reception, accepte = t.Accepte, montant = t.Montant };
            if (t.Id > 0 && Requete.Modifier("UPDATE DYN_transfert SET id_joueur=@id_joueur, idt_emission=@emission, idt_reception=@reception, accepte=@accepte, " +
                "montant=@montant WHERE id=@id", parametres) > 0)
                return;
            t.Id = Requete.Inserer("INSERT INTO DYN_transfert (id_joueur, idt_emission, idt_reception, accepte, montant, ancien) " +
                "VALUES (@id_joueur, @emission, @reception, @accepte, @montant, 0)", parametres);
        }

        /// <summary>The bid went through: it is kept as history.</summary>
        public static void ValiderUnTransfert(int id_transfert)
        {
            Requete.Modifier("UPDATE DYN_transfert SET ancien=1 WHERE id=@id", new { id = id_transfert });
        }

        /// <summary>Drops the player's bids in progress (only those of the given bidding club when one is given).</summary>
        public static void DeleteAllTransfertExceptAncienByIdJoueur(int id_joueur, int id_equipe = 0)
        {
            Requete.Modifier("DELETE FROM DYN_transfert WHERE id_joueur=@id_joueur AND ancien=0 AND (@id_equipe=0 OR idt_emission=@id_equipe)",
                new { id_joueur, id_equipe });
        }

        /// <summary>Drops the bids in progress received by the player's club for him.</summary>
        public static void DeleteTranfertByIdJIdtEnCours(int id_joueur, int id_equipe)
        {
            Requete.Modifier("DELETE FROM DYN_transfert WHERE id_joueur=@id_joueur AND idt_reception=@id_equipe AND ancien=0", new { id_joueur, id_equipe });
        }

        public static void SupprimerTransfertParId(int id_transfert)
        {
            Requete.Modifier("DELETE FROM DYN_transfert WHERE id=@id", new { id = id_transfert });
        }
    }
}
