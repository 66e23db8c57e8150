/*
 * Reads and writes club competitions in the current database, or in the reference database for one
 * lookup. Reads go through LireCompetitions, which builds each CompetitionClub from a
 * DYN_championnat row and tells it whether the database is crypted; in that case text is
 * compressed on write and decompressed on read. InsertCompetition and PersistCompetition build
 * their SQL from the one ColonnesCompetition list, whose names the Colonnes parameter object must
 * match. Rules are updates on that same row, so the row must exist before PersistRules or
 * InsertRules run. Other methods keep each competition's progress and delete rule rows whose
 * competition no longer exists.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using LibBDD;
using LibMETIER.Competitions;
using LibMETIER.Competitions.Clubs;
using LibMETIER.Dates;
using LibTRANSVERSE.Helper;

namespace LibDAO.Competitions
{
    /// <summary>
    /// Club competitions: DYN_championnat (the competition and its rules on one row), the progress of each competition
    /// (DYN_avancement_championnat: id_competition, avancement) and their clubs (DYN_equipe.championnat_id).
    /// </summary>
    public class Championnats_DAO
    {
        /// <summary>
        /// Core reader shared by every competition lookup. The caller chooses the connection, and
        /// this method neither opens nor closes it.
        /// </summary>
        private static List<CompetitionClub> LireCompetitions(SQLiteConnection connexion, string where, object p)
        {
            // Checked once per query, and the same flag goes to every CompetitionClub built from
            // the rows.
            bool crypte = Connexion_Bdd.IsDatabaseCrypted(connexion);
            // the rule tables are read on the same connection while the row is being read
            return Requete.Lire("SELECT * FROM DYN_championnat" + where, p, r => new CompetitionClub(r, connexion, crypte, true), connexion);
        }

        private static List<CompetitionClub> LireCompetitions(string where, object p)
        {
            DatabaseInfos infos = Connexion_Bdd.getCurrentSQLiteConnection();
            try
            {
                // The finally block runs even when a row fails to convert, so the connection is
                // handled the same way on error.
                return LireCompetitions(infos.Item1, where, p);
            }
            finally
            {
                // The current connection is reset only when getCurrentSQLiteConnection flags it in
                // Item2; otherwise it is left as it was.
                if (infos.Item2)
                    Connexion_Bdd.resetCurrentSQLiteConnection();
            }
        }

        public static CompetitionClub RechercherChampionnatClubParId(int id)
        {
            // Returns null, not an exception, when no competition has that id.
            List<CompetitionClub> liste = LireCompetitions(" WHERE id=@id", new { id });
            return liste.Count > 0 ? liste[0] : null;
        }

        public static List<CompetitionClub> RechercherToutesLesCompetitionsClubs()
        {
            return LireCompetitions(" ORDER BY id", null);
        }

        /// <summary>The competition as it is in the reference database (Connexion_Bdd.Provisoire("BM_database")).</summary>
        public static Competition RechercherChampionnatParIdDansLaBDDInitiale(int id)
        {
            // The using block disposes this temporary connection once the row is read. The current
            // connection is never touched, because the overload that takes a connection is called
            // directly.
            using (SQLiteConnection connexion = Connexion_Bdd.Provisoire("BM_database"))
            {
                List<CompetitionClub> liste = LireCompetitions(connexion, " WHERE id=@id", new { id });
                return liste.Count > 0 ? liste[0] : null;
            }
        }

        /// <summary>
        /// Instance method, unlike the static readers around it.
        /// </summary>
        public string rechercherChampionnatNomParId(int id_championnat)
        {
            DatabaseInfos infos = Connexion_Bdd.getCurrentSQLiteConnection();
            try
            {
                object nom = Requete.Valeur("SELECT nom FROM DYN_championnat WHERE id=@id", new { id = id_championnat }, infos.Item1);
                // An unknown id gives an empty string rather than null.
                if (nom == null)
                    return string.Empty;
                // A crypted database stores the name compressed, so it is decompressed here, the
                // reverse of what Colonnes does on write.
                return Connexion_Bdd.IsDatabaseCrypted(infos.Item1) ? String_Utils.DecompressString(Convert.ToString(nom)) : Convert.ToString(nom);
            }
            finally
            {
                if (infos.Item2)
                    Connexion_Bdd.resetCurrentSQLiteConnection();
            }
        }

        public List<int> RechercherEquipesIdParChampionnat(int id_champ)
        {
            // Only clubs whose championnat_id points at this league are returned, in ascending id
            // order; a league with no clubs gives an empty list.
            return Requete.Lire("SELECT id_equipe FROM DYN_equipe WHERE championnat_id=@id ORDER BY id_equipe", new { id = id_champ }, r => Convert.ToInt32(r["id_equipe"]));
        }

        /// <summary>(competition id, country, competition type) of every competition in which the team has a fixture.</summary>
        public static List<Tuple<int, int, byte>> RechercherToutesLesCompetitionsDansLesquellesLEquipeEstEngagee(int id_equipe)
        {
            // DISTINCT turns many fixtures into one triple per competition, country and type. The
            // team matches whether it plays at home or away.
            return Requete.Lire("SELECT DISTINCT competition_id, pays_id, type_competition FROM DYN_calendrier WHERE equipe_home=@idt OR equipe_away=@idt",
                new { idt = id_equipe }, r => Tuple.Create(Convert.ToInt32(r["competition_id"]), Convert.ToInt32(r["pays_id"]), Convert.ToByte(r["type_competition"])));
        }

        /// <summary>Leagues that still have fixtures without a result.</summary>
        public static List<int> FindAllLeaguesThatHaventFinished()
        {
            // A league stays in the list while any of its fixtures has no row in DYN_resultat. For
            // example, a league with 30 fixtures and 29 results appears once. Competitions absent
            // from DYN_championnat are ignored.
            return Requete.Lire("SELECT DISTINCT competition_id FROM DYN_calendrier WHERE competition_id IN (SELECT id FROM DYN_championnat) " +
                "AND match_id NOT IN (SELECT id_match FROM DYN_resultat)", null, r => Convert.ToInt32(r["competition_id"]));
        }

        // ---- progress

        public static byte RechercherAvancementDuChampionnat(int id_competition)
        {
            // The cast to byte matches the byte that updateAvancementChampionnat and
            // AjouterAvancementChampionnat store.
            return (byte)Requete.Entier("SELECT avancement FROM DYN_avancement_championnat WHERE id_competition=@id", new { id = id_competition });
        }

        public static void updateAvancementChampionnat(int id_competition, byte avancement)
        {
            // Changes nothing when the competition has no progress row yet;
            // AjouterAvancementChampionnat writes the row in that case.
            Requete.Modifier("UPDATE DYN_avancement_championnat SET avancement=@avancement WHERE id_competition=@id", new { id = id_competition, avancement });
        }

        public static void AjouterAvancementChampionnat(int id_competition, byte avancement)
        {
            // Writes a row either way, so it can be used for a competition whose progress was
            // never recorded.
            Requete.Modifier("INSERT OR REPLACE INTO DYN_avancement_championnat (id_competition, avancement) VALUES (@id, @avancement)", new { id = id_competition, avancement });
        }

        public static void ViderLesAvancements()
        {
            // Clears the progress of every competition at once, not of just one.
            Requete.Modifier("DELETE FROM DYN_avancement_championnat", null);
        }

        // ---- writes

        public static void MettreAJourLeTypeDeSimulationDUneCompetition(Competition competition)
        {
            // A club league keeps its simulation kind in "joue", as the first-commit SQL reads it.
            string sql = competition is CompetitionClub ? "UPDATE DYN_championnat SET joue=@type WHERE id=@id" : "UPDATE DYN_championnat_international SET type_simulation=@type WHERE id=@id";
            // The same TypeDeSimulation value goes to a different table and column depending on
            // the competition's runtime type.
            Requete.Modifier(sql, new { type = competition.TypeDeSimulation, id = competition.Id });
        }

        public static void UpdateMinBudget(CompetitionClub comp)
        {
            // Writes both thresholds together, keyed on the competition's existing id.
            Requete.Modifier("UPDATE DYN_championnat SET min_budget=@budget, min_ms=@ms WHERE id=@id", new { budget = comp.MinBudget, ms = comp.MinMs, id = comp.Id });
        }

        /// <summary>
        /// Every name in ColonnesCompetition needs a property of the same name here, since that
        /// list becomes the parameter names. id is extra: INSERT ignores it and UPDATE uses it in
        /// its WHERE clause.
        /// </summary>
        private static object Colonnes(CompetitionClub c)
        {
            // A user_version of 1 marks a crypted database. In that case the text columns are
            // compressed before they are stored.
            bool crypte = Requete.Entier("PRAGMA user_version", null) == 1;
            // Null texts become empty strings before any compression, so no text column is written
            // as NULL.
            Func<string, string> texte = s => crypte ? String_Utils.CompressString(s ?? string.Empty) : s ?? string.Empty;
            return new
            {
                id = c.Id, nom = texte(c.NomCompetition), abrev = texte(c.AbrevChamp), nom_organisateur = texte(c.NomOrganisateur), abrev_logo = texte(c.AbrevLogo),
                sexe = c.Sexe, reputation = c.Reputation, type = c.TypeCompetition, joue = c.TypeDeSimulation, categorie_age = c.CategorieAgeCalendrier,
                id_competition_associee = c.IdCompetitionAssociee, type_association = c.TypeAssociation, is_active = c.IsActive ? 1 : 0,
                championnat_pays = c.ChampionnatPays, division = c.Division, id_continent = c.IdContinent, min_budget = c.MinBudget, min_ms = c.MinMs,
                salaries_staff_in_payroll = c.SalariesStaffInPayroll ? 1 : 0
            };
        }

        private const string ColonnesCompetition = "nom, abrev, nom_organisateur, abrev_logo, sexe, reputation, type, joue, categorie_age, " +
            "id_competition_associee, type_association, is_active, championnat_pays, division, id_continent, min_budget, min_ms, salaries_staff_in_payroll";

        /// <summary>Adds the competition and gives it its new id.</summary>
        public static void InsertCompetition(CompetitionClub competition)
        {
            // id is not in the column list, so the database assigns it. The id returned by
            // Requete.Inserer overwrites competition.Id.
            competition.Id = Requete.Inserer("INSERT INTO DYN_championnat (" + ColonnesCompetition + ") VALUES (@" + ColonnesCompetition.Replace(", ", ", @") + ")", Colonnes(competition));
        }

        public static void PersistCompetition(CompetitionClub competition)
        {
            // Builds the SET clause by splitting the shared column list, so the update always
            // writes the same columns as the insert.
            string set = string.Join(", ", Array.ConvertAll(ColonnesCompetition.Split(new[] { ", " }, StringSplitOptions.None), c => c + "=@" + c));
            Requete.Modifier("UPDATE DYN_championnat SET " + set + " WHERE id=@id", Colonnes(competition));
        }

        /// <summary>Writes the rules kept on the competition's row.</summary>
        public static void PersistRules(ReglesCompetition regles)
        {
            // Booleans are stored as 1 or 0, and the start date is stored as seconds through
            // DateMetier. If no DYN_championnat row has regles.IdCompetition, the UPDATE changes
            // nothing.
            Requete.Modifier("UPDATE DYN_championnat SET nb_quart_temps=@nb_quart_temps, quart_temps_duree=@quart_temps_duree, faute_max=@faute_max, " +
                "points_victoire=@points_victoire, points_defaite=@points_defaite, usa_max=@usa_max, etranger_max=@etranger_max, age_min_espoirs=@age_min_espoirs, " +
                "age_max_espoirs=@age_max_espoirs, nombre_joueurs_autorises=@nombre_joueurs_autorises, a_un_cursus=@a_un_cursus, nombre_annees_max_cursus=@nombre_annees_max_cursus, " +
                "nationalite_joueurs_nationaux=@nationalite_joueurs_nationaux, duree_min_pigistes_medicaux=@duree_min_pigistes_medicaux, " +
                "schedule_over_several_years=@schedule_over_several_years, date_debut=@date_debut WHERE id=@id",
                new
                {
                    id = regles.IdCompetition, nb_quart_temps = regles.NbQuartTemps, quart_temps_duree = regles.QuartTempsDuree, faute_max = regles.Faute_max,
                    points_victoire = regles.NombrePointsVictoire, points_defaite = regles.NombrePointsDefaite, usa_max = regles.UsaMax, etranger_max = regles.EtrangerMax,
                    age_min_espoirs = regles.AgeMinEspoirs, age_max_espoirs = regles.AgeMaxEspoirs, nombre_joueurs_autorises = regles.NombreDeJoueursAutorises,
                    a_un_cursus = regles.AUnCursus ? 1 : 0, nombre_annees_max_cursus = regles.NombreAnneesMaxCursus, nationalite_joueurs_nationaux = regles.NationaliteJoueursNationaux,
                    duree_min_pigistes_medicaux = regles.DureeMinPigistesMedicauxEnSemaines, schedule_over_several_years = regles.ScheduleOverSeveralYears ? 1 : 0,
                    date_debut = DateMetier.RechercherNombreSecondesDansLaDate(regles.DateDebutChampionnat)
                });
        }

        /// <summary>The rules of a new competition live on its row, inserted just before: they are written the same way.</summary>
        public static void InsertRules(ReglesCompetition regles)
        {
            // Works only after InsertCompetition has created the row and regles.IdCompetition
            // holds its id.
            PersistRules(regles);
        }

        /// <summary>Removes the rule rows (phases, promotions, rankings, awards) of competitions that no longer exist.</summary>
        public static void SupprimerLesReglesDontLeChampionnatNExistePas()
        {
            // Five rule tables, each keyed by id_competition.
            foreach (string table in new[] { "STA_competition_phase", "STA_competition_relegation_promotion", "STA_competition_equipe_non_relegable",
                "STA_competition_classement_final_impose", "STA_competition_informations_recompenses" })
            {
                // A rule row is kept if its id exists as either a club or an international
                // competition. It is deleted only when it is in neither table.
                Requete.Modifier("DELETE FROM " + table + " WHERE id_competition NOT IN (SELECT id FROM DYN_championnat) " +
                    "AND id_competition NOT IN (SELECT id FROM DYN_championnat_international)", null);
            }
        }
    }
}
