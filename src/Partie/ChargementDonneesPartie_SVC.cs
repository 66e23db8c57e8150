/*
 * Fills the static in-memory stores for a game session from the database: club and national teams,
 * players, staff persons, club and international competitions, and geography (languages,
 * continents, countries). Most loaders follow the same pattern: reset the target store, read rows
 * through DAO calls or direct SQLite queries, pass each object through a service helper, append it
 * to a list, and record an id-to-list-position entry in a Hashtable for later lookup by id. After
 * all teams or competitions of one kind are in memory, a second pass links each one to its
 * associated entry. Each loader catches and logs its own exceptions, so a failure leaves that
 * store partly filled and loading continues with the next call.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.SQLite;

namespace LibSVC.Partie
{
    using System.Linq;

    using LibBDD;

    using LibCONSTANTES.Options;


    using LibDAO.Competitions;
    using LibDAO.Competitions.Regles;
    using LibDAO.Contrats;
    using LibDAO.Equipes;
    using LibDAO.Equipes.Clubs;
    using LibDAO.Equipes.Nationales;
    using LibDAO.Geographie;
    using LibDAO.Joueurs;
    using LibDAO.Matchs;
    using LibDAO.Persons;
    using LibDAO.Scouting;

    using LibMEMOIRE.Championnats;
    using LibMEMOIRE.Equipes;
    using LibMEMOIRE.Geographie;
    using LibMEMOIRE.Joueurs;
    using LibMEMOIRE.Partie;
    using LibMEMOIRE.Persons;

    using LibMETIER.Competitions;
    using LibMETIER.Competitions.Clubs;
    using LibMETIER.Competitions.Nationales;
    using LibMETIER.Contrats;
    using LibMETIER.Equipes;
    using LibMETIER.Equipes.Clubs;
    using LibMETIER.Equipes.Nationales;
    using LibMETIER.Geographie;
    using LibMETIER.Joueurs;
    using LibMETIER.Persons;
    using LibMETIER.Scouting;
    using LibMETIER.Statistiques;

    using LibSVC.Competitions.Clubs;
    using LibSVC.Competitions.Nationales;
    using LibSVC.Competitions.Phases;
    using LibSVC.Comparaisons;
    using LibSVC.Contrats;
    using LibSVC.Equipes;
    using LibSVC.Equipes.Clubs;
    using LibSVC.Geographie;
    using LibSVC.Joueurs;
    using LibSVC.Persons;
    using LibSVC.Scouting;
    using LibSVC.Statistiques;

    using LibTRANSVERSE.Helper;

    /// <summary>
    /// Stateless entry point: every member is static and writes into the shared *_Memoire stores
    /// rather than returning results, so callers pick the loading order by the order in which they
    /// call these methods.
    /// </summary>
    public class ChargementDonneesPartie_SVC
    {
        /// <summary>
        /// Class name used as the prefix of the context string passed to Monitoring.Exception in
        /// every catch block.
        /// </summary>
        private const string nomClasse = "ChargementDonneesPartie_SVC";

        public static void ChargerMatchs()
        { 
        }

        /// <summary>
        /// The complementary stats are read once, keyed by team id, and the same dictionary is
        /// shared by the club and national loaders. Club teams are loaded before national teams.
        /// </summary>
        public static void ChargerEquipe()
        {
            Dictionary<int, List<StatistiqueComplementaireEquipe>> statsComplementaires = StatistiqueComplementaireEquipe_SVC.RecupererListStatComplementaireParEquipe();
            ChargerEquipesClubs(statsComplementaires);
            ChargerEquipesNationales(statsComplementaires);
        }

        private static void ChargerEquipesClubs(Dictionary<int, List<StatistiqueComplementaireEquipe>> _statsComplementaires)
        {
            try
            {
				// Index 0 of the club list holds an empty placeholder team, mapped 0 → 0, so real
				// teams start at position 1. For example, if the first team read has id 57, it is
				// stored at list index 1 and the map gets 57 → 1.
				EquipesClubs_Memoire.CorrespondanceIdEquipe = new Hashtable { { 0, 0 } };
                EquipesClubs_Memoire.ListeEquipe = new List<EquipeClub> { new EquipeClub() };

                // Starts at 1 because of the placeholder. It stays equal to the list position of
                // the team being added, since each iteration adds exactly one team.
                var indexPos = 1;

                // Teams are ordered by associated-team id, then by their own id, so list positions
                // are stable between loads of the same data. The arena list is fetched once and
                // passed to the DAO.
                foreach (EquipeClub equipeDeLaBase in EquipeClub_DAO.RechercherToutesLesEquipes(Salle_DAO.getAllArenas(), true)
                    .OrderBy(u => u.IdEquipeAssociee).ThenBy(u => u.IdEquipe).ToList())
                {
                    // A team with no entry in the stats dictionary gets a new empty list rather
                    // than null.
                    EquipeClub equipeClub = EquipesClubs_SVC.InstancierEquipe(equipeDeLaBase, _statsComplementaires.ContainsKey(equipeDeLaBase.IdEquipe) ? _statsComplementaires[equipeDeLaBase.IdEquipe] : new List<StatistiqueComplementaireEquipe>());

                    EquipesClubs_Memoire.ListeEquipe.Add(equipeClub);

                    // Hashtable.Add throws on a duplicate team id. The catch below logs that, and
                    // the teams after it are not loaded.
                    EquipesClubs_Memoire.CorrespondanceIdEquipe.Add(equipeDeLaBase.IdEquipe, indexPos);

                    ++indexPos;
                }

                /*
                 * Associations des équipes entre elles ICI !!!
                 */

                foreach (EquipeClub e in EquipesClubs_SVC.RechercherToutesLesEquipes(100, false, false).Where(u => u.IdEquipeAssociee > 0).ToList())
                {
                    // This runs in a separate pass after every club team is in memory, so the id
                    // lookup can find an associated team whatever its position in the list. The
                    // association is registered on the team that is pointed to, and a team whose
                    // associated id is not found is skipped.
                    Equipe equipeAssociee = EquipesClubs_SVC.RechercherEquipeParId(e.IdEquipeAssociee);

                    if (equipeAssociee != null)
                    {
                        equipeAssociee.AjouterAssociation(e);
                    }
                }
            }
            catch (Exception ex)
            {
                // Logs with the current game date. Whatever was added to the club store before the
                // failure stays in memory.
                Monitoring.Exception(
                    ex,
                    nomClasse + " > " + MethodInfoHelper.GetCurrentMethod(nameof(ChargerEquipesClubs)),
                    Partie_Memoire.DateActuelle);
            }
        }

        private static void ChargerEquipesNationales(Dictionary<int, List<StatistiqueComplementaireEquipe>> _statsComplementaires)
        {
            try
            {
                // Unlike the club store, this one has no placeholder, so positions start at 0.
                EquipesNationales_Memoire.CorrespondanceIdEquipe = new Hashtable();
                EquipesNationales_Memoire.ListeEquipe = new List<EquipeNationale>();
                // Maps a country id to the id of its biggest arena. A national team whose country
                // is missing from this map keeps its default IdBiggestArena.
                Dictionary<int, int> dicBiggestArenaPerCountry = Salle_DAO.GetTheBiggestArenaPerCountry();
                List<EquipeNationale> listTeams = EquipesNationales_DAO.RechercherToutesLesEquipes();

                for (int indexEquipes = 0; indexEquipes < listTeams.Count; indexEquipes++)
                {
                    // A team with no stats gets an empty list, the same as for clubs.
                    EquipeNationale equipe = EquipesNationales_SVC.InstancierEquipe(listTeams[indexEquipes], _statsComplementaires.ContainsKey(listTeams[indexEquipes].IdEquipe) ? _statsComplementaires[listTeams[indexEquipes].IdEquipe] : new List<StatistiqueComplementaireEquipe>());

                    if (dicBiggestArenaPerCountry.ContainsKey(equipe.PaysId))
                    {
                        equipe.IdBiggestArena = dicBiggestArenaPerCountry[equipe.PaysId];
                    }

                    EquipesNationales_Memoire.ListeEquipe.Add(equipe);
                    // The loop index can serve as the list position because every iteration
                    // appends exactly one team. A duplicate team id makes Add throw and stops the
                    // loop.
                    EquipesNationales_Memoire.CorrespondanceIdEquipe.Add(equipe.IdEquipe, indexEquipes);
                }
            }
            catch (Exception ex)
            {
                Monitoring.Exception(
                    ex,
                    nomClasse + " > " + MethodInfoHelper.GetCurrentMethod(nameof(ChargerEquipesNationales)),
                    Partie_Memoire.DateActuelle);
            }
        }

        public static void ChargerContrats()
        {
           
        }

        public static void ChargerJoueurs()
        {
            // The player load runs inside a database transaction. The finally block commits it
            // even when the load fails partway.
            SQLiteTransaction trans = Connexion_Bdd.CommencerTransaction();

            try
            {
                // Empties the previous collections before new ones replace them, so anything still
                // holding the old list or map sees them empty.
                if (Joueurs_Memoire.ListeJoueurs != null)
                {
                    Joueurs_Memoire.ListeJoueurs.Clear();
                    Joueurs_Memoire.CorrespondanceIdJoueurs.Clear();
                }

                Joueurs_Memoire.ListeJoueurs = new List<Joueur>();
                Joueurs_Memoire.CorrespondanceIdJoueurs = new Hashtable();

                // Stays empty unless the session is in data-editor mode, in which case it maps
                // each player id to that player's ongoing contract.
                Dictionary<int, ContratJoueur> dicContratEnCoursJoueurEditeur = new Dictionary<int, ContratJoueur>();

                if (Partie_Memoire.IsDataEditor)
                {
                    dicContratEnCoursJoueurEditeur = Contrats_DAO.GetAllOnGoingContractsPlayers();
                }

                // These three lookups are each fetched once in bulk, keyed by player id, so there
                // is no query per player inside the loop.
                Dictionary<int, AfficherNotes> affichageNote = Joueurs_DAO.RechercherAffichagesNotesParJoueur();
                Dictionary<int, List<JoueurInteret>> interets = Interets_Equipes_SVC.RechercherTousLesInteretsParJoueur();
                Dictionary<int, RapportScouting> rapportsScoutings = Scouting_SVC.RechercherTousLesRapportsParJoueur();

                int indexPosJoueurs = 0;

                // Starts a timer that is stopped and reported after the loop.
                Monitoring.DebuterMesureTemps();
                foreach (Joueur joueurDeLaBase in Joueurs_DAO.RechercherTousLesJoueurs(Partie_Memoire.DateActuelle))
                {
                    // A missing note display or scouting report is passed as null, and missing
                    // interests as an empty list. The same joueurDeLaBase object is then stored in
                    // memory.
                    Joueurs_SVC.InstancierJoueur(joueurDeLaBase, affichageNote.ContainsKey(joueurDeLaBase.EtatCivil.IdJoueur) ? affichageNote[joueurDeLaBase.EtatCivil.IdJoueur] : null,
                        rapportsScoutings.ContainsKey(joueurDeLaBase.EtatCivil.IdJoueur) ? rapportsScoutings[joueurDeLaBase.EtatCivil.IdJoueur] : null,
                        interets.ContainsKey(joueurDeLaBase.EtatCivil.IdJoueur) ? interets[joueurDeLaBase.EtatCivil.IdJoueur] : new List<JoueurInteret>());

                    if (Partie_Memoire.IsDataEditor)
                    {
                        if (dicContratEnCoursJoueurEditeur.ContainsKey(joueurDeLaBase.EtatCivil.IdJoueur))
                        {
                            // Only in editor mode, and only for players that have an ongoing
                            // contract.
                            joueurDeLaBase.ContractPlayerDataEditor = dicContratEnCoursJoueurEditeur[joueurDeLaBase.EtatCivil.IdJoueur];
                        }
                    }

                    Joueurs_Memoire.ListeJoueurs.Add(joueurDeLaBase);

                    // Maps player id → list position. A duplicate player id throws here and ends
                    // the load, which the catch logs.
                    Joueurs_Memoire.CorrespondanceIdJoueurs.Add(joueurDeLaBase.EtatCivil.IdJoueur, indexPosJoueurs);

                    // Each player is handed to the team-attachment helper by its team id.
                    Joueurs_SVC.AjouterJoueurDansEquipe(joueurDeLaBase.EtatCivil.IdEquipe, joueurDeLaBase);

                    // A player is also attached to a second team only when IdEquipeDisposition is
                    // greater than 0.
                    if (joueurDeLaBase.EtatCivil.IdEquipeDisposition > 0)
                    {
                        Joueurs_SVC.AjouterJoueurADispositionDansEquipe(joueurDeLaBase, joueurDeLaBase.EtatCivil.IdEquipeDisposition);
                    }

                    indexPosJoueurs++;
                }
                // Logs the elapsed loading time in milliseconds as a warning under the "charger"
                // category.
                Monitoring.Warning("charger les joueurs :" + Monitoring.ArreterMesureTemps() + "ms", "charger");
            }
            catch (Exception ex)
            {
                Monitoring.Exception(
                    ex,
                    nomClasse + " > " + MethodInfoHelper.GetCurrentMethod(nameof(ChargerJoueurs)),
                    Partie_Memoire.DateActuelle);
            }
            finally
            {
                // Runs on both success and failure, so the transaction begun above is always
                // committed.
                Connexion_Bdd.CommiterTransaction(trans);
            }
        }

        public static void LoadPersons()
        {
            try
            {
                // Same reset pattern as the player load: empty the old collections, then replace
                // them.
                if (Persons_Memoire.ListPersons != null)
                {
                    Persons_Memoire.ListPersons.Clear();
                    Persons_Memoire.CorrespondanceIdPersons.Clear();
                }

                Persons_Memoire.ListPersons = new List<Person>();
                Persons_Memoire.CorrespondanceIdPersons = new Hashtable();
                // Reset alongside the person list and map before any person is added.
                Persons_Memoire.InitFreeAgentLists();

                // Ongoing contracts grouped by person id, fetched once for the whole loop.
                Dictionary<int, List<ContratPerson>> allContracts = Contrats_DAO.GetAllOnGoingContractsPersons();

                List<Person> allPersons = Persons_DAO.GetAllPersons(Partie_Memoire.DateActuelle);

                for (int indexPerson = 0; indexPerson < allPersons.Count; indexPerson++)
                {
                    Persons_SVC.InstancierPerson(allPersons[indexPerson]);

                    Persons_Memoire.ListPersons.Add(allPersons[indexPerson]);

                    // The map value is the loop index, which equals the list position because
                    // every iteration adds one person.
                    Persons_Memoire.CorrespondanceIdPersons.Add(allPersons[indexPerson].IdPerson, indexPerson);

                    // A club contract is searched for only when the person has contracts and a
                    // club id greater than 0. The first contract whose team and person ids both
                    // match is taken; otherwise the result is null. Example: person 12 with club 5
                    // and contracts for teams 5 and 300 gets the team-5 contract here.
                    ContratPerson contratEnCoursEnEquipeClub = allContracts.ContainsKey(allPersons[indexPerson].IdPerson) && allPersons[indexPerson].EquipeId > 0
                                                                   ? allContracts[allPersons[indexPerson].IdPerson].Where(
                                                                           u => u.Id_equipe == allPersons[indexPerson].EquipeId
                                                                                && u.Id_Person == allPersons[indexPerson].IdPerson).FirstOrDefault()
                                                                   : null;

                    // Called for every person, including those whose EquipeId is 0 or less, in
                    // which case the contract passed is null.
                    Persons_SVC.AddPersonInTeam(allPersons[indexPerson].EquipeId, allPersons[indexPerson], contratEnCoursEnEquipeClub);

                    if (allPersons[indexPerson].EquipeNationaleId > 0)
                    {
                        // Uses the same matching as the club contract but against the national
                        // team id. In the example above, the team-300 contract would be picked
                        // here when EquipeNationaleId is 300.
                        ContratPerson contratEnCoursEnEquipeNationale = allContracts.ContainsKey(allPersons[indexPerson].IdPerson)
                                                                            ? allContracts[allPersons[indexPerson].IdPerson].Where(
                                                                                    u => u.Id_equipe == allPersons[indexPerson].EquipeNationaleId
                                                                                         && u.Id_Person == allPersons[indexPerson].IdPerson
                                                                                         ).FirstOrDefault()
                                                                            : null;
                        // Each person can therefore be attached twice: once to a club and once to
                        // a national team.
                        Persons_SVC.AddPersonInTeam(allPersons[indexPerson].EquipeNationaleId, allPersons[indexPerson], contratEnCoursEnEquipeNationale);
                    }
                }
            }
            catch (Exception ex)
            {
                Monitoring.Exception(
                    ex,
                    nomClasse + " > " + MethodInfoHelper.GetCurrentMethod(nameof(LoadPersons)),
                    Partie_Memoire.DateActuelle);
            }
        }

        public static void ChargerChampionnats(SQLiteConnection connev)
        {
            try
            {
                // Reset before either competition loader runs, since both register every
                // competition id through Competitions_Memoire.AjouterChampionnat.
                Competitions_Memoire.InitialiserClassementsAFaire();
                // Club competitions load before international ones. Each sub-loader has its own
                // catch, so a failure in the first does not stop the second.
                ChargerCompetitionsClubs(connev);
                ChargerCompetitionsInternationales(connev);
            }
            catch (Exception ex)
            {
                Monitoring.Exception(
                    ex,
                    nomClasse + " > " + MethodInfoHelper.GetCurrentMethod(nameof(ChargerChampionnats)),
                    Partie_Memoire.DateActuelle);
            }
        }

        private static void ChargerCompetitionsClubs(SQLiteConnection connev)
        {
            try
            {
                // Checked once per load and passed to each CompetitionClub constructor along with
                // the row.
                bool encrypted = Connexion_Bdd.IsDatabaseCrypted(connev);

                // Rows are read in ascending id order, so list positions follow id order.
                string sql = "SELECT * FROM DYN_championnat ORDER BY id ASC";
                CompetitionsClubs_Memoire.ListeChampionnatsClubs = new List<CompetitionClub>();
                CompetitionsClubs_Memoire.CorrespondanceChampionnat = new Hashtable();

                using (SQLiteCommand command = new SQLiteCommand(sql, connev))
                {
                    using (SQLiteDataReader read = command.ExecuteReader())
                    {
                        int i = 0;

                        while (read.Read())
                        {
                            // Each competition is built from the current reader row, then read
                            // back at position i for the steps that follow.
                            CompetitionsClubs_Memoire.ListeChampionnatsClubs.Add(new CompetitionClub(read, connev, encrypted));
                            // Phases and recruitment periods are loaded for each competition right
                            // after it is built, while the outer reader is still open on the same
                            // connection.
                            Phases_SVC.ChargerLesPhasesDeLaCompetition(CompetitionsClubs_Memoire.ListeChampionnatsClubs[i]);

                            ChargerLesRecordsDeLaCompetition(CompetitionsClubs_Memoire.ListeChampionnatsClubs[i]);

                            PeriodesRecrutement_DAO.ChargerLesPeriodesDeRecrutementTheoriquePourLaCompetition(CompetitionsClubs_Memoire.ListeChampionnatsClubs[i]);

                            PeriodesRecrutement_DAO.ChargerLesPeriodesDeRecrutementDeLaCompetition(CompetitionsClubs_Memoire.ListeChampionnatsClubs[i]);

                            // The id is read from the row's "id" column. A duplicate id makes
                            // Hashtable.Add throw and ends the loop.
                            CompetitionsClubs_Memoire.CorrespondanceChampionnat.Add(Convert.ToInt32(read["id"]), i);
                            Competitions_Memoire.AjouterChampionnat(Convert.ToInt32(read["id"]));

                            i++;
                        }

                        read.Close();
                    }
                }

                // Links competitions in a second pass, once every club competition is in memory,
                // so the associated one can be found whatever its position.
                foreach (CompetitionClub comp in CompetitionsClubs_SVC.RechercherToutesLesCompetitions(false).Where(u => u.IdCompetitionAssociee > 0).ToList())
                {
                    CompetitionClub compAssociee = CompetitionsClubs_SVC.RechercherCompetitionParId(comp.IdCompetitionAssociee);

                    // The null-conditional skips a competition whose associated id is not found.
                    compAssociee?.AjouterAssociation(comp);
                }
            }
            catch (Exception ex)
            {
                Monitoring.Exception(
                    ex,
                    nomClasse + " > " + MethodInfoHelper.GetCurrentMethod(nameof(ChargerCompetitionsClubs)),
                    Partie_Memoire.DateActuelle);
            }
        }

        /// <summary>
        /// Follows the same steps as the club loader, but without the encryption flag or the
        /// recruitment periods.
        /// </summary>
        private static void ChargerCompetitionsInternationales(SQLiteConnection connev)
        {
            try
            {
                string sql = "SELECT * FROM DYN_championnat_international ORDER BY id ASC";
                CompetitionsNationales_Memoire.CorrespondanceIdCompetitionsInternationales = new Hashtable();
                CompetitionsNationales_Memoire.ListeCompetitionsInternationales = new List<CompetitionInternationale>();

                using (SQLiteCommand command = new SQLiteCommand(sql, connev))
                {
                    using (SQLiteDataReader read = command.ExecuteReader())
                    {
                        int i = 0;

                        while (read.Read())
                        {
                            // Phases and records are loaded before the competition is added to the
                            // list, so it only becomes visible in memory once fully built.
                            CompetitionInternationale compet = new CompetitionInternationale(read, connev);
                            Phases_SVC.ChargerLesPhasesDeLaCompetition(compet);
                            ChargerLesRecordsDeLaCompetition(compet);
                            CompetitionsNationales_Memoire.ListeCompetitionsInternationales.Add(compet);

                            // The map value i equals the list position, as one competition is
                            // added per row.
                            CompetitionsNationales_Memoire.CorrespondanceIdCompetitionsInternationales.Add(Convert.ToInt32(read["id"]), i);
                            Competitions_Memoire.AjouterChampionnat(Convert.ToInt32(read["id"]));

                            i++;
                        }

                        read.Close();
                    }
                }


                // Association pass over the international competitions, run after all of them are
                // loaded.
                foreach (CompetitionInternationale comp in CompetitionsNationales_SVC.RechercherToutesLesCompetitions().Where(u => u.IdCompetitionAssociee > 0).ToList())
                {
                    CompetitionInternationale compAssociee = CompetitionsNationales_SVC.RechercherCompetitionParId(comp.IdCompetitionAssociee);

                    compAssociee?.AjouterAssociation(comp);
                }
            }
            catch (Exception ex)
            {
                Monitoring.Exception(
                    ex,
                    nomClasse + " > " + MethodInfoHelper.GetCurrentMethod(nameof(ChargerCompetitionsInternationales)),
                    Partie_Memoire.DateActuelle);
            }
        }

        private static void ChargerLesRecordsDeLaCompetition(Competition competition)
        {
        }

        public static void ChargerGeographie(SQLiteConnection connev)
        {
            try
            {
                // Languages and continents are loaded first because ChargerPays looks up each
                // country's languages and parent continent by id.
                ChargerLangues(connev);
                ChargerContinents(connev);
                ChargerPays(connev);
            }
            catch (Exception ex)
            {
                Monitoring.Exception(
                    ex,
                    nomClasse + " > " + MethodInfoHelper.GetCurrentMethod(nameof(ChargerGeographie)),
                    Partie_Memoire.DateActuelle);
            }
        }

        /// <summary>
        /// Fonction qui charge les pays depuis la base de données
        /// </summary>
        private static void ChargerPays(SQLiteConnection connev)
        {
            try
            {
                // The list is replaced but not indexed by id. Countries are found through this
                // list, which ends up sorted by name.
                Pays_Memoire.ListePays = new List<Pays>();

                string sql = "SELECT * FROM DYN_pays ORDER BY id ASC";

                using (SQLiteCommand command = new SQLiteCommand(sql, connev))
                {
                    using (SQLiteDataReader read = command.ExecuteReader())
                    {
                        while (read.Read())
                        {
                            Pays pays = new Pays(read, connev, true);
                            
                            // Borders are resolved per country while the outer reader is open.
                            pays.Frontieres = Pays_SVC.RechercherLesFrontieresDUnPays(pays.Id, 0);

                            // A second query per country, built by concatenating the integer
                            // country id, reads that country's language rows while the outer
                            // reader stays open.
                            using (SQLiteCommand command2 = new SQLiteCommand("SELECT * FROM DYN_langue_pays WHERE id_pays=" + pays.Id, connev))
                            {
                                using (SQLiteDataReader read2 = command2.ExecuteReader())
                                {
                                    while (read2.Read())
                                    {
                                        LangueDuPays langP = new LangueDuPays(read2, connev);
                                        // Each language row is stored on the country together with
                                        // the language found by its id.
                                        pays.AjouterLaLangue(langP, Langues_SVC.RechercherLangueParId(langP.IdLangue));
                                    }

                                    read2.Close();
                                }
                            }

                            Pays_Memoire.ListePays.Add(pays);

                            Continent continent = Continents_SVC.RechercherContinentParId(pays.IdContinentParent);
                            // A country whose parent continent is not found is still kept in the
                            // list; it is just not attached to any continent.
                            continent?.AjouterPays(pays);
                        }

                        read.Close();

                        // Sorted by name only after every row is read, so the final order is by
                        // name rather than by id.
                        Pays_Memoire.ListePays.Sort(
                            delegate(Pays p1, Pays p2) { return ComparaisonPays.TrierPaysParNomAsc(p1, p2); });
                    }
                }
            }
            catch (Exception ex)
            {
                Monitoring.Exception(
                    ex,
                    nomClasse + " > " + MethodInfoHelper.GetCurrentMethod(nameof(ChargerPays)),
                    Partie_Memoire.DateActuelle);
            }
        }


        /// <summary>
        /// Fonction qui charge les continents depuis la base de données
        /// </summary>
        private static void ChargerContinents(SQLiteConnection connev)
        {
            try
            {
                Continents_Memoire.ListeContinents = new List<Continent>();

                string sql = "SELECT * FROM STA_continent ORDER BY id ASC";

                using (SQLiteCommand command = new SQLiteCommand(sql, connev))
                {
                    using (SQLiteDataReader read = command.ExecuteReader())
                    {
                        while (read.Read())
                        {
                            Continent continent = new Continent(read);

                            Continents_Memoire.ListeContinents.Add(continent);

                            // Only a parent id below 100 is looked up and linked, so values of 100
                            // or more are never used to attach the continent to a parent.
                            if (continent.IdContinentParent < 100)
                            {
                                // The lookup result is used without a null check, so the parent
                                // must already be resolvable. Rows come in ascending id order, so
                                // a parent with a lower id than its child has already been added.
                                // Otherwise the exception goes to the catch below and the
                                // remaining rows are not loaded.
                                Continents_SVC.RechercherContinentParId(continent.IdContinentParent).AjouterContinent(continent);
                            }
                        }

                        read.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                Monitoring.Exception(
                    ex,
                    nomClasse + " > " + MethodInfoHelper.GetCurrentMethod(nameof(ChargerContinents)),
                    Partie_Memoire.DateActuelle);
            }
        }

        private static void ChargerLangues(SQLiteConnection connev)
        {
            try
            {
                Langues_Memoire.ListeLangues = new List<Langue>();

                string sql = "SELECT * FROM DYN_langue ORDER BY id ASC";

                using (SQLiteCommand command = new SQLiteCommand(sql, connev))
                {
                    using (SQLiteDataReader read = command.ExecuteReader())
                    {
                        while (read.Read())
                        {
                            // Each language is built from its row and added in id order, with no
                            // id map.
                            Langue langue = new Langue(read, connev);

                            Langues_Memoire.ListeLangues.Add(langue);
                        }

                        read.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                Monitoring.Exception(
                    ex,
                    nomClasse + " > " + MethodInfoHelper.GetCurrentMethod(nameof(ChargerLangues)),
                    Partie_Memoire.DateActuelle);
            }
        }
    }
}
