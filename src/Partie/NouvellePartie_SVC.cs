/*
 * Prepares a new career in a SQLite save and binds the user's coach to the teams the user picked.
 * ValiderLaCreationDeLaPartie selects the named save and repairs and resets its data in two
 * transactions: orphan teams, contracts, players and staff, the current year, off-season state and
 * simulation flags. ValiderLeChoixDeLEquipe frees the staff already holding the chosen club and
 * national team posts, creates and signs the user's coach, and applies the user's per-championship
 * simulation choices. It then runs the end-of-setup routine, simulates one day and saves.
 * DeterminerLesCompetitionsJouables sets each offered competition's simulation type in memory, and
 * RechercherToutesLesBasesLocales lists the save files that can be picked. All methods share the
 * connection from Connexion_Bdd and the static Partie_Memoire state, and they date new contracts
 * from 1 July of the year RechercherDateDebutPartie returns.
 */
using LibBDD;
using LibCONSTANTES.Competitions.Clubs;
using LibCONSTANTES.Qualifications;
using LibDAO.Competitions;
using LibDAO.Competitions.Clubs;
using LibDAO.Competitions.Nationales;
using LibDAO.Contrats;
using LibDAO.Equipes.Clubs;
using LibDAO.Equipes.Nationales;
using LibDAO.Joueurs;
using LibDAO.Parties;
using LibLOCA;
using LibMEMOIRE.Partie;
using LibMETIER;
using LibMETIER.Competitions.Clubs;
using LibMETIER.Contrats;
using LibMETIER.Humains;
using LibMETIER.Joueurs;
using LibMETIER.Persons;
using LibSVC.Competitions.Nationales;
using LibSVC.Competitions.Regles;
using LibSVC.Equipes;
using LibSVC.Equipes.Staffs;
using LibSVC.Geographie;
using LibSVC.Humains;
using LibSVC.Joueurs;
using LibSVC.Persons;
using LibTRANSVERSE.Helper;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using LibSVC.Evenements;

namespace LibSVC.Partie
{
    /// <summary>
    /// Static entry points for setting up a career. Every public method catches its own exceptions
    /// and sends them to Monitoring, so callers get no exception and must judge success from the
    /// return value or from the database state.
    /// </summary>
    public class NouvellePartie_SVC
    {
        /// <summary>
        /// Prefix for every Monitoring message written by this class, followed by " &gt; " and the
        /// method name.
        /// </summary>
        private const string nomClasse = "NouvellePartie_SVC";

        /// <summary>
        /// Installs the user's coach in a prepared save. An id of 0 or less for the club or the
        /// national team means no team of that kind was chosen. Each entry of _ListeCheckbox pairs
        /// a championship id (Item1) with the simulation type the user picked for it (Item2). The
        /// worker is optional and receives 10, 20, 30 and 50 percent while the method runs. Any
        /// exception is logged with the game date and is not rethrown.
        /// </summary>
        public static void ValiderLeChoixDeLEquipe(BackgroundWorker worker, string nom_coach, string prenom_coach, int jour_naissance, int mois_naissance, int annee_naissance, byte sexe_coach, int id_equipe_choisie, int id_equipe_nationale_choisie, int nationalite_coach, List<Tuple<int, byte>> _ListeCheckbox, byte type_coiffure, byte couleur_cheveux, byte type_barbe, byte couleur_peau)
        {
            try
            {
                // Item1 is the SQLite connection used for every raw query below. When Item2 is
                // set, the method resets the shared connection once it is done.
                DatabaseInfos database = Connexion_Bdd.getCurrentSQLiteConnection();

                // Start year of the career. The reference date is 1 July of this year: for 2023,
                // freed contracts end on 2023-07-01 and the coach's new contracts run from
                // 2023-07-01 to 2025-07-01.
                int date_debut_partie = RechercherDateDebutPartie();

                if (worker != null) worker.ReportProgress(10);

                // Before the user takes the club, every person with an accepted contract of type
                // joueur and job type Null at that club loses the post. The user's own club
                // contract below has the same type and job type.
                if (id_equipe_choisie > 0)
                {
                    int id_person = 0;
                    using (SQLiteCommand sql = new SQLiteCommand("SELECT id_person FROM DYN_contrat_person WHERE type_contrat=" + Convert.ToInt32(ContratPerson.Type.joueur) + " AND job_type=" + Convert.ToInt32(JobType.Null) + " AND accepte=" + Convert.ToByte(ApprobationContrat.accepté) + " AND id_equipe=" + id_equipe_choisie.ToString(), database.Item1))
                    {
                        using (SQLiteDataReader reader = sql.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                // Rows with a non-positive id are read but skip all of the release
                                // steps.
                                id_person = Convert.ToInt32(reader["id_person"]);
                                if (id_person > 0)
                                {
                                    // The in-memory release runs only when the person can be
                                    // loaded. The contract closing and the database reset below
                                    // still run when it cannot.
                                    Person person_libre = Persons.Persons_SVC.GetPersonById(id_person);
                                    if (person_libre != null)
                                    {
                                        Contrats.Contrats_SVC.LibererPerson(person_libre, id_equipe_choisie);
                                    }
                                    //on termine son contrat
                                    ContratPerson contrat_person = Contrats_DAO.RechercherContratPersonEnCours(id_person, Convert.ToByte(ContratPerson.Type.joueur));
                                    // When no running contract is found, nothing is persisted
                                    // here, and only the person row is detached below.
                                    if (contrat_person != null)
                                    {
                                        // The old contract is marked replaced and ends on 1 July
                                        // of the start year, the same day the user's contract
                                        // begins, so the two contracts do not overlap.
                                        contrat_person.Accepte = Convert.ToByte(ApprobationContrat.remplacé);
                                        contrat_person.Fin_annee = Convert.ToInt16(date_debut_partie);
                                        contrat_person.Fin_mois = 7;
                                        contrat_person.Fin_jour = 1;
                                        Contrats.Contrats_SVC.PersistContratPerson(contrat_person);
                                        contrat_person = null;
                                    }
                                    // Clears the club link in DYN_person so the database no longer
                                    // ties this person to the chosen club. The command runs on the
                                    // same connection while the reader is still open.
                                    using (SQLiteCommand sql23 = new SQLiteCommand("UPDATE DYN_person SET equipe_id=0 WHERE id_person=" + id_person.ToString(), database.Item1))
                                    {
                                        sql23.ExecuteNonQuery();
                                    }
                                }
                            }

                            reader.Close();
                        }
                    }
                }

                if (worker != null) worker.ReportProgress(20);

                // Same release for the national team, using national contracts and the
                // equipe_nationale_id column instead of the club ones.
                if (id_equipe_nationale_choisie > 0)
                {
                    int id_person = 0;
                    using (SQLiteCommand sql = new SQLiteCommand("SELECT id_person FROM DYN_contrat_person WHERE type_contrat=" + Convert.ToInt32(ContratPerson.Type.national) + " AND job_type=" + Convert.ToInt32(JobType.Null) + " AND accepte=" + Convert.ToByte(ApprobationContrat.accepté) + " AND id_equipe=" + id_equipe_nationale_choisie.ToString(), database.Item1))
                    {
                        using (SQLiteDataReader reader = sql.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                // Same guard as for the club: a non-positive id skips this row.
                                id_person = Convert.ToInt32(reader["id_person"]);
                                if (id_person > 0)
                                {
                                    Person person_libre = Persons.Persons_SVC.GetPersonById(id_person);
                                    if (person_libre != null)
                                    {
                                        Contrats.Contrats_SVC.LibererPerson(person_libre, id_equipe_nationale_choisie);
                                    }
                                    //on termine son contrat
                                    ContratPerson contrat_person = Contrats_DAO.RechercherContratPersonEnCours(id_person, Convert.ToByte(ContratPerson.Type.national));
                                    // If no running national contract is found, only the
                                    // equipe_nationale_id reset below is applied.
                                    if (contrat_person != null)
                                    {
                                        contrat_person.Accepte = Convert.ToByte(ApprobationContrat.remplacé);
                                        contrat_person.Fin_annee = Convert.ToInt16(date_debut_partie);
                                        contrat_person.Fin_mois = 7;
                                        contrat_person.Fin_jour = 1;
                                        Contrats.Contrats_SVC.PersistContratPerson(contrat_person);
                                        contrat_person = null;
                                    }

                                    // Detaches the previous national staff member so the national
                                    // team keeps a single person in this post.
                                    using (SQLiteCommand sql23 = new SQLiteCommand("UPDATE DYN_person SET equipe_nationale_id=0 WHERE id_person=" + id_person.ToString(), database.Item1))
                                    {
                                        sql23.ExecuteNonQuery();
                                    }
                                }
                            }

                            reader.Close();
                        }
                    }
                }

                if (worker != null) worker.ReportProgress(30);

                // Builds the user's coach from the creation form. IdPerson stays 0 until a real id
                // is assigned after the profile is saved. EquipeId and EquipeNationaleId keep the
                // raw choices, so 0 means that kind of team was not chosen.
                Person person = new Person();
                person.IdPerson = 0;
                person.PrenomDefault = prenom_coach;
                person.NomDefault = nom_coach;
                person.JourNaissance = Convert.ToByte(jour_naissance);
                person.MoisNaissance = Convert.ToByte(mois_naissance);
                person.AnneeNaissance = Convert.ToInt16(annee_naissance);
                person.Attribut_controle_user = Convert.ToByte(1);
                person.Sexe = sexe_coach;
                person.EquipeId = id_equipe_choisie;
                person.EquipeNationaleId = id_equipe_nationale_choisie;
                person.NationaliteId = nationalite_coach;
                person.TypeBarbe = type_barbe;
                person.TypeCoiffure = type_coiffure;
                person.CouleurCheveux = couleur_cheveux;
                person.CouleurDePeau = couleur_peau;
                // Gives the coach averaged attributes for job type Null, then sets the coach
                // preference to 20.
                person.AverageAttributes(JobType.Null);
                person.JobPreferences.PreferenceCoach = 20;
                Profils_Coachs_SVC.SaveProfile(person);

                // DateActuelle must be set here. The age calculation and every later Monitoring
                // call in this method use the career's 1 July date.
                DateTime date_reference = new DateTime(date_debut_partie, 7, 1);
                Partie_Memoire.DateActuelle = date_reference;

                person.CalculAge(date_reference);

                // The new id is taken only now. Language learning, AddPerson, the contracts and
                // Partie_Memoire.Coach_id all use this value.
                person.IdPerson = Person.Increment.GetNewID();

                //apprentissage langues
                Langues_SVC.AjouterLesLanguesDuCoachCreationPartie(person);
                //persistence personne
                Persons_SVC.AddPerson(person);
                // Records the coach and both team ids in the shared game state. Later steps, such
                // as the league lookup below and the national team check in
                // routineThreadGenerationFinDePartie, read these ids.
                Partie_Memoire.Coach_id = person.IdPerson;

                Partie_Memoire.Equipe_id = id_equipe_choisie;
                Partie_Memoire.EquipeNationaleId = id_equipe_nationale_choisie;

                // Runs only after the game state holds the new coach and team ids.
                Evenements_SVC.DefinirObjectifs(true);

                //ajout equipeclub et equipenat
                if (id_equipe_choisie > 0)
                {
                    // Two-year club contract of type joueur and job type Null, with a value of
                    // 1200, starting on the reference date. The contract is persisted, linked to
                    // the person and added to the club's in-memory staff.
                    ContratPerson contrat_person = new ContratPerson(person.IdPerson, id_equipe_choisie, date_reference, date_reference.AddYears(2), 1200, 0, date_reference, 0, 0, 0, JobType.Null, Convert.ToByte(ContratPerson.Type.joueur));
                    Contrats.Contrats_SVC.PersistContratPerson(contrat_person);
                    Persons_SVC.UpdateTeamIdClubPerson(person, id_equipe_choisie, contrat_person);
                    person.SetContrat(contrat_person);

                    // The team returned by RechercherEquipeParId is used directly, so the club id
                    // must exist in the loaded data.
                    Equipes.Equipes_SVC.RechercherEquipeParId(id_equipe_choisie).AddStaffMember(contrat_person);

                    // Reads the chosen club's championship into Partie_Memoire.LigueJoueur. The
                    // query uses Partie_Memoire.Equipe_id, so it must stay after that field is
                    // set.
                    using (SQLiteCommand sql_update = new SQLiteCommand("SELECT championnat_id FROM DYN_equipe WHERE id_equipe=" + Partie_Memoire.Equipe_id.ToString(), database.Item1))
                    {
                        Partie_Memoire.LigueJoueur = Convert.ToInt32(sql_update.ExecuteScalar());
                    }
                }
                if (id_equipe_nationale_choisie > 0)
                {
                    // Same signing for the national team: two years, value 1200, contract type
                    // national.
                    ContratPerson contrat_person = new ContratPerson(person.IdPerson, id_equipe_nationale_choisie, date_reference, date_reference.AddYears(2), 1200, 0, date_reference, 0, 0, 0, JobType.Null, Convert.ToByte(ContratPerson.Type.national));
                    Contrats.Contrats_SVC.PersistContratPerson(contrat_person);
                    Equipes.Equipes_SVC.RechercherEquipeParId(id_equipe_nationale_choisie).AddStaffMember(contrat_person);
                    Persons_SVC.UpdateTeamIdNationalCoach(person, id_equipe_nationale_choisie, contrat_person);
                    person.SetContrat(contrat_person);
                }
                // AddPerson listed the new coach as a free agent: a coach who signed above is none.
                if (person.EquipeId > 0 || person.EquipeNationaleId > 0)
                    LibMEMOIRE.Persons.Persons_Memoire.RemoveFreeAgent(person);

                // Half of the progress bar is reached once the coach is signed.
                if (worker != null)
                    worker.ReportProgress(50);

                // Simulation choices and phase regeneration share one transaction. The finally
                // block commits even after a logged exception, so the updates made before a
                // failure are kept.
                SQLiteTransaction transaction = Connexion_Bdd.CommencerTransaction();
                try
                {
                    int index = 0;
                    byte type_simulation = 0;
                    CompetitionClub competition_simulation;
                    // For each chosen championship, the picked type is copied onto the in-memory
                    // competition and into the joue column of its teams and of the championship
                    // row. Ids that do not resolve to a competition are skipped, so their rows
                    // keep the joue values set when the career was created.
                    for (index = 0; index < _ListeCheckbox.Count; index++)
                    {
                        type_simulation = _ListeCheckbox[index].Item2;
                        competition_simulation = Competitions.Clubs.CompetitionsClubs_SVC.RechercherChampionnatParId(_ListeCheckbox[index].Item1, false);
                        if (competition_simulation != null)
                        {
                            competition_simulation.TypeDeSimulation = type_simulation;
                            // Every team whose championship_id matches gets the same joue value as
                            // the championship itself.
                            using (SQLiteCommand sql_update = new SQLiteCommand("UPDATE DYN_equipe SET joue=" + competition_simulation.TypeDeSimulation.ToString() + " WHERE championnat_id=" + _ListeCheckbox[index].Item1.ToString(), database.Item1))
                            {
                                sql_update.ExecuteNonQuery();
                            }
                            using (SQLiteCommand sql_update = new SQLiteCommand("UPDATE DYN_championnat SET joue=" + type_simulation.ToString() + " WHERE id=" + _ListeCheckbox[index].Item1.ToString(), database.Item1))
                            {
                                sql_update.ExecuteNonQuery();
                            }
                        }
                    }

                    // Runs after the simulation flags are written, inside the same transaction.
                    EquipesNationales_SVC.GenererLesReunionsManquantes();


                    //recalcul fin de phase, car les joueurs et les competitions utilisateur auront changés
                    Calendriers.Calendrier_SVC.GenererFinDePhase();
                }
                catch (Exception EX)
                {
                    // The exception is logged and setup continues, so the coach still gets the
                    // end-of-setup routine, a simulated day and a save.
                    Monitoring.Exception(EX, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod("ValiderLeChoixDeLEquipe"), Partie_Memoire.DateActuelle);
                }
                finally
                {
                    Connexion_Bdd.CommiterTransaction(transaction);
                }

                // The value 1 makes the routine generate youth players before it updates player
                // averages.
                routineThreadGenerationFinDePartie(1);

                // Advances the new career by one simulated day. The sender and the event arguments
                // are passed as null.
                Partie.Partie_SVC.SimulerUnJourWorker(null, null);

                // The save is written only after the day is simulated, then the last loaded career
                // is recorded.
                Connexion_Bdd.SauvegarderPartie();

                Options.Options_SVC.SaveLastCareerLoaded();

                if (database.Item2)
                {
                    Connexion_Bdd.resetCurrentSQLiteConnection();
                }
            }
            catch (Exception EX)
            {
                // Outer catch: an exception from any earlier step ends the method here, so the
                // later steps, including the save, do not run.
                Monitoring.Exception(EX, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod("ValiderLeChoixDeLEquipe"), Partie_Memoire.DateActuelle);
            }
        }

        /// <summary>
        /// Sets TypeDeSimulation in place on the objects of _competitions, whose origin
        /// competitions are looked up in _toutesLesCompetitions. Nothing is written to the
        /// database. Competitions are handled continent by continent, in the order the continents
        /// first appear. When the same object is in both lists, a type set earlier in this loop can
        /// decide a later competition's result.
        /// </summary>
        public static void DeterminerLesCompetitionsJouables(int id_equipe_choisie, List<CompetitionClub> _competitions, List<CompetitionClub> _toutesLesCompetitions)
        {
            try
            {
                DatabaseInfos database = Connexion_Bdd.getCurrentSQLiteConnection();

                foreach (var grouping in _competitions.GroupBy(u => u.IdContinent).Select(u => new
                {
                    Key = u.Key,
                    List = u.ToList()
                }).ToList())
                {
                    List<CompetitionClub> _competitionsATraiter = grouping.List;

                    for (int i = 0; i < _competitionsATraiter.Count; i++)
                    {
                        // A competition that cannot be playable keeps its current type from this
                        // step. It can still be raised to simulé by the team check below.
                        if (_competitionsATraiter[i].CetteCompetitionPeutElleEtreJouable)
                        {
                            bool qualificationVersSimulee = false;

                            // The scan stops at the first qualification slot whose origin
                            // competition is not ignored. Each phase with slots overwrites the
                            // type, so the last phase examined decides. Example: if phase 0's
                            // slots all come from ignored competitions (ignoré) and phase 1 has a
                            // slot from a simulated one, the result is simulé. If no phase has
                            // slots, the type is left unchanged.
                            for (int phase = 0; phase < _competitionsATraiter[i].Regles.ListePhases.Count && !qualificationVersSimulee; ++phase)
                            {
                                if (_competitionsATraiter[i].Regles.ListePhases[phase].ListeEquipesQualifiees.Count > 0)
                                {
                                    for (int j = 0; j < _competitionsATraiter[i].Regles.ListePhases[phase].ListeEquipesQualifiees.Count && !qualificationVersSimulee; ++j)
                                    {
                                        // Slots without an origin competition (id 0 or less) are
                                        // skipped.
                                        if (_competitionsATraiter[i].Regles.ListePhases[phase].ListeEquipesQualifiees[j].IdCompetitionOrigine > 0)
                                        {
                                            // An origin id missing from _toutesLesCompetitions
                                            // leaves the flag as it is.
                                            CompetitionClub competition_origine = _toutesLesCompetitions.Where(u => u.Id == _competitionsATraiter[i].Regles.ListePhases[phase].ListeEquipesQualifiees[j].IdCompetitionOrigine).FirstOrDefault();

                                            if (competition_origine != null)
                                            {
                                                // Any origin type other than ignoré counts as
                                                // feeding this competition, which is why the loops
                                                // stop once the flag is true.
                                                qualificationVersSimulee = competition_origine.TypeDeSimulation != Convert.ToByte(Type_simulation.ignoré);
                                            }
                                        }
                                    }

                                    // Written once per phase that has slots, with the flag as it
                                    // stands after that phase.
                                    _competitionsATraiter[i].TypeDeSimulation = qualificationVersSimulee ? Convert.ToByte(Type_simulation.simulé) : Convert.ToByte(Type_simulation.ignoré);
                                }
                            }
                        }

                        // Second rule, applied even to competitions marked as not playable: a
                        // competition whose brackets name the chosen club directly must be
                        // simulated.
                        if (id_equipe_choisie > 0)
                        {
                            if (_competitionsATraiter[i].Regles.ListePhases.Count > 0)
                            {
                                // Comma-separated ids of every phase, used in the IN clause. For
                                // phases 12 and 15 this builds "12,15".
                                string liste_id_phase = "";
                                for (int key = 0; key < _competitionsATraiter[i].Regles.ListePhases.Count; key++)
                                {
                                    if (key > 0) liste_id_phase += ",";
                                    liste_id_phase += _competitionsATraiter[i].Regles.ListePhases[key].Id.ToString();
                                }
                                //qualification via equipe
                                bool isThereAQualification = false;
                                // Counts bracket rows in these phases whose source type is
                                // equipe_s and whose qualified id is the chosen club.
                                using (SQLiteCommand cmd = new SQLiteCommand("SELECT COUNT(*) " +
                                    "FROM STA_competition_phase_brackets " +
                                    "WHERE type_provenance_equipe=" + Convert.ToByte(QualificationTeamSource.equipe_s) +
                                    " AND id_phase IN (" + liste_id_phase + ")" +
                                    " AND id_competition_equipe_qualifiee=" + id_equipe_choisie.ToString(),
                                    database.Item1))
                                {
                                    isThereAQualification = Convert.ToInt32(cmd.ExecuteScalar()) > 0;
                                }

                                // This rule can only raise a competition to simulé. It never
                                // switches one back to ignoré.
                                if (isThereAQualification)
                                {
                                    _competitionsATraiter[i].TypeDeSimulation = Convert.ToByte(Type_simulation.simulé);
                                }
                            }
                        }
                    }
                }

                // The connection is reset only when Item2 asks for it.
                if (database.Item2)
                {
                    Connexion_Bdd.resetCurrentSQLiteConnection();
                }
            }
            catch (Exception EX)
            {
                Monitoring.Exception(EX, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod("DeterminerLesCompetitionsJouables"), Partie_Memoire.DateActuelle);
            }
        }

        /// <summary>
        /// Opens the save named nom_partie and prepares it for a new career. Returns 0 on success
        /// and 3 when an exception reaches either outer catch. Exceptions inside the two
        /// transaction blocks are logged, but the changes made before them are committed and the
        /// result stays 0. Progress is reported through ConvertPercentageForLoading inside the
        /// [minPercentage, maxPercentage] range, except for the raw 80.
        /// </summary>
        public static byte ValiderLaCreationDeLaPartie(int sexe, string nom_partie, byte type_bdd, bool tutorielsActivated, BackgroundWorker worker, double minPercentage, double maxPercentage)
        {
            byte result = 0;
            try
            {
                // Starts a timer that is stopped at the end and logged as a warning with the
                // creation time.
                Monitoring.DebuterMesureTemps();
                // The save name is registered before the connection is obtained at the next step,
                // and Partie_Memoire keeps the same name.
                Connexion_Bdd.MettreString(nom_partie);
                Partie_Memoire.info_db = nom_partie;
                try
                {
                    DatabaseInfos database = Connexion_Bdd.getCurrentSQLiteConnection();

                    // Start year read once. Every contract created in this block starts on 1 July
                    // of it.
                    int date_debut_partie = RechercherDateDebutPartie();

                    #region corrections

                    // First transaction: bulk repairs of the raw data, ending with contracts for
                    // staff who have none.
                    SQLiteTransaction transaction = Connexion_Bdd.CommencerTransaction();
                    try
                    {
                        // With tutorials on, they are all dated from the start year. Otherwise
                        // they are all switched off.
                        if (tutorielsActivated)
                        {
                            Tutoriels.Tutoriels_SVC.SetDateTousLesTutoriels(date_debut_partie);
                        }
                        else
                        {
                            Tutoriels.Tutoriels_SVC.DesactiverTousLesTutoriels();
                        }

                        //Mettre le flag négociation offre sur false
                        Partie_Memoire.IgnorerOffresClubs = false;
                        // Both offer flags start as false in a new career.
                        Partie_Memoire.IgnorerOffresInternationales = false;

                        ParametresPartie_SVC.MettreAJourTousLesParametres();

                        // Only type_bdd 1 triggers AllegerLaBaseDeDonnees. Other values keep the
                        // database as it is.
                        if (type_bdd == 1)
                        {
                            NouvellePartie_DAO.AllegerLaBaseDeDonnees();
                        }

                        // Structural fixes run before the contract and player queries below, which
                        // rely on teams, rules and contracts pointing to existing rows.
                        ChampionnatNormal_DAO.FixInactiveTeamsStartCareer();
                        EquipeClub_DAO.SupprimerLesEquipesEspoirsDontLEquipeProEstInexistante();
                        CompetitionsNationales_DAO.CorrigerLesReunionsDEquipesManquantes();

                        Contrats_DAO.SupprimerLesContratsDontLEquipeNExistePas();
                        LibDAO.Equipes.Salle_DAO.SupprimerLesSallesDEquipesInexistantes();
                        LibDAO.Competitions.Championnats_DAO.SupprimerLesReglesDontLeChampionnatNExistePas();

                        Joueurs_DAO.FixPlayersWithoutPosition();
                        Joueurs_DAO.FixPlayersWithoutHeight();

                        // Sets date_annee on every DYN_date row to the start year.
                        using (SQLiteCommand cmd = new SQLiteCommand("UPDATE DYN_date SET date_annee=" + date_debut_partie.ToString(), database.Item1))
                        {
                            cmd.ExecuteNonQuery();
                        }
                        //supprimer les contrats joueurs d'équipes non championship mode pour éviter les problemes de sélection
                        using (SQLiteCommand cmd = new SQLiteCommand("DELETE FROM DYN_contrat " +
                            "WHERE id_equipe IN (SELECT id_equipe " +
                            "FROM DYN_equipe " +
                            "WHERE type_recrutement = " + Convert.ToInt32(Recrutement.off) + ")", database.Item1))
                        {
                            // The clean-up commands that follow are raw SQL on the same
                            // connection, inside the same transaction.
                            cmd.ExecuteNonQuery();
                        }
                        //supprimer les equipes qui ont des equipes associées qui n'existent plus
                        using (SQLiteCommand cmd = new SQLiteCommand("DELETE FROM DYN_equipe WHERE equipe_associee > 0 AND equipe_associee NOT IN (SELECT id_equipe FROM DYN_equipe)", database.Item1))
                        {
                            // A single pass: the subquery sees the table as it was before this
                            // delete.
                            cmd.ExecuteNonQuery();
                        }

                        //corriger les joueurs sans contrats

                        if (worker != null)
                            worker.ReportProgress(Utils.ConvertPercentageForLoading(60, minPercentage, maxPercentage));

                        // Players attached to a team that no longer exists, or who are retired,
                        // are detached, and every contract they hold is marked replaced, whatever
                        // its previous state.
                        int joueur_id = 0;
                        using (SQLiteCommand cmd = new SQLiteCommand("SELECT joueur_id FROM DYN_joueur WHERE team_id > 0 AND (team_id NOT IN (SELECT id_equipe FROM DYN_equipe) OR retraite=" + Convert.ToByte(HumanBeing.Status.retraite) + ")", database.Item1))
                        {
                            using (SQLiteDataReader reader = cmd.ExecuteReader())
                            {
                                while (reader.Read())
                                {
                                    joueur_id = Convert.ToInt32(reader["joueur_id"]);
                                    using (SQLiteCommand sql_update44 = new SQLiteCommand("UPDATE DYN_joueur SET team_id=0 WHERE joueur_id=" + joueur_id.ToString(), database.Item1))
                                    {
                                        sql_update44.ExecuteNonQuery();
                                    }
                                    using (SQLiteCommand sql_update46 = new SQLiteCommand("UPDATE DYN_contrat SET accepte=" + Convert.ToByte(ApprobationContrat.remplacé) + " WHERE id_joueur=" + joueur_id.ToString(), database.Item1))
                                    {
                                        sql_update46.ExecuteNonQuery();
                                    }
                                }
                                reader.Close();
                            }
                        }

                        if (worker != null)
                            worker.ReportProgress(Utils.ConvertPercentageForLoading(70, minPercentage, maxPercentage));

                        // Same for staff: persons attached to a missing club, or retired, are
                        // detached.
                        int person_id = 0;
                        using (SQLiteCommand cmd = new SQLiteCommand("SELECT id_person FROM DYN_person WHERE equipe_id>0 AND ( equipe_id NOT IN (SELECT id_equipe FROM DYN_equipe) OR retraite=" + Convert.ToByte(HumanBeing.Status.retraite) + ")", database.Item1))
                        {
                            using (SQLiteDataReader reader = cmd.ExecuteReader())
                            {
                                while (reader.Read())
                                {
                                    person_id = Convert.ToInt32(reader["id_person"]);
                                    // The second statement is not limited to this person. It
                                    // deletes every DYN_contrat_person row whose team is gone, and
                                    // runs again for each matching row.
                                    using (SQLiteCommand sql_update44 = new SQLiteCommand("UPDATE DYN_person SET equipe_id=0 WHERE id_person=" + person_id.ToString() + "; DELETE FROM DYN_contrat_person WHERE id_equipe NOT IN (SELECT id_equipe FROM DYN_equipe)", database.Item1))
                                    {
                                        sql_update44.ExecuteNonQuery();
                                    }
                                }
                                reader.Close();
                            }
                        }
                        //approbation des contrats personnels, clubs pour les joueurs sans équipe 
                        using (SQLiteCommand sql_update46 = new SQLiteCommand("UPDATE DYN_contrat SET accepte=" + Convert.ToByte(ApprobationContrat.remplacé) + " WHERE accepte=" + Convert.ToByte(ApprobationContrat.accepté) + " AND id_joueur IN (SELECT joueur_id FROM DYN_joueur WHERE team_id=0)", database.Item1))
                        {
                            // Runs after the player detachment above, so every team-less player,
                            // including those just detached, loses its accepted contracts.
                            sql_update46.ExecuteNonQuery();
                        }
                        //generer les picks pour le rookies draft
                        Competitions.Clubs.Drafts_SVC.GenererTousLesPicks(44);

                        //correction des contrats pour les équipes pros & national uniquement
                        //contrats club
                        using (SQLiteCommand sql_select_equipe = new SQLiteCommand("SELECT * FROM DYN_person WHERE equipe_id>0 AND id_person NOT IN (SELECT id_person FROM DYN_contrat_person WHERE accepte=" + Convert.ToInt32(ApprobationContrat.accepté) + " AND type_contrat=" + Convert.ToInt32(ContratPerson.Type.joueur) + ")", database.Item1))
                        {
                            // Persons attached to a club but holding no accepted joueur contract,
                            // at any club, get a two-year contract of value 1200 with their club
                            // from 1 July.
                            using (SQLiteDataReader reader = sql_select_equipe.ExecuteReader())
                            {
                                while (reader.Read())
                                {
                                    try
                                    {
                                        // Each row has its own try, so one failing contract is
                                        // logged and the remaining rows are still processed.
                                        DateTime date_reference = new DateTime(date_debut_partie, 7, 1);
                                        Contrats.Contrats_SVC.PersistContratPerson(new ContratPerson(Convert.ToInt32(reader["id_person"]), Convert.ToInt32(reader["equipe_id"]), date_reference, date_reference.AddYears(2), 1200, 0, date_reference, 0, 0, 0, JobType.Null, Convert.ToByte(ContratPerson.Type.joueur)));
                                    }
                                    catch (Exception EX)
                                    {
                                        Monitoring.Exception(EX, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod("ValiderLaCreationDeLaPartie"), Partie_Memoire.DateActuelle);
                                    }
                                }
                                reader.Close();
                            }
                        }
                        //contrats nationaux
                        using (SQLiteCommand sql_select_equipe = new SQLiteCommand("SELECT * FROM DYN_person WHERE equipe_nationale_id>0 AND id_person NOT IN (SELECT id_person FROM DYN_contrat_person WHERE accepte=" + Convert.ToInt32(ApprobationContrat.accepté) + " AND type_contrat=" + Convert.ToInt32(ContratPerson.Type.national) + ")", database.Item1))
                        {
                            // Same repair for national team staff, with a contract of type
                            // national and value 2000.
                            using (SQLiteDataReader reader = sql_select_equipe.ExecuteReader())
                            {
                                while (reader.Read())
                                {
                                    try
                                    {
                                        DateTime date_reference = new DateTime(date_debut_partie, 7, 1);

                                        Contrats.Contrats_SVC.PersistContratPerson(new ContratPerson(Convert.ToInt32(reader["id_person"]), Convert.ToInt32(reader["equipe_nationale_id"]), date_reference, date_reference.AddYears(2), 2000, 0, date_reference, 0, 0, 0, JobType.Null, Convert.ToByte(ContratPerson.Type.national)));
                                    }
                                    catch (Exception EX)
                                    {
                                        Monitoring.Exception(EX, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod("ValiderLaCreationDeLaPartie"), Partie_Memoire.DateActuelle);
                                    }
                                }
                                reader.Close();
                            }
                        }
                    }
                    catch (Exception EX)
                    {
                        // The exception is logged without the game date. The finally block still
                        // commits the work done before it.
                        Monitoring.Exception(EX, nomClasse + " > part1 > " + MethodInfoHelper.GetCurrentMethod("ValiderLaCreationDeLaPartie"));
                    }
                    finally
                    {
                        Connexion_Bdd.CommiterTransaction(transaction);
                    }


                    // Second transaction: puts the world into off-season state and fixes the
                    // remaining contracts.
                    transaction = Connexion_Bdd.CommencerTransaction();
                    try
                    {

                        // Loads the salary data before the steps below.
                        Contrats.SalariesWanted_SVC.LoadStaticData();
                        //passer les équipes en intersaison
                        EquipeClub_DAO.MettreToutesLesEquipesEnVacances();
                        EquipesNationales_DAO.PasserTousLesEffectifsModifiables(true);
                        EquipesNationales_DAO.ChangerLeStatutEnSelectionDeToutesLesEquipes(false);

                        // Every player starts with fatigue and form at 0. Missing loyalty, value
                        // and injury fields get the defaults 10, 0 and Blessure.non.
                        using (SQLiteCommand cmd = new SQLiteCommand("UPDATE DYN_joueur SET fatigue=0, forme=0", database.Item1))
                        {
                            cmd.ExecuteNonQuery();
                        }
                        using (SQLiteCommand cmd = new SQLiteCommand("UPDATE DYN_joueur SET loyaute=10 WHERE loyaute IS NULL", database.Item1))
                        {
                            cmd.ExecuteNonQuery();
                        }
                        using (SQLiteCommand cmd = new SQLiteCommand("UPDATE DYN_joueur SET joueur_valeur=0 WHERE joueur_valeur IS NULL", database.Item1))
                        {
                            cmd.ExecuteNonQuery();
                        }
                        DateTime date_reference = new DateTime(RechercherDateDebutPartie(), 7, 1);
                        using (SQLiteCommand cmd = new SQLiteCommand("UPDATE DYN_joueur SET blesse=" + Convert.ToByte(Joueur.Blessure.non) + " WHERE blesse is NULL", database.Item1))
                        {
                            cmd.ExecuteNonQuery();
                        }

                        if (worker != null)
                            worker.ReportProgress(Utils.ConvertPercentageForLoading(60, minPercentage, maxPercentage));

                        // Baseline flags: every team has joue=1 and every championship joue=0.
                        // ValiderLeChoixDeLEquipe later overwrites both for each championship the
                        // user chooses.
                        using (SQLiteCommand cmd = new SQLiteCommand("UPDATE DYN_equipe SET joue=1", database.Item1))
                        {
                            cmd.ExecuteNonQuery();
                        }
                        // Runs before the recruitment periods and the salaries are generated.
                        using (SQLiteCommand cmd = new SQLiteCommand("UPDATE DYN_championnat SET joue=0", database.Item1))
                        {
                            cmd.ExecuteNonQuery();
                        }


                        //genere les périodes de recrutements manquantes

                        PeriodesRecrutement_SVC.GenererLesPeriodesDeRecrutementTheoriquesManquantes();

                        if (worker != null)
                            worker.ReportProgress((80));

                        //generer_salaire_annuel
                        Competitions.Clubs.CompetitionNiveauMoyen_SVC.GenererLesSalairesAnnuels();

                        //correctif contrat
                        CorrigerLesContratsEnDebutDepartie();

                        // Runs after this class's own contract fix, inside the same transaction.
                        ContratsNBA_DAO.CorrigerLesContratsNBAEnDebutDePartie();

                        Cursus_DAO.GenererTousLesCursusManquants();
                    }
                    catch (Exception EX)
                    {
                        Monitoring.Exception(EX, nomClasse + " > part1 > " + MethodInfoHelper.GetCurrentMethod("ValiderLaCreationDeLaPartie"));
                    }
                    finally
                    {
                        Connexion_Bdd.CommiterTransaction(transaction);
                    }

                    // Arenas are built after the second commit, then the save is written.
                    Equipes.Salle_SVC.CreateOrUpdateAllArenas();

                    Connexion_Bdd.SauvegarderPartie();

                    if (worker != null)
                        worker.ReportProgress(Utils.ConvertPercentageForLoading(100, minPercentage, maxPercentage));
                    #endregion

                    // The connection is reset only when Item2 asks for it.
                    if (database.Item2)
                    {
                        Connexion_Bdd.resetCurrentSQLiteConnection();
                    }
                }
                catch (Exception EX)
                {
                    Monitoring.Exception(EX, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod("ValiderLaCreationDeLaPartie"), Partie_Memoire.DateActuelle);
                    // Any exception outside the two transaction blocks, including one from getting
                    // the connection, turns the result into 3.
                    result = 3;
                }
                // Logged on both success and inner failure, since it sits after the inner catch.
                Monitoring.Warning("Temps creation partie : " + Monitoring.ArreterMesureTemps().ToString(), "new career");
            }
            catch
            {
                // Catches failures of the timer, the name set-up or the logging itself, and also
                // returns 3.
                result = 3;
            }

            return result;
        }
        /// <summary>
        /// Lists the .pbmsave files in the local save folder as pairs of display label and file
        /// name without extension. An exception stops the scan, is logged, and the entries gathered
        /// so far are returned.
        /// </summary>
        public static List<string[]> RechercherToutesLesBasesLocales()
        {
            List<string[]> _bases = new List<string[]>();
            try
            {
                string[] _databases = Directory.GetFiles(Connexion_Bdd.FOLDER_LOCAL_DATABASE, "*.pbmsave");
                foreach (string _db in _databases)
                {
                    // The file name is the second-to-last piece after splitting on '/' and '.'.
                    // For ".../saves/HISTORICAL_1995_Euro_League.pbmsave", the pieces end with
                    // "HISTORICAL_1995_Euro_League" and "pbmsave".
                    string[] split_temp = _db.Split('/', '.');
                    string db_name = split_temp[split_temp.Length - 2];
                    // The default database gets a localised label. "BM_database_stats" and
                    // "success" are left out of the list. All comparisons ignore case.
                    if (db_name.ToLowerInvariant().Equals("BM_database".ToLowerInvariant()))
                    {
                        _bases.Add(new string[] { Localisation.GetStringFromResources("NEW_GAME_DATABASE_DEFAULT"), db_name });
                    }
                    else if (!db_name.ToLowerInvariant().Equals("BM_database_stats".ToLowerInvariant()))
                    {
                        // Historical saves need the 11-character prefix followed by at least 4
                        // characters, so the name must be at least 15 characters long.
                        if (db_name.Length >= "HISTORICAL_".Length + 4 && db_name.Substring(0, "HISTORICAL_".Length).ToLowerInvariant().Equals("HISTORICAL_".ToLowerInvariant()))
                        {
                            // The 4 characters after the prefix must be digits. Otherwise
                            // int.Parse throws, which ends the whole scan through the catch below.
                            int year = int.Parse(db_name.Substring("HISTORICAL_".Length, 4));
                            string temp = "";
                            if (db_name.Length > "HISTORICAL_".Length + 4)
                            {
                                // Anything after the year is taken from the character after the
                                // separator, with underscores turned into spaces.
                                // "HISTORICAL_1995_Euro_League" gives "Euro League, ".
                                temp = db_name.Substring("HISTORICAL_".Length + 5).Replace("_", " ") + ", ";
                            }
                            // The label joins the historical name, a colon, the optional suffix
                            // and the season text, with "#s" replaced by the two years. 1995 gives
                            // "1995/1996".
                            _bases.Add(new string[] { Localisation.GetStringFromResources("HISTORICAL_DB_NAME") + Localisation.GetColon() + temp + Localisation.GetStringFromResources("PHASE_QUALIFICATION_ANTERIORITE").Replace("#s", year.ToString() + "/" + (year + 1).ToString()), db_name });
                        }
                        else if (db_name.ToLowerInvariant() != "success".ToLowerInvariant())
                        {
                            // Any other save is shown under its own file name.
                            _bases.Add(new string[] { db_name, db_name });
                        }
                    }
                }
            }
            catch (Exception EX)
            {
                Monitoring.Exception(EX, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod("RechercherToutesLesBasesLocales"), Partie_Memoire.DateActuelle);
            }
            return _bases;
        }
        /// <summary>
        /// Generates the youth players, then redoes the youth team assignments, both in one
        /// transaction that is committed even after a logged error.
        /// </summary>
        private static void routineCreerJeunesJoueursEnDebutDePartie()
        {
            SQLiteTransaction transaction = Connexion_Bdd.CommencerTransaction();
            try
            {
                Generations_Joueurs_SVC.GenererTousLesJoueursJeunesEnDebutDeSaison();
                //re parametrage de feeder des équipes au cas ou
                Contrats.GestionContrats.FaireLAffectationDesEquipesDeJeunes(true, true, null);

            }
            catch (Exception EX)
            {
                Monitoring.Exception(EX, " > " + MethodInfoHelper.GetCurrentMethod("routineCreerJeunesJoueursEnDebutDePartie"), Partie_Memoire.DateActuelle);
            }
            finally
            {
                Connexion_Bdd.CommiterTransaction(transaction);
            }
        }
        /// <summary>
        /// Entry point that runs the database repair and logs any exception that escapes it.
        /// </summary>
        public static void routineThreadCorrectionBDD()
        {
            try
            {
                creerPartieCorrectionBDD();
            }
            catch (Exception EX)
            {
                Monitoring.Exception(EX, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod("routineThreadCorrectionBDD"), Partie_Memoire.DateActuelle);
            }
        }
        /// <summary>
        /// Repairs contracts, generates staff, and puts youth teams back into their championships,
        /// in that order. Each step is logged on failure, and a failure ends the sequence.
        /// </summary>
        public static void creerPartieCorrectionBDD()
        {
            try
            {
                Contrats.Contrats_SVC.ReparerLesContrats(); //permet de réattribuer les bons contrats à un joueur si c'est le bazar
                //affectations d'une partie des staff pro aux staffs jeunes
                Staff_SVC.GenererHumainsPourLeStaff();

                Evenements_SVC.AffecterLesEquipesEspoirsDansLeurChampionnat(); //correction des championnats des equipes jeunes

            }
            catch (Exception EX)
            {
                Monitoring.Exception(EX, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod("creerPartieCorrectionBDD"), Partie_Memoire.DateActuelle);
            }
        }
        /// <summary>
        /// Aligns contracts with team links at career start. Manual-recruitment players without an
        /// accepted contract at their own team get a new one. Dead staff with no accepted contract
        /// of their kind are detached. Other staff either get a new one-year contract or are
        /// detached.
        /// </summary>
        private static void CorrigerLesContratsEnDebutDepartie()
        {
            try
            {
                DatabaseInfos database = Connexion_Bdd.getCurrentSQLiteConnection();
                // Selects players who are on a team, not retired, and have no accepted contract
                // with that same team, and only when the team's recruitment is manual.
                using (SQLiteCommand sql = new SQLiteCommand("SELECT joueur_id, team_id " +
                    "FROM DYN_joueur " +
                    "WHERE team_id != 0" +
                    " AND retraite != " + Convert.ToInt32(HumanBeing.Status.retraite) +
                    " AND joueur_id NOT IN " +
                    " (SELECT id_joueur " +
                    "FROM DYN_contrat " +
                    "WHERE id_joueur=joueur_id AND accepte=" + Convert.ToInt32(ApprobationContrat.accepté) + " AND id_equipe=team_id) " +
                    " AND (SELECT type_recrutement FROM DYN_equipe WHERE id_equipe=team_id)=" + Convert.ToInt32(Recrutement.manuel), database.Item1))
                {
                    using (SQLiteDataReader reader = sql.ExecuteReader())
                    {
                        DateTime date_reference = new DateTime(RechercherDateDebutPartie(), 7, 1);
                        int joueur_id = 0;
                        int team_id = 0;
                        while (reader.Read())
                        {
                            joueur_id = Convert.ToInt32(reader["joueur_id"]);
                            team_id = Convert.ToInt32(reader["team_id"]);
                            Contrats_DAO.ArchiverContratJoueur(joueur_id, date_reference);
                            // The player's existing contract is archived as of 1 July, then
                            // replaced by a one-year contract of value 1000 with the team the
                            // player is on.
                            Contrats_DAO.PersistContratJoueur(new ContratJoueurSimple(joueur_id, team_id, 0, date_reference, date_reference.AddYears(1), 1000, false, false, 7, 6, 6, 0, date_reference, 0, 0, 0, 0, false, false, 0f, 0));
                        }
                        reader.Close();
                    }
                }

                // Dead persons (is_Alive=0) keep a club link only while they hold an accepted
                // joueur contract. Those without one are detached.
                using (SQLiteCommand sql_update = new SQLiteCommand("UPDATE DYN_person SET equipe_id=0 WHERE equipe_id>0 " +
                    "AND is_Alive=0 AND id_person NOT IN (SELECT DYN_contrat_person.id_person FROM DYN_contrat_person WHERE accepte=" + Convert.ToInt32(ApprobationContrat.accepté) + " AND type_contrat=" + Convert.ToInt32(ContratPerson.Type.joueur) + ")", database.Item1))
                {
                    sql_update.ExecuteNonQuery();
                }

                // Same rule for the national team link, using national contracts.
                using (SQLiteCommand sql_update = new SQLiteCommand("UPDATE DYN_person SET equipe_nationale_id=0 WHERE equipe_nationale_id>0 " +
                                        "AND is_Alive=0 AND id_person NOT IN (SELECT DYN_contrat_person.id_person FROM DYN_contrat_person WHERE accepte=" + Convert.ToInt32(ApprobationContrat.accepté) + "  AND type_contrat=" + Convert.ToInt32(ContratPerson.Type.national) + ")", database.Item1))
                {
                    sql_update.ExecuteNonQuery();
                }
                // Persons attached to a club but without an accepted joueur contract at that exact
                // club. Their old contract is archived first.
                using (SQLiteCommand sql = new SQLiteCommand("SELECT id_person, equipe_id FROM DYN_person WHERE equipe_id != 0 " +
                    "AND id_person NOT IN " +
                    " (SELECT id_person " +
                    "FROM DYN_contrat_person " +
                    "WHERE accepte=" + Convert.ToInt32(ApprobationContrat.accepté) +
                    "  AND type_contrat=" + Convert.ToInt32(ContratPerson.Type.joueur) + 
                    " AND id_equipe=equipe_id) ", database.Item1))
                {
                    using (SQLiteDataReader reader = sql.ExecuteReader())
                    {

                        DateTime date_reference = new DateTime(RechercherDateDebutPartie(), 7, 1);
                        int id_person = 0;
                        int id_equipe = 0;
                        while (reader.Read())
                        {

                            id_person = Convert.ToInt32(reader["id_person"]);
                            id_equipe = Convert.ToInt32(reader["equipe_id"]);
                            Contrats_DAO.ArchiverContratPerson(id_person, date_reference, Convert.ToByte(ContratPerson.Type.joueur));
                            // Counts every contract with job type Null at the club, of any type
                            // and in any acceptance state.
                            using (SQLiteCommand sql2 = new SQLiteCommand("SELECT COUNT(*) FROM DYN_contrat_person WHERE id_equipe=" + id_equipe.ToString() + " AND job_type=" + Convert.ToInt32(JobType.Null), database.Item1))
                            {
                                // A new one-year contract of value 1000 is created only when the
                                // club has no such contract. Example: if club 12 already has one,
                                // person 7 attached to it is detached instead.
                                if (Convert.ToInt32(sql2.ExecuteScalar()) == 0)
                                {
                                    Contrats_DAO.PersistContratPersonne(new ContratPerson(id_person, id_equipe, date_reference, date_reference.AddYears(1), 1000, 0, date_reference, 0, 0, 0, JobType.Null, Convert.ToByte(ContratPerson.Type.joueur)));
                                }
                                else
                                {
                                    // Detached persons lose the club link but keep their archived
                                    // contract.
                                    using (SQLiteCommand sql23 = new SQLiteCommand("UPDATE DYN_person SET equipe_id=0 WHERE id_person=" + id_person.ToString(), database.Item1))
                                    {
                                        sql23.ExecuteNonQuery();
                                    }
                                }
                            }
                        }
                        reader.Close();
                    }
                }

                // Same repair for national team links, with national contracts.
                using (SQLiteCommand sql = new SQLiteCommand("SELECT id_person, equipe_nationale_id " +
                    "FROM DYN_person " +
                    "WHERE equipe_nationale_id != 0 " +
                    "AND id_person NOT IN " +
                    " (SELECT id_person " +
                    "FROM DYN_contrat_person " +
                    "WHERE accepte=" + Convert.ToInt32(ApprobationContrat.accepté) +
                    "  AND type_contrat=" + Convert.ToInt32(ContratPerson.Type.national) + 
                    " AND id_equipe=equipe_nationale_id) ", database.Item1))
                {
                    using (SQLiteDataReader reader = sql.ExecuteReader())
                    {

                        DateTime date_reference = new DateTime(RechercherDateDebutPartie(), 7, 1);
                        int id_person = 0;
                        int id_equipe = 0;
                        while (reader.Read())
                        {

                            id_person = Convert.ToInt32(reader["id_person"]);
                            id_equipe = Convert.ToInt32(reader["equipe_nationale_id"]);
                            Contrats_DAO.ArchiverContratPerson(id_person, date_reference, Convert.ToByte(ContratPerson.Type.national));
                            // The same Null job type count decides between signing and detaching.
                            using (SQLiteCommand sql2 = new SQLiteCommand("SELECT COUNT(*) FROM DYN_contrat_person WHERE id_equipe=" + id_equipe.ToString() + " AND job_type=" + Convert.ToInt32(JobType.Null), database.Item1))
                            {
                                if (Convert.ToInt32(sql2.ExecuteScalar()) == 0)
                                {
                                    Contrats_DAO.PersistContratPersonne(new ContratPerson(id_person, id_equipe, date_reference, date_reference.AddYears(1), 1000, 0, date_reference, 0, 0, 0, JobType.Null, Convert.ToByte(ContratPerson.Type.national)));
                                }
                                else
                                {
                                    // Clears the national team link when the national team already
                                    // has a Null job type contract.
                                    using (SQLiteCommand sql23 = new SQLiteCommand("UPDATE DYN_person SET equipe_nationale_id=0 WHERE id_person=" + id_person.ToString(), database.Item1))
                                    {
                                        sql23.ExecuteNonQuery();
                                    }
                                }
                            }
                        }
                        reader.Close();
                    }
                }

                if (database.Item2)
                {
                    // When Item2 is set, the connection is closed directly here rather than reset.
                    database.Item1.Close();
                }
            }
            catch (Exception EX)
            {
                Monitoring.Exception(EX, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod("CorrigerLesContratsEnDebutDepartie"), Partie_Memoire.DateActuelle);
            }
        }
        /// <summary>
        /// End-of-setup routine. With param 1, youth players are generated first in their own
        /// transaction. Then, in one transaction, player averages and ages are updated, the
        /// calendar creation event is added, national competition venues and arenas are created,
        /// and the chosen national team's player ratings are unlocked.
        /// </summary>
        public static void routineThreadGenerationFinDePartie(object param)
        {
            try
            {
                // Any value other than 1 skips the youth player generation.
                if (Convert.ToInt32(param) == 1)
                    routineCreerJeunesJoueursEnDebutDePartie();
                // This transaction is committed in the finally block, even when a step fails.
                SQLiteTransaction transaction = Connexion_Bdd.CommencerTransaction();
                try
                {

                    int date_debut_partie = RechercherDateDebutPartie();
                    //evo des joueurs
                    List<Joueur> _liste_joueurs = Joueurs_SVC.RechercherTousLesJoueurs();
                    // Player updates are measured against the current game date.
                    int index = 0;
                    DateTime date_reference = Partie_Memoire.DateActuelle;
                    // Each player has its own try, so a failure is logged and the loop goes on.
                    foreach (Joueur joueur in _liste_joueurs)
                    {
                        try
                        {
                            // Only living players are updated. Retired ones keep their average but
                            // still have it and their age stored.
                            if (joueur.EtatCivil.IsAlive)
                            {
                                if (joueur.EtatCivil.Retraite != (byte)HumanBeing.Status.retraite)
                                {
                                    joueur.CalculerMoyenneJoueur(true);
                                }
                                // Stores the average and the age, recalculated just above unless
                                // the player is retired.
                                Joueurs_DAO.UpdateMoyenneJoueurEtAge(joueur);
                            }
                        }
                        catch (Exception EX)
                        {
                            Monitoring.Exception(EX, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod("routineThreadGenerationFinDePartie"), Partie_Memoire.DateActuelle);
                        }

                        index++;
                    }
                    //creer le prochain calendrier
                    Evenements_SVC.AjouterEvenement(0, 1, 7, date_debut_partie, new Evenements.CreerCalendrier(), 0, 0, 0, 0, 0, 0, 0, 0);

                    //creer les lieux des compétitions nationales
                    CompetitionsNationales_SVC.GenererLesLieuxDesCompetitions();

                    // Creates one arena per country after the national competition venues.
                    LibSVC.Equipes.Salle_SVC.CreateOneArenaPerCountry();

                    // Unlocks the ratings only when the game state holds a national team, as set
                    // by ValiderLeChoixDeLEquipe.
                    if (Partie_Memoire.EquipeNationaleId > 0)
                    {
                        EquipesNationales_SVC.DebloquerLesNotesDesJoueursDuPays(EquipesNationales_SVC.RechercherEquipeNationaleParId(Partie_Memoire.EquipeNationaleId));
                    }
                }
                catch (Exception EX)
                {
                    Monitoring.Exception(EX, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod("routineThreadGenerationFinDePartie"));
                }
                finally
                {
                    Connexion_Bdd.CommiterTransaction(transaction);
                }
            }
            catch (Exception EX)
            {
                Monitoring.Exception(EX, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod("routineThreadGenerationFinDePartie"), Partie_Memoire.DateActuelle);
            }
        }
        /// <summary>
        /// Start year of the career, read from the database by the DAO. Every 1 July reference date
        /// in this class is built from it.
        /// </summary>
        public static int RechercherDateDebutPartie()
        {
            return NouvellePartie_DAO.RechercherDateDebutPartie();
        }
    }
}
