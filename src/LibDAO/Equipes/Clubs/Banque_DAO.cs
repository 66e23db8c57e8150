/*
 * Stores and queries each club's bank lines in DYN_banque and maps the rows back to Banque
 * objects. Every query goes through Lignes, which appends a condition to one SELECT and sorts
 * lines by date and then by id, so results come in chronological order. Monthly lines are settled
 * in two steps: the unpaid lines of a month are fetched, then
 * ValidationTransactionBancaireDuMoisByEquipe sets fait to 1 on them.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using LibMETIER.Calendrier;

namespace LibDAO.Equipes.Clubs
{
    /// <summary>
    /// Bank account lines of the clubs (table DYN_banque): incomes have a positive prix, charges a negative one;
    /// fait is 1 once the amount has been applied to the budget.
    /// </summary>
    public class Banque_DAO
    {
        private static Banque Lire(SQLiteDataReader r)
        {
            // The constructor takes the columns in the order id_equipe, type, prix, jour, mois,
            // annee, fait, complement, complement2, so this call and the Banque constructor must
            // change together.
            return new Banque(Convert.ToInt32(r["id_equipe"]), Convert.ToByte(r["type"]), Convert.ToInt32(r["prix"]), Convert.ToByte(r["jour"]),
                Convert.ToByte(r["mois"]), Convert.ToInt16(r["annee"]), Convert.ToBoolean(r["fait"]), Convert.ToInt32(r["complement"]),
                Convert.ToInt32(r["complement2"]));
        }

        private static List<Banque> Lignes(string condition, object parametres)
        {
            // The condition is pasted into the SQL text, so callers pass only fixed fragments and
            // keep the values in parametres.
            return Requete.Lire("SELECT * FROM DYN_banque WHERE " + condition + " ORDER BY annee, mois, jour, id", parametres, Lire);
        }

        public static void addTransactionBancaire(Banque banque)
        {
            // No id column is given, so the database chooses it, and fait is written as 1 or 0.
            Requete.Modifier("INSERT INTO DYN_banque (id_equipe, type, prix, jour, mois, annee, fait, complement, complement2) " +
                "VALUES (@equipe, @type, @prix, @jour, @mois, @annee, @fait, @complement, @complement2)", new
                {
                    equipe = banque.Id_equipe,
                    type = banque.Type,
                    prix = banque.Prix,
                    jour = banque.Jour,
                    mois = banque.Mois,
                    annee = banque.Annee,
                    fait = banque.Fait ? 1 : 0,
                    complement = banque.Complement,
                    complement2 = banque.Complement2
                });
        }

        public static List<Banque> RechercheToutesTransactionsBancairesByIdEquipe(int id_equipe)
        {
            return Lignes("id_equipe=@equipe", new { equipe = id_equipe });
        }

        /// <summary>Incomes (isPositif) or charges of the team.</summary>
        public static List<Banque> RechercheToutesTransactionsBancairesPositivesByIdEquipe(int id_equipe, bool isPositif)
        {
            // A line with a prix of 0 counts as an income, because the test for incomes is
            // prix>=0.
            return Lignes("id_equipe=@equipe AND " + (isPositif ? "prix>=0" : "prix<0"), new { equipe = id_equipe });
        }

        public static List<Banque> RechercheTransactionsBancairesMensuelByIdEquipe(int id_equipe, byte mois, short annee)
        {
            return Lignes("id_equipe=@equipe AND mois=@mois AND annee=@annee", new { equipe = id_equipe, mois, annee });
        }

        /// <summary>Incomes (isPositif) or charges of the team in that month of the current game year (DYN_date).</summary>
        public static List<Banque> RechercheTransactionsBancairesMensuelPositiveByIdEquipe(int id_equipe, byte mois, bool isPositif)
        {
            // The year comes from the DYN_date row, so the same month gives different lines once
            // the game year changes.
            return Lignes("id_equipe=@equipe AND mois=@mois AND annee=(SELECT date_annee FROM DYN_date LIMIT 1) AND " + (isPositif ? "prix>=0" : "prix<0"),
                new { equipe = id_equipe, mois });
        }

        /// <summary>Lines of the month not yet applied to the budget.</summary>
        public static List<Banque> RechercheTransactionsBancairesMensuelNonPayeeByIdEquipe(int id_equipe, byte mois, short annee)
        {
            return Lignes("id_equipe=@equipe AND mois=@mois AND annee=@annee AND fait=0", new { equipe = id_equipe, mois, annee });
        }

        /// <summary>Marks the lines of the month as applied.</summary>
        public static void ValidationTransactionBancaireDuMoisByEquipe(int id_equipe, byte mois, short annee)
        {
            // Only lines still at fait=0 are changed, so lines already applied are left as they
            // are.
            Requete.Modifier("UPDATE DYN_banque SET fait=1 WHERE id_equipe=@equipe AND mois=@mois AND annee=@annee AND fait=0",
                new { equipe = id_equipe, mois, annee });
        }

        public static void ViderLaTable()
        {
            // Deletes the lines of every club, not just one.
            Requete.Modifier("DELETE FROM DYN_banque", null);
        }
    }
}
