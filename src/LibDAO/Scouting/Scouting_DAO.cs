/*
 * Reads and writes the scouting data of the save through Requete: reports on players with their
 * remarks, observations of a player under way, and missions in a country. Each table has a row
 * reader that maps columns to the business object, with Requete.Date and Requete.Booleen undoing
 * how dates (seconds) and booleans (0/1) are stored. Reports are always loaded through Rapports,
 * which runs the same condition twice: once for the reports and once for their remarks. Reports
 * are written by Persister inside a transaction, so a report and its remarks are stored together.
 * The player search for a mission filters in SQL on sex and scope, then in memory on age, status,
 * position and level.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Linq;
using LibMETIER.Competitions.Clubs;
using LibMETIER.Geographie;
using LibMETIER.Joueurs;
using LibMETIER.Persons;
using LibMETIER.Scouting;
using LibMETIER.Scouting.Items;

namespace LibDAO.Scouting
{
    /// <summary>
    /// Scouting: reports on players (table DYN_rapport_scouting, their remarks in DYN_item_scouting), observations of a
    /// player under way (table DYN_observation_joueur: id, id_joueur, id_scout, date_debut, date_fin) and scouting
    /// missions in a country (table DYN_scouting_pays).
    /// </summary>
    public static class Scouting_DAO
    {
        /// <summary>
        /// Every column is read with Convert, so a NULL in any of them throws; only date_rapport
        /// accepts NULL, which becomes DateTime.MinValue.
        /// </summary>
        private static RapportScouting LireRapport(SQLiteDataReader r)
        {
            return new RapportScouting
            {
                Id = Convert.ToInt32(r["id"]),
                IdJoueur = Convert.ToInt32(r["id_joueur"]),
                IdScout = Convert.ToInt32(r["id_scout"]),
                IdEquipe = Convert.ToInt32(r["id_equipe"]),
                IdPays = Convert.ToInt32(r["id_pays"]),
                DateRapport = Requete.Date(r["date_rapport"]),
                Nb = Convert.ToInt32(r["nb"]),
                IsRapportAutomatique = Requete.Booleen(r["is_rapport_automatique"]),
                NiveauJoueur = Convert.ToSingle(r["niveau_joueur"]),
                Potentiel = Convert.ToInt32(r["potentiel"]),
                FrequenceBlessure = Convert.ToInt32(r["frequence_blessure"]),
                InteretVille = Convert.ToByte(r["interet_ville"]),
                InteretArgent = Convert.ToByte(r["interet_argent"]),
                InteretRenomee = Convert.ToByte(r["interet_renomee"]),
                MentalBesoinSocial = Convert.ToByte(r["mental_besoin_social"]),
                MentalComprehension = Convert.ToByte(r["mental_comprehension"]),
                MentalConfiance = Convert.ToByte(r["mental_confiance"]),
                MentalSociabilite = Convert.ToByte(r["mental_sociabilite"]),
                MentalPatience = Convert.ToByte(r["mental_patience"]),
                MentalDiplomatie = Convert.ToByte(r["mental_diplomatie"]),
                MentalTravail = Convert.ToByte(r["mental_travail"])
            };
        }

        /// <summary>
        /// The remark of the class named in the row, given its league, city, person or competition when its class takes one.
        /// </summary>
        private static ItemScouting LireItem(SQLiteDataReader r)
        {
            // The class is found by its short name in the namespace and assembly of ItemScouting;
            // Persister stores that same short name in type_item.
            Type type = typeof(ItemScouting).Assembly.GetType(typeof(ItemScouting).Namespace + "." + Convert.ToString(r["type_item"]));
            // The three stored values always come in this order, whatever the remark's class.
            var valeurs = new object[] { Convert.ToInt32(r["id_rapport"]), Convert.ToByte(r["note"]), Convert.ToInt32(r["id_associe"]) };
            // The first constructor's parameter count decides how many of those values are passed.
            // For example, a two-parameter constructor gets id_rapport and note, and a
            // three-parameter one also gets id_associe.
            return (ItemScouting)Activator.CreateInstance(type, valeurs.Take(type.GetConstructors()[0].GetParameters().Length).ToArray());
        }

        /// <summary>The reports that the condition (with its ORDER BY and LIMIT) selects, with their remarks.</summary>
        private static List<RapportScouting> Rapports(string where, object parametres)
        {
            // The condition is appended after WHERE as it stands, so it may carry ORDER BY and
            // LIMIT; the same parametres object serves both queries.
            List<RapportScouting> rapports = Requete.Lire("SELECT * FROM DYN_rapport_scouting WHERE " + where, parametres, LireRapport);
            // Report ids are unique as primary keys, so ToDictionary does not meet a duplicate key
            // here.
            Dictionary<int, RapportScouting> parId = rapports.ToDictionary(u => u.Id);
            // Running the same condition as a subquery picks the remarks of exactly the reports
            // just read, LIMIT included. Ordering by id keeps each report's remarks in their
            // insertion order.
            foreach (ItemScouting item in Requete.Lire("SELECT * FROM DYN_item_scouting WHERE id_rapport IN (SELECT id FROM DYN_rapport_scouting WHERE " +
                where + ") ORDER BY id", parametres, LireItem))
                parId[item.IdRapport].Items.Add(item);
            return rapports;
        }

        /// <summary>
        /// Maps a DYN_observation_joueur row; a NULL or 0 date_fin reads as DateTime.MinValue.
        /// </summary>
        private static ScoutingJoueur LireObservation(SQLiteDataReader r)
        {
            return new ScoutingJoueur
            {
                Id = Convert.ToInt32(r["id"]),
                JoueurId = Convert.ToInt32(r["id_joueur"]),
                ScoutId = Convert.ToInt32(r["id_scout"]),
                DateDebut = Requete.Date(r["date_debut"]),
                DateFin = Requete.Date(r["date_fin"])
            };
        }

        /// <summary>
        /// The fini column is not read, so a mission object does not tell whether it is finished.
        /// </summary>
        private static ScoutingPays LireMission(SQLiteDataReader r)
        {
            return new ScoutingPays
            {
                Id = Convert.ToInt32(r["id"]),
                ScoutId = Convert.ToInt32(r["id_scout"]),
                PaysId = Convert.ToInt32(r["id_pays"]),
                DateDebut = Requete.Date(r["date_debut"]),
                DateFin = Requete.Date(r["date_fin"]),
                AgeMinimum = Convert.ToByte(r["age_minimum"]),
                AgeMaximum = Convert.ToByte(r["age_maximum"]),
                Sexe = Convert.ToByte(r["sexe"]),
                RechercheMeneur = Requete.Booleen(r["recherche_meneur"]),
                RechercheArriere = Requete.Booleen(r["recherche_arriere"]),
                RechercheAilier = Requete.Booleen(r["recherche_ailier"]),
                RechercheInterieur = Requete.Booleen(r["recherche_interieur"]),
                RecherchePivot = Requete.Booleen(r["recherche_pivot"]),
                ExclureJoueursFaibles = Requete.Booleen(r["exclure_joueurs_faibles"]),
                ExclureJoueursForts = Requete.Booleen(r["exclure_joueurs_forts"]),
                AgentsLibres = Convert.ToByte(r["agents_libres"]),
                StatutJoueurs = Convert.ToByte(r["statut_joueurs"])
            };
        }

        /// <summary>Latest report on the player, null if none.</summary>
        public static RapportScouting RechercherLeRapportDunJoueur(int id_joueur)
        {
            // Sorting by date and then by id breaks ties between reports of the same second, and
            // the newest row wins.
            return Rapports("id_joueur=@id_joueur ORDER BY date_rapport DESC, id DESC LIMIT 1", new { id_joueur }).FirstOrDefault();
        }

        /// <summary>Latest report on the player made while he played for the given team, null if none.</summary>
        public static RapportScouting RechercherLeRapportDunJoueur(int id_joueur, int id_equipe)
        {
            // Same as the single-player search, with the team added to the condition.
            return Rapports("id_joueur=@id_joueur AND id_equipe=@id_equipe ORDER BY date_rapport DESC, id DESC LIMIT 1",
                new { id_joueur, id_equipe }).FirstOrDefault();
        }

        /// <summary>Latest report on each player, by player id.</summary>
        public static Dictionary<int, RapportScouting> RechercherTousLesRapportsParJoueur()
        {
            var rapports = new Dictionary<int, RapportScouting>();
            // The condition "1" selects every report. The ascending order makes a later report
            // overwrite an earlier one for the same player. For example, player 5 with id 2 at 100
            // s and id 1 at 200 s ends up mapped to id 1.
            foreach (RapportScouting rapport in Rapports("1 ORDER BY date_rapport, id", null))
                rapports[rapport.IdJoueur] = rapport;
            return rapports;
        }

        /// <summary>
        /// Counts every stored report on the player, whatever its team or scout.
        /// </summary>
        public static int RechercherLeNombreDeRapportsFaitsSurUnJoueur(int id_joueur)
        {
            return Requete.Entier("SELECT COUNT(*) FROM DYN_rapport_scouting WHERE id_joueur=@id_joueur", new { id_joueur });
        }

        /// <summary>Reports the scout made during his missions in the given countries.</summary>
        public static List<RapportScouting> RechercherTousLesRapportsLiesADesPaysPourUnScout(int id_scout, List<int> pays)
        {
            // The list is expanded to @pays0,@pays1,... and an empty list gives IN (NULL), which
            // returns no report.
            return Rapports("id_scout=@id_scout AND id_pays IN (@pays) ORDER BY date_rapport DESC", new { id_scout, pays });
        }

        /// <summary>Inserts the report (giving it its id) or updates the stored one; its remarks replace the stored ones.</summary>
        public static void PersisterUnRapportDObservation(RapportScouting rapport)
        {
            // Persister gets the transaction's connection, so the report and its remarks are
            // written together.
            Requete.EnTransaction(cnx => Persister(cnx, rapport));
        }

        /// <summary>
        /// All reports share one transaction instead of one each.
        /// </summary>
        public static void InsererDesRapportsDobservations(List<RapportScouting> rapports)
        {
            Requete.EnTransaction(cnx =>
            {
                // Each report gets its id as it is inserted, in list order.
                foreach (RapportScouting rapport in rapports)
                    Persister(cnx, rapport);
            });
        }

        /// <summary>
        /// A new report is one whose Id is 0, or whose Id matches no stored row.
        /// </summary>
        private static void Persister(SQLiteConnection cnx, RapportScouting r)
        {
            // The INSERT does not name @id, so Requete binds id only for the UPDATE; the same
            // object serves both statements.
            var p = new { id = r.Id, id_joueur = r.IdJoueur, id_scout = r.IdScout, id_equipe = r.IdEquipe, id_pays = r.IdPays, date = r.DateRapport, nb = r.Nb,
                auto = r.IsRapportAutomatique, niveau = r.NiveauJoueur, potentiel = r.Potentiel, frequence = r.FrequenceBlessure, ville = r.InteretVille,
                argent = r.InteretArgent, renomee = r.InteretRenomee, besoin_social = r.MentalBesoinSocial, comprehension = r.MentalComprehension,
                confiance = r.MentalConfiance, sociabilite = r.MentalSociabilite, patience = r.MentalPatience, diplomatie = r.MentalDiplomatie,
                travail = r.MentalTravail };
            // Trying the UPDATE first and inserting only when it touched no row keeps a single
            // path for new and stored reports. An Id of 0 skips the UPDATE, because ||
            // short-circuits.
            if (r.Id == 0 || Requete.Modifier("UPDATE DYN_rapport_scouting SET id_joueur=@id_joueur, id_scout=@id_scout, id_equipe=@id_equipe, id_pays=@id_pays, " +
                "date_rapport=@date, nb=@nb, is_rapport_automatique=@auto, niveau_joueur=@niveau, potentiel=@potentiel, frequence_blessure=@frequence, " +
                "interet_ville=@ville, interet_argent=@argent, interet_renomee=@renomee, mental_besoin_social=@besoin_social, mental_comprehension=@comprehension, " +
                "mental_confiance=@confiance, mental_sociabilite=@sociabilite, mental_patience=@patience, mental_diplomatie=@diplomatie, mental_travail=@travail " +
                "WHERE id=@id", p, cnx) == 0)
                r.Id = Requete.Inserer("INSERT INTO DYN_rapport_scouting (id_joueur, id_scout, id_equipe, id_pays, date_rapport, nb, is_rapport_automatique, " +
                    "niveau_joueur, potentiel, frequence_blessure, interet_ville, interet_argent, interet_renomee, mental_besoin_social, mental_comprehension, " +
                    "mental_confiance, mental_sociabilite, mental_patience, mental_diplomatie, mental_travail) VALUES (@id_joueur, @id_scout, @id_equipe, @id_pays, " +
                    "@date, @nb, @auto, @niveau, @potentiel, @frequence, @ville, @argent, @renomee, @besoin_social, @comprehension, @confiance, @sociabilite, " +
                    "@patience, @diplomatie, @travail)", p, cnx);
            // Remarks are replaced rather than merged: all stored ones go, then the current list
            // is written again. An empty Items list leaves the report with no remark.
            Requete.Modifier("DELETE FROM DYN_item_scouting WHERE id_rapport=@id", new { id = r.Id }, cnx);
            // type_item holds the short class name that LireItem uses to rebuild the remark.
            foreach (ItemScouting item in r.Items)
                Requete.Modifier("INSERT INTO DYN_item_scouting (id_rapport, type_item, note, id_associe) VALUES (@id_rapport, @type_item, @note, @id_associe)",
                    new { id_rapport = r.Id, type_item = item.GetType().Name, note = item.Note, id_associe = item.IdAssocie }, cnx);
        }

        /// <summary>Drops the reports on the player made while he played for the given team (0: every report).</summary>
        public static void SupprimerLesRapportsDUnJoueur(int id_joueur, int id_equipe)
        {
            // When @id_equipe is 0, the first half of the OR is true for every row, so every
            // report on the player is deleted.
            Requete.Modifier("DELETE FROM DYN_rapport_scouting WHERE id_joueur=@id_joueur AND (@id_equipe=0 OR id_equipe=@id_equipe)",
                new { id_joueur, id_equipe });
        }

        /// <summary>Observations of the player not finished at the given date.</summary>
        public static List<ScoutingJoueur> RechercherTousLesRapportsEnCoursPourUnJoueur(int id_joueur, DateTime date)
        {
            // The date is bound in seconds, like date_fin. An observation ending exactly on the
            // date still counts as under way.
            return Requete.Lire("SELECT * FROM DYN_observation_joueur WHERE id_joueur=@id_joueur AND date_fin>=@date", new { id_joueur, date }, LireObservation);
        }

        /// <summary>
        /// Same rule as the player version, filtered on the scout.
        /// </summary>
        public static List<ScoutingJoueur> RechercherTousLesRapportsEnCoursPourUnScout(int id_scout, DateTime date)
        {
            return Requete.Lire("SELECT * FROM DYN_observation_joueur WHERE id_scout=@id_scout AND date_fin>=@date", new { id_scout, date }, LireObservation);
        }

        /// <summary>
        /// Counts the rows that the previous method would return for the same arguments.
        /// </summary>
        public static int RechercherLeNombreDeRapportsEnCoursPourUnScout(int id_scout, DateTime date)
        {
            return Requete.Entier("SELECT COUNT(*) FROM DYN_observation_joueur WHERE id_scout=@id_scout AND date_fin>=@date", new { id_scout, date });
        }

        /// <summary>
        /// True as soon as any scout's observation of the player is still running at the date.
        /// </summary>
        public static bool VerifierSiUnJoueurEstScoute(int id_joueur, DateTime date)
        {
            return Requete.Entier("SELECT COUNT(*) FROM DYN_observation_joueur WHERE id_joueur=@id_joueur AND date_fin>=@date", new { id_joueur, date }) > 0;
        }

        /// <summary>Stores a new observation and gives it its id.</summary>
        public static void InsererUneObservationPourUnJoueur(ScoutingJoueur observation)
        {
            // Both dates are converted to seconds, and DateTime.MinValue is stored as 0.
            observation.Id = Requete.Inserer("INSERT INTO DYN_observation_joueur (id_joueur, id_scout, date_debut, date_fin) VALUES (@id_joueur, @id_scout, @debut, @fin)",
                new { id_joueur = observation.JoueurId, id_scout = observation.ScoutId, debut = observation.DateDebut, fin = observation.DateFin });
        }

        /// <summary>The scout's observation of the player is brought up to the given date.</summary>
        public static void UpdateDateRapportJoueur(int id_scout, int id_joueur, DateTime date)
        {
            // Only observations still running at the date are touched, and their end is set to
            // that date. An end date can only move earlier or stay the same; one already past is
            // left as it is.
            Requete.Modifier("UPDATE DYN_observation_joueur SET date_fin=@date WHERE id_scout=@id_scout AND id_joueur=@id_joueur AND date_fin>=@date",
                new { date, id_scout, id_joueur });
        }

        /// <summary>
        /// Null when no mission has that id.
        /// </summary>
        public static ScoutingPays RechercherUneOperationDeScoutingDansUnPays(int id_operation)
        {
            return Requete.Premier("SELECT * FROM DYN_scouting_pays WHERE id=@id", new { id = id_operation }, LireMission);
        }

        /// <summary>The scout's mission not finished yet, null if none.</summary>
        public static ScoutingPays RechercherUneOperationDeScoutingDansUnPaysEnCoursSelonIdScout(int id_scout)
        {
            // Relies on the fini flag, not on the dates. With several unfinished missions, the
            // newest id is the one returned.
            return Requete.Premier("SELECT * FROM DYN_scouting_pays WHERE id_scout=@id_scout AND fini=0 ORDER BY id DESC", new { id_scout }, LireMission);
        }

        /// <summary>Stores a new mission and gives it its id.</summary>
        public static void InsererUneObservationPourUnPays(ScoutingPays m)
        {
            // Every new mission starts with fini at 0, and the booleans are bound as 0/1 by
            // Requete.
            m.Id = Requete.Inserer("INSERT INTO DYN_scouting_pays (id_scout, id_pays, date_debut, date_fin, age_minimum, age_maximum, sexe, recherche_meneur, " +
                "recherche_arriere, recherche_ailier, recherche_interieur, recherche_pivot, exclure_joueurs_faibles, exclure_joueurs_forts, agents_libres, " +
                "statut_joueurs, fini) VALUES (@scout, @pays, @debut, @fin, @age_min, @age_max, @sexe, @meneur, @arriere, @ailier, @interieur, @pivot, " +
                "@faibles, @forts, @libres, @statut, 0)", new { scout = m.ScoutId, pays = m.PaysId, debut = m.DateDebut, fin = m.DateFin,
                age_min = m.AgeMinimum, age_max = m.AgeMaximum, sexe = m.Sexe, meneur = m.RechercheMeneur, arriere = m.RechercheArriere,
                ailier = m.RechercheAilier, interieur = m.RechercheInterieur, pivot = m.RecherchePivot, faibles = m.ExclureJoueursFaibles,
                forts = m.ExclureJoueursForts, libres = m.AgentsLibres, statut = m.StatutJoueurs });
        }

        /// <summary>
        /// Only the flag changes; the mission's dates stay as stored.
        /// </summary>
        public static void TerminerUnRapportSurUnpays(int id_mission)
        {
            Requete.Modifier("UPDATE DYN_scouting_pays SET fini=1 WHERE id=@id", new { id = id_mission });
        }

        /// <summary>Countries the given scouts have been on a mission in.</summary>
        public static List<Pays> RechercherPaysScoutesParDesScouts(List<int> id_scouts)
        {
            // The shared connection is taken once, and Lire and each Pays constructor both receive
            // it. Requete.Executer closes the connection afterwards only when it opened it itself.
            return Requete.Executer(cnx => Requete.Lire("SELECT * FROM DYN_pays WHERE id IN (SELECT id_pays FROM DYN_scouting_pays WHERE id_scout IN (@scout))",
                new { scout = id_scouts }, r => new Pays(r, cnx, false), cnx));
        }

        /// <summary>
        /// Players the mission finds: active players of the sex and age range sought, of the country's competitions (or free
        /// agents of that nationality, as the mission says), at the positions sought; weak or strong players for our
        /// competition (2 points below or above its players' average) are left out when asked.
        /// Free agents: 0 with the others, 1 only them, 2 none. Status: 255 any, else the players' status.
        /// </summary>
        public static List<int> RechercherListeJoueursScoutes(ScoutingPays mission, List<CompetitionClub> competitions, Person scout, CompetitionClub notre_competition, DateTime date)
        {
            // The candidate query names neither @scout nor @date, so Requete skips them.
            // competition is a sequence, so it expands like a list, and with no competition it
            // becomes IN (NULL).
            var parametres = new { sexe = mission.Sexe, pays = mission.PaysId, scout = scout.IdPerson, date, competition = competitions.Select(u => u.Id) };
            // Players whose team plays in one of the country's competitions.
            string enClub = "team_id IN (SELECT id_equipe FROM DYN_equipe WHERE championnat_id IN (@competition))";
            // Free agents (team 0) holding the country as their first or second nationality.
            string libres = "(team_id=0 AND (nationalite=@pays OR nationalite_bis=@pays))";
            // Agents libres 1 keeps only free agents, 2 only club players, and any other value
            // both. The OR is parenthesised so that the retraite and sexe conditions apply to both
            // halves.
            string perimetre = mission.AgentsLibres == 1 ? libres : mission.AgentsLibres == 2 ? enClub : "(" + enClub + " OR " + libres + ")";
            // Age, status and position are checked in memory after this query; only active players
            // of the sex and scope sought are read.
            var candidats = Requete.Lire("SELECT joueur_id, statut, moyenne, annee_naissance, mois_naissance, jour_naissance, aptitude_meneur, aptitude_arriere, " +
                "aptitude_ailier, aptitude_interieur, aptitude_pivot FROM DYN_joueur WHERE retraite=0 AND sexe=@sexe AND " + perimetre, parametres, r => new
                {
                    Id = Convert.ToInt32(r["joueur_id"]),
                    Statut = Convert.ToByte(r["statut"]),
                    Moyenne = Convert.ToDouble(r["moyenne"]),
                    Age = date.Year - Convert.ToInt32(r["annee_naissance"]) - (date.Month < Convert.ToInt32(r["mois_naissance"]) ||
                        (date.Month == Convert.ToInt32(r["mois_naissance"]) && date.Day < Convert.ToInt32(r["jour_naissance"])) ? 1 : 0),
                    Aptitudes = new JoueurAptitudes
                    {
                        Aptitude_meneur = Convert.ToInt32(r["aptitude_meneur"]), Aptitude_arriere = Convert.ToInt32(r["aptitude_arriere"]),
                        Aptitude_ailier = Convert.ToInt32(r["aptitude_ailier"]), Aptitude_interieur = Convert.ToInt32(r["aptitude_interieur"]),
                        Aptitude_pivot = Convert.ToInt32(r["aptitude_pivot"])
                    }
                });
            // Without our competition, or when AVG finds no player (NULL, which Reel returns as
            // 0), the average stays 0, and the > 0 checks below turn off both level exclusions.
            double moyenneCompetition = notre_competition == null ? 0 : Requete.Reel("SELECT AVG(moyenne) FROM DYN_joueur WHERE retraite=0 AND team_id IN " +
                "(SELECT id_equipe FROM DYN_equipe WHERE championnat_id=@competition)", new { competition = notre_competition.Id });
            // Indexed by the main aptitude. Entry 0 is false, so a main aptitude of 0 passes only
            // when no position is sought.
            bool[] postes = { false, mission.RechercheMeneur, mission.RechercheArriere, mission.RechercheAilier, mission.RechercheInterieur, mission.RecherchePivot };
            // A mission that seeks no position accepts every position.
            bool tousPostes = !postes.Any(u => u);
            // An AgeMaximum of 0 means no upper age limit, and a status of 255 accepts any status.
            // With an average of 12.5, weak players are those below 10.5 and strong ones those
            // above 14.5, so 10.5 and 14.5 themselves are kept.
            return candidats.Where(u => u.Age >= mission.AgeMinimum && (mission.AgeMaximum == 0 || u.Age <= mission.AgeMaximum)
                    && (mission.StatutJoueurs == 255 || u.Statut == mission.StatutJoueurs)
                    && (tousPostes || postes[u.Aptitudes.GetAptitudePrincipale()])
                    && !(mission.ExclureJoueursFaibles && moyenneCompetition > 0 && u.Moyenne < moyenneCompetition - 2)
                    && !(mission.ExclureJoueursForts && moyenneCompetition > 0 && u.Moyenne > moyenneCompetition + 2))
                .Select(u => u.Id).ToList();
        }
    }
}
