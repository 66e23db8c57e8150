/*
 * Reads and writes the in-game mailbox rows of DYN_messagerie through the shared Requete helper,
 * always passing values as named parameters built from anonymous objects. Every list query goes
 * through Mails, which appends an optional raw WHERE fragment and sorts newest first, so all lists
 * share one order. envoyerEmail creates a mail unread and unanswered, and UpdateLuEmail,
 * UpdateInteractionEmail or UpdateArgsEmail flag it later. Those flags decide which mails the
 * stop-the-simulation queries return and which ones the date purge keeps.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LibMETIER.Messagerie;

namespace LibDAO
{
    /// <summary>
    /// The in-game inbox (table DYN_messagerie). Mails of type MessageEmail.TYPE_PREMIER_IMPORTANT and above stop the
    /// simulation until read, those of TYPE_PREMIER_BLOQUANT and above until answered (interaction 1).
    /// </summary>
    public class Messagerie_DAO
    {
        /// <summary>
        /// condition is raw SQL pasted after WHERE, so it must hold only column tests with @
        /// placeholders whose values come in parametres; null selects the whole table. Rows on the
        /// same date come out highest id first.
        /// </summary>
        private static List<MessageEmail> Mails(string condition, object parametres)
        {
            return Requete.Lire("SELECT * FROM DYN_messagerie" + (condition == null ? "" : " WHERE " + condition) + " ORDER BY date DESC, id DESC", parametres, MessageEmail.Creer);
        }

        /// <summary>
        /// Stores the new mail with lu and interaction at 0, so a blocking or important mail starts
        /// out holding the simulation; null texts are stored as empty strings rather than NULL.
        /// </summary>
        public void envoyerEmail(DateTime date, string auteur, string sujet, short type, string info_complet, int info2, int info3, int info4, int info5, int info6,
            int info7, int info8, int info9)
        {
            Requete.Modifier("INSERT INTO DYN_messagerie (sujet, auteur, type, date, lu, info_complet, info2, info3, info4, info5, info6, info7, info8, info9, interaction) " +
                "VALUES (@sujet, @auteur, @type, @date, 0, @info, @info2, @info3, @info4, @info5, @info6, @info7, @info8, @info9, 0)", new
                {
                    sujet = sujet ?? string.Empty,
                    auteur = auteur ?? string.Empty,
                    type,
                    date,
                    info = info_complet ?? string.Empty,
                    info2, info3, info4, info5, info6, info7, info8, info9
                });
        }

        public void UpdateLuEmail(int id, byte lu)
        {
            Requete.Modifier("UPDATE DYN_messagerie SET lu=@lu WHERE id=@id", new { lu, id });
        }

        public void UpdateInteractionEmail(int id, bool interaction)
        {
            // The flag is stored as 1 or 0, the values the queries test with interaction=0.
            Requete.Modifier("UPDATE DYN_messagerie SET interaction=@interaction WHERE id=@id", new { interaction = interaction ? 1 : 0, id });
        }

        /// <summary>Deletes the mails dated before <paramref name="date"/>, except blocking ones still waiting for an answer.</summary>
        public void supprimerEmails(DateTime date)
        {
            // Blocking mails still waiting for an answer survive whatever their date, so purging
            // old mail never releases a pending stop of the simulation.
            Requete.Modifier("DELETE FROM DYN_messagerie WHERE date<@date AND NOT (type>=@bloquant AND interaction=0)",
                new { date, bloquant = MessageEmail.TYPE_PREMIER_BLOQUANT });
        }

        /// <summary>The mail (null when it no longer exists).</summary>
        public static MessageEmail RechercherEmailParId(int id)
        {
            return Mails("id=@id", new { id }).FirstOrDefault();
        }

        /// <summary>Every mail, latest first.</summary>
        public static List<MessageEmail> RechercherTousLesEmails()
        {
            return Mails(null, null);
        }

        public static List<MessageEmail> RechercherEmailsBloquantsSansInteractionParType(int type)
        {
            // Both type tests must hold, so asking for a type below TYPE_PREMIER_BLOQUANT always
            // yields an empty list.
            return Mails("type=@type AND type>=@bloquant AND interaction=0", new { type, bloquant = MessageEmail.TYPE_PREMIER_BLOQUANT });
        }

        /// <summary>Mails that stop the simulation: blocking ones not answered and/or important ones not read.</summary>
        public static List<MessageEmail> RechercherLesMessagesQuiStoppentLaSimulation(bool inclure_bloquants, bool inclure_importants)
        {
            var conditions = new List<string>();
            if (inclure_bloquants)
                conditions.Add("(type>=@bloquant AND interaction=0)");
            if (inclure_importants)
                conditions.Add("(type>=@important AND type<@bloquant AND lu=0)");
            // With neither kind asked for, no query is run and an empty list comes back.
            if (conditions.Count == 0)
                return new List<MessageEmail>();
            // With both flags the filter reads "(type>=@bloquant AND interaction=0) OR
            // (type>=@important AND type<@bloquant AND lu=0)"; both values are bound even when
            // only one placeholder is used. A blocking mail counts only while it is unanswered,
            // whether or not it has been read.
            return Mails(string.Join(" OR ", conditions), new { bloquant = MessageEmail.TYPE_PREMIER_BLOQUANT, important = MessageEmail.TYPE_PREMIER_IMPORTANT });
        }

        public static int RechercherLeNombreDeMessagesQuiBloquentLaSimulation()
        {
            // Counts the same rows as the blocking half of
            // RechercherLesMessagesQuiStoppentLaSimulation without loading them.
            return Requete.Entier("SELECT COUNT(*) FROM DYN_messagerie WHERE type>=@bloquant AND interaction=0", new { bloquant = MessageEmail.TYPE_PREMIER_BLOQUANT });
        }

        public static List<MessageEmail> RechercherLesMessagesParTypeEtInfo2(int type, int info2)
        {
            return Mails("type=@type AND info2=@info2", new { type, info2 });
        }

        /// <summary>Writes back the arguments (info_complet, info2..info9), the read flag and the answer of the mail.</summary>
        public static void UpdateArgsEmail(MessageEmail mail)
        {
            // Every argument column is overwritten from the object, so fields the caller did not
            // load or set are written back as they stand; a null InfoComplet becomes an empty
            // string.
            Requete.Modifier("UPDATE DYN_messagerie SET info_complet=@info, info2=@info2, info3=@info3, info4=@info4, info5=@info5, info6=@info6, info7=@info7, " +
                "info8=@info8, info9=@info9, lu=@lu, interaction=@interaction WHERE id=@id", new
                {
                    info = mail.InfoComplet ?? string.Empty,
                    info2 = mail.Info2,
                    info3 = mail.Info3,
                    info4 = mail.Info4,
                    info5 = mail.Info5,
                    info6 = mail.Info6,
                    info7 = mail.Info7,
                    info8 = mail.Info8,
                    info9 = mail.Info9,
                    lu = mail.Lu,
                    interaction = mail.InteractionEffectuee ? 1 : 0,
                    id = mail.Id
                });
        }

        public static void SupprimerEmailParId(int id)
        {
            Requete.Modifier("DELETE FROM DYN_messagerie WHERE id=@id", new { id });
        }

        public static void SupprimerEmails(List<MessageEmail> mails)
        {
            if (mails == null || mails.Count == 0)
                return;
            // The ids go in as one list bound to @ids; a null or empty list has already returned
            // above without touching the table.
            Requete.Modifier("DELETE FROM DYN_messagerie WHERE id IN (@ids)", new { ids = mails.Select(m => m.Id).ToList() });
        }

        public static void SupprimerEmailsParType(int type)
        {
            Requete.Modifier("DELETE FROM DYN_messagerie WHERE type=@type", new { type });
        }

        public static void SupprimerEmailsParType(int type, string info_complet)
        {
            // A null info_complet is compared as an empty string, matching how envoyerEmail stores
            // null texts, so those mails can still be matched.
            Requete.Modifier("DELETE FROM DYN_messagerie WHERE type=@type AND info_complet=@info", new { type, info = info_complet ?? string.Empty });
        }
    }
}
