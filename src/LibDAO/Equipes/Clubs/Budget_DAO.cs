using System;
using System.Collections.Generic;
using System.Data.SQLite;
using LibMETIER.Calendrier;
using LibMETIER.Competitions.Clubs.Jeunes;

namespace LibDAO.Equipes.Clubs
{
    /// <summary>
    /// Season budgets of the clubs (table DYN_budget), their monthly balances (DYN_budget_mois), the budget columns
    /// of DYN_equipe and the youth budget splits per competition (STA_repartition_budget_jeunes, competition 0 =
    /// default split).
    /// </summary>
    public class Budget_DAO
    {
        private static Budget Lire(SQLiteDataReader r)
        {
            return new Budget(Convert.ToInt32(r["id_equipe"]))
            {
                Budget_init = Convert.ToInt32(r["budget_init"]),
                Budget_actuel = Convert.ToInt32(r["budget_actuel"]),
                Sponsor = Convert.ToInt32(r["sponsor"]),
                Sponsor_collectivite = Convert.ToInt32(r["sponsor_collectivite"]),
                Subvention = Convert.ToInt32(r["subvention"]),
                Droit_tv = Convert.ToInt32(r["droit_tv"]),
                Centre_formation = Convert.ToInt32(r["centre_formation"]),
                Masse_salariale = Convert.ToInt32(r["masse_salariale"])
            };
        }

        private static object Parametres(Budget b)
        {
            return new
            {
                equipe = b.Id_equipe,
                init = b.Budget_init,
                actuel = b.Budget_actuel,
                sponsor = b.Sponsor,
                collectivite = b.Sponsor_collectivite,
                subvention = b.Subvention,
                tv = b.Droit_tv,
                formation = b.Centre_formation,
                masse = b.Masse_salariale
            };
        }

        /// <summary>Stores the season budget of the club, replacing the previous one.</summary>
        public static void InsererUnObjectBudget(Budget budget)
        {
            Requete.Modifier("INSERT OR REPLACE INTO DYN_budget (id_equipe, budget_init, budget_actuel, sponsor, sponsor_collectivite, subvention, " +
                "droit_tv, centre_formation, masse_salariale) VALUES (@equipe, @init, @actuel, @sponsor, @collectivite, @subvention, @tv, @formation, @masse)",
                Parametres(budget));
        }

        public static void UpdateUnObjectBudget(Budget budget)
        {
            Requete.Modifier("UPDATE DYN_budget SET budget_init=@init, budget_actuel=@actuel, sponsor=@sponsor, sponsor_collectivite=@collectivite, " +
                "subvention=@subvention, droit_tv=@tv, centre_formation=@formation, masse_salariale=@masse WHERE id_equipe=@equipe", Parametres(budget));
        }

        /// <summary>Season budget of the club (null when it has none).</summary>
        public static Budget RechercheObjetBudgetByIdEquipe(int id_equipe)
        {
            return Requete.Premier("SELECT * FROM DYN_budget WHERE id_equipe=@equipe", new { equipe = id_equipe }, Lire);
        }

        public static int RechercheBudgetActuelByEquipe(int id_equipe)
        {
            return Requete.Entier("SELECT budget_actuel FROM DYN_budget WHERE id_equipe=@equipe", new { equipe = id_equipe });
        }

        public static int RechercheBudgetInitByEquipe(int id_equipe)
        {
            return Requete.Entier("SELECT budget_init FROM DYN_budget WHERE id_equipe=@equipe", new { equipe = id_equipe });
        }

        /// <summary>Budget and payroll of the club as DYN_equipe holds them: { budget, masse_salariale }.</summary>
        public static int[] RechercheBugdetFromDYNEquipe(int id_equipe)
        {
            return Requete.Premier("SELECT budget, masse_salariale FROM DYN_equipe WHERE id_equipe=@equipe", new { equipe = id_equipe },
                r => new[] { Convert.ToInt32(r["budget"]), Convert.ToInt32(r["masse_salariale"]) }) ?? new int[2];
        }

        /// <summary>Writes the club's balance and payroll into DYN_equipe and its season budget.</summary>
        public static void MiseAJourDYNEquipeETDYNBudget(int id_equipe, int budget, int masse_salariale)
        {
            var parametres = new { equipe = id_equipe, budget, masse = masse_salariale };
            Requete.Modifier("UPDATE DYN_equipe SET budget=@budget, masse_salariale=@masse WHERE id_equipe=@equipe", parametres);
            Requete.Modifier("UPDATE DYN_budget SET budget_actuel=@budget, masse_salariale=@masse WHERE id_equipe=@equipe", parametres);
        }

        /// <summary>Records the balance of the month, replacing one already taken that month.</summary>
        public static void InsertionBudgetMensuel(BudgetMois budget)
        {
            Requete.Modifier("INSERT OR REPLACE INTO DYN_budget_mois (id_equipe, budget, mois, annee) VALUES (@equipe, @budget, @mois, @annee)",
                new { equipe = budget.Id_equipe, budget = budget.Budget, mois = budget.Mois, annee = budget.Annee });
        }

        public static List<BudgetMois> RechercherTousLesBudgetsMensuelsDUneEquipe(int id_equipe)
        {
            return Requete.Lire("SELECT * FROM DYN_budget_mois WHERE id_equipe=@equipe ORDER BY annee, mois", new { equipe = id_equipe }, LireMois);
        }

        /// <summary>Balance of the club in that month (null when none was taken).</summary>
        public static BudgetMois RechercherBudgetMensuel(int id_equipe, int mois, int annee)
        {
            return Requete.Premier("SELECT * FROM DYN_budget_mois WHERE id_equipe=@equipe AND mois=@mois AND annee=@annee",
                new { equipe = id_equipe, mois, annee }, LireMois);
        }

        /// <summary>
        /// Youth budget splits of the competition, by decreasing renown: Budgets_SVC takes the first one at or under the
        /// team's renown, i.e. the highest tier it reaches.
        /// </summary>
        public static List<RepartitionBudgetJeunes> RechercherLesRepartitionBudgetJeuneParCompetition(int id_competition)
        {
            return Requete.Lire("SELECT * FROM STA_repartition_budget_jeunes WHERE id_competition=@competition ORDER BY reputation DESC",
                new { competition = id_competition }, r => new RepartitionBudgetJeunes
                {
                    Reputation = Convert.ToInt32(r["reputation"]),
                    NombreDeJoueursParEquipe = Convert.ToInt32(r["nombre_joueurs_par_equipe"]),
                    BudgetParBourse = Convert.ToInt32(r["budget_par_bourse"]),
                    BudgetStaff = Convert.ToInt32(r["budget_staff"])
                });
        }

        private static BudgetMois LireMois(SQLiteDataReader r)
        {
            return new BudgetMois(Convert.ToInt32(r["id_equipe"]), Convert.ToInt32(r["budget"]), Convert.ToByte(r["mois"]), Convert.ToInt16(r["annee"]));
        }
    }
}
