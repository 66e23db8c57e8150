/*
 * Stores each team's satisfaction and renown figures in DYN_satisfaction and, at the end of a
 * season, pushes the renown values into the club and national team tables. Lire and Parametres are
 * the two mappings between a Satisfaction object and a row, used by the read and by both writes.
 * The four single-figure getters share Colonne, which reads one column of the team's row and turns
 * a missing value into 0.
 */
using System;
using System.Data.SQLite;
using LibMETIER.Competitions;

namespace LibDAO.Objectifs
{
    /// <summary>
    /// Supporters' and board's satisfaction of each team with its renown in its league and in the world
    /// (table DYN_satisfaction); the renown is copied to DYN_equipe / DYN_equipe_nationale at the end of a season.
    /// </summary>
    public class Satisfaction_DAO
    {
        private static Satisfaction Lire(SQLiteDataReader r)
        {
            return new Satisfaction(Convert.ToInt32(r["id_equipe"]), Convert.ToSingle(r["satisfaction_supporter"]), Convert.ToSingle(r["satisfaction_dirigeant"]),
                Convert.ToSingle(r["renommee_champ"]), Convert.ToSingle(r["renommee_mondiale"]));
        }

        private static object Parametres(Satisfaction s)
        {
            return new
            {
                equipe = s.Id_equipe,
                supporter = s.Satisfaction_supporter,
                dirigeant = s.Satisfaction_dirigeant,
                champ = s.Renommee_champ,
                mondiale = s.Renommee_mondiale
            };
        }

        public static void InsererUneSatisfaction(Satisfaction satisfaction)
        {
            // Also serves to overwrite: INSERT OR REPLACE swaps out a row that clashes on a unique
            // or primary key instead of failing.
            Requete.Modifier("INSERT OR REPLACE INTO DYN_satisfaction (id_equipe, satisfaction_supporter, satisfaction_dirigeant, renommee_champ, renommee_mondiale) " +
                "VALUES (@equipe, @supporter, @dirigeant, @champ, @mondiale)", Parametres(satisfaction));
        }

        public static void UpdateUneSatisfaction(Satisfaction satisfaction)
        {
            // Changes nothing for a team that has no row yet; InsererUneSatisfaction is the call
            // that creates it.
            Requete.Modifier("UPDATE DYN_satisfaction SET satisfaction_supporter=@supporter, satisfaction_dirigeant=@dirigeant, renommee_champ=@champ, " +
                "renommee_mondiale=@mondiale WHERE id_equipe=@equipe", Parametres(satisfaction));
        }

        /// <summary>The team's satisfaction (null when it has none).</summary>
        public static Satisfaction RechercheSatisfactionByIdEquipe(int id_equipe)
        {
            return Requete.Premier("SELECT * FROM DYN_satisfaction WHERE id_equipe=@equipe", new { equipe = id_equipe }, Lire);
        }

        public static double RechercherSatisfactionDirigeantByEquipe(int id_equipe)
        {
            return Colonne("satisfaction_dirigeant", id_equipe);
        }

        public static double RechercherSatisfactionSupporterByEquipe(int id_equipe)
        {
            return Colonne("satisfaction_supporter", id_equipe);
        }

        public static double RechercherRenommeeChampByEquipe(int id_equipe)
        {
            return Colonne("renommee_champ", id_equipe);
        }

        public static double RechercherRenommeeMondialeByEquipe(int id_equipe)
        {
            return Colonne("renommee_mondiale", id_equipe);
        }

        /// <summary>Copies the renown of the clubs into DYN_equipe (league renown into renomee_nationale).</summary>
        public static void MAJEntreDynSatisfactionEtDynEquipe()
        {
            // World renown goes to renomee and league renown to renomee_nationale. The outer WHERE
            // keeps the update to clubs that have a satisfaction row; without it, clubs lacking
            // one would have both columns set to NULL by the empty subqueries.
            Requete.Modifier("UPDATE DYN_equipe SET " +
                "renomee=(SELECT s.renommee_mondiale FROM DYN_satisfaction s WHERE s.id_equipe=DYN_equipe.id_equipe), " +
                "renomee_nationale=(SELECT s.renommee_champ FROM DYN_satisfaction s WHERE s.id_equipe=DYN_equipe.id_equipe) " +
                "WHERE id_equipe IN (SELECT id_equipe FROM DYN_satisfaction)", null);
        }

        /// <summary>Copies the world renown of the national teams into DYN_equipe_nationale.</summary>
        public static void MAJEntreDynSatisfactionEtDynEquipeNationale()
        {
            // Only the world renown is copied; the same WHERE leaves national teams without a
            // satisfaction row untouched.
            Requete.Modifier("UPDATE DYN_equipe_nationale SET " +
                "renomee=(SELECT s.renommee_mondiale FROM DYN_satisfaction s WHERE s.id_equipe=DYN_equipe_nationale.id_equipe) " +
                "WHERE id_equipe IN (SELECT id_equipe FROM DYN_satisfaction)", null);
        }

        private static double Colonne(string colonne, int id_equipe)
        {
            // colonne is pasted into the SQL, so it must be a real column name; the four callers
            // in this class pass fixed names.
            object valeur = Requete.Valeur("SELECT " + colonne + " FROM DYN_satisfaction WHERE id_equipe=@equipe", new { equipe = id_equipe });
            // A null result is returned as 0, so callers cannot tell a missing value from a zero
            // one.
            return valeur == null ? 0 : Convert.ToDouble(valeur);
        }
    }
}
