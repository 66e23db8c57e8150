/*
 * Runs the service layer for coaches and other staff in the in-memory game world. Persons_Memoire
 * holds the shared state: ListPersons, the id-to-index map CorrespondanceIdPersons, and the
 * free-agent pool. Most methods change that state first and then persist it through Persons_DAO.
 * The daily routine ages persons and releases those whose unaccepted contracts have expired.
 * Separate routines handle recruitment, answers to job applications, yearly attribute progression,
 * retirement, languages and face images. Most methods catch and log their exceptions with the
 * current game date and then return a default value.
 */
namespace LibSVC.Persons {
    using System;
    using System.Collections.Generic;
    using System.Data.SQLite;
    using System.IO;
    using System.Linq;
    using LibBDD;
    using LibDAO.Persons;
    using LibDAO.Geographie;
    using LibLOCA;
    using LibMEMOIRE.Partie;
    using LibMEMOIRE.Persons;
    using LibMETIER.Competitions.Clubs;
    using LibMETIER.Competitions;
    using LibMETIER.Contrats;
    using LibMETIER.Equipes.Clubs;
    using LibMETIER.Equipes.Nationales;
    using LibMETIER.Equipes;
    using LibMETIER.Geographie;
    using LibMETIER.Humains;
    using LibMETIER.Persons;
    using LibSVC.Competitions.Clubs;
    using LibSVC.Competitions;
    using LibSVC.Contrats;
    using LibSVC.Entrainements;
    using LibSVC.Equipes.Clubs;
    using LibSVC.Equipes;
    using LibSVC.Evenements;
    using LibSVC.Geographie;
    using LibSVC.Humains;
    using LibSVC.Joueurs;
    using LibSVC.Messageries;
    using LibSVC.Objectifs;
    using LibTRANSVERSE.Helper;

    /// <summary>
    /// Static service class that holds no state of its own; every call reads or writes the shared
    /// Partie_Memoire and Persons_Memoire state.
    /// </summary>
    public class Persons_SVC {
        private const string nomClasse = "Persons_SVC";
        public static void InstancierPerson(Person person) {
            try {
                // Age 0 is taken to mean the age was never computed, so any other stored age is
                // kept as it is.
                if (person.Age == 0) {
                    person.CalculAge(Partie_Memoire.DateActuelle);
                }
            } catch (Exception exception) {
                Monitoring.Exception(exception, "Persons_SVC > " + MethodInfoHelper.GetCurrentMethod("InstancierPerson"), Partie_Memoire.DateActuelle);
            }
        }

        /// <summary>
        /// Returns a new list, so callers can sort or filter it without reordering
        /// Persons_Memoire.ListPersons. The Person objects inside it are the same shared instances.
        /// </summary>
        public static List<Person> GetAllPersons() {
            List<Person> list = new List<Person>();
            for (int i = 0; i < Persons_Memoire.ListPersons.Count; i++) {
                list.Add(Persons_Memoire.ListPersons[i]);
            }
            return list;
        }

        public static string GetFullNamePerson(int id_person) {
            // An unknown id or id 0 makes GetPersonById return null, so this property access
            // throws to the caller. The same holds for the lookup helpers below.
            return GetPersonById(id_person).NomComplet;
        }

        public static int RechercherCoachIdEquipe(int id_equipe) {
            return Persons_DAO.GetCoachIdFromTeam(id_equipe);
        }

        public static int RechercherEquipeIdCoach(int id_coach) {
            return GetPersonById(id_coach).EquipeId;
        }

        public static int RechercherChampionnatCoach(int id_coach) {
            // Reads the coach's club id, loads that club and returns its championship id.
            return EquipesClubs_SVC.RechercherEquipeParId(GetPersonById(id_coach).EquipeId).ChampionnatId;
        }

        public static byte RechercherSexeCoach(int id_coach) {
            return GetPersonById(id_coach).Sexe;
        }

        public static Person RechercherCoachParEquipe(int id_team) {
            // Goes from team to coach id to Person. A team with CoachId 0 yields null here.
            return GetPersonById(Equipes_SVC.RechercherEquipeParId(id_team).CoachId);
        }

        public static Person GetPersonById(int id_person) {
            try {
                // Id 0 means no person, so it returns null without touching the map.
                if (id_person == 0) {
                    return null;
                }
                // CorrespondanceIdPersons gives the index of the person inside ListPersons. Any
                // exception during the lookup, such as a missing id, ends in the catch below and
                // returns null.
                return Persons_Memoire.ListPersons[(int)Persons_Memoire.CorrespondanceIdPersons[id_person]];
            } catch {
                return null;
            }
        }

        /// <summary>
        /// Picks a coach id for a club to recruit, or returns 0. The search is random but widens as
        /// it goes: the value window [valmin, valmax] grows by 1000 at each end per attempt, and
        /// after enough attempts value is partly ignored. It makes at most 30 + ChienMax attempts.
        /// </summary>
        public static int RechercherCoachHasardPourRecrutementClub(int id_team, double valmin, double valmax, int ChienMax) {
            int coach_id_recruted = 0;
            try {
                Random random = Partie_Memoire.random;
                int attempts = 0;
                bool coach_find = false;
                EquipeClub team = EquipesClubs_SVC.RechercherEquipeParId(id_team);
                // When Partie_Memoire.Equipe_id is 0 and club offers are not ignored,
                // Partie_Memoire.Coach_id is chosen directly with a 1-in-6 chance, since Next(0,
                // 6) < 1 only for 0. The free-agent search is then skipped.
                if (Partie_Memoire.Equipe_id == 0 && random.Next(0, 6) < 1 && !Partie_Memoire.IgnorerOffresClubs) {
                    coach_id_recruted = Partie_Memoire.Coach_id;
                } else {
                    List<Person> coachesFreeAgents = Persons_Memoire.GetCoachesFreeAgents();
                    if (coachesFreeAgents.Count > 0) {
                        // The search starts at a random free agent and walks the list in a circle,
                        // so one pass tries each candidate in turn from that point.
                        int index = random.Next(0, coachesFreeAgents.Count);
                        while (!coach_find && attempts < 30 + ChienMax) {
                            Person person = coachesFreeAgents[index];
                            // A candidate is taken when any of three tests passes. The first is
                            // that Valeur lies inside the current window. The second is that more
                            // than 15 attempts have been made and a 1-in-9 draw hits. The third is
                            // that Attribut_controle_user is 1, more than 4 attempts have been
                            // made and a 1-in-10 draw hits.
                            if ((person != null) && (((person.Valeur >= valmin) && (person.Valeur <= valmax)) || ((attempts > 15) && (random.Next(0, 9) == 1)) || ((person.Attribut_controle_user == 1) && (attempts > 4) && (random.Next(0, 10) == 1)))) {
                                coach_id_recruted = person.IdPerson;
                                coach_find = true;
                            } else {
                                // Advance to the next candidate, wrapping from the last index back
                                // to 0.
                                index++;
                                if (index == coachesFreeAgents.Count) {
                                    index = 0;
                                }
                            }
                            // When the pick is Coach_id and club offers are ignored, the id is
                            // cleared. coach_find stays true, so the loop still ends and the
                            // method returns 0.
                            if (coach_id_recruted == Partie_Memoire.Coach_id && Partie_Memoire.IgnorerOffresClubs) {
                                coach_id_recruted = 0;
                            }
                            attempts++;
                            // Widening example: start [5000, 8000]; after three attempts it is
                            // [2000, 11000].
                            valmin -= 1000.0;
                            valmax += 1000.0;
                        }
                    }
                }
            } catch (Exception exception) {
                Monitoring.Exception(exception, "Persons_SVC > " + MethodInfoHelper.GetCurrentMethod("RechercherCoachHasardPourRecrutementClub"), Partie_Memoire.DateActuelle);
            }
            return coach_id_recruted;
        }

        public static List<Person> GetAllPersons(string[] mots) {
            List<Person> list = GetAllPersons();
            // Starts from a full copy of ListPersons and lets Filtres_Persons_SVC narrow or order
            // it by the given name words.
            list = Filtres_Persons_SVC.TrierSelonNom(mots, list);
            return list;
        }

        public static double GetMoralDuCoach(Person coach) {
            // Returns 100 for any coach; the argument is not read.
            return 100.0;
        }

        public static void AnalyserPostulationCoach(int id_team, int id_coach) {
            // Team ids below 50000 are treated as clubs and the others as national teams;
            // AddPersonInTeam uses the same threshold.
            if (id_team < 50000) {
                AnalyserPostulationCoachClub(id_team, id_coach);
            } else {
                AnalyserPostulationCoachInternational(id_team, id_coach);
            }
        }

        /// <summary>
        /// Decides how a club answers a coach's application: it either sends a contract offer or
        /// sends message 91 as a refusal. Either way, the pending "envoyer_postulation" events for
        /// this coach and club are deleted at the end.
        /// </summary>
        public static void AnalyserPostulationCoachClub(int id_team, int id_coach) {
            try {
                byte id_evenement = 0;
                EquipeClub club = EquipesClubs_SVC.RechercherEquipeParId(id_team);
                Person person = GetPersonById(id_coach);
                // A club that already has a coach refuses at once.
                if (club.CoachId == 0) {
                    if (club.ChampionnatId == 44) {
                        // In championship 44 the coach must have more than 10 experience, or be
                        // user-controlled and win a 1-in-4 draw. A separate 1-in-5 draw must also
                        // succeed. Coach value is not checked in this branch.
                        if (((person.AttributExperience > 10.0) || ((person.Attribut_controle_user == 1) && (Partie_Memoire.random.Next(0, 4) == 1))) && (Partie_Memoire.random.Next(0, 5) == 1)) {
                            // Base offer is MasseSalariale / 144. It is replaced by
                            // (MasseSalariale − 12 × current salaries) / 12 when that remainder is
                            // larger, and it never goes below 1000.
                            double salaireOffert = club.MasseSalariale / 144.0;
                            long salairesActuels = Budgets_SVC.RechercherSalaireParEquipe(club.IdEquipe, false, false);
                            if ((salaireOffert * 12.0) < (club.MasseSalariale - (12L * salairesActuels))) {
                                salaireOffert = (club.MasseSalariale - (12L * salairesActuels)) / 12.0;
                            }
                            if (salaireOffert < 1000.0) {
                                salaireOffert = 1000.0;
                            }
                            GestionContrats.EnvoyerContratCoach(salaireOffert, person.IdPerson, id_team);
                        } else {
                            string nom = club.NomCourtEquipe;
                            string subject = Localisation.GetStringFromResources("MESSAGE_SUJET_91");
                            Messagerie_SVC.envoyerEmail(Partie_Memoire.DateActuelle, nom, subject, 91, id_team, 0, 0, 0, 0, 0, 0, 0, 0);
                        }
                    } else {
                        // Example: MasseSalariale 1,200,000 gives a base offer of 8,333. With
                        // current salaries of 50,000 the remainder is 1,200,000 − 600,000 =
                        // 600,000. Since 8,333 × 12 < 600,000, the offer becomes 50,000.
                        double salaireOffert = club.MasseSalariale / 144.0;
                        long salairesActuels = Budgets_SVC.RechercherSalaireParEquipe(club.IdEquipe, false, false);
                        if ((salaireOffert * 12.0) < (club.MasseSalariale - (12L * salairesActuels))) {
                            salaireOffert = (club.MasseSalariale - (12L * salairesActuels)) / 12.0;
                        }
                        if (salaireOffert < 1000.0) {
                            salaireOffert = 1000.0;
                        }
                        // Accepts when the offer covers Valeur but Valeur is above 60% of the
                        // offer. With an offer of 50,000 that means Valeur in (30,000, 50,000]. A
                        // user-controlled coach also gets an offer on a 1-in-4 draw.
                        if (((salaireOffert >= person.Valeur) && ((salaireOffert * 0.6) < person.Valeur)) || ((person.Attribut_controle_user == 1) && (Partie_Memoire.random.Next(0, 4) == 1))) {
                            GestionContrats.EnvoyerContratCoach(salaireOffert, person.IdPerson, id_team);
                        } else if (Partie_Memoire.random.Next(0, 8) == 1) {
                            if ((salaireOffert * 1.5) > person.Valeur) {
                                salaireOffert = person.Valeur;
                            }
                            GestionContrats.EnvoyerContratCoach(salaireOffert, person.IdPerson, id_team);
                        } else {
                            string nom = club.NomCourtEquipe;
                            string subject = Localisation.GetStringFromResources("MESSAGE_SUJET_91");
                            Messagerie_SVC.envoyerEmail(Partie_Memoire.DateActuelle, nom, subject, 91, id_team, 0, 0, 0, 0, 0, 0, 0, 0);
                        }
                    }
                } else {
                    string nom = club.NomCourtEquipe;
                    string subject = Localisation.GetStringFromResources("MESSAGE_SUJET_91");
                    Messagerie_SVC.envoyerEmail(Partie_Memoire.DateActuelle, nom, subject, 91, id_team, 0, 0, 0, 0, 0, 0, 0, 0);
                }
                // Event kind 0 marks club applications; the national version uses 1.
                Evenement.supprimerEvenementsParArgId123EtFonction("envoyer_postulation", id_coach, id_team, id_evenement);
            } catch (Exception exception) {
                Monitoring.Exception(exception, "Persons_SVC > " + MethodInfoHelper.GetCurrentMethod("AnalyserPostulationCoachClub"), Partie_Memoire.DateActuelle);
            }
        }

        /// <summary>
        /// Same flow as the club version, but for national teams, with a fixed offer of 10000 and a
        /// test on reputation instead of value.
        /// </summary>
        public static void AnalyserPostulationCoachInternational(int id_team, int id_coach) {
            try {
                byte id_evenement = 1;
                EquipeNationale nationale = EquipesNationales_SVC.RechercherEquipeNationaleParId(id_team);
                Person person = GetPersonById(id_coach);
                if (nationale.CoachId == 0) {
                    double offerMoney = 10000.0;
                    // Offers when HomeReputation is above 2 and above Renomee − 10, or on a 1-in-4
                    // draw when it is above Renomee − 20. With Renomee 50: reputation 45 gets an
                    // offer, 35 has a 1-in-4 chance, and 25 is refused.
                    if (((person.HomeReputation > 2f) && ((nationale.Renomee - 10f) < person.HomeReputation)) || (((nationale.Renomee - 20f) < person.HomeReputation) && (Partie_Memoire.random.Next(0, 4) == 1))) {
                        GestionContrats.EnvoyerContratCoach(offerMoney, person.IdPerson, id_team);
                    } else {
                        string nom = nationale.NomCourtEquipe;
                        string subject = Localisation.GetStringFromResources("MESSAGE_SUJET_91");
                        Messagerie_SVC.envoyerEmail(Partie_Memoire.DateActuelle, nom, subject, 91, id_team, 0, 0, 0, 0, 0, 0, 0, 0);
                    }
                } else {
                    string nom = nationale.NomCourtEquipe;
                    string subject = Localisation.GetStringFromResources("MESSAGE_SUJET_91");
                    Messagerie_SVC.envoyerEmail(Partie_Memoire.DateActuelle, nom, subject, 91, id_team, 0, 0, 0, 0, 0, 0, 0, 0);
                }
                Evenement.supprimerEvenementsParArgId123EtFonction("envoyer_postulation", id_coach, id_team, id_evenement);
            } catch (Exception exception) {
                Monitoring.Exception(exception, "Persons_SVC > " + MethodInfoHelper.GetCurrentMethod("AnalyserPostulationCoachInternational"), Partie_Memoire.DateActuelle);
            }
        }

        public static void demissionCoach(Person mc, int id_equipe) {
            try {
                // The reputation loss is saved before the contract is released, so it is persisted
                // even though the release comes afterwards.
                mc.HomeReputation -= 2.0f;
                PersistReputation(mc);
                Contrats_SVC.LibererPerson(mc, id_equipe);
            } catch (Exception exception) {
                Monitoring.Exception(exception, "Persons_SVC > " + MethodInfoHelper.GetCurrentMethod("demissionCoach"), Partie_Memoire.DateActuelle);
            }
        }

        /// <summary>
        /// Daily pass over every person, run inside one SQLite transaction. The commit runs in
        /// finally, so work already done is committed even when an exception cuts the loop short.
        /// </summary>
        public static void FaireEvenementsQuotidiensCoachs() {
            SQLiteTransaction transaction = Connexion_Bdd.CommencerTransaction();
            try {
                // Ages are advanced in the database by the DAO; the loop below does the same in
                // memory for persons whose birthday is today.
                Persons_DAO.IncreaseAgePersons(Partie_Memoire.DateActuelle);
                List<Person> listPersons = GetAllPersons();
                for (int i = 0; i < listPersons.Count; i++) {
                    if ((listPersons[i].JourNaissance == Partie_Memoire.DateActuelle.Day) && (listPersons[i].MoisNaissance == Partie_Memoire.DateActuelle.Month)) {
                        listPersons[i].Age++;
                    }

                    // A club contract ends when it has an expiration date, has not been accepted
                    // (Accepte 0), and its end date is today or earlier. The two DateTime.Compare
                    // tests together amount to "end date <= today".
                    if (((listPersons[i].ContratClub != null) && listPersons[i].ContratClub.HasExpirationDate) && (((DateTime.Compare(listPersons[i].ContratClub.DateFinContrat, Partie_Memoire.DateActuelle) == 0) && (listPersons[i].ContratClub.Accepte == 0)) || ((listPersons[i].ContratClub.Accepte == 0) && (DateTime.Compare(listPersons[i].ContratClub.DateFinContrat, Partie_Memoire.DateActuelle) < 0)))) {
                        // For the user's own coach only: if no signed club contract exists for the
                        // current club, message 5008 is sent from that club.
                        if (((listPersons[i].IdPerson == Partie_Memoire.Coach_id) && (listPersons[i].EquipeId > 0)) && ((Contrats_SVC.rechercherContratsSignesCoach(listPersons[i].IdPerson, 0) == null) || (Contrats_SVC.rechercherContratsSignesCoach(listPersons[i].IdPerson, 0).Id_equipe != listPersons[i].EquipeId))) {
                            string titre = Localisation.GetStringFromResources("TITRE_DIRIGEANT");
                            string sujet = Localisation.GetStringFromResources("MESSAGE_SUJET_87");
                            Messagerie_SVC.envoyerEmail(Partie_Memoire.DateActuelle, titre, sujet, 5008, listPersons[i].EquipeId, 0, 0, 0, 0, 0, 0, 0, 0);
                        }
                        // The team id is read before LibererPerson, so the satisfaction update
                        // gets the team from the expiring contract, whatever the release changes.
                        int id_equipe = listPersons[i].ContratClub.Id_equipe;
                        Contrats_SVC.LibererPerson(listPersons[i], listPersons[i].ContratClub.Id_equipe);
                        EtatJoueurs_SVC.GererLaSatisfactionQuandCoachQuiQuitteSonEquipe(listPersons[i], Equipes_SVC.RechercherEquipeParId(id_equipe));
                    } else if (((listPersons[i].ContratInternational != null) && listPersons[i].ContratInternational.HasExpirationDate) && (((DateTime.Compare(listPersons[i].ContratInternational.DateFinContrat, Partie_Memoire.DateActuelle) == 0) && (listPersons[i].ContratInternational.Accepte == 0)) || ((listPersons[i].ContratInternational.Accepte == 0) && (DateTime.Compare(listPersons[i].ContratInternational.DateFinContrat, Partie_Memoire.DateActuelle) < 0)))) {
                        if (((listPersons[i].IdPerson == Partie_Memoire.Coach_id) && (listPersons[i].EquipeNationaleId > 0)) && ((Contrats_SVC.rechercherContratsSignesCoach(listPersons[i].IdPerson, 1) == null) || (Contrats_SVC.rechercherContratsSignesCoach(listPersons[i].IdPerson, 1).Id_equipe != listPersons[i].EquipeNationaleId))) {
                            string titre = Localisation.GetStringFromResources("TITRE_DIRIGEANT");
                            string sujet = Localisation.GetStringFromResources("MESSAGE_SUJET_87");
                            Messagerie_SVC.envoyerEmail(Partie_Memoire.DateActuelle, titre, sujet, 5008, listPersons[i].EquipeNationaleId, 0, 0, 0, 0, 0, 0, 0, 0);
                        }
                        Contrats_SVC.LibererPerson(listPersons[i], listPersons[i].ContratInternational.Id_equipe);
                    }
                }
            } catch (Exception exception) {
                Monitoring.Exception(exception, "Persons_SVC > " + MethodInfoHelper.GetCurrentMethod("FaireEvenementsQuotidiensCoachs"), Partie_Memoire.DateActuelle);
            } finally {
                Connexion_Bdd.CommiterTransaction(transaction);
            }
        }

        public static void FaireProgresserTousLesEntraineurs() {
            try {
                // Trophies are counted from the season start year given by Calculs.GetAnneeDebut.
                short annee_debut = Calculs.GetAnneeDebut();
                List<Person> listPersons = GetAllPersons();
                for (int i = 0; i < listPersons.Count; i++) {
                    FaireProgresserUnEntraineur(listPersons[i], annee_debut);
                }
            } catch (Exception exception) {
                Monitoring.Exception(exception, "Persons_SVC > " + MethodInfoHelper.GetCurrentMethod("FaireProgresserTousLesEntraineurs"), Partie_Memoire.DateActuelle);
            }
        }

        /// <summary>
        /// Yearly progression for one person. Experience always rises by 1, random attributes then
        /// move, and all attributes are saved together at the end.
        /// </summary>
        private static void FaireProgresserUnEntraineur(Person coach, short annee_debut) {
            try {
                coach.AttributExperience++;
                List<Trophee> listTrophees = Trophee_SVC.RechercherTropheesParCoach(coach.IdPerson, annee_debut);
                for (int i = 0; i < listTrophees.Count; i++) {
                    // Next(0, 9) with 0 rejected gives an attribute type from 1 to 8. Each trophy
                    // adds 1 to one such attribute.
                    byte type = (byte)Partie_Memoire.random.Next(0, 9);
                    while (type == 0) {
                        type = (byte)Partie_Memoire.random.Next(0, 9);
                    }
                    coach.SetAttributFromType(type, coach.GetAttributFromType(type) + 1.0);
                }
                if (coach.Age < 60) {
                    // Under 60, three random attributes gain j × 0.3. That is 0, 0.3 and 0.6, so
                    // the first pick never changes.
                    for (int j = 0; j < 3; j++) {
                        byte type = (byte)Partie_Memoire.random.Next(0, 9);
                        while (type == 0) {
                            type = (byte)Partie_Memoire.random.Next(0, 9);
                        }
                        coach.SetAttributFromType(type, coach.GetAttributFromType(type) + (j * 0.3));
                    }
                } else {
                    // At 60 or over, two random attributes lose k × 0.5. That is 0 and 0.5, so
                    // only the second pick actually drops.
                    for (int k = 0; k < 2; k++) {
                        byte type = (byte)Partie_Memoire.random.Next(0, 9);
                        while (type == 0) {
                            type = (byte)Partie_Memoire.random.Next(0, 9);
                        }
                        coach.SetAttributFromType(type, coach.GetAttributFromType(type) - (k * 0.5));
                    }
                }
                Persons_DAO.UpdateAllAttributes(coach);
            } catch (Exception exception) {
                Monitoring.Exception(exception, "Persons_SVC > " + MethodInfoHelper.GetCurrentMethod("FaireProgresserUnEntraineur"), Partie_Memoire.DateActuelle);
            }
        }

        public static void AddPersonInTeam(int id_team, Person p, ContratPerson contract) {
            try {
                // The person leaves the free-agent pool first and is put back at the end if they
                // still have neither a club nor a national team.
                Persons_Memoire.RemoveFreeAgent(p);
                // An id of 0 or below attaches nothing; it only re-runs the free-agent check.
                if (id_team > 0) {
                    Equipes_SVC.RechercherEquipeParId(id_team).AddStaffMember(contract);
                    // 0xc350 equals 50000, the same club/national threshold used in
                    // AnalyserPostulationCoach.
                    if (id_team < 0xc350) {
                        p.EquipeId = id_team;
                    } else {
                        p.EquipeNationaleId = id_team;
                    }
                    p.SetContrat(contract);
                }
                if ((p.EquipeNationaleId == 0) && (p.EquipeId == 0)) {
                    Persons_Memoire.AddFreeAgent(p);
                }
            } catch (Exception exception) {
                Monitoring.Exception(exception, "Persons_SVC > " + MethodInfoHelper.GetCurrentMethod("AddPersonInTeam"), Partie_Memoire.DateActuelle);
            }
        }

        /// <summary>
        /// Refreshes the displayed reputation-based ratings after a coach signs: first every team
        /// of the coach's club championship, then the club's associated teams.
        /// </summary>
        public static void updateAffichageNotesSignatureCoach(Person _mc) {
            try {
                Equipe equipe = null;
                if (_mc.EquipeId != 0) {
                    equipe = Equipes_SVC.RechercherEquipeParId(_mc.EquipeId);
                    if (equipe != null) {
                        // The cast assumes EquipeId refers to a club. A non-club team makes it
                        // throw, which the catch below logs.
                        EquipeClub ec = (EquipeClub)equipe;
                        CompetitionClub competitionClub = CompetitionsClubs_SVC.RechercherCompetitionParId(ec.ChampionnatId);
                        if (competitionClub != null) {
                            for (int i = 0; i < competitionClub.ListEquipes.Count; i++) {
                                AfficherNotes_SVC.UpdateEquipeSelonReputation(competitionClub.ListEquipes[i]);
                            }
                        }
                        List<EquipeAssociee> list = ((Equipe)ec).EquipesAssociees;
                        if (list.Count > 0) {
                            for (int j = 0; j < list.Count; j++) {
                                AfficherNotes_SVC.UpdateEquipeSelonReputation(list[j].IdEquipe);
                            }
                        }
                    }
                }
            } catch (Exception exception) {
                Monitoring.Exception(exception, "Persons_SVC > " + MethodInfoHelper.GetCurrentMethod("updateAffichageNotesSignatureCoach"), Partie_Memoire.DateActuelle);
            }
        }

        public static void UpdateTeamIdClubPerson(Person person, int id_equipe, ContratPerson contract) {
            try {
                // The in-memory team id is updated before the database row.
                person.UpdateTeamIdClub(id_equipe);
                Persons_DAO.UpdateClubTeam(person.IdPerson, id_equipe);
                // Only the user's own coach triggers the display refresh and the new training
                // setup for the team.
                if (person.IdPerson == Partie_Memoire.Coach_id) {
                    updateAffichageNotesSignatureCoach(person);
                    Entrainement_SVC.AjouterEntrainementEquipe(id_equipe);
                }
                // Only a principal-job contract for a real team (id above 0) resets the
                // satisfaction tied to the signing.
                if ((id_equipe > 0) &&((contract != null) && (contract.Job == JobType.Principal))) {
                    Satisfaction_SVC.ResetSatisfactionDiriSignature(id_equipe);
                }
            } catch (Exception exception) {
                Monitoring.Exception(exception, "Persons_SVC > " + MethodInfoHelper.GetCurrentMethod("UpdateTeamIdClubPerson"), Partie_Memoire.DateActuelle);
            }
        }

        /// <summary>
        /// Same steps as UpdateTeamIdClubPerson, applied to the national team id.
        /// </summary>
        public static void UpdateTeamIdNationalCoach(Person _mj, int id_equipe, ContratPerson contract) {
            try {
                _mj.UpdateTeamIdNationale(id_equipe);
                Persons_DAO.UpdateNationalTeam(_mj.IdPerson, id_equipe);
                if (_mj.IdPerson == Partie_Memoire.Coach_id) {
                    updateAffichageNotesSignatureCoach(_mj);
                    Entrainement_SVC.AjouterEntrainementEquipe(id_equipe);
                }
                if ((id_equipe > 0) && ((contract != null) && (contract.Job == JobType.Principal))) {
                    Satisfaction_SVC.ResetSatisfactionDiriSignature(id_equipe);
                }
            } catch (Exception exception) {
                Monitoring.Exception(exception, "Persons_SVC > " + MethodInfoHelper.GetCurrentMethod("UpdateTeamIdNationalCoach"), Partie_Memoire.DateActuelle);
            }
        }

        public static void PersistReputation(Person coach) {
            Persons_DAO.PersistReputation(coach);
        }

        public static void RetireSomeone(Person person) {
            try {
                // The retired flag is set before the contracts are released, and the person is
                // persisted last through the DAO.
                person.Retraite = 1;
                if (person.EquipeId > 0) {
                    Contrats_SVC.LibererPerson(person, person.EquipeId);
                }
                if (person.EquipeNationaleId > 0) {
                    Contrats_SVC.LibererPerson(person, person.EquipeNationaleId);
                }
                // Removal from the free-agent pool comes after the releases, so the person is not
                // left in the pool once retired.
                Persons_Memoire.RemoveFreeAgent(person);
                Persons_DAO.RetireSomeone(person);
            } catch (Exception exception) {
                Monitoring.Exception(exception, "Persons_SVC > " + MethodInfoHelper.GetCurrentMethod("RetireSomeone"), Partie_Memoire.DateActuelle);
            }
        }

        /// <summary>
        /// This method has no try/catch, so any exception reaches the caller after the earlier
        /// steps have already run.
        /// </summary>
        public static void AddPerson(Person newPerson) {
            // An id of 0 or below gets a fresh one from Person.Increment.
            if (newPerson.IdPerson <= 0)
                newPerson.IdPerson = Person.Increment.GetNewID();
            if (newPerson.Age <= 0) {
                newPerson.CalculAge(Partie_Memoire.DateActuelle);
            }
            Persons_DAO.AddAPerson(newPerson);
            Persons_Memoire.ListPersons.Add(newPerson);
            Persons_Memoire.AddFreeAgent(newPerson);
            // The map entry must follow ListPersons.Add, because Count − 1 is then the index of
            // the new person. GetPersonById depends on this pairing.
            Persons_Memoire.CorrespondanceIdPersons.Add(newPerson.IdPerson, Persons_Memoire.ListPersons.Count - 1);
        }

        /// <summary>
        /// Gives languages to every person who has none. Each gets all languages of their
        /// nationality's country at level 100, then an 80% chance of language 2 at a level from 15
        /// to 79 if they lack it. All the writes share one transaction, which is committed in
        /// finally.
        /// </summary>
        public static void FixLanguagesPersons() {
            SQLiteTransaction transaction = Connexion_Bdd.CommencerTransaction();
            try {
                // Persons are grouped by NationaliteId so each country is looked up once; a null
                // country skips its whole group.
                var res = Persons_Memoire.ListPersons.GroupBy(u => u.NationaliteId).Select(u => new { Country = Pays_SVC.RechercherPaysParId(u.Key), List = u.ToList() }).ToList();
                foreach (var r in res) {
                    foreach (var coach in r.List) {
                        if (r.Country != null && coach.LanguesParlees.Count == 0) {
                            // The per-person try logs a failure and lets the loop go on with the
                            // other persons.
                            try {
                                for (int i = 0; i < r.Country.LanguesParlees.Count; i++) {
                                    var lng = new LangueDuCoach(coach.IdPerson, r.Country.LanguesParlees[i].IdLangue, 100f);
                                    coach.LanguesParlees.Add(lng);
                                    Langues_DAO.AjouterLangue(lng);
                                }
                                if (coach.LanguesParlees.Count(u => u.IdLangue == 2) == 0 && Partie_Memoire.random.Next(0, 100) < 80) {
                                    var lng = new LangueDuCoach(coach.IdPerson, 2, Partie_Memoire.random.Next(15, 80));
                                    coach.LanguesParlees.Add(lng);
                                    Langues_DAO.AjouterLangue(lng);
                                }
                            } catch(Exception ex) {
                                Monitoring.Exception(ex, "Persons_SVC > " + MethodInfoHelper.GetCurrentMethod("FixLanguagesPersons"), Partie_Memoire.DateActuelle);
                            }
                        }
                    }
                }
            } catch (Exception exception) {
                Monitoring.Exception(exception, "Persons_SVC > " + MethodInfoHelper.GetCurrentMethod("FixLanguagesPersons"), Partie_Memoire.DateActuelle);
            } finally {
                Connexion_Bdd.CommiterTransaction(transaction);
            }
        }

        public static void FixOldPersonsNotRetired() {
            try {
                // Selects persons over 85 who have no club and are not yet retired. A person
                // holding only a national team also matches and loses that post in RetireSomeone.
                // ToList takes a snapshot first, so the loop does not enumerate a query over the
                // persons it is changing.
                foreach (var u in Persons_Memoire.ListPersons.Where(u => u.Age > 85 && u.EquipeId == 0 && u.Retraite != 1).ToList()) {
                    RetireSomeone(u);
                }
            } catch (Exception exception) {
                Monitoring.Exception(exception, "Persons_SVC > " + MethodInfoHelper.GetCurrentMethod("FixOldPersonsNotRetired"), Partie_Memoire.DateActuelle);
            }
        }

        /// <summary>
        /// A coach counts as available unless the team is a club and the coach's national team is
        /// currently in selection. Any exception leaves the answer true.
        /// </summary>
        public static bool EstCeQueLeCoachEstDisponiblePourEntrainer(int id_coach, Equipe equipe) {
            bool estCeque = true;
            try {
                if (equipe is EquipeClub && EstCeQueLeCoachEstEnSelection(id_coach)) {
                    estCeque = false;
                }
            } catch (Exception exception) {
                Monitoring.Exception(exception, "Persons_SVC > " + MethodInfoHelper.GetCurrentMethod("EstCeQueLeCoachEstDisponiblePourEntrainer"), Partie_Memoire.DateActuelle);
            }
            return estCeque;
        }

        public static bool EstCeQueLeCoachEstEnSelection(int id_coach) {
            bool estCeque = false;
            try {
                Person _mc = GetPersonById(id_coach);
                // Persons with no national team, or an unknown id, return false.
                if (_mc != null && _mc.EquipeNationaleId > 0) {
                    EquipeNationale en = EquipesNationales_SVC.RechercherEquipeNationaleParId(_mc.EquipeNationaleId);
                    if (en != null && en.EstEnSelection) {
                        estCeque = true;
                    }
                }
            } catch (Exception exception) {
                Monitoring.Exception(exception, "Persons_SVC > " + MethodInfoHelper.GetCurrentMethod("EstCeQueLeCoachEstEnSelection"), Partie_Memoire.DateActuelle);
            }
            return estCeque;
        }

        public static UnityEngine.Texture2D GetLinkImage(Person coach, bool addCircle = true, bool addTopCircle = true) {
            // Looks in the coach_faces folder under the modding path for <id>.png, then <id>.jpg.
            // A file found there is loaded with both circle flags false, whatever the caller
            // passed; otherwise the generated face is used.
            string path = Path.Combine(Partie_Memoire.PATH_FOLDER_MODDING, @"coach_faces", coach.IdPerson + ".png");
            // An empty modding path skips the file checks, even though the path was already
            // combined above.
            if (Partie_Memoire.PATH_FOLDER_MODDING.Length > 0) {                
                if (File.Exists(path)) {
                    return Humains_SVC.RechercherLaFaceDeLaPersonneFromURL(coach, path, false, false);
                }
                path = Path.Combine(Partie_Memoire.PATH_FOLDER_MODDING, @"coach_faces", coach.IdPerson + ".jpg");
                if (File.Exists(path)) {
                    return Humains_SVC.RechercherLaFaceDeLaPersonneFromURL(coach, path, false, false);
                }
            }
            return Humains_SVC.RechercherLaFaceDeLaPersonne(coach, addCircle, addTopCircle);
        }

        /// <summary>
        /// Checks the same two file names as GetLinkImage, so it is true exactly when GetLinkImage
        /// would load a modded file.
        /// </summary>
        public static bool HasImage(Person person) {
            if (Partie_Memoire.PATH_FOLDER_MODDING.Length > 0) {
                if (File.Exists(Path.Combine(Partie_Memoire.PATH_FOLDER_MODDING, @"coach_faces", person.IdPerson + ".png"))) {
                    return true;
                }
                return File.Exists(Path.Combine(Partie_Memoire.PATH_FOLDER_MODDING, @"coach_faces", person.IdPerson + ".jpg"));
            }
            return false;
        }
    }
}
