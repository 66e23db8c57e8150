/*
 * Reads and writes each competition's recruitment-window rules and its dated windows, turning
 * every row into a PeriodeRecrutementTheorique or a PeriodeRecrutement through the private
 * readers. The per-type limits and the unlimited types are kept as delimited text, decoded by
 * LireLimites and LireTypes and encoded by the Ecrire overloads, so both directions must keep the
 * same format. The loaders put their lists straight into the competition's Regles. Both writers
 * update a row by its id and fall back to inserting it.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Linq;
using LibMETIER.Calendrier;
using LibMETIER.Competitions;
using LibMETIER.Competitions.Regles;
using LibMETIER.Dates;

namespace LibDAO.Competitions
{
    /// <summary>
    /// Recruitment windows: the rules of each competition (STA_periode_recrutement_theorique) and the dated windows made
    /// from them each season (DYN_periode_recrutement). Limits per contract type are stored as "type:limit;..." and the
    /// unlimited contract types as "type;...". An empty limits column reads as null, which means no limit per contract type.
    /// </summary>
    public static class PeriodesRecrutement_DAO
    {
        /// <summary>
        /// Decodes the limits column: "1:3;2:5" gives {1→3, 2→5}. A null or empty column gives
        /// null, not an empty dictionary. A repeated contract type makes ToDictionary throw, and a
        /// part without a colon or a number above 255 makes the conversion fail.
        /// </summary>
        private static Dictionary<byte, byte> LireLimites(object valeur)
        {
            string texte = valeur == DBNull.Value ? string.Empty : Convert.ToString(valeur);
            if (texte.Length == 0)
                return null;
            return texte.Split(';').Select(u => u.Split(':')).ToDictionary(u => Convert.ToByte(u[0]), u => Convert.ToByte(u[1]));
        }

        /// <summary>
        /// Decodes the unlimited types: "3;7" gives [3, 7]. Unlike LireLimites, a null or empty
        /// column gives an empty list, never null.
        /// </summary>
        private static List<byte> LireTypes(object valeur)
        {
            string texte = valeur == DBNull.Value ? string.Empty : Convert.ToString(valeur);
            return texte.Length == 0 ? new List<byte>() : texte.Split(';').Select(u => Convert.ToByte(u)).ToList();
        }

        /// <summary>
        /// Inverse of LireLimites: {1→3, 2→5} gives "1:3;2:5". Both null and an empty dictionary
        /// give empty text, which LireLimites reads back as null, so an empty dictionary comes back
        /// as null.
        /// </summary>
        private static string Ecrire(Dictionary<byte, byte> limites) => limites == null ? string.Empty : string.Join(";", limites.Select(u => u.Key + ":" + u.Value));
        /// <summary>
        /// Inverse of LireTypes: a null list is written as empty text and comes back as an empty
        /// list.
        /// </summary>
        private static string Ecrire(List<byte> types) => types == null ? string.Empty : string.Join(";", types);

        private static PeriodeRecrutement LirePeriode(SQLiteDataReader r)
        {
            // The three dates are stored as seconds and turned into dates through DateMetier. The
            // id is not a constructor argument, so it is set afterwards from the id column.
            return new PeriodeRecrutement(Convert.ToInt32(r["id_competition"]), Convert.ToInt32(r["id_periode_theorique"]),
                DateMetier.RechercherDateDepuisSecondes(Convert.ToInt32(r["date_debut_negociations"])),
                DateMetier.RechercherDateDepuisSecondes(Convert.ToInt32(r["date_debut_signature"])),
                DateMetier.RechercherDateDepuisSecondes(Convert.ToInt32(r["date_fin"])),
                LireLimites(r["limites_contrats"]), LireTypes(r["types_contrats_sans_limites"]), Convert.ToByte(r["limite_nb_joueurs"]),
                Convert.ToByte(r["renouvellement"]), Convert.ToByte(r["limite_renouvellements"]), Convert.ToByte(r["trades"]), Convert.ToByte(r["type_periode"]))
            {
                Id = Convert.ToInt32(r["id"])
            };
        }

        private static PeriodeRecrutementTheorique LireTheorique(SQLiteDataReader r)
        {
            // Unlike the dated window, each date here stays as text next to its own type byte. The
            // row also carries a foreign-player limit instead of a renewal limit.
            return new PeriodeRecrutementTheorique(Convert.ToInt32(r["id_competition"]), Convert.ToByte(r["type_date_debut_negociations"]),
                Convert.ToString(r["date_debut_negociations"]), Convert.ToByte(r["type_date_debut_signature"]), Convert.ToString(r["date_debut_signature"]),
                Convert.ToByte(r["type_date_fin"]), Convert.ToString(r["date_fin"]), LireLimites(r["limites_contrats"]), LireTypes(r["types_contrats_sans_limites"]),
                Convert.ToByte(r["limite_nb_joueurs"]), Convert.ToByte(r["renouvellement"]), Convert.ToByte(r["limite_nb_joueurs_etrangers"]),
                Convert.ToByte(r["trades"]), Convert.ToByte(r["type_periode"]))
            {
                Id = Convert.ToInt32(r["id"])
            };
        }

        /// <summary>Loads the competition's window rules into its Regles.</summary>
        public static void ChargerLesPeriodesDeRecrutementTheoriquePourLaCompetition(Competition competition)
        {
            competition.Regles.ListePeriodesRecrutementTheoriques = Requete.Lire("SELECT * FROM STA_periode_recrutement_theorique WHERE id_competition=@idl ORDER BY id",
                new { idl = competition.Id }, LireTheorique);
        }

        /// <summary>Loads the competition's dated windows into its Regles.</summary>
        public static void ChargerLesPeriodesDeRecrutementDeLaCompetition(Competition competition)
        {
            competition.Regles.ListePeriodesRecrutement = RechercherLesPeriodesDeRecrutement(competition.Id);
        }

        public static List<PeriodeRecrutement> RechercherLesPeriodesDeRecrutement(int id_competition)
        {
            // Sorted by negotiation start, so the list runs in time order.
            return Requete.Lire("SELECT * FROM DYN_periode_recrutement WHERE id_competition=@idl ORDER BY date_debut_negociations", new { idl = id_competition }, LirePeriode);
        }

        /// <summary>Windows whose negotiations open on that day.</summary>
        public static List<PeriodeRecrutement> RechercherLesPeriodesDeRecrutementQuiDebutentACetteDate(DateTime date)
        {
            // The range runs from midnight of the given day up to, but not including, the next
            // midnight, across every competition. For 14:30 on a day, rows from 00:00 that day to
            // just before 00:00 the next day match.
            return Requete.Lire("SELECT * FROM DYN_periode_recrutement WHERE date_debut_negociations>=@debut AND date_debut_negociations<@fin",
                new { debut = date.Date, fin = date.Date.AddDays(1) }, LirePeriode);
        }

        /// <summary>Stores a dated window: inserted (and given its id) when new, updated otherwise.</summary>
        public static void PeristerPeriodeRecrutement(PeriodeRecrutement periode)
        {
            // One parameter object serves both statements. The INSERT leaves @id unused, and the
            // id comes from Requete.Inserer's return value.
            var p = new
            {
                id = periode.Id, idl = periode.IdCompetition, theorique = periode.IdPeriodeTheorique, negociations = periode.DateDebutNegociations,
                signature = periode.DateDebutSignature, fin = periode.DateFin, limites = Ecrire(periode.LimitesContratsPossibles), types = Ecrire(periode.TypesDeContratsSansLimites),
                nb = periode.LimitesNbJoueurs, renouvellement = periode.Renouvellement, renouvellements = periode.LimiteRenouvellements,
                trades = periode.Trades, type = periode.TypePeriode
            };
            // Updates only when the window has a positive id and the UPDATE touched a row. An id
            // of 0, or one matching no row, falls through to the insert, which replaces periode.Id
            // with the new id.
            if (periode.Id > 0 && Requete.Modifier("UPDATE DYN_periode_recrutement SET id_competition=@idl, id_periode_theorique=@theorique, date_debut_negociations=@negociations, " +
                "date_debut_signature=@signature, date_fin=@fin, limites_contrats=@limites, types_contrats_sans_limites=@types, limite_nb_joueurs=@nb, renouvellement=@renouvellement, " +
                "limite_renouvellements=@renouvellements, trades=@trades, type_periode=@type WHERE id=@id", p) > 0)
                return;
            periode.Id = Requete.Inserer("INSERT INTO DYN_periode_recrutement (id_competition, id_periode_theorique, date_debut_negociations, date_debut_signature, date_fin, " +
                "limites_contrats, types_contrats_sans_limites, limite_nb_joueurs, renouvellement, limite_renouvellements, trades, type_periode) " +
                "VALUES (@idl, @theorique, @negociations, @signature, @fin, @limites, @types, @nb, @renouvellement, @renouvellements, @trades, @type)", p);
        }

        /// <summary>Stores a window rule (STA_periode_recrutement_theorique): inserted (and given its id) when new, updated otherwise.</summary>
        public static void PeristerPeriodeRecrutement(PeriodeRecrutementTheorique periode)
        {
            // Mirrors the dated writer, but stores each date's type byte and the foreign-player
            // limit instead of the renewal limit.
            var p = new
            {
                id = periode.Id, idl = periode.IdCompetition, type_negociations = periode.TypeDateDebutNegociations, negociations = periode.DateDebutNegociations,
                type_signature = periode.TypeDateDebutSignature, signature = periode.DateDebutSignature, type_fin = periode.TypeDateFin, fin = periode.DateFin,
                limites = Ecrire(periode.LimitesContratsPossibles), types = Ecrire(periode.TypesDeContratsSansLimites), nb = periode.LimitesNbJoueurs,
                renouvellement = periode.Renouvellement, etrangers = periode.LimitesNbJoueursEtrangers, trades = periode.Trades, type = periode.TypePeriode
            };
            if (periode.Id > 0 && Requete.Modifier("UPDATE STA_periode_recrutement_theorique SET id_competition=@idl, type_date_debut_negociations=@type_negociations, " +
                "date_debut_negociations=@negociations, type_date_debut_signature=@type_signature, date_debut_signature=@signature, type_date_fin=@type_fin, date_fin=@fin, " +
                "limites_contrats=@limites, types_contrats_sans_limites=@types, limite_nb_joueurs=@nb, renouvellement=@renouvellement, limite_nb_joueurs_etrangers=@etrangers, " +
                "trades=@trades, type_periode=@type WHERE id=@id", p) > 0)
                return;
            periode.Id = Requete.Inserer("INSERT INTO STA_periode_recrutement_theorique (id_competition, type_date_debut_negociations, date_debut_negociations, " +
                "type_date_debut_signature, date_debut_signature, type_date_fin, date_fin, limites_contrats, types_contrats_sans_limites, limite_nb_joueurs, renouvellement, " +
                "limite_nb_joueurs_etrangers, trades, type_periode) VALUES (@idl, @type_negociations, @negociations, @type_signature, @signature, @type_fin, @fin, @limites, " +
                "@types, @nb, @renouvellement, @etrangers, @trades, @type)", p);
        }
    }
}
