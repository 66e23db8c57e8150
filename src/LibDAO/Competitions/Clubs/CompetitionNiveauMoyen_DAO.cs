/*
 * Loads reference player levels and salaries for a competition by reputation and sex, and also by
 * age for the espoir table. Both lookups fill their shared fields through LireNiveau, then add
 * their own columns. The Bande suffix picks one row by nearest band, so a reputation with no row
 * of its own still finds a match. UpdateSalaireAnnuelPro, by contrast, writes only the row with
 * exactly that reputation and sex.
 */
using System;
using System.Data.SQLite;
using LibMETIER.Competitions.Clubs;

namespace LibDAO.Competitions.Clubs
{
    /// <summary>
    /// Reference levels and salaries of the competitions by reputation band: STA_competition_niveau_moyen_pro
    /// (by reputation and sex) and STA_competition_niveau_moyen_espoir (by reputation, sex and age).
    /// </summary>
    public static class CompetitionNiveauMoyen_DAO
    {
        /// <summary>
        /// Fills the fields common to the pro and espoir tables, so both tables must have all these
        /// columns.
        /// </summary>
        private static void LireNiveau(CompetitionNiveauMoyen n, SQLiteDataReader r)
        {
            n.Reputation = Convert.ToInt32(r["reputation"]);
            n.NbJoueur = Convert.ToInt32(r["nb_joueur"]);
            n.Min_star = Convert.ToDouble(r["min_star"]);
            n.Max_star = Convert.ToDouble(r["max_star"]);
            n.Min_bon = Convert.ToDouble(r["min_bon"]);
            n.Max_bon = Convert.ToDouble(r["max_bon"]);
            n.Min_remplacant = Convert.ToDouble(r["min_remplacant"]);
            n.Max_remplacant = Convert.ToDouble(r["max_remplacant"]);
            n.Min_Mauvais = Convert.ToDouble(r["min_mauvais"]);
            n.Max_mauvais = Convert.ToDouble(r["max_mauvais"]);
            n.NbStarsApprox = Convert.ToInt32(r["nb_stars_approx"]);
            n.NbBonsApprox = Convert.ToInt32(r["nb_bons_approx"]);
            n.NbRemplacantsApprox = Convert.ToInt32(r["nb_remplacants_approx"]);
            n.NbMauvaisApprox = Convert.ToInt32(r["nb_mauvais_approx"]);
        }

        // The band of the reputation: the highest band at or below it, else the lowest band above it.
        private const string Bande = " ORDER BY (reputation>@reputation), ABS(reputation-@reputation) LIMIT 1";

        public static CompetitionNiveauMoyenPro RechercheCompetitionProNiveauMoyenByReputation(int reputation, byte sexe)
        {
            // With bands at 40, 60 and 80, a reputation of 70 sorts 40 and 60 first, since
            // reputation>70 is 0 for them. The distance then picks 60. A reputation of 30 has
            // every band above it, so the nearest one, 40, is chosen.
            return Requete.Premier("SELECT * FROM STA_competition_niveau_moyen_pro WHERE sexe=@sexe" + Bande, new { reputation, sexe }, r =>
            {
                var n = new CompetitionNiveauMoyenPro();
                LireNiveau(n, r);
                // Only the bon, remplacant and mauvais salaries are read into the object.
                n.SalaireAnnuelBon = Convert.ToInt32(r["salaire_annuel_bon"]);
                n.SalaireAnnuelRemplacant = Convert.ToInt32(r["salaire_annuel_remplacant"]);
                n.SalaireAnnuelMauvais = Convert.ToInt32(r["salaire_annuel_mauvais"]);
                return n;
            });
        }

        public static CompetitionNiveauMoyenEspoir RechercherCompetitionEspoirPrixMoyen(int reputation, byte sexe, byte age)
        {
            // The age filter applies before the band choice, so the nearest band is searched only
            // among rows with that exact sex and age.
            return Requete.Premier("SELECT * FROM STA_competition_niveau_moyen_espoir WHERE sexe=@sexe AND age=@age" + Bande, new { reputation, sexe, age }, r =>
            {
                var n = new CompetitionNiveauMoyenEspoir();
                LireNiveau(n, r);
                // The one column specific to the espoir table.
                n.TailleMoyenne = Convert.ToByte(r["taille_moyenne"]);
                return n;
            });
        }

        public static void UpdateSalaireAnnuelPro(int reputation, byte sexe, int salaireStar, int salaireBons, int salaireRemplacant, int salaireMauvais)
        {
            // Matches on the exact reputation and sex, not on the nearest band. A reputation with
            // no row of its own changes nothing.
            Requete.Modifier("UPDATE STA_competition_niveau_moyen_pro SET salaire_annuel_star=@star, salaire_annuel_bon=@bon, salaire_annuel_remplacant=@remplacant, " +
                "salaire_annuel_mauvais=@mauvais WHERE reputation=@reputation AND sexe=@sexe",
                new { star = salaireStar, bon = salaireBons, remplacant = salaireRemplacant, mauvais = salaireMauvais, reputation, sexe });
        }
    }
}
