using System;
using LibMETIER.Competitions.NBA;
using LibMETIER.Contrats;

namespace LibDAO.Contrats
{
    /// <summary>
    /// NBA-style contract names (tables STA_exception_nba and STA_type_contrat_nba: id, nom) and the new-game repair of
    /// the contracts of NBA teams (DYN_contrat joined to DYN_equipe).
    /// </summary>
    public static class ContratsNBA_DAO
    {
        /// <summary>Competition id of the NBA-style league.</summary>
        private const int ID_COMPETITION_NBA = 44;

        /// <summary>Name of a salary-cap exception, empty when unknown.</summary>
        public static string RechercherLeNomDeLException(byte type_exception)
        {
            return Convert.ToString(Requete.Valeur("SELECT nom FROM STA_exception_nba WHERE id=@id", new { id = type_exception }));
        }

        /// <summary>Name of an NBA contract type, empty when unknown.</summary>
        public static string RechercherLeNomDuTypeDeContrat(byte type_contrat)
        {
            return Convert.ToString(Requete.Valeur("SELECT nom FROM STA_type_contrat_nba WHERE id=@id", new { id = type_contrat }));
        }

        /// <summary>
        /// Contracts of NBA teams stored with a European type get the normal NBA type, and those without a salary-cap
        /// exception are marked as signed within the cap.
        /// </summary>
        public static void CorrigerLesContratsNBAEnDebutDePartie()
        {
            const string equipesNba = "id_equipe IN (SELECT id_equipe FROM DYN_equipe WHERE championnat_id=@nba)";
            Requete.EnTransaction(cnx =>
            {
                Requete.Modifier("UPDATE DYN_contrat SET type_contrat=@nba_normal WHERE type_contrat IN (@normal, @transfert) AND " + equipesNba,
                    new { nba_normal = (byte)TypeContrat.NBA_Normal, normal = (byte)TypeContrat.Normal, transfert = (byte)TypeContrat.Transfert, nba = ID_COMPETITION_NBA }, cnx);
                Requete.Modifier("UPDATE DYN_contrat SET type_contrat=@nba_espoir WHERE type_contrat=@espoir AND " + equipesNba,
                    new { nba_espoir = (byte)TypeContrat.NBA_Espoir, espoir = (byte)TypeContrat.Espoir, nba = ID_COMPETITION_NBA }, cnx);
                Requete.Modifier("UPDATE DYN_contrat SET type_exception=@cap WHERE type_exception=0 AND " + equipesNba,
                    new { cap = (byte)ContratType.Normal, nba = ID_COMPETITION_NBA }, cnx);
            });
        }
    
        /// <summary>A trade (DYN_trade_nba: id, id_besoin, date, idt1, idt2, idt3, etat, accepte_idt1) with its players and picks
        /// (DYN_trade_nba_element: id_trade, idj, id_draft, idt_emet, idt_recep); null when unknown.</summary>
        public static Trade_NBA RechercherTradeParId(int id_trade)
        {
            Trade_NBA trade = Requete.Premier("SELECT * FROM DYN_trade_nba WHERE id=@id", new { id = id_trade }, r => new Trade_NBA
            {
                Id = Convert.ToInt32(r["id"]),
                IdBesoin = Convert.ToInt32(r["id_besoin"]),
                Date = Requete.Date(r["date"]),
                Idt1 = Convert.ToInt32(r["idt1"]),
                Idt2 = Convert.ToInt32(r["idt2"]),
                Idt3 = Convert.ToInt32(r["idt3"]),
                Etat = Convert.ToByte(r["etat"]),
                Accepte_idt1 = Convert.ToByte(r["accepte_idt1"])
            });
            if (trade != null)
            {
                trade.ListeJoueurs = Requete.Lire("SELECT * FROM DYN_trade_nba_element WHERE id_trade=@id", new { id = id_trade }, r => new Trade_NBA_Element
                {
                    Idj = Convert.ToInt32(r["idj"]),
                    IdDraft = Convert.ToInt32(r["id_draft"]),
                    IdtEmet = Convert.ToInt32(r["idt_emet"]),
                    IdtRecep = Convert.ToInt32(r["idt_recep"])
                });
            }
            return trade;
        }

        /// <summary>Inserts the trade (giving it its id) or updates it, with its elements.</summary>
        public static void PersisterTrade(Trade_NBA t)
        {
            Requete.EnTransaction(cnx =>
            {
                var parametres = new { id = t.Id, id_besoin = t.IdBesoin, date = t.Date, idt1 = t.Idt1, idt2 = t.Idt2, idt3 = t.Idt3,
                    etat = t.Etat, accepte_idt1 = t.Accepte_idt1 };
                if (t.Id <= 0 || Requete.Modifier("UPDATE DYN_trade_nba SET id_besoin=@id_besoin, date=@date, idt1=@idt1, idt2=@idt2, idt3=@idt3, " +
                    "etat=@etat, accepte_idt1=@accepte_idt1 WHERE id=@id", parametres, cnx) == 0)
                {
                    t.Id = Requete.Inserer("INSERT INTO DYN_trade_nba (id_besoin, date, idt1, idt2, idt3, etat, accepte_idt1) " +
                        "VALUES (@id_besoin, @date, @idt1, @idt2, @idt3, @etat, @accepte_idt1)", parametres, cnx);
                }
                Requete.Modifier("DELETE FROM DYN_trade_nba_element WHERE id_trade=@id", new { id = t.Id }, cnx);
                foreach (Trade_NBA_Element e in t.ListeJoueurs)
                    Requete.Modifier("INSERT INTO DYN_trade_nba_element (id_trade, idj, id_draft, idt_emet, idt_recep) VALUES (@id, @idj, @id_draft, @idt_emet, @idt_recep)",
                        new { id = t.Id, idj = e.Idj, id_draft = e.IdDraft, idt_emet = e.IdtEmet, idt_recep = e.IdtRecep }, cnx);
            });
        }
    }
}
