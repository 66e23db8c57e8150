using System;
using System.Collections.Generic;
using System.Data.SQLite;

namespace LibMETIER.Competitions.Clubs
{
    /// <summary>Club competition (row of DYN_championnat) with its rule tables and, on demand, its teams.</summary>
    public class CompetitionClub : Competition
    {
        /// <summary>Reads the row; the rule tables and (unless chargerEquipes is false) ListEquipes are loaded from connexion.</summary>
        public CompetitionClub(SQLiteDataReader r, SQLiteConnection connexion, bool crypte, bool chargerEquipes = true)
            : base(r, crypte, "type", "joue")
        {
            ChampionnatPays = Convert.ToInt32(r["championnat_pays"]);
            Division = Convert.ToByte(r["division"]);
            IdContinent = Convert.ToInt32(r["id_continent"]);
            MinBudget = Convert.ToInt32(r["min_budget"]);
            MinMs = Convert.ToInt32(r["min_ms"]);
            SalariesStaffInPayroll = Convert.ToBoolean(r["salaries_staff_in_payroll"]);
            Regles.Charger(connexion);
            if (chargerEquipes)
                RemplirListeEquipe(connexion);
        }

        public int IdContinent { get; set; }
        /// <summary>Smallest budget a club of the league may have.</summary>
        public int MinBudget { get; set; }
        /// <summary>Smallest payroll a club of the league may have.</summary>
        public int MinMs { get; set; }
        /// <summary>The clubs of the league pay their staff salaries out of their budget.</summary>
        public bool SalariesStaffInPayroll { get; set; }
        public List<int> ListEquipes { get; private set; } = new List<int>();

        /// <summary>A league can be played by the user once it has teams and phases.</summary>
        public bool CetteCompetitionPeutElleEtreJouable => IsActive && Regles.ListePhases.Count > 0;

        /// <summary>Reloads the ids of the clubs of the league (DYN_equipe.championnat_id).</summary>
        public void RemplirListeEquipe(SQLiteConnection connexion)
        {
            var equipes = new List<int>();
            using (var commande = new SQLiteCommand("SELECT id_equipe FROM DYN_equipe WHERE championnat_id=@id", connexion))
            {
                commande.Parameters.Add(new SQLiteParameter("@id") { Value = Id, DbType = System.Data.DbType.Int32 });
                using (var lecteur = commande.ExecuteReader())
                {
                    while (lecteur.Read())
                        equipes.Add(Convert.ToInt32(lecteur["id_equipe"]));
                }
            }
            ListEquipes = equipes;
        }
    }
}
