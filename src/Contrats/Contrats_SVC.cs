/*
 * Moves players and staff into and out of teams as their contracts start, are accepted, expire or
 * are cancelled. It keeps pending offers and their scheduled decision events in step, and it
 * rebalances club budgets and wage bills. Most reads and writes go through Contrats_DAO (aliased
 * DAO) and through static in-memory state in Partie_Memoire, EquipesClubs_Memoire and
 * Persons_Memoire, so the order of calls matters: LibererJoueur resets a player's team id and puts
 * him into the list held by EquipesClubs_Memoire.ListeEquipe[0], and the signing methods take him
 * out of that list before adding him to the new team. Contract state is carried in the Accepte
 * byte using QueryAccepte values, and state changes are followed by a PersistContratJoueur or
 * PersistContratPerson call. Most public methods catch every exception and pass it to
 * Monitoring.Exception with the class name and the current game date, so failures do not reach
 * their callers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LibMETIER.Contrats;
using LibMETIER.Joueurs;
using LibMEMOIRE.Partie;
using LibMETIER.Equipes.Clubs;
using LibSVC.Equipes;
using LibMEMOIRE.Equipes;
using LibSVC.Joueurs;
using LibLOCA;
using LibSVC.Messageries;
using LibMETIER.Equipes;
using LibMEMOIRE.Contrats;
using LibSVC.Evenements;
using LibDAO.Contrats;
using LibMEMOIRE.Championnats;
using LibMETIER.Equipes.Nationales;
using LibMETIER.Competitions.Regles;
using LibTRANSVERSE.Helper;
using LibSVC.Equipes.Staffs;
using LibSVC.Entrainements;
using LibMEMOIRE.Persons;
using LibMETIER.Persons;
using LibSVC.Design;
using LibSVC.Persons;
using LibMETIER.Humains;
using LibMETIER.Joueurs.Morals;
using DAO = LibDAO.Contrats.Contrats_DAO;

namespace LibSVC.Contrats
{
    /// <summary>
    /// Static-only class with no instance state; all shared state lives in Partie_Memoire and the
    /// other memory classes it reads and writes.
    /// </summary>
    public class Contrats_SVC
    {
        /// <summary>
        /// Prefix used in every Monitoring.Exception message of this class, so logged failures can
        /// be traced back to it.
        /// </summary>
        const string nomClasse = "Contrats_SVC";

        #region Messages et infos

        /// <summary>
        /// Moves a player into the team of a contract that takes effect today. It expects the
        /// player to have been released already, because it removes him from the list in
        /// EquipesClubs_Memoire.ListeEquipe[0], where LibererJoueur puts him;
        /// MettreLesContratsFinissants keeps that order. A car clause on a ContratJoueurSimple is
        /// charged to the new team here. If the player lookup returns null, the null access is
        /// caught and logged and none of the later steps run.
        /// </summary>
        public static void DebutFinissantJoueur(ContratJoueur mc)
        {
            try
            {
                // Both ids are copied from the contract, so every later step works on the
                // contract's team and not on the player's current EtatCivil.IdEquipe.
                var id_joueur = mc.Id_joueur;
                var id_equipe = mc.Id_equipe;

                Joueur joueur = Joueurs.Joueurs_SVC.RechercherJoueurParId(id_joueur);
                // The player leaves the index-0 list before he joins equipe.ListeJoueurs further
                // down, so he is not listed in both.
                EquipesClubs_Memoire.ListeEquipe[0].ListeJoueurs.Remove(joueur.EtatCivil.IdJoueur);
                EquipeClub equipe = EquipesClubs_SVC.RechercherEquipeParId(id_equipe);
                EquipesClubs_SVC.AssignerUnNumeroAuJoueur(equipe, joueur);
                // The id is set on the in-memory EtatCivil first, then UpdateTeamId passes the
                // same id on through Joueurs_SVC.
                joueur.EtatCivil.IdEquipe = id_equipe;
                Joueurs.Joueurs_SVC.UpdateTeamId(joueur, id_equipe);

                // The car cost applies only to a ContratJoueurSimple whose Voiture flag is true;
                // other contract classes carry no car charge here.
                if (mc is ContratJoueurSimple && ((ContratJoueurSimple)mc).Voiture == true)
                {
                    PayerLaVoiture((ContratJoueurSimple)mc);
                }

                // The player is added to the roster before the foreigner count, notes, cohesion
                // and satisfaction updates that follow.
                equipe.ListeJoueurs.Add(joueur.EtatCivil.IdJoueur);
                EquipesClubs_SVC.UpdateNbEtrangers(id_equipe);
                AfficherNotes_SVC.UpdateSignature(joueur);
                Cohesion_SVC.UpdateCohesionAfterNewSignature(equipe, joueur, mc);
                Joueurs.EtatJoueurs_SVC.GererLaSatisfactionDuJoueurQuiArriveDansUneNouvelleEquipe(joueur, equipe);

            }
            catch (Exception exception)
            {
                // Failures are logged with the game date and swallowed; steps that already ran
                // before the exception are not undone.
                Monitoring.Exception(exception, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod("DebutFinissantJoueur"), Partie_Memoire.DateActuelle);
            }
        }

        /// <summary>
        /// Puts a coach or staff member into the team of a contract that takes effect today. It
        /// removes him from the free-agent pool, records the team id by contract type (0 club, 1
        /// national), attaches the contract to both the person and the team, and handles player
        /// satisfaction for coaches. When the person is the coach held in Partie_Memoire.Coach_id,
        /// it also switches the game's current team and sends the board email. Contract types other
        /// than 0 and 1 skip the team id update but still set the contract and the staff entry.
        /// </summary>
        public static void DebutFinissantPerson(ContratPerson _mc, Person person)
        {
            try
            {
                // The team comes from the contract, so the person's previous team ids are not
                // consulted here.
                int id_equipe = _mc.Id_equipe;

                // Taken out of the free-agent pool first; LibererPerson is the method that puts
                // people back into it.
                Persons_Memoire.RemoveFreeAgent(person);

                Equipe equipe = Equipes_SVC.RechercherEquipeParId(id_equipe);
                // For the coach held in Partie_Memoire.Coach_id, the staff contracts of the new
                // team are checked before he joins that team.
                if (_mc.Id_Person == Partie_Memoire.Coach_id)
                {
                    Staff_SVC.VerifierLaFinDeContratDesMembresDuStaff(equipe);
                }

                switch (_mc.TypeContrat)
                {
                    case 0:
                        Persons_SVC.UpdateTeamIdClubPerson(person, id_equipe, _mc);
                        break;
                    case 1:
                        Persons_SVC.UpdateTeamIdNationalCoach(person, id_equipe, _mc);
                        break;
                }
                // The contract is attached to the person before the satisfaction and staff-list
                // updates that follow.
                person.SetContrat(_mc);

                // Player satisfaction reacts only to a new coach; people in other jobs join
                // without this step.
                if (_mc.Job == JobType.Coach)
                {
                    LibSVC.Joueurs.EtatJoueurs_SVC.GererLaSatisfactionQuandCoachArriveDansUneNouvelleEquipe(person, equipe);
                }

                equipe.AddStaffMember(_mc);

                // The steps below apply only to the game's own coach: the interface refresh flag,
                // the board email of type 88, and the game's current club or national team id.
                if (_mc.Id_Person == Partie_Memoire.Coach_id)
                {
                    Partie_Memoire.MiseAJourInterface = true;

                    string expediteur = Localisation.GetStringFromResources("TITRE_DIRIGEANT");
                    string message = Localisation.GetStringFromResources("MESSAGE_SUJET_88");

                    // The email carries the new team id in its first argument slot; every other
                    // argument slot is 0.
                    Messagerie_SVC.envoyerEmail(Partie_Memoire.DateActuelle, expediteur, message, 88, _mc.Id_equipe, 0, 0, 0, 0, 0, 0, 0, 0);

                    // TypeContrat 1 sets EquipeNationaleId and casts the team to EquipeNationale;
                    // any other value sets Equipe_id, so a type 0 club contract goes to the else
                    // branch.
                    if (_mc.TypeContrat == 1)
                    {
                        Partie_Memoire.EquipeNationaleId = _mc.Id_equipe;
                        Achievements.Achievements_SVC.AjouterAchievment("LE_SELECTIONNEUR");
                        Equipes.EquipesNationales_SVC.DebloquerLesNotesDesJoueursDuPays((EquipeNationale)equipe);
                        Equipes.EquipesNationales_SVC.RegarderSiIlFautEnvoyerUnMessagePourValiderLaSelection((EquipeNationale)equipe);
                    }
                    else
                    {
                        Partie_Memoire.Equipe_id = _mc.Id_equipe;

                    }
                }
            }
            catch (Exception exception)
            {
                Monitoring.Exception(exception, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod("DebutFinissantPerson"), Partie_Memoire.DateActuelle);
            }
        }

        /// <summary>
        /// Activates the signed player and person contracts that the two rechercher...SignesDate
        /// calls return for today's game date. For each player it ends a running loan, flags both
        /// the new and the current team for an update when they are playable, releases the player
        /// from his current team, marks the contract validated and persists it, then moves him in
        /// with DebutFinissantJoueur. Persons follow the same release, validate, persist and join
        /// order. Entries whose player or person can no longer be found are skipped and keep their
        /// stored state.
        /// </summary>
        public static void MettreLesContratsFinissants()
        {
            try
            {
                // The list is read once at the start; contracts changed during the loop are not
                // fetched again.
                List<ContratJoueur> lstCj = rechercherContratsJoueursSignesDate(Partie_Memoire.DateActuelle);
                for (int i = 0; i < lstCj.Count; i++)
                {
                    Joueur joueur = Joueurs.Joueurs_SVC.RechercherJoueurParId(lstCj[i].Id_joueur);
                    if (joueur != null)
                    {
                        // A loan with the contract's team is closed before the player is released.
                        if (Pret_SVC.IsJoueurPrete(lstCj[i].Id_equipe, joueur.EtatCivil.IdJoueur))
                        {
                            Pret_SVC.FinPret(joueur.EtatCivil.IdJoueur);
                        }
                        // The signing team is flagged only when EstCeQuUneEquipeEstJouable accepts
                        // it; the false argument goes to AddDistinctMAJequipeJoueur unchanged.
                        if (Equipes_SVC.EstCeQuUneEquipeEstJouable(EquipesClubs_SVC.RechercherEquipeParId(lstCj[i].Id_equipe)))
                        {
                            Contrats_Memoire.AddDistinctMAJequipeJoueur(lstCj[i].Id_equipe, false);
                        }
                        // The current team is read from EtatCivil.IdEquipe before LibererJoueur
                        // resets that field to 0 two steps later; moving this check after the
                        // release would flag team 0 instead.
                        if (Equipes_SVC.EstCeQuUneEquipeEstJouable(EquipesClubs_SVC.RechercherEquipeParId(joueur.EtatCivil.IdEquipe)))
                        {
                            Contrats_Memoire.AddDistinctMAJequipeJoueur(joueur.EtatCivil.IdEquipe, false);
                        }
                        // The release comes first: it ends the running contract, clears the team
                        // id and puts the player into the index-0 list, which DebutFinissantJoueur
                        // then takes him out of again.
                        LibererJoueur(joueur.EtatCivil.IdJoueur);
                        // Marked as validated before DebutFinissantJoueur runs.
                        lstCj[i].Accepte = (byte)QueryAccepte.ValidateContract;
                        PersistContratJoueur(lstCj[i]);
                        DebutFinissantJoueur(lstCj[i]);
                    }
                }

                // Person contracts are handled only after all player contracts.
                List<ContratPerson> lstCp = rechercherContratsPersonsSignesDate(Partie_Memoire.DateActuelle);
                for (int i = 0; i < lstCp.Count; i++)
                {
                    Person personne = Persons_SVC.GetPersonById(lstCp[i].Id_Person);
                    if (personne != null)
                    {
                        // Called with the new team's id, LibererPerson clears only a club or
                        // national side whose current team id equals that id, so a person still
                        // tied to a different team keeps that link.
                        LibererPerson(personne, lstCp[i].Id_equipe);
                        lstCp[i].Accepte = (byte)QueryAccepte.ValidateContract;
                        PersistContratPerson(lstCp[i]);
                        DebutFinissantPerson(lstCp[i], personne);
                    }
                }
            }
            catch (Exception exception)
            {
                Monitoring.Exception(exception, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod("MettreLesContratsFinissants"), Partie_Memoire.DateActuelle);
            }
        }

        /// <summary>
        /// Swaps a player's contracts for a renewal. The running contract is closed with
        /// ClubTerminateContract_GivePlayerFreedom and the next one is stored with Accepte 0. No
        /// roster, team id or salary changes are made here.
        /// </summary>
        public static void EffectuerLeRenouvellementDUnJoueur(ContratJoueur contrat_actuel, ContratJoueur futur_contrat)
        {
            try
            {
                contrat_actuel.Accepte = (byte)QueryAccepte.ClubTerminateContract_GivePlayerFreedom;
                // The current contract is persisted first, so its closed state is stored before
                // the new one is saved.
                PersistContratJoueur(contrat_actuel);

                // Accepte is reset to 0 on the future contract, whatever value it held before.
                futur_contrat.Accepte = 0; // le nouveau contrat prend effet normalement
                PersistContratJoueur(futur_contrat);
            }
            catch (Exception exception)
            {
                Monitoring.Exception(exception, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod("EffectuerLeRenouvellementDUnJoueur"), Partie_Memoire.DateActuelle);
            }
        }

        #endregion

        /// <summary>
        /// For each club of the competition, asks ContratNBA_SVC for the best reasonable offer it
        /// can compute for the player. Only competition id 44 is handled; any other id returns an
        /// empty list, although the clubs and the competition's average level are still looked up.
        /// An offer is kept when it is non-null and its element at index 1 is above 0. This method
        /// has no try/catch, so a failed lookup reaches the caller.
        /// </summary>
        public static List<int[]> RechercherLesMeilleuresOffresRaisonablesQueLeJoueurPeutAvoirDansLaCompetition(Joueur joueur, int id_competition, List<ContratJoueur> anciensContratsJoueur, ContratJoueur contratEnCours)
        {
            List<int[]> meilleuresOffres = new List<int[]>();

            List<EquipeClub> liClub = EquipesClubs_SVC.RechercherEquipeParChampionnat(id_competition);
            LibMETIER.Competitions.Competition competition = LibSVC.Competitions.Competitions_SVC.RechercherCompetitionParId(id_competition);
            // The average-level record is chosen by the competition's Reputation and Sexe and is
            // passed to every per-club call.
            LibMETIER.Competitions.Clubs.CompetitionNiveauMoyenPro competitioNiveauMoyenPro = LibSVC.Competitions.Clubs.CompetitionNiveauMoyen_SVC.RechercherCompetitionProNiveauMoyen(competition.Reputation, competition.Sexe);

            if (id_competition == 44)
            {
                #region nba

                for (int i = 0; i < liClub.Count; i++)
                {
                    int[] meilleureOffre = ContratNBA_SVC.RechercherLaMeilleureOffreRaisonablePossiblePourCeJoueur(joueur, liClub[i], competitioNiveauMoyenPro, anciensContratsJoueur, contratEnCours);
                    // Offers with 0 or less at index 1 are dropped along with null results.
                    if (meilleureOffre != null && meilleureOffre[1] > 0)
                    {
                        meilleuresOffres.Add(meilleureOffre);
                    }
                }

                #endregion
            }

            return meilleuresOffres;
        }

        public static int RechercherSommeSalaireParEquipe(int id_equipe)
        {
            return DAO.RechercherSommeSalaireParEquipe(id_equipe);
        }

        #region crud

        /// <summary>
        /// Maps a ContratType byte to a display name. Normal and any unlisted value give an empty
        /// string. The listed medical and NBA exception types first ask ContratsNBA_DAO and fall
        /// back to the resource key NBA_EXCEPTION_&lt;value&gt;_0 when that name is empty; for a
        /// byte value of 7, for example, the key is NBA_EXCEPTION_7_0.
        /// </summary>
        public static string RechercherLeNomDeLException(byte type_exception)
        {
            string retour = "";
            switch (type_exception)
            {
                case (byte)ContratType.Normal:
                    retour = "";
                    break;
                case (byte)ContratType.Medical:
                case (byte)ContratType.NBA_Mid_Level_Preferentiel:
                case (byte)ContratType.NBA_Mid_Level_Veteran:
                case (byte)ContratType.NBA_Mid_Level:
                case (byte)ContratType.NBA_Bi_Annual:
                case (byte)ContratType.NBA_Bi_Annual_Baird:
                case (byte)ContratType.NBA_Rehire_Round_1:
                case (byte)ContratType.NBA_Rehire_Round_2:
                case (byte)ContratType.NBA_Rehire_Round_2_Bis:
                case (byte)ContratType.NBA_Minimum_Old:
                    retour = ContratsNBA_DAO.RechercherLeNomDeLException(type_exception);
                    if (retour.Length == 0)
                    {
                        // The byte is concatenated as a decimal number into the resource key.
                        retour = Localisation.GetStringFromResources("NBA_EXCEPTION_" + type_exception + "_0");
                    }
                    break;
            }

            return retour;
        }

        /// <summary>
        /// Name without a contract: a PigisteMedical type then gets the generic label, since there
        /// is no injured player to name.
        /// </summary>
        public static string RechercherLeNomDuTypeDeContrat(byte type_contrat)
        {
            return RechercherLeNomDuTypeDeContrat(type_contrat, null);
        }

        /// <summary>
        /// Passes the contract itself so that a PigisteMedical label can name the injured player;
        /// TypeContrat is read from the contract, so it must not be null.
        /// </summary>
        public static string RechercherLeNomDuTypeDeContrat(ContratJoueur contrat)
        {
            return RechercherLeNomDuTypeDeContrat(contrat.TypeContrat, contrat);
        }

        /// <summary>
        /// Resolves the display label for a TypeContrat byte. PigisteMedical with a contract casts
        /// it to ContratJoueurPigisteMedical and replaces #j1 with the injured player's short name
        /// in a resource key chosen by sex; if that player is not found, the label stays empty.
        /// Espoir and unlisted types give an empty string, and NBA types use the DAO name or fall
        /// back to the NBA_CONTRAT_&lt;value&gt;_0 resource.
        /// </summary>
        static string RechercherLeNomDuTypeDeContrat(byte type_contrat, ContratJoueur contrat = null)
        {
            string retour = "";
            switch (type_contrat)
            {
                case (byte)TypeContrat.Transfert:
                    // Transfert uses the shared transfer and loan label resource.
                    retour = Localisation.GetStringFromResources("ENVOYER_TRANSFERT_PRET");
                    break;
                case (byte)TypeContrat.PigisteMedical:
                    if (contrat != null)
                    {
                        var blesse = Joueurs.Joueurs_SVC.RechercherJoueurParId(((ContratJoueurPigisteMedical)contrat).IdJoueurBlesse);
                        if (blesse != null)
                        {
                            string genre = Design_SVC.RechercherStringSexe(blesse.EtatCivil.Sexe);
                            retour = Localisation.GetStringFromResources("CONTRAT_TYPE_PIGISTE" + genre).Replace("#j1", blesse.EtatCivil.NomCourt);
                        }
                    }
                    else
                    {
                        // Used only when no contract was passed in, which is what the byte-only
                        // public overload does.
                        retour = Localisation.GetStringFromResources("CONTRAT_TYPE_PIGISTE_GENERIC");
                    }
                    break;
                case (byte)TypeContrat.Normal:
                    retour = Localisation.GetStringFromResources("CONTRAT_TYPE_NORMAL");
                    break;
                case (byte)TypeContrat.Espoir:
                    break;
                case (byte)TypeContrat.NBA_Normal:
                case (byte)TypeContrat.NBA_Espoir:
                case (byte)TypeContrat.NBA_Superstar:
                case (byte)TypeContrat.NBA_Rose:
                case (byte)TypeContrat.NBA_Designed:
                case (byte)TypeContrat.NBA_Rookie:
                    // An empty DAO name triggers the fallback below.
                    retour = ContratsNBA_DAO.RechercherLeNomDuTypeDeContrat(type_contrat);

                    if (retour.Length == 0)
                    {
                        retour = Localisation.GetStringFromResources("NBA_CONTRAT_" + type_contrat + "_0");
                    }
                    break;
            }

            return retour;
        }

        /// <summary>
        /// True when there is no contract or when fewer than 90 days remain. A contract ending 60
        /// days from today gives 60 &lt; 90, which is true; one ending in 120 days gives false; an
        /// end date already passed gives a negative span, which is also true.
        /// </summary>
        public static bool EstCeQueCestUnContratFinissant(ContratJoueur cj)
        {
            return cj == null || (cj.DateFinContrat - Partie_Memoire.DateActuelle) < TimeSpan.FromDays(90);
        }

        /// <summary>
        /// Returns the first description line (resource suffix _1) for the NBA contract types that
        /// have one. NBA_Normal, NBA_Espoir and every other type give an empty string.
        /// RechercherLeConseilDuTypeDeContrat uses the matching _2 keys for the same types.
        /// </summary>
        public static string RechercherLaDescriptionDuTypeDeContrat(byte type_contrat)
        {
            string retour = "";

            switch (type_contrat)
            {
                case (byte)TypeContrat.NBA_Designed:
                    retour = Localisation.GetStringFromResources("NBA_CONTRAT_DESIGNED_1");
                    break;
                case (byte)TypeContrat.NBA_Normal:
                    retour = "";
                    break;
                case (byte)TypeContrat.NBA_Espoir:
                    retour = "";
                    break;
                case (byte)TypeContrat.NBA_Superstar:
                    retour = Localisation.GetStringFromResources("NBA_CONTRAT_SUPERSTAR_1");
                    break;
                case (byte)TypeContrat.NBA_Rose:
                    retour = Localisation.GetStringFromResources("NBA_CONTRAT_ROSE_1");
                    break;
                case (byte)TypeContrat.NBA_Rookie:
                    retour = Localisation.GetStringFromResources("NBA_CONTRAT_ROOKIE_1");
                    break;
            }

            return retour;
        }

        /// <summary>
        /// Advice text for the same NBA types as the description method, read from the _2 resource
        /// keys; types without advice return an empty string.
        /// </summary>
        public static string RechercherLeConseilDuTypeDeContrat(byte type_contrat)
        {
            string retour = "";

            switch (type_contrat)
            {
                case (byte)TypeContrat.NBA_Designed:
                    retour = Localisation.GetStringFromResources("NBA_CONTRAT_DESIGNED_2");
                    break;
                case (byte)TypeContrat.NBA_Normal:
                    retour = "";
                    break;
                case (byte)TypeContrat.NBA_Espoir:
                    retour = "";
                    break;
                case (byte)TypeContrat.NBA_Superstar:
                    retour = Localisation.GetStringFromResources("NBA_CONTRAT_SUPERSTAR_2");
                    break;
                case (byte)TypeContrat.NBA_Rose:
                    retour = Localisation.GetStringFromResources("NBA_CONTRAT_ROSE_2");
                    break;
                case (byte)TypeContrat.NBA_Rookie:
                    retour = Localisation.GetStringFromResources("NBA_CONTRAT_ROOKIE_2");
                    break;
            }

            return retour;
        }

        #endregion
        #region get

        /// <summary>
        /// The methods below are thin pass-throughs to Contrats_DAO with no caching, filtering or
        /// error handling, so DAO exceptions reach the caller.
        /// </summary>
        public static ContratJoueur RechercherContratJoueurParId(int id_contrat)
        {
            return DAO.RechercherContratJoueurById(id_contrat);
        }

        public static ContratPerson RechercherContratPersonParId(int id_contrat)
        {
            return DAO.RechercherContratPersonById(id_contrat);
        }

        /// <summary>
        /// The player's running contract; LibererJoueur, the transfer code and HarmonizeSalaries
        /// use it to find what to close or reprice.
        /// </summary>
        public static ContratJoueur RechercherContratJoueurEnCours(int id_joueur)
        {
            return DAO.RechercherContratJoueurEnCours(id_joueur);
        }

        public static ContratJoueur RechercherDernierContratEffectif(int id_joueur)
        {
            return DAO.RechercherDernierContratEffectif(id_joueur);
        }

        /// <summary>
        /// type_contrat picks which of the person's running contracts is returned;
        /// HarmonizeSalaries passes 0.
        /// </summary>
        public static ContratPerson RechercherContratPersonEnCours(int id_person, byte type_contrat)
        {
            return DAO.RechercherContratPersonEnCours(id_person, type_contrat);
        }

        /// <summary>
        /// Archiving is done in the DAO for the given date; no in-memory roster changes are made
        /// here.
        /// </summary>
        public static void ArchiverContratJoueur(int id_joueur, DateTime date)
        {
            DAO.ArchiverContratJoueur(id_joueur, date);
        }

        public static List<ContratJoueur> RechercherContratsAugmentationSalaire()
        {
            return DAO.RechercherContratsAugmentationSalaire();
        }

        public static List<ContratJoueur> RechercherContratsFinis(DateTime dateTime)
        {
            return DAO.RechercherContratsFinis(dateTime);
        }

        public static List<ContratJoueur> RechercherContratsEquipe(int id_equipe)
        {
            return DAO.RechercherContratsEquipe(id_equipe);
        }

        public static List<ContratJoueur> RechercherContratsEquipeEffectifsEtDejaSignes(int id_equipe)
        {
            return DAO.RechercherContratsEquipeEffectifsEtDejaSignes(id_equipe);
        }

        /// <summary>
        /// Keeps those contracts from the DAO's RechercherContratsEquipeNonSignes list that end
        /// strictly after dateTime and strictly before dateTime plus nb_jours. With dateTime on 1
        /// March and nb_jours 30, a contract ending 15 March is kept, while contracts ending on 1
        /// March or on 31 March are not.
        /// </summary>
        public static List<ContratJoueur> RechercherContratsJoueursFinissants(int id_equipe, DateTime dateTime, int nb_jours)
        {
            return (from u in DAO.RechercherContratsEquipeNonSignes(id_equipe)
                    where dateTime < u.DateFinContrat && u.DateFinContrat < dateTime.AddDays(nb_jours)
                    select u).ToList();
        }

        /// <summary>
        /// Adds up, for every contract of the person with the team that has started by today, the
        /// days from start to end divided by 30.5. A contract whose expiration date has already
        /// passed counts up to that date; any other counts up to today. For example, a start on 1
        /// January and an end on 3 March of a non-leap year span 61 days, giving 2.0 months. On
        /// failure, the total summed so far is returned, or 0.
        /// </summary>
        public static double GetNumberOfMonthsPersonInTheTeam(int id_person, int id_team)
        {
            double nb = 0;

            try
            {
                List<ContratPerson> lstContrats = DAO.RechercherTousLesContratsDeLaPersonneDansLEquipe(id_person, id_team);
                foreach (ContratPerson contrat in lstContrats)
                {
                    if (contrat.DateDebutContrat <= Partie_Memoire.DateActuelle)
                    {
                        DateTime endDate;
                        if (contrat.HasExpirationDate == true && contrat.DateFinContrat <= Partie_Memoire.DateActuelle)
                        {
                            endDate = contrat.DateFinContrat;
                        }
                        else
                        {
                            endDate = Partie_Memoire.DateActuelle;
                        }
                        // Months are fractional: 45 days count as about 1.48.
                        nb += (endDate - contrat.DateDebutContrat).TotalDays / 30.5;
                    }
                }
            }
            catch (Exception exception)
            {
                Monitoring.Exception(exception, nomClasse + " > id_person:" + id_person + ", id_team:" + id_team + "," + MethodInfoHelper.GetCurrentMethod("GetNumberOfMonthsPersonInTheTeam"), Partie_Memoire.DateActuelle);
            }

            return nb;
        }

        public static List<ContratPerson> RechercherHistoriqueEquipesCoach(int id_coach)
        {
            return DAO.RechercherHistoriqueEquipesPersonne(id_coach);
        }

        /// <summary>
        /// Walks the coach's validated or terminated contracts from the newest start to the oldest
        /// and keeps taking the start date while the team matches, stopping at the first contract
        /// with another team. The result is the start of the latest unbroken run with this team.
        /// Example: contracts with team 5 starting in 2021 and 2019 and an older one with team 8
        /// give the 2019 date for team 5. If the newest contract is with another team, or there are
        /// none, today's date is returned.
        /// </summary>
        public static DateTime RechercherDepuisQuandLeCoachEstDansLEquipe(int id_coach, int id_equipe)
        {
            DateTime date = Partie_Memoire.DateActuelle;

            try
            {
                byte ttt = 0;

                // Team ids above 50000 select the Nationales task type; any other id passes 0 to
                // the DAO.
                if (id_equipe > 50000)
                {
                    ttt = (byte)TypeTache.Nationales;
                }

                // Only ValidateContract and ClubTerminateContract_GivePlayerFreedom contracts
                // count, so pending or refused offers do not break the run.
                List<ContratPerson> tous = (from u in DAO.RechercherTousLesContratsDeLaPersonne(id_coach, ttt) where u.Accepte == (byte)QueryAccepte.ValidateContract || u.Accepte == (byte)QueryAccepte.ClubTerminateContract_GivePlayerFreedom select u).OrderByDescending(u => u.DateDebutContrat).ToList();
                for (int i = 0; i < tous.Count; i++)
                {
                    if (tous[i].Id_equipe == id_equipe)
                    {
                        date = tous[i].DateDebutContrat;
                    }
                    else
                    {
                        break;
                    }
                }
            }
            catch (Exception exception)
            {
                Monitoring.Exception(exception, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod("RechercherDepuisQuandLeCoachEstDansLEquipe"), Partie_Memoire.DateActuelle);
            }

            return date;
        }

        public static int RechercherSalaireEnCoursJoueur(int id_joueur)
        {
            return DAO.RechercherSalaireEnCoursJoueur(id_joueur);
        }

        /// <summary>
        /// Salary a player asks from a team. When either of the player's nationalities matches the
        /// team's country, that country's CoefficientSalaryWanted scales the base; otherwise the
        /// base is used unchanged, except for a 0.9 factor when the player's nationality is 2 with
        /// no second nationality and the team's country is not 2. A null salary row gives 5000 on
        /// both paths. Example: a base of 100000 in that 0.9 case returns 90000.
        /// </summary>
        public static int GetSalaryWantedPlayer(LibMETIER.Contrats.Recruitment.STA_salary_wanted salary, Joueur joueur, Equipe team)
        {
            // Nationalite_bis counts only when it is above 0, so an empty second nationality
            // cannot match a team country of 0.
            if (joueur.EtatCivil.Nationalite == team.PaysId || (joueur.EtatCivil.Nationalite_bis > 0 && joueur.EtatCivil.Nationalite_bis == team.PaysId))
            {
                LibMETIER.Geographie.Pays country = LibSVC.Geographie.Pays_SVC.RechercherPaysParId(team.PaysId);
                return GetSalaryWantedPlayerForCountry(salary, country);
            }
            else
            {
                if (salary == null)
                {
                    return 5000;
                }
                // The product is cast to int, which drops any fractional part.
                return (int)(salary.SalaryYearEuros * ((team.PaysId != 2 && joueur.EtatCivil.Nationalite == 2 && joueur.EtatCivil.Nationalite_bis == 0) ? 0.9f : 1f));
            }
        }

        /// <summary>
        /// Looks up the base salary row by the player's Moyenne and sex in SalariesWanted_Memoire;
        /// a missing row leads to the 5000 fallback.
        /// </summary>
        public static int GetSalaryWantedPlayer(Joueur joueur, Equipe team)
        {
            return GetSalaryWantedPlayer(SalariesWanted_Memoire.Get(joueur.EtatCivil.Moyenne, joueur.EtatCivil.Sexe), joueur, team);
        }

        /// <summary>
        /// Club overload. The first competition from GetGoodCompetitionsPlayedByTheTeam with
        /// Reputation above 90 returns 1.4 times the base, and the first above 85 returns 1.2
        /// times; lower ones are passed over and the loop goes on. Without such a competition, the
        /// team's country coefficient applies, or the base is used unchanged when PaysId is 0 or
        /// less. Example: a base of 50000 and a competition at reputation 88 give 60000.
        /// </summary>
        public static int GetSalaryWantedPlayer(LibMETIER.Contrats.Recruitment.STA_salary_wanted salary, EquipeClub team)
        {
            if (salary == null)
            {
                return 5000;
            }

            // The order of the returned ids decides which multiplier wins when several
            // competitions qualify.
            foreach (int id_competition in CompetitionsClubs_Memoire.GetGoodCompetitionsPlayedByTheTeam(team.IdEquipe))
            {
                LibMETIER.Competitions.Clubs.CompetitionClub competitionClub = LibSVC.Competitions.Clubs.CompetitionsClubs_SVC.RechercherChampionnatParId(id_competition);
                if (competitionClub.Reputation > 90)
                {
                    return (int)(1.4f * salary.SalaryYearEuros);
                }
                else if (competitionClub.Reputation > 85)
                {
                    return (int)(1.2f * salary.SalaryYearEuros);
                }
            }

            if (team.PaysId > 0)
            {
                LibMETIER.Geographie.Pays countryOfTheTeam = LibSVC.Geographie.Pays_SVC.RechercherPaysParId(team.PaysId);
                return GetSalaryWantedPlayerForCountry(salary, countryOfTheTeam);
            }
            else
            {
                return GetSalaryWantedPlayerForCountry(salary, null);
            }
        }

        /// <summary>
        /// Applies the country's salary coefficient to the base. A null country means no scaling,
        /// and a null salary row gives 5000. Example: a coefficient of 0.8 and a base of 40000 give
        /// 32000.
        /// </summary>
        static int GetSalaryWantedPlayerForCountry(LibMETIER.Contrats.Recruitment.STA_salary_wanted salary, LibMETIER.Geographie.Pays country)
        {
            if (salary == null)
            {
                return 5000;
            }

            if (country == null)
            {
                return salary.SalaryYearEuros;
            }
            else
            {
                return (int)(country.CoefficientSalaryWanted * salary.SalaryYearEuros);
            }
        }

        public static Dictionary<int, ContratJoueur> GetAllOnGoingContractsPlayers()
        {
            return DAO.GetAllOnGoingContractsPlayers();
        }

        public static Dictionary<int, List<ContratPerson>> GetAllOnGoingContractsPersons()
        {
            return DAO.GetAllOnGoingContractsPersons();
        }

        public static List<ContratJoueurPigisteMedical> RechercherTousLesPigistesDeLEquipe(int id_equipe)
        {
            return DAO.RechercherLaListeDesPigistesMedicauxDeLEquipe(id_equipe);
        }

        public static List<ContratPerson> RechercherTousLesContratsCoachEnCours(int id_coach)
        {
            return DAO.RechercherTousLesContratsDeLaPersonneEnCours(id_coach);
        }

        /// <summary>
        /// limite defaults to 50 and is passed straight to the DAO.
        /// </summary>
        public static List<ContratJoueur> RechercherToutesLesAnciensContratsJoueur(int idj, int limite = 50)
        {
            return DAO.RechercherToutesLesAnciensContratsJoueur(idj, limite);
        }

        /// <summary>
        /// Renvoi null si le transfert n'est pas envisageable
        /// </summary>
        public static Contrats.ContratChoix.ContratChoix SimulerLEnvoiDUnContrat(Joueur joueur, EquipeClub equipe)
        {
            // Builds a throwaway contract shaped by the team's TypeRecrutement and wraps it in a
            // ContratChoix to test whether an offer is possible; nothing is persisted here. Youth
            // recruitment needs a Titulaire_Confirme player, and NBA and free-transfer recruitment
            // need a Titulaire; any other recruitment type or status leaves contrat null, and the
            // method returns null.
            ContratJoueur contrat = null;
            switch (equipe.TypeRecrutement)
            {
                case (int)TypeRecrutement.CLUB_RECRUTEMENT_IA_ESPOIRS:
                    if (joueur.Statut == (byte)StatutJoueur.Titulaire_Confirme)
                    {
                        // Espoir contract at 5000 with Espoir_Surclasse status and a weekly time
                        // unit, starting today.
                        contrat = new ContratJoueurEspoir(joueur.EtatCivil.IdJoueur, equipe.IdEquipe, 0, Partie_Memoire.DateActuelle, 5000,
                            (byte)StatutSalaire.Joueur_Remplacant, (byte)StatutJoueur.Espoir_Surclasse, (byte)DispoJoueur.Dispo, (byte)UniteDeTemps.Semaine, Partie_Memoire.DateActuelle, 0, (byte)TypeContrat.Espoir);
                    }
                    break;
                case (int)TypeRecrutement.CLUB_RECRUTEMENT_NBA:
                    if (joueur.Statut == (byte)StatutJoueur.Titulaire)
                    {
                        // NBA contract at 1000000 with the dates set to today.
                        contrat = new LibMETIER.Contrats.ContratsNBA.Contrat_Normal_NouveauJoueur(joueur.EtatCivil.IdJoueur, 0, equipe.IdEquipe,
                            Partie_Memoire.DateActuelle, Partie_Memoire.DateActuelle, Partie_Memoire.DateActuelle, 1000000, (byte)StatutSalaire.Joueur_Remplacant, (byte)StatutJoueur.Espoir_Surclasse, (byte)DispoJoueur.Dispo, (byte)UniteDeTemps.Semaine, 0, 0, 0, 1);
                    }
                    break;
                case (int)TypeRecrutement.CLUB_RECRUTEMENT_FREE_TRANSFERT:
                    if (joueur.Statut == (byte)StatutJoueur.Titulaire)
                    {
                        // Simple contract from today to one year later at 5000.
                        contrat = new ContratJoueurSimple(joueur.EtatCivil.IdJoueur, equipe.IdEquipe, 0, Partie_Memoire.DateActuelle, Partie_Memoire.DateActuelle.AddYears(1), 5000,
                            false, false, (byte)StatutSalaire.Joueur_Remplacant, (byte)StatutJoueur.Espoir_Surclasse, (byte)DispoJoueur.Dispo, (byte)UniteDeTemps.Semaine, Partie_Memoire.DateActuelle, 0, 0, 0, 0, false, false, 0f, 0);
                    }
                    break;
            }

            if (contrat != null)
            {
                // Only a non-null contract is wrapped; RetournerUneInstanceDeContratChoix picks
                // the ContratChoix to build from it.
                return Contrats.ContratChoix.ContratChoix.RetournerUneInstanceDeContratChoix(contrat);
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Archives the player's contracts in the DAO as of today's game date.
        /// </summary>
        public static void ArchiverTousLesContratsDuJoueur(int idj)
        {
            DAO.ArchiverTousLesContratsDuJoueur(idj, Partie_Memoire.DateActuelle);
        }

        /// <summary>
        /// Unwraps the choice and delegates; both the player and the contract come from the
        /// ContratChoixJoueur.
        /// </summary>
        public static void AccepterContratJoueurLibre(Contrats.ContratChoix.ContratChoixJoueur _contratChoix)
        {
            AccepterContratJoueurLibreContrat(_contratChoix.Joueur, _contratChoix.Contrat);
        }

        /// <summary>
        /// Signs a free player at once. It releases him, assigns a shirt number, adds him to the
        /// team, logs a simulation info for star-level statuses, sets the team id, makes the
        /// contract start today as validated, deletes his other pending offers, charges a car
        /// clause, and updates notes, satisfaction and cohesion. Any exception is logged and stops
        /// the rest of the sequence.
        /// </summary>
        public static void AccepterContratJoueurLibreContrat(Joueur joueur, ContratJoueur contrat)
        {
            try
            {
                var team = EquipesClubs_SVC.RechercherEquipeParId(contrat.Id_equipe);
                // Must be read before LibererJoueur resets EtatCivil.IdEquipe to 0; it tells the
                // simulation info whether the player was already in this team.
                var avant_deja_dans_equipe = joueur.EtatCivil.IdEquipe == contrat.Id_equipe;
                LibererJoueur(joueur);

                // LibererJoueur has just put the player into the index-0 list; he is taken out
                // again before he joins the team.
                EquipesClubs_Memoire.ListeEquipe[0].ListeJoueurs.Remove(joueur.EtatCivil.IdJoueur);
                EquipesClubs_SVC.AssignerUnNumeroAuJoueur(team, joueur); // assigne le numero de maillot

                Joueurs.Joueurs_SVC.AjouterJoueurDansEquipe(contrat.Id_equipe, joueur);

                switch (contrat.Statut)
                {
                    case (byte)StatutJoueur.Titulaire:
                    case (byte)StatutJoueur.Titulaire_Confirme:
                    case (byte)StatutJoueur.Titulaire_Simple:
                        // Importance byte for the simulation info: 10 when the team plays in the
                        // game's league (Partie_Memoire.LigueJoueur), 5 otherwise.
                        var ligueJoueur = team.ChampionnatId == Partie_Memoire.LigueJoueur ? 10 : 5;
                        // Only the Titulaire, Titulaire_Confirme and Titulaire_Simple statuses
                        // produce a simulation info.
                        Simulations.SimulationInformations_SVC.AjouterInformation(new LibMETIER.Simulations.SimulationInformation(contrat, avant_deja_dans_equipe, (byte)ligueJoueur));
                        break;
                }

                Joueurs.Joueurs_SVC.UpdateTeamId(joueur, contrat.Id_equipe);

                // The start date is overwritten with today, whatever the offer said.
                contrat.DateDebutContrat = Partie_Memoire.DateActuelle;
                contrat.Accepte = (byte)QueryAccepte.ValidateContract;
                // A start of today can fall after an end date set earlier; the end is then moved
                // to one year after today, so the end does not come before the start.
                if (contrat.DateDebutContrat > contrat.DateFinContrat)
                {
                    contrat.DateFinContrat = contrat.DateDebutContrat.AddYears(1);
                }
                // Saved before the pending offers are cleared, so the accepted contract is stored
                // before the other offers are deleted.
                PersistContratJoueur(contrat);

                // The player's other offers are deleted once one has been accepted.
                supprimerContratsPendingsJoueur(joueur.EtatCivil.IdJoueur);

                if (contrat is ContratJoueurSimple && ((ContratJoueurSimple)contrat).Voiture == true)
                {
                    PayerLaVoiture((ContratJoueurSimple)contrat);
                }

                AfficherNotes_SVC.UpdateSignature(joueur);
                Joueurs.EtatJoueurs_SVC.GererLaSatisfactionDuJoueurQuiArriveDansUneNouvelleEquipe(joueur, team);
                LibSVC.Equipes.Cohesion_SVC.UpdateCohesionAfterNewSignature(team, joueur, contrat);
            }
            catch (Exception exception)
            {
                Monitoring.Exception(exception, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod("AccepterContratJoueurLibreContrat"), Partie_Memoire.DateActuelle);
            }
        }

        /// <summary>
        /// Accepts an offer for a player who is still under contract. The new contract is stored as
        /// ContractInProgress and starts the day after the running one ends, and the player's other
        /// pending offers are deleted. Example: a running contract ending 30 June makes the new one
        /// start on 1 July. Without a running contract, the offer keeps its own start date.
        /// </summary>
        public static void AccepterContratJoueurNonLibre(int idj, Contrats.ContratChoix.ContratChoixJoueur _contratChoix, ContratJoueur contrat_joueur_en_cours)
        {
            try
            {
                // Applies only to exception-type contracts (neither Medical nor Normal) offered by
                // the player's own team.
                if (contrat_joueur_en_cours != null && _contratChoix.Contrat.TypeException != (byte)ContratType.Medical && _contratChoix.Contrat.TypeException != (byte)ContratType.Normal
                    && contrat_joueur_en_cours.Id_equipe == _contratChoix.Contrat.Id_equipe)
                {
                    // on verifie s'il faut ajuster ou non la date
                    if (_contratChoix.Contrat.DateDebutContrat.Month == 7)
                    {
                        // When that offer starts in July, the running contract's start moves one
                        // month later before the new start date is computed; its end date is not
                        // changed.
                        contrat_joueur_en_cours.DateDebutContrat = contrat_joueur_en_cours.DateDebutContrat.AddMonths(1);
                        PersistContratJoueur(contrat_joueur_en_cours);
                    }
                }

                if (contrat_joueur_en_cours != null)
                {
                    // Computed after the July adjustment above, which changes only the running
                    // contract's start, so it has no effect on this date.
                    _contratChoix.Contrat.DateDebutContrat = contrat_joueur_en_cours.DateFinContrat.AddDays(1);
                }

                // Stored as ContractInProgress rather than validated; the player does not change
                // team here.
                _contratChoix.Contrat.Accepte = (byte)QueryAccepte.ContractInProgress;
                PersistContratJoueur(_contratChoix.Contrat);

                supprimerContratsPendingsJoueur(idj);
            }
            catch (Exception exception)
            {
                Monitoring.Exception(exception, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod("AccepterContratJoueurNonLibre"), Partie_Memoire.DateActuelle);
            }
        }

        /// <summary>
        /// Completes a transfer at once. The running contract is ended today and marked terminated,
        /// departure satisfaction is handled, and the player is released, given a number and added
        /// to the buying team. A car clause is charged, arrival satisfaction runs, and the new
        /// contract starts today as validated. If RechercherContratJoueurEnCours returns null, the
        /// next line throws and the whole step is logged and skipped.
        /// </summary>
        public static void AccepterContratJoueurTransfert(int idj, Contrats.ContratChoix.ContratChoixJoueur _contratChoix)
        {
            try
            {
                var ct = RechercherContratJoueurEnCours(idj);
                // The old contract's end is set to today before the release, which also looks up
                // the running contract.
                ct.DateFinContrat = Partie_Memoire.DateActuelle;
                ct.Accepte = (byte)QueryAccepte.ClubTerminateContract_GivePlayerFreedom;
                PersistContratJoueur(ct);

                // Departure satisfaction runs before LibererJoueur clears his team; the buying
                // team is the one passed in.
                Joueurs.EtatJoueurs_SVC.GererLaSatisfactionDuJoueurQuiQuitteSonEquipe(_contratChoix.Joueur, _contratChoix.Equipe);
                LibererJoueur(_contratChoix.Joueur);

                // The cast assumes the buying team is an EquipeClub.
                EquipesClubs_SVC.AssignerUnNumeroAuJoueur((EquipeClub)_contratChoix.Equipe, _contratChoix.Joueur); // assigne le numero de maillot
                // The team id is set before the roster addition on the next line.
                Joueurs.Joueurs_SVC.UpdateTeamId(_contratChoix.Joueur, _contratChoix.Equipe.IdEquipe);
                Joueurs.Joueurs_SVC.AjouterJoueurDansEquipe(_contratChoix.Equipe.IdEquipe, _contratChoix.Joueur);

                if (_contratChoix.Contrat is ContratJoueurSimple && ((ContratJoueurSimple)_contratChoix.Contrat).Voiture == true)
                {
                    PayerLaVoiture((ContratJoueurSimple)_contratChoix.Contrat);
                }

                Joueurs.EtatJoueurs_SVC.GererLaSatisfactionDuJoueurQuiArriveDansUneNouvelleEquipe(_contratChoix.Joueur, _contratChoix.Equipe);

                // The transfer contract starts today, whatever start the offer held.
                _contratChoix.Contrat.DateDebutContrat = Partie_Memoire.DateActuelle;
                _contratChoix.Contrat.Accepte = (byte)QueryAccepte.ValidateContract;
                PersistContratJoueur(_contratChoix.Contrat);

                Joueurs.AfficherNotes_SVC.UpdateSignature(idj);
                LibSVC.Equipes.Cohesion_SVC.UpdateCohesionAfterNewSignature(_contratChoix.Equipe, _contratChoix.Joueur, _contratChoix.Contrat);
            }
            catch (Exception exception)
            {
                Monitoring.Exception(exception, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod("AccepterContratJoueurTransfert"), Partie_Memoire.DateActuelle);
            }
        }

        /// <summary>
        /// Moves a player to a youth team without a transfer. He is released without a need
        /// analysis on the old team (maj_besoins_equipe false), taken out of the index-0 list,
        /// numbered and added to the new team. A validated ContratJoueurEspoir at salary 0 starting
        /// today is then created and persisted, and his pending offers are deleted.
        /// </summary>
        public static void FaireChangerUnJoueurDEquipeEspoir(Joueur joueur, EquipeClub nouvelle_equipe)
        {
            try
            {
                // false skips BesoinJoueurEquipe_SVC.AjouterUneAnalyse for the team he leaves.
                LibererJoueur(joueur, false);

                EquipesClubs_Memoire.ListeEquipe[0].ListeJoueurs.Remove(joueur.EtatCivil.IdJoueur);
                EquipesClubs_SVC.AssignerUnNumeroAuJoueur(nouvelle_equipe, joueur); // assigne le numero de maillot

                Joueurs.Joueurs_SVC.AjouterJoueurDansEquipe(nouvelle_equipe.IdEquipe, joueur);
                Joueurs.Joueurs_SVC.UpdateTeamId(joueur, nouvelle_equipe.IdEquipe);

                DateTime dateDebutContrat = Partie_Memoire.DateActuelle;
                dateDebutContrat = Partie_Memoire.DateActuelle;
                // Salary 0 with a yearly time unit and Espoir_Surclasse status.
                var contrat = new LibMETIER.Contrats.ContratJoueurEspoir(joueur.EtatCivil.IdJoueur, nouvelle_equipe.IdEquipe, 0, dateDebutContrat, 0,
                    (byte)StatutSalaire.Joueur_Remplacant, (byte)StatutJoueur.Espoir_Surclasse, (byte)DispoJoueur.Dispo, (byte)UniteDeTemps.Annee, Partie_Memoire.DateActuelle, 0, (byte)TypeContrat.Espoir);

                contrat.Accepte = (byte)QueryAccepte.ValidateContract;
                // If the constructor leaves the end date before today's start, the end is set one
                // year after the start.
                if (contrat.DateDebutContrat > contrat.DateFinContrat)
                {
                    contrat.DateFinContrat = contrat.DateDebutContrat.AddYears(1);
                }

                PersistContratJoueur(contrat);

                supprimerContratsPendingsJoueur(joueur.EtatCivil.IdJoueur);

                if (contrat is ContratJoueurSimple && ((ContratJoueurSimple)contrat).Voiture == true)
                {
                    PayerLaVoiture(contrat);
                }

                Joueurs.AfficherNotes_SVC.UpdateSignature(joueur);
                Joueurs.EtatJoueurs_SVC.GererLaSatisfactionDuJoueurQuiArriveDansUneNouvelleEquipe(joueur, nouvelle_equipe);
            }
            catch (Exception exception)
            {
                Monitoring.Exception(exception, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod("FaireChangerUnJoueurDEquipeEspoir"), Partie_Memoire.DateActuelle);
            }
        }

        /// <summary>
        /// Resolves the coach by id and signs him with the choice's team and contract; the inner
        /// overload also catches its own exceptions.
        /// </summary>
        public static void AccepterContratCoachLibre(int id_coach, Contrats.ContratChoix.ContratChoixCoach _contratChoix)
        {
            try
            {
                AccepterContratCoachLibre(Persons_SVC.GetPersonById(id_coach), _contratChoix.Equipe, _contratChoix.Contrat);
            }
            catch (Exception exception)
            {
                Monitoring.Exception(exception, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod("AccepterContratCoachLibre"), Partie_Memoire.DateActuelle);
            }
        }

        /// <summary>
        /// Signs a free coach or staff member. For the game's own coach (Partie_Memoire.Coach_id),
        /// it first switches the game to the new club or national team, checks the staff contracts,
        /// raises the interface flag, sends email type 88 and deletes emails of types 10003, 10001
        /// and 91. Then, for anyone, the person joins the team, the team id is set by team kind,
        /// the contract starts today and is validated and persisted, satisfaction runs, pending
        /// offers and envoyer_postulation events of the same kind are removed, and the contract is
        /// attached to the person.
        /// </summary>
        public static void AccepterContratCoachLibre(Person person, Equipe team, ContratPerson Contrat)
        {
            try
            {
                if (person.IdPerson == Partie_Memoire.Coach_id)
                {
                    // Stays 0 for a team that is neither an EquipeClub nor an EquipeNationale, and
                    // that 0 then goes into the email.
                    int teamId = 0;

                    if (team is EquipeClub)
                    {
                        teamId = team.IdEquipe;
                        // Game ids come from the contract, while teamId for the email comes from
                        // the team object.
                        Partie_Memoire.Equipe_id = Contrat.Id_equipe;
                        // LigueJoueur follows the new club's championship; the national branch
                        // leaves it unchanged.
                        Partie_Memoire.LigueJoueur = EquipesClubs_SVC.RechercherChampionnatIdFromEquipe(Contrat.Id_equipe);
                    }
                    else if (team is EquipeNationale)
                    {
                        teamId = team.IdEquipe;
                        Partie_Memoire.EquipeNationaleId = Contrat.Id_equipe;
                        Achievements.Achievements_SVC.AjouterAchievment("LE_SELECTIONNEUR");
                        Equipes.EquipesNationales_SVC.DebloquerLesNotesDesJoueursDuPays((EquipeNationale)team);
                        Equipes.EquipesNationales_SVC.RegarderSiIlFautEnvoyerUnMessagePourValiderLaSelection((EquipeNationale)team);
                    }

                    // The staff check runs after the game's team ids are set and before the person
                    // joins the team below.
                    Staff_SVC.VerifierLaFinDeContratDesMembresDuStaff(team);

                    Partie_Memoire.MiseAJourInterface = true;

                    string expediteur = Localisation.GetStringFromResources("TITRE_DIRIGEANT");
                    string message = Localisation.GetStringFromResources("MESSAGE_SUJET_88");
                    LibSVC.Messageries.Messagerie_SVC.envoyerEmail(Partie_Memoire.DateActuelle, expediteur, message, 88, teamId, 0, 0, 0, 0, 0, 0, 0, 0);
                    Messagerie_SVC.SupprimerEmailsParType(10003);
                    Messagerie_SVC.SupprimerEmailsParType(10001);
                    Messagerie_SVC.SupprimerEmailsParType(91);
                }

                // The person joins the team's staff before the team id fields are updated.
                Persons_SVC.AddPersonInTeam(team.IdEquipe, person, Contrat);

                // 0 for clubs and 1 for national teams; only pending offers and events of that
                // kind are deleted.
                byte team_type = 0;
                if (team is EquipeClub)
                {
                    Persons_SVC.UpdateTeamIdClubPerson(person, team.IdEquipe, Contrat);
                }
                else if (team is EquipeNationale)
                {
                    team_type = 1;
                    Persons_SVC.UpdateTeamIdNationalCoach(person, team.IdEquipe, Contrat);
                }

                // The start date is stored as separate day, month and year fields; a day fits in a
                // byte and a year up to 9999 fits in an Int16.
                Contrat.Debut_jour = Convert.ToByte(Partie_Memoire.DateActuelle.Day);
                Contrat.Debut_mois = Convert.ToByte(Partie_Memoire.DateActuelle.Month);
                Contrat.Debut_annee = Convert.ToInt16(Partie_Memoire.DateActuelle.Year);
                Contrat.Accepte = (byte)QueryAccepte.ValidateContract;
                // Persisted as validated before the satisfaction update and the deletion of other
                // offers.
                PersistContratPerson(Contrat);

                EtatJoueurs_SVC.GererLaSatisfactionQuandCoachArriveDansUneNouvelleEquipe(person, team);

                // Offers from other teams of the same kind go as well, once one has been accepted.
                supprimerContratsPendingsPersonne(person.IdPerson, team_type);

                // Scheduled envoyer_postulation events for this person and kind are removed.
                Evenement.supprimerEvenementsParArgId13EtFonction("envoyer_postulation", person.IdPerson, team_type);
                person.SetContrat(Contrat);
            }
            catch (Exception exception)
            {
                Monitoring.Exception(exception, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod("AccepterContratCoachLibre"), Partie_Memoire.DateActuelle);
            }
        }

        /// <summary>
        /// Accepts an offer for a coach who is still under contract. With his current team it is a
        /// renewal: the end date, salary and bonuses of the new contract are copied onto the
        /// existing contract of the same type, which is persisted, and the new contract row is
        /// deleted. With another team, the new contract starts the day after the current one of
        /// that type ends and is stored as ContractInProgress. In both cases the game's own coach
        /// loses emails of types 10003, 10001 and 91, and pending offers and envoyer_postulation
        /// events of that type are deleted.
        /// </summary>
        public static void AccepterContratCoachNonLibre(int id_coach, Contrats.ContratChoix.ContratChoixCoach _contratChoix)
        {
            try
            {
                var person = Persons_SVC.GetPersonById(id_coach);

                byte type_contrat = _contratChoix.Contrat.TypeContrat;
                if (person.EquipeId == _contratChoix.Equipe.IdEquipe)
                {
                    _contratChoix.Contrat.Accepte = (byte)QueryAccepte.ClubTerminateContract_GivePlayerFreedom;
                    var contrat_old_td = person.RechercherContratFromType(type_contrat);
                    // When the person has no contract of this type, nothing is copied or deleted,
                    // and only the renewal satisfaction runs.
                    if (contrat_old_td != null)
                    {
                        // The existing contract keeps its start and its id, and takes the person's
                        // team id.
                        contrat_old_td.Id_equipe = person.EquipeId;
                        contrat_old_td.Fin_jour = _contratChoix.Contrat.Fin_jour;
                        contrat_old_td.Fin_mois = _contratChoix.Contrat.Fin_mois;
                        contrat_old_td.Fin_annee = _contratChoix.Contrat.Fin_annee;
                        contrat_old_td.Salaire = _contratChoix.Contrat.Salaire;
                        contrat_old_td.Victoire_championnat = _contratChoix.Contrat.Victoire_championnat;
                        contrat_old_td.Victoire_coupe = _contratChoix.Contrat.Victoire_coupe;
                        contrat_old_td.Prime = _contratChoix.Contrat.Prime;
                        person.SetContrat(contrat_old_td);
                        PersistContratPerson(contrat_old_td);
                        // The offer row is deleted by its id once its terms live on the existing
                        // contract.
                        DAO.SupprimerContratPerson(_contratChoix.Contrat.Id);
                    }

                    // Renewal satisfaction runs whether or not an existing contract was found.
                    EtatJoueurs_SVC.GererLaSatisfactionQuandCoachRenouvelle(person, _contratChoix.Equipe);
                }
                else
                {
                    // Assumes a contract of this type exists; a null result throws and is logged.
                    // Example: a contract ending 31 May gives a new start on 1 June.
                    DateTime date = person.RechercherContratFromType(type_contrat).DateFinContrat;
                    date = date.AddDays(1);
                    _contratChoix.Contrat.Debut_jour = Convert.ToByte(date.Day);
                    _contratChoix.Contrat.Debut_mois = Convert.ToByte(date.Month);
                    _contratChoix.Contrat.Debut_annee = Convert.ToInt16(date.Year);
                    _contratChoix.Contrat.Accepte = (byte)QueryAccepte.ContractInProgress;
                    PersistContratPerson(_contratChoix.Contrat);
                }

                if (id_coach == Partie_Memoire.Coach_id)
                {
                    Messagerie_SVC.SupprimerEmailsParType(10003);
                    Messagerie_SVC.SupprimerEmailsParType(10001);
                    Messagerie_SVC.SupprimerEmailsParType(91);
                }

                supprimerContratsPendingsPersonne(id_coach, type_contrat);

                Evenement.supprimerEvenementsParArgId13EtFonction("envoyer_postulation", id_coach, type_contrat);
            }
            catch (Exception exception)
            {
                Monitoring.Exception(exception, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod("AccepterContratCoachNonLibre"), Partie_Memoire.DateActuelle);
            }
        }

        /// <summary>
        /// Charges a fixed car cost of 10000 to the contract's team: the current budget drops by
        /// 10000 and a Voiture transaction of -10000 is recorded for the player.
        /// </summary>
        static void PayerLaVoiture(ContratJoueurSimple contratJoueurSimple)
        {
            try
            {
                int voiture_ht = 10000;

                // The budget is lowered before the transaction is recorded; both use the same
                // negative amount.
                Equipes.Clubs.Budgets_SVC.MiseAJourBudgetActuelEquipe(contratJoueurSimple.Id_equipe, -1 * voiture_ht);
                Equipes.Clubs.Banque_SVC.addTransaction(contratJoueurSimple.Id_equipe, (byte)TypeTransaction.Voiture, Partie_Memoire.DateActuelle, -1 * voiture_ht, true, contratJoueurSimple.Id_joueur);
            }
            catch (Exception exception)
            {
                Monitoring.Exception(exception, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod("PayerLaVoiture"), Partie_Memoire.DateActuelle);
            }
        }

        /// <summary>
        /// Records one month of housing as a Logement transaction of minus the rent for the player
        /// and returns the rent. Only the transaction is recorded; no MiseAJourBudgetActuelEquipe
        /// call is made. Returns 0 if the rent lookup fails before it is set.
        /// </summary>
        public static int PayerLeLogement(ContratJoueurSimple contratJoueurSimple)
        {
            int loyer_ht = 0;

            try
            {
                loyer_ht = RechercherPrixLoyerMensuel(EquipesClubs_SVC.RechercherEquipeParId(contratJoueurSimple.Id_equipe));
                Equipes.Clubs.Banque_SVC.addTransaction(contratJoueurSimple.Id_equipe, (byte)TypeTransaction.Logement, Partie_Memoire.DateActuelle, -1 * loyer_ht, true, contratJoueurSimple.Id_joueur);
            }
            catch (Exception exception)
            {
                Monitoring.Exception(exception, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod("PayerLeLogement"), Partie_Memoire.DateActuelle);
            }

            return loyer_ht;
        }

        /// <summary>
        /// The monthly rent is 1000 scaled by the team country's CoefficientCoutLoyer, or 1000 when
        /// PaysId is 0 or less or the lookup fails. Example: a coefficient of 1.25 gives 1250.
        /// Math.Round with 0 digits rounds halves to the even integer, so a raw rent of 1250.5
        /// would give 1250.
        /// </summary>
        public static int RechercherPrixLoyerMensuel(EquipeClub equipeClub)
        {
            double loyer_ht = 1000;

            try
            {
                if (equipeClub.PaysId > 0)
                {
                    LibMETIER.Geographie.Pays paysDeLEquipe = LibSVC.Geographie.Pays_SVC.RechercherPaysParId(equipeClub.PaysId);
                    // Kept as a double until the final rounding, so fractional coefficients are
                    // not truncated early.
                    loyer_ht = loyer_ht * paysDeLEquipe.CoefficientCoutLoyer;
                }
            }
            catch (Exception exception)
            {
                Monitoring.Exception(exception, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod("RechercherPrixLoyerMensuel"), Partie_Memoire.DateActuelle);
            }

            return Convert.ToInt32(Math.Round(loyer_ht, 0));
        }

        /// <summary>
        /// Looks the player up by id; for an unknown id the overload below receives null and does
        /// nothing.
        /// </summary>
        public static void LibererJoueur(int idj)
        {
            LibererJoueur(Joueurs_SVC.RechercherJoueurParId(idj));
        }

        /// <summary>
        /// Detaches a player from his club and makes him free. Its steps: shirt number 255, an
        /// optional need analysis for the old team, team id 0, removal from the old roster, a
        /// foreigner count update, the running contract ended today and marked terminated, a
        /// cohesion update, removal from any team he is at the disposal of, salary 0 on the
        /// player's contract, addition to the index-0 list, availability set to Dispo, the stored
        /// team id and number updated, and his composition entries removed. Callers that then sign
        /// him take him out of the index-0 list again.
        /// </summary>
        public static void LibererJoueur(Joueur joueur, bool maj_besoins_equipe = true)
        {
            try
            {
                if (joueur != null)
                {
                    // Saved before IdEquipe is zeroed below; every later step on the old team uses
                    // this copy.
                    var id_equipe_precedente = joueur.EtatCivil.IdEquipe;
                    // 255 is written as the current club number before the team is left.
                    joueur.EtatCivil.NumeroActuelEnClub = 255;

                    EquipeClub equipe_precedente = EquipesClubs_SVC.RechercherEquipeParId(id_equipe_precedente);
                    // maj_besoins_equipe false skips the need analysis;
                    // FaireChangerUnJoueurDEquipeEspoir passes false.
                    if (maj_besoins_equipe && Equipes.Equipes_SVC.EstCeQuUneEquipeEstJouable(equipe_precedente))
                    {
                        BesoinJoueurEquipe_SVC.AjouterUneAnalyse(id_equipe_precedente);
                    }

                    joueur.EtatCivil.IdEquipe = 0;

                    // indexOfIdj returns -1 when the player is not in the list, so RemoveAt runs
                    // only for a valid index.
                    int index = equipe_precedente.indexOfIdj(joueur.EtatCivil.IdJoueur);
                    if (index > -1)
                    {
                        equipe_precedente.ListeJoueurs.RemoveAt(index);
                    }

                    // With no previous team id (0), the foreigner count, contract closing and
                    // cohesion steps are skipped.
                    if (id_equipe_precedente > 0)
                    {
                        EquipesClubs_SVC.UpdateNbEtrangers(id_equipe_precedente);

                        // The running contract ends today and is marked terminated, so it is no
                        // longer the running one.
                        ContratJoueur contratActuel = RechercherContratJoueurEnCours(joueur.EtatCivil.IdJoueur);
                        if (contratActuel != null)
                        {
                            contratActuel.Accepte = (byte)QueryAccepte.ClubTerminateContract_GivePlayerFreedom;
                            contratActuel.DateFinContrat = Partie_Memoire.DateActuelle;
                            PersistContratJoueur(contratActuel);
                        }
                        // Runs even when no running contract was found, and then receives null for
                        // it.
                        Cohesion_SVC.UpdateCohesionAfterDeparture(equipe_precedente, contratActuel, joueur);
                    }

                    // A player at the disposal of another team is returned to 0 there, with false
                    // as the last argument.
                    if (joueur.EtatCivil.IdEquipeDisposition > 0)
                    {
                        Tactiques.Tactiques_SVC.MettreUnJoueurADispositionDUneEquipe(joueur, 0, false);
                    }

                    // Sets the salary on the player's ContratDuJoueur object; the stored contract
                    // was handled above.
                    joueur.ContratDuJoueur.Salaire = 0;
                    // Freed players are added to the index-0 list; the signing methods take them
                    // out of it again.
                    EquipesClubs_Memoire.ListeEquipe[0].ListeJoueurs.Add(joueur.EtatCivil.IdJoueur);

                    Joueurs.Joueurs_SVC.UpdateDisponibiliteJoueur(joueur, (byte)DispoJoueur.Dispo);
                    Joueurs.Joueurs_SVC.UpdateTeamId(joueur, 0);
                    Joueurs.Joueurs_SVC.UpdateNumeroMaillot(joueur);

                    // Composition entries for this player are removed, with 0 as the second
                    // argument.
                    Tactiques.Tactiques_SVC.SupprimerLaCompositionPourUnJoueur(joueur.EtatCivil.IdJoueur, 0);

                }
            }
            catch (Exception exception)
            {
                Monitoring.Exception(exception, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod("LibererJoueur"), Partie_Memoire.DateActuelle);
            }
        }

        /// <summary>
        /// Withdraws a team's pending offer to a player. It deletes the offer and its
        /// limite_envoi_contrat event, and deletes the choisir_contrat event when no offers remain.
        /// For a ContratJoueurEspoir offer it lowers the interest's offer counter. For an offer
        /// still in EnvoyerEnvoyerContrat_EnReflexion, it also removes the matching transfer, its
        /// offers and its events. Nothing happens when the team has no pending offer to the player.
        /// </summary>
        public static void AnnulerUneOffreDeContratAUnJoueur(int idj, int id_equipe)
        {
            try
            {
                // The offer is kept in cj after its row is deleted, so its class and Accepte state
                // can still be read below.
                var cj = rechercherContratsPendingsJoueurEquipe(idj, id_equipe);
                if (cj != null)
                {
                    supprimerContratsPendingsJoueurEquipe(idj, id_equipe);

                    // The event is matched by player id alone, not by team.
                    Evenement.supprimerEvenementsParArgIdEtFonction("limite_envoi_contrat", idj);

                    // Counted after the deletion above, so the decision event is removed only when
                    // this was the last offer.
                    if (rechercherContratsPendingsJoueur(idj).Count == 0)
                    {
                        Evenement.supprimerEvenementsParArgIdEtFonction("choisir_contrat", idj);
                    }

                    // Only youth offers touch the interest record; the third argument of the
                    // lookup is 0.
                    if (cj is ContratJoueurEspoir)
                    {
                        Joueur tjoueur = Joueurs_SVC.RechercherJoueurParId(idj);
                        var ji = Interets_Equipes_SVC.RechercherLInteretDuJoueurPourUneEquipe(tjoueur, id_equipe, 0);
                        // Lowers the interest's NombrePropositionsContrat by one and persists it.
                        ji.NombrePropositionsContrat--;
                        Interets_Equipes_SVC.PersisterInteretJoueur(tjoueur, ji);
                    }

                    // Only offers still in EnvoyerEnvoyerContrat_EnReflexion carry a transfer to
                    // undo.
                    if (cj.Accepte == (byte)QueryAccepte.EnvoyerEnvoyerContrat_EnReflexion)
                    {
                        // The transfer issued by this team for the player is deleted with its
                        // offers and with its choisir_transfert event, matched by transfer id and
                        // player id.
                        LibMETIER.Contrats.Transfert contrat_en_cours = Transfert_SVC.RechercherTransfertEnCoursParIdJoueurEtEmisEquipe(idj, id_equipe);
                        if (contrat_en_cours != null)
                        {
                            Transfert_SVC.SupprimerTransfertParId(contrat_en_cours.Id);
                            Transfert_SVC.SupprimerToutesLesOffres(idj, id_equipe);
                            Evenement.supprimerEvenementsParArgIdEtArgId2EtFonction("choisir_transfert", contrat_en_cours.Id, idj);
                        }

                        // fin_envoi_offres_transfert events for the player are removed whether or
                        // not a transfer was found.
                        Evenement.supprimerEvenementsParArgIdEtFonction("fin_envoi_offres_transfert", idj);
                    }
                }
            }
            catch (Exception exception)
            {
                Monitoring.Exception(exception, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod("AnnulerUneOffreDeContratAUnJoueur"), Partie_Memoire.DateActuelle);
            }
        }

        /// <summary>
        /// Stores an offer and schedules the player's decision. The offer is persisted, and
        /// GestionContrats aligns the player's other pending offers to it. If no choisir_contrat
        /// event exists, one is created 4 to 6 days ahead; otherwise the first existing event is
        /// moved two days later, but to no less than two days after today, and the
        /// limite_envoi_contrat events are cleared. Finally, the newest type 46 email about the
        /// player gets Info9 set to 1 when both the offer's team and Partie_Memoire.Equipe_id are
        /// above 0.
        /// </summary>
        public static void EnvoyerUnContratAuJoueur(ContratJoueur cj, int id_transfert)
        {
            try
            {
                PersistContratJoueur(cj);
                GestionContrats.AlignPendingContractsToTheCurrentOffer(cj, Joueurs.Joueurs_SVC.RechercherJoueurParId(cj.Id_joueur), 0);

                if (Evenement.rechercherEvenementsParArgIdEtFonction("choisir_contrat", cj.Id_joueur).Count == 0)
                {
                    Random random = Partie_Memoire.random;
                    DateTime tmp = Partie_Memoire.DateActuelle;
                    // Random.Next excludes its upper bound 7, so the delay is 4, 5 or 6 days.
                    tmp = tmp.AddDays(random.Next(4, 7));
                    Evenements_SVC.AjouterEvenement(0, tmp.Day, tmp.Month, tmp.Year, new LibSVC.Evenements.ChoisirContrat(), cj.Id_joueur, id_transfert, 0, 0, 0, 0, 0, 0, 0, "");
                }
                else
                {
                    var tev = Evenement.rechercherEvenementsParArgIdEtFonction("choisir_contrat", cj.Id_joueur);
                    if (tev.Count > 0)
                    {
                        // Example: an event on 5 March with today on 11 March gives 7 March, which
                        // is in the past, so it becomes 13 March; an event on 10 March gives 12
                        // March, which is kept.
                        DateTime date = new DateTime((int)tev[0].Date_annee, (int)tev[0].Date_mois, (int)tev[0].Date_jour);
                        date = date.AddDays(2);
                        if (date < Partie_Memoire.DateActuelle)
                        {
                            date = Partie_Memoire.DateActuelle.AddDays(2);
                        }
                        // Setting Date and calling Persist writes the new date back to the stored
                        // event.
                        tev[0].Date = date;
                        tev[0].Persist();
                    }

                    Evenement.supprimerEvenementsParArgIdEtFonction("limite_envoi_contrat", cj.Id_joueur);
                }

                // Runs on both paths, so any limite_envoi_contrat event still left for this player
                // is removed one by one.
                var evedf = Evenement.rechercherEvenementsParArgIdEtFonction("limite_envoi_contrat", cj.Id_joueur);
                for (int i = 0; i < evedf.Count; i++)
                {
                    Evenements_SVC.SupprimerEvenement(evedf[i]);
                }

                // Needs a positive team on the offer and a positive game team; the newest matching
                // email is then marked through Info9.
                if (cj.Id_equipe > 0 && Partie_Memoire.Equipe_id > 0)
                {
                    var lstEmail = (from u in Messagerie_SVC.RechercherLesMessagesParTypeEtInfo2(46, cj.Id_joueur)
                                    orderby u.Date descending
                                    select u).FirstOrDefault();
                    if (lstEmail != null)
                    {
                        lstEmail.Info9 = 1;
                        Messagerie_SVC.UpdateArgsEmail(lstEmail);
                    }
                }
            }
            catch (Exception exception)
            {
                Monitoring.Exception(exception, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod("EnvoyerUnContratAuJoueur"), Partie_Memoire.DateActuelle);
            }
        }

        /// <summary>
        /// S'occupe de virer les joueurs et coachs dont les contrats sont terminé
        /// </summary>
        public static void ReparerLesContrats()
        {
            // Releases every player whose running contract ended before today, and every person
            // whose contract has an expiration date before today. Persons are released with team
            // id 0, which makes LibererPerson clear both the club and the national link, not only
            // the expired one.
            try
            {
                // Both lists are built before any release, so releases during the loop do not
                // change what is processed.
                List<KeyValuePair<int, ContratJoueur>> lstPlayersAvecContrat = DAO.GetAllOnGoingContractsPlayers().Where(u => u.Value.DateFinContrat < Partie_Memoire.DateActuelle).ToList();
                for (int i = 0; i < lstPlayersAvecContrat.Count; i++)
                {
                    LibererJoueur(lstPlayersAvecContrat[i].Value.Id_joueur);
                }

                // Contracts without an expiration date are not released here, whatever
                // DateFinContrat holds.
                List<ContratPerson> lstPersonsAvecContrat = DAO.GetAllOnGoingContractsPersonsList().Where(u => u.HasExpirationDate && u.DateFinContrat < Partie_Memoire.DateActuelle).ToList();

                for (int i = 0; i < lstPersonsAvecContrat.Count; i++)
                {
                    LibererPerson(Persons_SVC.GetPersonById(lstPersonsAvecContrat[i].Id_Person), 0);
                }
            }
            catch (Exception exception)
            {
                Monitoring.Exception(exception, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod("ReparerLesContrats"), Partie_Memoire.DateActuelle);
            }
        }

        /// <summary>
        /// Removes a person from a club, a national team or both. A positive id_equipe_qui_le_vire
        /// clears only the side whose current team id equals it; 0 clears both sides. Example:
        /// EquipeId 12 and EquipeNationaleId 50010 with id 12 give club true and international
        /// false, so only team 12 loses him; with id 0 both teams are listed and both sides
        /// cleared. The person becomes a free agent only when both ids end at 0, and for the game's
        /// own coach the training, need analysis, game team ids and some emails are reset.
        /// </summary>
        public static void LibererPerson(Person mc, int id_equipe_qui_le_vire)
        {
            try
            {
                // The id is 0 for ReparerLesContrats and the new team's id for
                // MettreLesContratsFinissants.
                bool club = (id_equipe_qui_le_vire > 0 && mc.EquipeId > 0 && id_equipe_qui_le_vire == mc.EquipeId) || (id_equipe_qui_le_vire == 0);
                bool international = (id_equipe_qui_le_vire > 0 && mc.EquipeNationaleId > 0 && id_equipe_qui_le_vire == mc.EquipeNationaleId) || (id_equipe_qui_le_vire == 0);

                // Teams whose staff lists must drop the person: the given id, or with 0 every team
                // he currently belongs to.
                List<int> lstIdEquipesConcernees = id_equipe_qui_le_vire > 0 ? new List<int>() { id_equipe_qui_le_vire } : new List<int>();

                if (id_equipe_qui_le_vire == 0 && mc.EquipeId > 0)
                    lstIdEquipesConcernees.Add(mc.EquipeId);
                if (id_equipe_qui_le_vire == 0 && mc.EquipeNationaleId > 0)
                    lstIdEquipesConcernees.Add(mc.EquipeNationaleId);

                // The ids are cleared here, before the staff loop, but that loop uses the list
                // built above, so no team is missed.
                if (club)
                {
                    mc.EquipeId = 0;
                }
                if (international)
                {
                    mc.EquipeNationaleId = 0;
                }


                foreach (var idEquipe in lstIdEquipesConcernees)
                {
                    Equipe tmp = Equipes_SVC.RechercherEquipeParId(idEquipe);
                    // A team that does not list the person is skipped.
                    var staffMember = tmp.GetStaffMember(mc.IdPerson);
                    if (staffMember != null)
                    {
                        tmp.RemoveStaffMember(staffMember.IdPerson, staffMember.Job);
                        // Removing a coach also deletes that team's composition.
                        if (staffMember.Job == JobType.Coach)
                        {
                            Tactiques.Tactiques_SVC.SupprimerLaCompositionDUneEquipe(idEquipe);
                        }
                    }
                }

                // The club contract ends today, is marked terminated, is persisted, then is
                // detached from the person.
                if (club && mc.ContratClub != null)
                {
                    mc.ContratClub.Accepte = (byte)QueryAccepte.ClubTerminateContract_GivePlayerFreedom;
                    mc.ContratClub.DateFinContrat = Partie_Memoire.DateActuelle;
                    PersistContratPerson(mc.ContratClub);
                    mc.ContratClub = null;
                }
                // The national contract follows the same steps as the club contract, on its own
                // side.
                if (international && mc.ContratInternational != null)
                {
                    mc.ContratInternational.Accepte = (byte)QueryAccepte.ClubTerminateContract_GivePlayerFreedom;
                    mc.ContratInternational.DateFinContrat = Partie_Memoire.DateActuelle;
                    PersistContratPerson(mc.ContratInternational);
                    mc.ContratInternational = null;
                }

                // The person joins the free-agent pool only when neither side is left; dropping
                // one side keeps him attached to the other.
                if (mc.EquipeId == 0 && mc.EquipeNationaleId == 0)
                {
                    Persons_Memoire.AddFreeAgent(mc);
                }

                // The stored team ids are written as 0, with no contract, for each side that was
                // cleared.
                if (club)
                {
                    Persons_SVC.UpdateTeamIdClubPerson(mc, 0, null);
                }
                if (international)
                {
                    Persons_SVC.UpdateTeamIdNationalCoach(mc, 0, null);
                }

                // For the game's own coach, data tied to the lost team is cleared and the
                // interface flag is raised. The training and need-analysis calls use
                // Partie_Memoire.Equipe_id or EquipeNationaleId before those ids are zeroed, so
                // they must stay above the resets.
                if (mc.IdPerson == Partie_Memoire.Coach_id)
                {
                    if (club)
                    {
                        Entrainement_SVC.SupprimerEntrainementEquipe(Partie_Memoire.Equipe_id);
                        BesoinJoueurEquipe_SVC.AjouterUneAnalyse(Partie_Memoire.Equipe_id);
                        Partie_Memoire.Equipe_id = 0;
                        Partie_Memoire.LigueJoueur = 0;
                        Messagerie_SVC.SupprimerEmailsParType(10004);
                        Messagerie_SVC.SupprimerEmailsParType(5005);
                    }
                    if (international)
                    {
                        // The national side removes training and email type 10005; it does not run
                        // a need analysis.
                        Entrainement_SVC.SupprimerEntrainementEquipe(Partie_Memoire.EquipeNationaleId);
                        Partie_Memoire.EquipeNationaleId = 0;
                        Messagerie_SVC.SupprimerEmailsParType(10005);
                    }
                    Partie_Memoire.MiseAJourInterface = true;
                }
            }
            catch (Exception exception)
            {
                Monitoring.Exception(exception, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod("LibererPerson"), Partie_Memoire.DateActuelle);
            }
        }

        /// <summary>
        /// Fires a coach or staff member from a team and announces it. For team ids under 50000,
        /// the championship is looked up and, after LibererPerson, a league news item is sent. For
        /// the game's own coach, an achievement, an email of type 5007 carrying motif, and the
        /// deletion of type 10002 emails follow. Player satisfaction for the departure runs last.
        /// </summary>
        public static void LicencierCoach(Person mc, int id_equipe_qui_licencie, int motif = 0)
        {
            try
            {
                int id_championnat = 0;
                // Ids of 50000 and above get no championship, so no league news is sent for them.
                if (id_equipe_qui_licencie < 50000)
                {
                    id_championnat = EquipesClubs_SVC.RechercherChampionnatIdFromEquipe(id_equipe_qui_licencie);
                }

                LibererPerson(mc, id_equipe_qui_licencie);

                if (id_championnat > 0)
                {
                    string personGenre = Design_SVC.RechercherStringSexe(mc.Sexe);
                    // Random.Next(0, 4) picks one of four message variants (0 to 3) with a sex
                    // suffix; #t1 and #c1 are replaced by the team and person short names.
                    string message_ligue = Localisation.GetStringFromResources("INFO_LIGUE_TITRE_25_" + Partie_Memoire.random.Next(0, 4) + personGenre).Replace("#t1", Equipes_SVC.RechercherEquipeParId(id_equipe_qui_licencie).NomCourtEquipe).Replace("#c1", mc.NomCourt);
                    LibSVC.Competitions.InformationsChampionnat_SVC.envoyerInformationLigue(Partie_Memoire.DateActuelle, id_championnat, message_ligue, 25, mc.IdPerson, id_equipe_qui_licencie, 0, 0, 0, 0, 0, 0, 0);
                }

                if (mc.IdPerson == Partie_Memoire.Coach_id)
                {
                    Partie_Memoire.MiseAJourInterface = true;
                    // The achievement and the dismissal email apply only to the game's own coach.
                    Achievements.Achievements_SVC.AjouterAchievment("LICENCIE");

                    string expediteur = Localisation.GetStringFromResources("TITRE_DIRIGEANT");
                    string message = Localisation.GetStringFromResources("MESSAGE_SUJET_86");
                    LibSVC.Messageries.Messagerie_SVC.envoyerEmail(Partie_Memoire.DateActuelle, expediteur, message, 5007, mc.IdPerson, id_equipe_qui_licencie, motif, 0, 0, 0, 0, 0, 0);
                    Messagerie_SVC.SupprimerEmailsParType(10002);
                }
                // Runs for every dismissal, after the release, using the team that fired him.
                EtatJoueurs_SVC.GererLaSatisfactionQuandCoachQuiQuitteSonEquipe(mc, Equipes_SVC.RechercherEquipeParId(id_equipe_qui_licencie));
            }
            catch (Exception exception)
            {
                Monitoring.Exception(exception, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod("LicencierCoach"), Partie_Memoire.DateActuelle);
            }
        }

        /// <summary>
        /// Sends the renewal offer by team kind; a team that is neither an EquipeClub nor an
        /// EquipeNationale gets nothing.
        /// </summary>
        public static void renouvelerCoach(Person memoire_coach, Equipe equipe)
        {
            try
            {
                if (equipe is EquipeClub)
                {
                    GestionContrats.envoyerRenouvellementCoachClub(memoire_coach, equipe);
                }
                else if (equipe is EquipeNationale)
                {
                    GestionContrats.envoyerRenouvellementCoachInternational(memoire_coach, equipe);
                }
            }
            catch (Exception exception)
            {
                Monitoring.Exception(exception, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod("renouvelerCoach"), Partie_Memoire.DateActuelle);
            }
        }

        /// <summary>
        /// Withdraws a team's pending offer to a person, together with its
        /// limite_envoi_contrat_staff event for that person and team, and removes the
        /// choisir_contrat_coach decision event when no offer to him remains.
        /// </summary>
        public static void AnnulerUneOffreDeContratAUnePersonne(int idPerson, int id_equipe)
        {
            try
            {
                var cj = rechercherContratsPendingsPersonneEquipe(idPerson, id_equipe);
                if (cj != null)
                {
                    supprimerContratsPendingsPersonneEquipe(idPerson, id_equipe);

                    // Unlike the player version, this event is matched on both the person and the
                    // team.
                    Evenement.supprimerEvenementsParArgIdEtArgId2EtFonction("limite_envoi_contrat_staff", idPerson, id_equipe);

                    if (rechercherContratsPendingsPerson(idPerson).Count == 0)
                    {
                        Evenement.supprimerEvenementsParArgIdEtFonction("choisir_contrat_coach", idPerson);
                    }
                }
            }
            catch (Exception exception)
            {
                Monitoring.Exception(exception, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod("AnnulerUneOffreDeContratAUnePersonne"), Partie_Memoire.DateActuelle);
            }
        }

        /// <summary>
        /// Staff counterpart of EnvoyerUnContratAuJoueur. It persists the offer, then creates a
        /// choisir_contrat_coach event 4 to 6 days ahead or moves the existing one two days later,
        /// to no less than two days after today. It removes the limite_envoi_contrat_staff events
        /// for this person and team and marks the newest type 151 email about the person with Info9
        /// = 1. No alignment of other pending offers is done here.
        /// </summary>
        public static void EnvoyerUnContratALaPersonne(ContratPerson cj)
        {
            try
            {
                PersistContratPerson(cj);

                if (Evenement.rechercherEvenementsParArgIdEtFonction("choisir_contrat_coach", cj.Id_Person).Count == 0)
                {
                    Random random = Partie_Memoire.random;
                    DateTime tmp = Partie_Memoire.DateActuelle;
                    tmp = tmp.AddDays(random.Next(4, 7));
                    Evenements_SVC.AjouterEvenement(0, tmp.Day, tmp.Month, tmp.Year, new LibSVC.Evenements.ChoisirContratCoach(), cj.Id_Person, 0, 0, 0, 0, 0, 0, 0, 0, "");
                }
                else
                {
                    var tev = Evenement.rechercherEvenementsParArgIdEtFonction("choisir_contrat_coach", cj.Id_Person);
                    if (tev.Count > 0)
                    {
                        DateTime date = new DateTime((int)tev[0].Date_annee, (int)tev[0].Date_mois, (int)tev[0].Date_jour);
                        date = date.AddDays(2);
                        if (date < Partie_Memoire.DateActuelle)
                        {
                            date = Partie_Memoire.DateActuelle.AddDays(2);
                        }
                        tev[0].Date = date;
                        tev[0].Persist();
                    }

                    Evenement.supprimerEvenementsParArgIdEtArgId2EtFonction("limite_envoi_contrat_staff", cj.Id_Person, cj.Id_equipe);
                }

                // This lookup is keyed on both the person and the team, so limit events for other
                // teams' offers stay.
                var evedf = Evenement.rechercherEvenementsParArgId12EtFonction("limite_envoi_contrat_staff", cj.Id_Person, cj.Id_equipe);
                for (int i = 0; i < evedf.Count; i++)
                {
                    Evenements_SVC.SupprimerEvenement(evedf[i]);
                }

                if (cj.Id_equipe > 0 && Partie_Memoire.Equipe_id > 0)
                {
                    var lstEmail = (from u in Messagerie_SVC.RechercherLesMessagesParTypeEtInfo2(151, cj.Id_Person)
                                    orderby u.Date descending
                                    select u).FirstOrDefault();
                    if (lstEmail != null)
                    {
                        lstEmail.Info9 = 1;
                        Messagerie_SVC.UpdateArgsEmail(lstEmail);
                    }
                }
            }
            catch (Exception exception)
            {
                Monitoring.Exception(exception, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod("EnvoyerUnContratALaPersonne"), Partie_Memoire.DateActuelle);
            }
        }

        #endregion
        #region rechercher

        /// <summary>
        /// Pending offers to a player; the DAO call receives 0 as its second argument.
        /// </summary>
        public static List<ContratJoueur> rechercherContratsPendingsJoueur(int id_joueur)
        {
            return DAO.RechercherToutesLesPropositionsContratsJoueur(id_joueur, 0);
        }

        public static List<ContratJoueur> rechercherContratsPendingsEquipe(int id_equipe)
        {
            return DAO.RechercherToutesLesPropositionsContratsJoueurByEquipe(id_equipe);
        }

        public static List<ContratPerson> rechercherContratsStaffPendingsEquipe(int id_equipe)
        {
            return DAO.rechercherContratsStaffPendingsEquipe(id_equipe);
        }

        public static ContratJoueur rechercherContratsPendingsJoueurEquipe(int id_joueur, int id_equipe)
        {
            return DAO.RechercherPropositionEquipePourJoueur(id_joueur, id_equipe);
        }

        /// <summary>
        /// Team ids above 50000 search among Nationales offers; any other id searches among Clubs
        /// offers.
        /// </summary>
        public static ContratPerson rechercherContratsPendingsPersonneEquipe(int id_coach, int id_equipe)
        {
            byte ttype = (byte)TypeTache.Clubs;
            if (id_equipe > 50000)
            {
                ttype = (byte)TypeTache.Nationales;
            }

            return DAO.RechercherPropositionEquipePourPersonne(id_coach, id_equipe, ttype);
        }

        /// <summary>
        /// Returns the pending offers of team idt whose player is found, has Blesse of at most 1,
        /// and has at least 80 in the aptitude for position poste (index 1 is meneur through index
        /// 5 pivot). The other thresholds stay 0, so they pass for any aptitude of 0 or more.
        /// Example: poste 3 keeps players with Aptitude_ailier of 80 or more. poste 0 sets a slot
        /// that is not checked, so only the injury filter applies; values outside 0 to 5 throw.
        /// </summary>
        public static List<ContratJoueur> rechercherContratsPendingsEquipeParPoste(int idt, int poste)
        {
            List<ContratJoueur> liste = new List<ContratJoueur>();
            int[] oo = new int[6];
            // Only the chosen slot is raised to 80; every other slot stays at its default of 0.
            oo[poste] = 80;
            var toutes = rechercherContratsPendingsEquipe(idt);
            for (int i = 0; i < toutes.Count; i++)
            {
                var joueur = Joueurs.Joueurs_SVC.RechercherJoueurParId(toutes[i].Id_joueur);
                // Players no longer found are dropped before any aptitude is read.
                if (joueur != null && joueur.Blesse <= 1 && joueur.Aptitudes.Aptitude_meneur >= oo[1] && joueur.Aptitudes.Aptitude_arriere >= oo[2] && joueur.Aptitudes.Aptitude_ailier >= oo[3] && joueur.Aptitudes.Aptitude_interieur >= oo[4] && joueur.Aptitudes.Aptitude_pivot >= oo[5])
                {
                    liste.Add(toutes[i]);
                }
            }

            return liste;
        }

        public static ContratJoueur rechercherContratSigneJoueur(int id_joueur)
        {
            return DAO.RechercherFuturContratJoueurSigne(id_joueur);
        }

        public static ContratPerson rechercherContratSignePerson(int idPerson, int idTeam)
        {
            return DAO.RechercherFuturContratPersonneSigne(idPerson, idTeam);
        }

        public static List<ContratPerson> rechercherContratsPendingsPerson(int id_coach)
        {
            return DAO.RechercherToutesLesPropositionsContratsPersonne(id_coach);
        }

        public static ContratPerson rechercherContratsSignesCoach(int id_person, byte type_contrat)
        {
            return DAO.RechercherFuturContratPersonSigne(id_person, type_contrat);
        }

        public static List<ContratPerson> rechercherContratsPendingsEquipeParPerson(int id_equipe)
        {
            return DAO.RechercherToutesLesPropositionsContratsPersonneByEquipe(id_equipe);
        }

        #endregion
        #region supprimer

        /// <summary>
        /// Deletes each pending offer to the player, one SupprimerContrat call per offer.
        /// </summary>
        public static void supprimerContratsPendingsJoueur(int idj)
        {
            var av = rechercherContratsPendingsJoueur(idj);
            for (int i = 0; i < av.Count; i++)
            {
                SupprimerContrat(av[i]);
            }
        }

        public static void supprimerContratsPendingsJoueurEquipe(int idj, int idt)
        {
            var cp = rechercherContratsPendingsJoueurEquipe(idj, idt);
            if (cp != null)
            {
                SupprimerContrat(cp);
            }
        }

        /// <summary>
        /// Deletes the person's pending offers whose TypeContrat equals type_contrat and keeps
        /// offers of any other kind; errors are logged.
        /// </summary>
        public static void supprimerContratsPendingsPersonne(int idc, byte type_contrat)
        {
            try
            {
                var av = (from u in rechercherContratsPendingsPerson(idc) where u.TypeContrat == type_contrat select u).ToList();
                for (int i = 0; av != null && i < av.Count; i++)
                {
                    SupprimerContrat(av[i]);
                }
            }
            catch (Exception exception)
            {
                Monitoring.Exception(exception, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod("supprimerContratsPendingsPersonne"), Partie_Memoire.DateActuelle);
            }
        }

        public static void supprimerContratsPendingsPersonneEquipe(int idp, int idt)
        {
            var cp = rechercherContratsPendingsPersonneEquipe(idp, idt);
            if (cp != null)
            {
                SupprimerContrat(cp);
            }
        }

        /// <summary>
        /// Calls the matching SupprimerContrat overload by runtime type; a Contrat that is neither
        /// kind is ignored.
        /// </summary>
        public static void supprimerContratPending(Contrat mc)
        {
            if (mc is ContratJoueur)
            {
                SupprimerContrat((ContratJoueur)mc);
                return;
            }
            if (mc is ContratPerson)
            {
                SupprimerContrat((ContratPerson)mc);
            }
        }

        #endregion
        #region trucs simples

        /// <summary>
        /// True when the team has a pending offer to the player.
        /// </summary>
        public static bool isContractSentBetweenPlayerTeam(int id_player, int id_team)
        {
            if (rechercherContratsPendingsJoueurEquipe(id_player, id_team) != null)
                return true;
            else
                return false;
        }

        public static bool isContractSentBetweenPersonTeam(int id_person, int id_team)
        {
            if (rechercherContratsPendingsPersonneEquipe(id_person, id_team) != null)
                return true;
            else
                return false;
        }

        #endregion
        #region waaaw

        /// <summary>
        /// Signed contracts the DAO returns for the date; MettreLesContratsFinissants passes
        /// today's game date.
        /// </summary>
        public static List<ContratJoueur> rechercherContratsJoueursSignesDate(DateTime date)
        {
            return DAO.RechercherFuturContratJoueurSigne(date);
        }

        public static List<ContratPerson> rechercherContratsPersonsSignesDate(DateTime date)
        {
            return DAO.RechercherFuturContratPersonneSigne(date);
        }

        public static ContratPerson rechercherContratsPendingsPersonParId(int id_contrat)
        {
            return DAO.RechercherContratPersonById(id_contrat);
        }

        public static ContratJoueur rechercherContratsPendingsJoueurParId(int id_contrat)
        {
            return DAO.RechercherContratJoueurById(id_contrat);
        }

        /// <summary>
        /// Every contract save in this class goes through these two methods.
        /// </summary>
        public static void PersistContratJoueur(ContratJoueur cj)
        {
            DAO.PersistContratJoueur(cj);
        }

        public static void PersistContratPerson(ContratPerson cc)
        {
            DAO.PersistContratPersonne(cc);
        }

        /// <summary>
        /// Deletes the row by Id; errors are logged instead of thrown.
        /// </summary>
        public static void SupprimerContrat(ContratJoueur cj)
        {
            try
            {
                DAO.SupprimerContratJoueur(cj.Id);
                cj = null;
            }
            catch (Exception exception)
            {
                Monitoring.Exception(exception, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod("SupprimerContrat"), Partie_Memoire.DateActuelle);
            }
        }

        public static void SupprimerContrat(ContratPerson cj)
        {
            try
            {
                DAO.SupprimerContratPerson(cj.Id);
                cj = null;
            }
            catch (Exception exception)
            {
                Monitoring.Exception(exception, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod("SupprimerContrat"), Partie_Memoire.DateActuelle);
            }
        }

        /// <summary>
        /// Removes refused offers in the DAO, relative to today's game date.
        /// </summary>
        internal static void SupprimerLesContratsRefusesMoisPrecedent()
        {
            DAO.SupprimerLesContratsRefusesMoisPrecedent(Partie_Memoire.DateActuelle);
        }

        /// <summary>
        /// Removes, in place on the given list, the pending offers to a player that can no longer
        /// be signed. An offer is kept only when its linked need (IdBesoinAssocie) is absent or
        /// still exists, the recruitment-period rules return 0, and its NBA exception is still
        /// available (0). Otherwise it is deleted from the DAO and from the list. When a rule or
        /// exception caused the deletion and the offer came from the game's team, email 5031 gives
        /// the reason. Offers dropped because their need no longer exists send no email.
        /// </summary>
        public static void SupprimerLesContratsDontLeBesoinNExistePlus(Joueur joueur, List<ContratJoueur> contratspendings)
        {
            // Walks backwards because RemoveAt(i) below would shift later items under a forward
            // loop.
            for (int i = contratspendings.Count - 1; i >= 0; i--)
            {
                byte regle_suppr = 0;
                byte exception_suppr = 0;

                var equipe = EquipesClubs_SVC.RechercherEquipeParId(contratspendings[i].Id_equipe);

                // IdBesoinAssocie of 0 or less skips the need check, so only the rule and
                // exception checks apply.
                if (contratspendings[i].IdBesoinAssocie <= 0 || BesoinJoueurEquipe_DAO.EstCeQueLeBesoinExisteToujours(contratspendings[i].IdBesoinAssocie))
                {
                    regle_suppr = LibSVC.Competitions.Regles.PeriodesRecrutement_SVC.EstCeQueLEquipePeutFaireSignerCeContrat(equipe, joueur, contratspendings[i]);
                    if (regle_suppr == 0)
                    {
                        // Checked only after the rules pass, so at most one of the two codes is
                        // non-zero.
                        exception_suppr = ContratNBA_SVC.EstCeQueCetteExceptionEstToujoursDisponible(contratspendings[i].TypeException, contratspendings[i].SalaireAnnuel, equipe);
                        if (exception_suppr == 0)
                            continue;
                    }
                }

                // The row is deleted directly in the DAO, without going through SupprimerContrat.
                DAO.SupprimerContratJoueur(contratspendings[i].Id);
                if (regle_suppr != 0 || exception_suppr != 0)
                {
                    // The email goes only to the game's own club, and only for a positive team id.
                    if (contratspendings[i].Id_equipe > 0 && contratspendings[i].Id_equipe == Partie_Memoire.Equipe_id)
                    {
                        string expediteur = Localisation.GetStringFromResources("TITRE_DIRIGEANT");
                        string genre = Design_SVC.RechercherStringSexe(joueur.EtatCivil.Sexe);
                        string message = Localisation.GetStringFromResources("SUJET_MESSAGE_140" + genre).Replace("#j1", joueur.EtatCivil.NomCourt);
                        byte typecontrat = 0;
                        // The rule code is used when set; otherwise the exception code is used.
                        if (regle_suppr != 0)
                        {
                            typecontrat = regle_suppr;
                        }
                        else if (exception_suppr != 0)
                        {
                            typecontrat = exception_suppr;
                        }

                        // The contract start is sent as a seconds count from DateMetier, and the
                        // injured player id is sent only for medical replacement contracts.
                        Messagerie_SVC.envoyerEmail(Partie_Memoire.DateActuelle, expediteur, message, 5031, 0, joueur.EtatCivil.IdJoueur, contratspendings[i].TypeContrat, LibMETIER.Dates.DateMetier.RechercherNombreSecondesDansLaDate(contratspendings[i].DateDebutContrat), contratspendings[i] is ContratJoueurPigisteMedical ? ((ContratJoueurPigisteMedical)contratspendings[i]).IdJoueurBlesse : 0, equipe.ChampionnatId, typecontrat, (int)contratspendings[i].TypeException, 0);
                    }
                }

                // After the loop the caller's list holds only the offers that were kept.
                contratspendings.RemoveAt(i);
            }
        }

        /// <summary>
        /// Changes a player's contract status and adjusts his morale. RechercherEvolutionDuStatut
        /// gives a strength: a positive one builds a FacteurMoralPositifAugmentationRole, a
        /// negative one a FacteurMoralDiminutionRole. An existing factor of the opposite kind is
        /// weighed against it: a higher new value replaces it, a lower new value is subtracted from
        /// it and can extend its end date, and an equal value removes it without adding the new
        /// one. The status is saved in every case and the strength returned; 0 on error.
        /// </summary>
        public static int FaireEvoluerLeStatutDUnJoueur(Joueur joueur, ContratJoueur _contratJoueur, byte nouveau_statut)
        {
            int retour = 0;

            try
            {
                // Example: Remplacant to Titulaire gives 10, Titulaire to Remplacant gives -5, and
                // an unchanged status gives 0, which adds no factor.
                int puissance_evolution = RechercherEvolutionDuStatut(_contratJoueur.Statut, nouveau_statut);
                if (puissance_evolution > 0)
                {
                    FacteurMoral facteurMoral = new LibMETIER.Joueurs.Morals.Positifs.FacteurMoralPositifAugmentationRole(joueur.EtatCivil.IdJoueur, Partie_Memoire.DateActuelle, 0, puissance_evolution, _contratJoueur);
                    // Only the first matching factor of the opposite kind is considered.
                    FacteurMoral facteurMoralDiasantageux = (from u in joueur.EtatDuJoueur.ListeFacteursMoral where u is LibMETIER.Joueurs.Morals.Negatifs.FacteurMoralDiminutionRole select u).FirstOrDefault();
                    if (facteurMoralDiasantageux != null)
                    {
                        int compare = facteurMoral.ValeurFacteur - facteurMoralDiasantageux.ValeurFacteur;
                        if (compare > 0)
                        {
                            EtatJoueurs_SVC.SupprimerFacteurMoral(facteurMoralDiasantageux, joueur);
                            EtatJoueurs_SVC.AjouterMoralJoueur(joueur, facteurMoral);
                        }
                        else if (compare < 0)
                        {
                            // Example: an existing value of 7 and a new value of 3 give compare =
                            // -4, and the existing factor is left at 4.
                            facteurMoralDiasantageux.ValeurFacteur = facteurMoralDiasantageux.ValeurFacteur - facteurMoral.ValeurFacteur;
                            if (facteurMoral.DateFin > facteurMoralDiasantageux.DateFin)
                            {
                                facteurMoralDiasantageux.DateFin = facteurMoral.DateFin;
                            }
                            EtatJoueurs_SVC.PersisterFacteurMoral(facteurMoralDiasantageux);
                        }
                        else {
                            EtatJoueurs_SVC.SupprimerFacteurMoral(facteurMoralDiasantageux, joueur);
                        }
                    }
                    else
                    {
                        EtatJoueurs_SVC.AjouterMoralJoueur(joueur, facteurMoral);
                    }
                }
                else if (puissance_evolution < 0)
                {
                    // Same weighing as the positive branch, with the kinds swapped and the player
                    // passed to the constructor as well.
                    FacteurMoral facteurMoral = new LibMETIER.Joueurs.Morals.Negatifs.FacteurMoralDiminutionRole(joueur.EtatCivil.IdJoueur, Partie_Memoire.DateActuelle, 0, puissance_evolution, _contratJoueur, joueur);
                    FacteurMoral facteurMoralDiasantageux = (from u in joueur.EtatDuJoueur.ListeFacteursMoral where u is LibMETIER.Joueurs.Morals.Positifs.FacteurMoralPositifAugmentationRole select u).FirstOrDefault();

                    if (facteurMoralDiasantageux != null)
                    {
                        int compare = facteurMoral.ValeurFacteur - facteurMoralDiasantageux.ValeurFacteur;
                        if (compare > 0)
                        {
                            EtatJoueurs_SVC.SupprimerFacteurMoral(facteurMoralDiasantageux, joueur);
                            EtatJoueurs_SVC.AjouterMoralJoueur(joueur, facteurMoral);
                        }
                        else if (compare < 0)
                        {
                            facteurMoralDiasantageux.ValeurFacteur = facteurMoralDiasantageux.ValeurFacteur - facteurMoral.ValeurFacteur;
                            if (facteurMoral.DateFin > facteurMoralDiasantageux.DateFin)
                            {
                                facteurMoralDiasantageux.DateFin = facteurMoral.DateFin;
                            }
                            EtatJoueurs_SVC.PersisterFacteurMoral(facteurMoralDiasantageux);
                        }
                        else {
                            EtatJoueurs_SVC.SupprimerFacteurMoral(facteurMoralDiasantageux, joueur);
                        }
                    }
                    else
                    {
                        EtatJoueurs_SVC.AjouterMoralJoueur(joueur, facteurMoral);
                    }
                }

                // Runs for zero, positive and negative strengths alike.
                _contratJoueur.Statut = nouveau_statut;
                PersistContratJoueur(_contratJoueur);

                retour = puissance_evolution;
            }
            catch (Exception exception)
            {
                Monitoring.Exception(exception, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod("FaireEvoluerLeStatutDUnJoueur"), Partie_Memoire.DateActuelle);
            }

            return retour;
        }

        /// <summary>
        /// Table of status changes: rows are the old status, columns the new one. Going by the
        /// Titulaire row, the order runs Titulaire, Titulaire_Confirme, Titulaire_Simple,
        /// Remplacant_Avec_6eme_Homme, Remplacant, Espoir_Surclasse, Rotationneur. Moving up that
        /// order mostly gives positive values and moving down gives negative ones. Pairs not
        /// listed, including any old status outside these cases, give 0.
        /// </summary>
        static int RechercherEvolutionDuStatut(byte ancien_statut, byte nouveau_statut)
        {
            int retour = 0;

            switch (ancien_statut)
            {
                // Aucun as the old status scores the new status on its own, from 10 for Titulaire
                // down to 0 for Rotationneur.
                case (byte)StatutJoueur.Aucun:
                    switch (nouveau_statut)
                    {
                        case (byte)StatutJoueur.Titulaire:
                            retour = 10;
                            break;
                        case (byte)StatutJoueur.Titulaire_Confirme:
                            retour = 7;
                            break;
                        case (byte)StatutJoueur.Titulaire_Simple:
                            retour = 5;
                            break;
                        case (byte)StatutJoueur.Remplacant_Avec_6eme_Homme:
                            retour = 3;
                            break;
                        case (byte)StatutJoueur.Remplacant:
                            retour = 2;
                            break;
                        case (byte)StatutJoueur.Espoir_Surclasse:
                            retour = 1;
                            break;
                        case (byte)StatutJoueur.Rotationneur:
                            retour = 0;
                            break;
                    }
                    break;
                case (byte)StatutJoueur.Titulaire:
                    switch (nouveau_statut)
                    {
                        case (byte)StatutJoueur.Titulaire:
                            retour = 0;
                            break;
                        case (byte)StatutJoueur.Titulaire_Confirme:
                            retour = -1;
                            break;
                        case (byte)StatutJoueur.Titulaire_Simple:
                            retour = -2;
                            break;
                        case (byte)StatutJoueur.Remplacant_Avec_6eme_Homme:
                            retour = -3;
                            break;
                        case (byte)StatutJoueur.Remplacant:
                            retour = -5;
                            break;
                        case (byte)StatutJoueur.Espoir_Surclasse:
                            retour = -7;
                            break;
                        case (byte)StatutJoueur.Rotationneur:
                            retour = -10;
                            break;
                    }
                    break;
                // Example: Titulaire_Confirme to Titulaire_Simple and to
                // Remplacant_Avec_6eme_Homme both give -1.
                case (byte)StatutJoueur.Titulaire_Confirme:
                    switch (nouveau_statut)
                    {
                        case (byte)StatutJoueur.Titulaire:
                            retour = 2;
                            break;
                        case (byte)StatutJoueur.Titulaire_Confirme:
                            retour = 0;
                            break;
                        case (byte)StatutJoueur.Titulaire_Simple:
                            retour = -1;
                            break;
                        case (byte)StatutJoueur.Remplacant_Avec_6eme_Homme:
                            retour = -1;
                            break;
                        case (byte)StatutJoueur.Remplacant:
                            retour = -3;
                            break;
                        case (byte)StatutJoueur.Espoir_Surclasse:
                            retour = -5;
                            break;
                        case (byte)StatutJoueur.Rotationneur:
                            retour = -7;
                            break;
                    }
                    break;
                case (byte)StatutJoueur.Titulaire_Simple:
                    switch (nouveau_statut)
                    {
                        case (byte)StatutJoueur.Titulaire:
                            retour = 3;
                            break;
                        case (byte)StatutJoueur.Titulaire_Confirme:
                            retour = 2;
                            break;
                        case (byte)StatutJoueur.Titulaire_Simple:
                            retour = 0;
                            break;
                        case (byte)StatutJoueur.Remplacant_Avec_6eme_Homme:
                            retour = 0;
                            break;
                        case (byte)StatutJoueur.Remplacant:
                            retour = -1;
                            break;
                        case (byte)StatutJoueur.Espoir_Surclasse:
                            retour = -3;
                            break;
                        case (byte)StatutJoueur.Rotationneur:
                            retour = -5;
                            break;
                    }
                    break;
                case (byte)StatutJoueur.Remplacant_Avec_6eme_Homme:
                    switch (nouveau_statut)
                    {
                        case (byte)StatutJoueur.Titulaire:
                            retour = 3;
                            break;
                        case (byte)StatutJoueur.Titulaire_Confirme:
                            retour = 2;
                            break;
                        case (byte)StatutJoueur.Titulaire_Simple:
                            retour = 0;
                            break;
                        case (byte)StatutJoueur.Remplacant_Avec_6eme_Homme:
                            retour = 0;
                            break;
                        case (byte)StatutJoueur.Remplacant:
                            retour = -1;
                            break;
                        case (byte)StatutJoueur.Espoir_Surclasse:
                            retour = -3;
                            break;
                        case (byte)StatutJoueur.Rotationneur:
                            retour = -5;
                            break;
                    }
                    break;
                // From Remplacant, Espoir_Surclasse counts as no change (0).
                case (byte)StatutJoueur.Remplacant:
                    switch (nouveau_statut)
                    {
                        case (byte)StatutJoueur.Titulaire:
                            retour = 10;
                            break;
                        case (byte)StatutJoueur.Titulaire_Confirme:
                            retour = 7;
                            break;
                        case (byte)StatutJoueur.Titulaire_Simple:
                            retour = 3;
                            break;
                        case (byte)StatutJoueur.Remplacant_Avec_6eme_Homme:
                            retour = 2;
                            break;
                        case (byte)StatutJoueur.Remplacant:
                            retour = 0;
                            break;
                        case (byte)StatutJoueur.Espoir_Surclasse:
                            retour = 0;
                            break;
                        case (byte)StatutJoueur.Rotationneur:
                            retour = -2;
                            break;
                    }
                    break;
                case (byte)StatutJoueur.Espoir_Surclasse:
                    switch (nouveau_statut)
                    {
                        case (byte)StatutJoueur.Titulaire:
                            retour = 10;
                            break;
                        case (byte)StatutJoueur.Titulaire_Confirme:
                            retour = 7;
                            break;
                        case (byte)StatutJoueur.Titulaire_Simple:
                            retour = 5;
                            break;
                        case (byte)StatutJoueur.Remplacant_Avec_6eme_Homme:
                            retour = 3;
                            break;
                        case (byte)StatutJoueur.Remplacant:
                            retour = 2;
                            break;
                        case (byte)StatutJoueur.Espoir_Surclasse:
                            retour = 0;
                            break;
                        case (byte)StatutJoueur.Rotationneur:
                            retour = 0;
                            break;
                    }
                    break;
                case (byte)StatutJoueur.Rotationneur:
                    switch (nouveau_statut)
                    {
                        case (byte)StatutJoueur.Titulaire:
                            retour = 10;
                            break;
                        case (byte)StatutJoueur.Titulaire_Confirme:
                            retour = 7;
                            break;
                        case (byte)StatutJoueur.Titulaire_Simple:
                            retour = 5;
                            break;
                        case (byte)StatutJoueur.Remplacant_Avec_6eme_Homme:
                            retour = 3;
                            break;
                        case (byte)StatutJoueur.Remplacant:
                            retour = 2;
                            break;
                        case (byte)StatutJoueur.Espoir_Surclasse:
                            retour = 0;
                            break;
                        case (byte)StatutJoueur.Rotationneur:
                            retour = 0;
                            break;
                    }
                    break;

            }

            return retour;
        }
        /// <summary>
        /// Status label with a sex suffix. Rotationneur uses a single key with no suffix, and any
        /// other value, including Aucun, shows STATUT_AUCUN.
        /// </summary>
        public static string RechercherLeNomDuStatut(byte statut, Joueur joueur)
        {
            string retour = string.Empty;

            string genre = Design_SVC.RechercherStringSexe(joueur.EtatCivil.Sexe);

            switch (statut)
            {
                case (byte)StatutJoueur.Titulaire:
                    retour = Localisation.GetStringFromResources("COMBO_STAR" + genre);
                    break;
                case (byte)StatutJoueur.Titulaire_Confirme:
                    retour = Localisation.GetStringFromResources("COMBO_TITULAIRE" + genre);
                    break;
                case (byte)StatutJoueur.Titulaire_Simple:
                    retour = Localisation.GetStringFromResources("COMBO_TITU" + genre);
                    break;
                case (byte)StatutJoueur.Remplacant_Avec_6eme_Homme:
                    retour = Localisation.GetStringFromResources("COMBO_6" + genre);
                    break;
                case (byte)StatutJoueur.Remplacant:
                    retour = Localisation.GetStringFromResources("COMBO_REMP" + genre);
                    break;
                case (byte)StatutJoueur.Espoir_Surclasse:
                    retour = Localisation.GetStringFromResources("COMBO_ESP" + genre);
                    break;
                case (byte)StatutJoueur.Rotationneur:
                    retour = Localisation.GetStringFromResources("COMBO_ROT");
                    break;
                default:
                    retour = Localisation.GetStringFromResources("STATUT_AUCUN");
                    break;
            }

            return retour;
        }
        #endregion

        /// <summary>
        /// Rebalances budgets and wages for the clubs returned by
        /// RechercherToutesLesEquipesSelonTypeRecrutement, grouped by championship. For each team,
        /// the budget and wage bill are raised to the competition minimums and the wage bill to at
        /// least 45% of the budget, and both are saved. Then the coach gets 3% of the wage bill per
        /// month, qualifying staff share 5% capped at the coach's pay, and players share a monthly
        /// budget set by roster size. A player salary equal to 1234 marks a contract for
        /// recalculation. A failure on one team is logged and the next team is processed.
        /// </summary>
        public static void HarmonizeSalaries()
        {
            #region initialisation

            try
            {
                // récupération des équipes par compétition
                var ll = (from u in EquipesClubs_SVC.RechercherToutesLesEquipesSelonTypeRecrutement(100, true, true, true, (byte)TypeTache.Clubs, true)
                          group u by u.ChampionnatId
                            into grp
                          select new
                          {
                              CompetitionID = grp.Key,
                              Teams = grp.ToList()
                          }).ToList();

                // pour chaque compétition
                foreach (var item in ll)
                {
                    LibMETIER.Competitions.Clubs.CompetitionNiveauMoyen comp = null;
                    LibMETIER.Competitions.Clubs.CompetitionClub competitionClub = null;
                    // A competition id of 0 or less, or an unknown competition, leaves both null:
                    // no minimums apply, and the roster table without comp is used.
                    if (item.CompetitionID > 0)
                    {
                        competitionClub = LibSVC.Competitions.Clubs.CompetitionsClubs_SVC.RechercherCompetitionParId(item.CompetitionID);
                        if (competitionClub != null)
                        {
                            comp = LibSVC.Competitions.Clubs.CompetitionNiveauMoyen_SVC.RechercherCompetitionNiveauMoyen(competitionClub);
                        }
                    }

                    // pour chaque équipe de la compétition
                    foreach (var toto in item.Teams)
                    {
                        try
                        {
                            // adaptation du budget en rapport avec la compétition
                            if (competitionClub != null)
                            {
                                // Only raises values; a budget or wage bill above the minimum is
                                // left as it is.
                                if (toto.Budget < competitionClub.MinBudget)
                                {
                                    toto.Budget = competitionClub.MinBudget;
                                }
                                if (toto.MasseSalariale < competitionClub.MinMs)
                                {
                                    toto.MasseSalariale = competitionClub.MinMs;
                                }
                            }

                            // s'assurer que la ms est >= 45% budget
                            if (toto.MasseSalariale < (0.45 * toto.Budget))
                            {
                                toto.MasseSalariale = (int)(0.45 * toto.Budget);
                            }

                            // Saved before any salary change, so the stored values match the ones
                            // the salaries below are based on.
                            LibDAO.Equipes.Clubs.Budget_DAO.MiseAJourDYNEquipeETDYNBudget(toto.IdEquipe, toto.Budget, toto.MasseSalariale);

                            int ms = toto.MasseSalariale;

                            // A wage bill of 0 or less leaves every contract unchanged.
                            if (ms > 0)
                            {
                                #region initialisation virer tout

                                // Monthly coach salary and staff pool. Example: a wage bill of
                                // 1200000 gives spct 3000 and sjt 5000.
                                int spct = (int)(0.03 * ms / 12);
                                int sjt = (int)(0.05 * ms / 12);

                                if (toto.CoachId > 0)
                                {
                                    // Only the coach's running contract of type 0 is repriced.
                                    var cp_coach = RechercherContratPersonEnCours(toto.CoachId, 0);
                                    if (cp_coach != null)
                                    {
                                        // ici pour le coach
                                        cp_coach.Salaire = spct;
                                        PersistContratPerson(cp_coach);
                                    }
                                }

                                if (toto.StaffMembers.Count > 0)
                                {
                                    // Counts the staff whose job is outside the five specialist
                                    // jobs; these people split sjt.
                                    int nbStaff = toto.StaffMembers.Where(u => u.Job != JobType.Medic && u.Job != JobType.FitnessTrainer && u.Job != JobType.MentalSkillTrainer
                                    && u.Job != JobType.ScoutTop && u.Job != JobType.MatchAnalysisTrainer).Count();
                                    foreach (var ps in toto.StaffMembers)
                                    {
                                        var cp_staff = RechercherContratPersonEnCours(ps.IdPerson, 0);
                                        // Contracts with salary 0 are skipped and stay as they
                                        // are.
                                        if (cp_staff != null && cp_staff.Salaire > 0)
                                        {
                                            // Starts at 0, so a contract in one of the five
                                            // specialist jobs is saved with salary 0.
                                            int spertine = 0;

                                            // pour le préparateur par ex
                                            if (cp_staff.Job != JobType.Medic && cp_staff.Job != JobType.FitnessTrainer && cp_staff.Job != JobType.MentalSkillTrainer
                                                && cp_staff.Job != JobType.ScoutTop && cp_staff.Job != JobType.MatchAnalysisTrainer)
                                            {
                                                // Example: sjt 5000 and two counted staff give 2500
                                                // each; with one counted member, 5000 is capped at
                                                // spct 3000.
                                                spertine = (int)((double)sjt / nbStaff);
                                                if (spertine > spct)
                                                {
                                                    spertine = spct;
                                                }
                                            }

                                            // Saved for every staff contract that reached this
                                            // point, including the specialist ones at 0.
                                            cp_staff.Salaire = spertine;
                                            PersistContratPerson(cp_staff);
                                        }
                                    }
                                }

                                double salairesMoyensCoefft;

                                // Share of the wage bill given to players, chosen by roster size;
                                // the table used with comp also lets a roster reach a band by its
                                // size relative to comp.NbJoueur.
                                int nbjdl = toto.ListeJoueurs.Count;
                                // Without competition data: more than 20 players give 1.11, 18 to
                                // 20 give 0.96, and the values go down to 0.15 for one player or
                                // none.
                                if (comp == null)
                                {
                                    if (nbjdl > 20)
                                    {
                                        salairesMoyensCoefft = 1.11;
                                    }
                                    else if (nbjdl >= 18)
                                    {
                                        salairesMoyensCoefft = 0.96;
                                    }
                                    else if (nbjdl >= 16)
                                    {
                                        salairesMoyensCoefft = 0.95;
                                    }
                                    else if (nbjdl >= 14)
                                    {
                                        salairesMoyensCoefft = 0.93;
                                    }
                                    else if (nbjdl >= 12)
                                    {
                                        salairesMoyensCoefft = 0.92;
                                    }
                                    else if (nbjdl >= 11)
                                    {
                                        salairesMoyensCoefft = 0.9;
                                    }
                                    else if (nbjdl >= 10)
                                    {
                                        salairesMoyensCoefft = 0.87;
                                    }
                                    else if (nbjdl >= 8)
                                    {
                                        salairesMoyensCoefft = 0.8;
                                    }
                                    else if (nbjdl >= 6)
                                    {
                                        salairesMoyensCoefft = 0.7;
                                    }
                                    else if (nbjdl >= 5)
                                    {
                                        salairesMoyensCoefft = 0.57;
                                    }
                                    else if (nbjdl >= 4)
                                    {
                                        salairesMoyensCoefft = 0.45;
                                    }
                                    else if (nbjdl >= 3)
                                    {
                                        salairesMoyensCoefft = 0.35;
                                    }
                                    else if (nbjdl >= 2)
                                    {
                                        salairesMoyensCoefft = 0.25;
                                    }
                                    else
                                    {
                                        salairesMoyensCoefft = 0.15;
                                    }
                                }
                                else
                                {
                                    // With competition data: more than 20 players give 1, and 12
                                    // to 20 scale from 0.98 down to 0.86.
                                    if (nbjdl > 20)
                                    {
                                        salairesMoyensCoefft = 1;
                                    }
                                    else if (nbjdl >= 18)
                                    {
                                        salairesMoyensCoefft = 0.98;
                                    }
                                    else if (nbjdl >= 16)
                                    {
                                        salairesMoyensCoefft = 0.95;
                                    }
                                    else if (nbjdl >= 14)
                                    {
                                        salairesMoyensCoefft = 0.9;
                                    }
                                    else if (nbjdl >= 12)
                                    {
                                        salairesMoyensCoefft = 0.86;
                                    }
                                    else if (nbjdl >= 11 || nbjdl >= comp.NbJoueur + 2)
                                    {
                                        // Also reached by rosters under 11 that have at least
                                        // comp.NbJoueur + 2 players. Example: NbJoueur 6 and 8
                                        // players give 0.84 rather than 0.66.
                                        salairesMoyensCoefft = 0.84;
                                    }
                                    else if (nbjdl >= 10 || nbjdl >= comp.NbJoueur + 1)
                                    {
                                        salairesMoyensCoefft = 0.81;
                                    }
                                    else if (nbjdl >= 9 || nbjdl >= comp.NbJoueur)
                                    {
                                        salairesMoyensCoefft = 0.8;
                                    }
                                    else if (nbjdl >= 8 || nbjdl >= comp.NbJoueur - 2)
                                    {
                                        salairesMoyensCoefft = 0.66;
                                    }
                                    else if (nbjdl >= 6)
                                    {
                                        salairesMoyensCoefft = 0.55;
                                    }
                                    else if (nbjdl >= 5)
                                    {
                                        salairesMoyensCoefft = 0.42;
                                    }
                                    else if (nbjdl >= 4)
                                    {
                                        salairesMoyensCoefft = 0.33;
                                    }
                                    else if (nbjdl >= 3)
                                    {
                                        salairesMoyensCoefft = 0.25;
                                    }
                                    else if (nbjdl >= 2)
                                    {
                                        salairesMoyensCoefft = 0.2;
                                    }
                                    else
                                    {
                                        salairesMoyensCoefft = 0.1;
                                    }
                                }

                                // Monthly player budget. Example: 15 players with competition data
                                // give 0.9, so a wage bill of 1200000 gives 0.9 * 1200000 / 12 =
                                // 90000.
                                int m_sal_jdl = (int)(salairesMoyensCoefft * ms / 12);

                                // Each player is paired with his running contract; players without
                                // one keep a null Contract and are left out of every sum.
                                var listContratsPlayers = (from u in Joueurs.Joueurs_SVC.RechercherJoueursEquipe(toto)
                                                           select
                                                     new
                                                     {
                                                         Player = u,
                                                         Contract = RechercherContratJoueurEnCours(u.EtatCivil.IdJoueur)
                                                     }).ToList();

                                // Counts the marked contracts and sums the salaries of the
                                // unmarked ones.
                                int nbParDefaut = listContratsPlayers.Where(u => u.Contract != null && u.Contract.Salaire == 1234).Count();
                                // Both counts are taken before any marking, so contracts already
                                // at the marker value count only in nbParDefaut.
                                int parDefaut = listContratsPlayers.Where(u => u.Contract != null && u.Contract.Salaire != 1234).Sum(v => v.Contract.Salaire);

                                // Each marked contract is priced at 500 for this check. If the
                                // total exceeds 115% of the budget, every contract is marked and
                                // the kept total drops to 0. Example: a budget of 90000 allows up
                                // to 103500; unmarked salaries of 102000 plus four marked
                                // contracts give 104000, so all contracts are repriced.
                                if (((parDefaut + (nbParDefaut * 500)) > 1.15 * m_sal_jdl))
                                {
                                    foreach (var u in listContratsPlayers)
                                    {
                                        if (u.Contract != null)
                                        {
                                            // Only the in-memory contract is changed here; the new
                                            // salary is persisted in the loop below.
                                            u.Contract.Salaire = 1234; // le cas va se gérer par la suite
                                        }
                                    }
                                    parDefaut = 0;
                                }

                                double pps = 0;

                                // Salaries that are not marked are kept: the budget is reduced by
                                // their total and the rest is spread over the marked ones.
                                int m_sal_jdl_g = m_sal_jdl - parDefaut;

                                foreach (var u in listContratsPlayers)
                                {
                                    if (u.Contract != null && u.Contract.Salaire == 1234)
                                    {
                                        // Each marked player's weight is Moyenne cubed times 500;
                                        // the 500 cancels out in the share below.
                                        pps += (u.Player.EtatCivil.Moyenne * u.Player.EtatCivil.Moyenne * u.Player.EtatCivil.Moyenne * 500);
                                    }
                                }

                                foreach (var u in listContratsPlayers)
                                {
                                    if (u.Contract != null && u.Contract.Salaire == 1234)
                                    {
                                        double ppsdujou = u.Player.EtatCivil.Moyenne * u.Player.EtatCivil.Moyenne * u.Player.EtatCivil.Moyenne * 500;

                                        // The share is proportional to the weight. Example: two
                                        // marked players with Moyenne 70 and 80 have weights in
                                        // the ratio 343000 to 512000, so 90000 splits into 36105
                                        // and 53894 after truncation.
                                        int nouveausalaire = (int)(m_sal_jdl_g * ppsdujou / pps);

                                        // Each repriced contract is persisted at once; unmarked
                                        // contracts are not written.
                                        u.Contract.Salaire = nouveausalaire;
                                        PersistContratJoueur(u.Contract);
                                    }
                                }

                                #endregion
                            }
                        }
                        catch (Exception exception)
                        {
                            // Per-team catch: a failure on one team does not stop the others in
                            // the competition.
                            Monitoring.Exception(exception, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod("HarmonizeSalaries"), Partie_Memoire.DateActuelle);
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                // Catches failures in the grouping query or the competition lookups, which end the
                // whole run.
                Monitoring.Exception(exception, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod("HarmonizeSalaries"), Partie_Memoire.DateActuelle);
            }

            #endregion
        }

    }
}
