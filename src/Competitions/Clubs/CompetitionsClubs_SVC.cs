/*
 * Provides static lookups over the club competitions held in memory in CompetitionsClubs_Memoire,
 * plus a few queries that read the database through DAO classes or a raw SQLite connection. Most
 * searches scan ListeChampionnatsClubs in index order, skip null slots, and filter on country,
 * division, sex, age category, association type or playability. Single competitions are found
 * through the CorrespondanceChampionnat map, which gives an index into that list.
 * FindTeamsPlayingInBetterCompetitions builds and caches two shared dictionaries that link teams
 * and high-reputation competitions. Most methods catch failures, report them to Monitoring, and
 * return null, an empty result or a default value instead of throwing.
 */
using LibDAO.Competitions;
using LibDAO.Competitions.Clubs;
using LibDAO.Equipes.Clubs;
using LibLOCA;
using LibMEMOIRE.Championnats;
using LibMEMOIRE.Partie;
using LibMETIER.Competitions.Clubs;
using LibMETIER.Equipes;
using LibSVC.Design;
using LibSVC.Equipes;
using LibTRANSVERSE.Helper;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Linq;

namespace LibSVC.Competitions.Clubs
{
    /// <summary>
    /// Stateless service: every member is static and reads or writes the shared in-memory
    /// competition store, so results reflect whatever the current game has loaded.
    /// </summary>
    public class CompetitionsClubs_SVC
    {
        #region private variables

        /// <summary>
        /// Prefix for Monitoring messages, combined with the current method name as "prefix &gt;
        /// method".
        /// </summary>
        private const string nomClasse = "ChampionnatsClubs_SVC";

        #endregion

        #region public methods

        /// <summary>
        /// Asks the DAO for the ids of leagues that have not finished; a DAO failure is reported to
        /// Monitoring with the current game date and is not rethrown.
        /// </summary>
        public static void FindAllLeaguesThatHaventFinished()
        {
            try
            {
                var ids = Championnats_DAO.FindAllLeaguesThatHaventFinished();
                foreach(var id in ids)
                {
                }
            }
            catch (Exception e)
            {
                LibTRANSVERSE.Helper.Monitoring.Exception(e, nomClasse + " > " + LibTRANSVERSE.Helper.MethodInfoHelper.GetCurrentMethod(), Partie_Memoire.DateActuelle);
            }
        }

        /// <summary>
        /// Finds the league one level above the given one: same country and sex, with the division
        /// number decreased by one. A lower division number means a higher level.
        /// </summary>
        public static CompetitionClub RechercherChampionnatDivisionSuperieure(int id_competition)
        {
            CompetitionClub compet = null;
            try
            {
                var comp = RechercherCompetitionParId(id_competition);
                // Example: a competition in division 3 searches division 2. A competition in
                // division 1 gives 0, the search is skipped and null is returned.
                var division = comp.Division - 1;
                if (division >= 1)
                {
                    // If the competition id is not in memory, comp is null, the property access
                    // throws, and the catch logs the error and returns null.
                    compet = RechercherChampionnatParPaysEtDivision(comp.ChampionnatPays, division, comp.Sexe);
                }
            }
            catch (Exception e)
            {
                LibTRANSVERSE.Helper.Monitoring.Exception(e, nomClasse + " > " + LibTRANSVERSE.Helper.MethodInfoHelper.GetCurrentMethod(), Partie_Memoire.DateActuelle);
            }
            return compet;
        }

        /// <summary>
        /// Finds the league one level below: same country and sex, division number plus one. There
        /// is no upper bound here; when no such division exists,
        /// RechercherChampionnatParPaysEtDivision returns null.
        /// </summary>
        public static CompetitionClub RechercherChampionnatDivisionInferieure(int id_competition)
        {
            CompetitionClub compet = null;
            try
            {
                var comp = RechercherCompetitionParId(id_competition);
                compet = RechercherChampionnatParPaysEtDivision(comp.ChampionnatPays, comp.Division + 1, comp.Sexe);
            }
            catch (Exception e)
            {
                LibTRANSVERSE.Helper.Monitoring.Exception(e, nomClasse + " > " + LibTRANSVERSE.Helper.MethodInfoHelper.GetCurrentMethod(), Partie_Memoire.DateActuelle);
            }
            return compet;
        }

		//recuperer le championnat d'un pays, pour une division, pour un sexe donné
		public static CompetitionClub RechercherChampionnatParPaysEtDivision(int id_pays, int division, byte sexe)
        {
            // Result stays null when the country has too few competitions or none matches both
            // division and sex.
            CompetitionClub c = null;
            try
            {
                // Gets every in-memory competition of the country, of any sex or age category,
                // before filtering.
                var comps = RechercherChampionnatParPays(id_pays);

                // Quick exit: the country must hold at least as many competitions as the division
                // number. Example: a country with 2 competitions is not searched for division 3.
                // The count covers all sexes and categories, so passing this check does not
                // guarantee a match.
                if (comps.Count >= division)
                {

                    // Takes the first competition in list order that matches both division and
                    // sex, or null.
                    c = comps.Where(u => u.Division == division && u.Sexe == sexe).FirstOrDefault();
                }
            }
            catch (Exception e)
            {
                LibTRANSVERSE.Helper.Monitoring.Exception(e, nomClasse + " > " + LibTRANSVERSE.Helper.MethodInfoHelper.GetCurrentMethod(), Partie_Memoire.DateActuelle);
            }
            return c;
        }

        //recuperer les équipes participant à un championnat
        public static List<int> RechercherEquipesIdParChampionnat(int id_champ)
        {
            // Reads participating team ids straight from the database through a new DAO instance;
            // the in-memory store is not consulted.
            return new Championnats_DAO().RechercherEquipesIdParChampionnat(id_champ);
        }

        /*
        * Recupere un object competition par son ID, null si aucun, ne fonctionne que sur les championnat en mémoire
        * param id, id du championnat
        */
        public static CompetitionClub RechercherCompetitionParId(int id)
        {
            // Two-step lookup: CorrespondanceChampionnat maps a competition id to its position in
            // ListeChampionnatsClubs, and that position is then read from the list.
            try
            {
                // An id missing from the map returns null without logging. A map entry pointing
                // outside the list throws and is caught below.
                if (CompetitionsClubs_Memoire.CorrespondanceChampionnat.ContainsKey(id))
                    return CompetitionsClubs_Memoire.ListeChampionnatsClubs[(int)CompetitionsClubs_Memoire.CorrespondanceChampionnat[id]];
                else
                    return null;
            }
            catch (Exception e)
            {
                // Logs without a method name or date and returns null, so callers see the same
                // result as for an unknown id.
                LibTRANSVERSE.Helper.Monitoring.Exception(e, "Probleme pour rechercher un championnat par Id,");
                return null;
            }
        }

        //recuperer un object CompetitionClub par son ID, ne fonctionne que sur les championnats en memoire
        public static CompetitionClub RechercherChampionnatParId(int id)
        {
            // Defaults to the in-memory lookup, matching RechercherCompetitionParId.
            return RechercherChampionnatParId(id, false);
        }

        /*
        * Recupere un object championnat par son ID
        * Bdd : On utilise la bdd ou la memoire pour la recherche
        */
        public static CompetitionClub RechercherChampionnatParId(int id, bool bdd)
        {
            // The database path builds a fresh object from storage, while the memory path returns
            // the shared instance from ListeChampionnatsClubs. Changes to the returned object
            // therefore only affect game state on the memory path.
            try
            {
                if (bdd)
                {
                    return Championnats_DAO.RechercherChampionnatClubParId(id);
                }
                else
                {
                    return RechercherCompetitionParId(id);
                }
            }
            catch (Exception e)
            {
                LibTRANSVERSE.Helper.Monitoring.Exception(e, "Probleme pour rechercher un championnat par Id,");
                return null;
            }
        }

        /// <summary>
        /// Returns competitions whose CategorieAgeCalendrier is 0, in list order.
        /// </summary>
        public static List<CompetitionClub> RechercherTousLesChampionnatsSeniorsHorsCoupesDEuropes(bool jouable)
        {
            List<CompetitionClub> liste = new List<CompetitionClub>();

            for (int i = 0; i < CompetitionsClubs_Memoire.ListeChampionnatsClubs.Count; i++)
            {
                if (CompetitionsClubs_Memoire.ListeChampionnatsClubs[i] != null && CompetitionsClubs_Memoire.ListeChampionnatsClubs[i].CategorieAgeCalendrier == 0)
                {
                    // With jouable false every such competition is kept. With jouable true, a
                    // competition is kept if it is playable or if it is the player's league
                    // (Partie_Memoire.LigueJoueur), so the player's league is never dropped for
                    // being unplayable.
                    if (!jouable || Competitions_SVC.EstCeQueLeChampionnatEstJouable(CompetitionsClubs_Memoire.ListeChampionnatsClubs[i].Id) || CompetitionsClubs_Memoire.ListeChampionnatsClubs[i].Id == LibMEMOIRE.Partie.Partie_Memoire.LigueJoueur)
                    {
                        liste.Add(CompetitionsClubs_Memoire.ListeChampionnatsClubs[i]);
                    }
                }

            }

            return liste;
        }

        /// <summary>
        /// Inverse of the playability filter: returns every non-null in-memory competition that
        /// Competitions_SVC reports as not playable.
        /// </summary>
        public static List<CompetitionClub> RechercherTousLesChampionnatsNonJouables()
        {
            List<CompetitionClub> liste = new List<CompetitionClub>();
            for (int i = 0; i < CompetitionsClubs_Memoire.ListeChampionnatsClubs.Count; i++)
            {
                if (CompetitionsClubs_Memoire.ListeChampionnatsClubs[i] != null)
                {
                    if (!Competitions_SVC.EstCeQueLeChampionnatEstJouable(CompetitionsClubs_Memoire.ListeChampionnatsClubs[i].Id))
                    {
                        liste.Add(CompetitionsClubs_Memoire.ListeChampionnatsClubs[i]);
                    }
                }
            }
            return liste;
        }

        /// <summary>
        /// Competitions with ChampionnatPays equal to 0, i.e. not attached to any country,
        /// optionally restricted to playable ones.
        /// </summary>
        public static List<LibMETIER.Competitions.Competition> RechercherToutesLesCompetitionsSansPays(bool jouable)
        {
            List<LibMETIER.Competitions.Competition> liste = new List<LibMETIER.Competitions.Competition>();
            for (int i = 0; i < CompetitionsClubs_Memoire.ListeChampionnatsClubs.Count; i++)
            {
                if (CompetitionsClubs_Memoire.ListeChampionnatsClubs[i] != null && CompetitionsClubs_Memoire.ListeChampionnatsClubs[i].ChampionnatPays == 0)
                {
                    if (!jouable || Competitions_SVC.EstCeQueLeChampionnatEstJouable(CompetitionsClubs_Memoire.ListeChampionnatsClubs[i].Id))
                    {
                        liste.Add(CompetitionsClubs_Memoire.ListeChampionnatsClubs[i]);
                    }
                }
            }
            return liste;
        }

        /// <summary>
        /// Fills two cached dictionaries in CompetitionsClubs_Memoire.
        /// CompetitionsListOfQualifiedTeams maps each competition with reputation 90 or more to the
        /// team ids qualified at its start. TeamsQualifiedForABetterCompetition maps a team id to
        /// the ids of such competitions that are not the team's own league.
        /// </summary>
        internal static void FindTeamsPlayingInBetterCompetitions(bool force_calculation = false, short nextYearForced = 0)
        {
            try
            {
                // Cached results are reused unless either dictionary is null or force_calculation
                // is set. Callers that change qualification data must pass force_calculation to
                // refresh them.
                if ((CompetitionsClubs_Memoire.TeamsQualifiedForABetterCompetition == null
                    || CompetitionsClubs_Memoire.CompetitionsListOfQualifiedTeams == null) || force_calculation)
                {
                    // Both dictionaries are replaced before filling. If the loop throws, they stay
                    // non-null with partial content, and later calls without force_calculation
                    // reuse that content.
                    CompetitionsClubs_Memoire.TeamsQualifiedForABetterCompetition = new Dictionary<int, List<int>>();
                    CompetitionsClubs_Memoire.CompetitionsListOfQualifiedTeams = new Dictionary<int, List<int>>();
                    // Scans all in-memory competitions, playable or not, and keeps those with
                    // Reputation of 90 or more.
                    List<LibMETIER.Competitions.Clubs.CompetitionClub> competitions = RechercherToutesLesCompetitions(false).Where(u => u.Reputation >= 90).ToList();
                    foreach (var competition in competitions)
                    {
                        // Competitions without phases cannot name starting teams and get no entry
                        // in either dictionary.
                        if (competition.Regles.ListePhases.Count > 0)
                        {
                            // Add throws on a duplicate competition id. The exception is caught at
                            // the end of the method.
                            CompetitionsClubs_Memoire.CompetitionsListOfQualifiedTeams.Add(competition.Id, new List<int>());
                            // The season is the competition's start year shifted by
                            // nextYearForced. Example: start year 2030 with nextYearForced 1 asks
                            // for the teams qualified for the 2031 season.
                            int v_SaisonActuelle = Calculs.GetAnneeDebut(competition) + nextYearForced;

                            // Only the first phase decides who is qualified at the start. An empty
                            // list is passed as the method's list argument, and each returned id
                            // is resolved to a team object.
                            List<LibMETIER.Equipes.Clubs.EquipeClub> equipesQualifieesPourCompetition = competition.Regles.ListePhases[0].RechercherLesEquipesQualifieesAuDebut(competition, new List<int>(), (short)v_SaisonActuelle)
                                                                                                                    .Select(u => EquipesClubs_SVC.RechercherEquipeParId(u)).ToList();
                            foreach (var equipe in equipesQualifieesPourCompetition)
                            {
                                // Ids that do not resolve to a team come back as null and are
                                // skipped.
                                if (equipe != null)
                                {
                                    CompetitionsClubs_Memoire.CompetitionsListOfQualifiedTeams[competition.Id].Add(equipe.IdEquipe);
                                    // A team is only recorded as playing elsewhere when the
                                    // qualifying competition is not its own league. Example: team
                                    // 12 in league 5, qualified for competition 40, gets 40 added
                                    // to its list.
                                    if (equipe.ChampionnatId != competition.Id)
                                    {
                                        // First competition for this team: create its list. Teams
                                        // qualified for several competitions collect all of their
                                        // ids.
                                        if (!CompetitionsClubs_Memoire.TeamsQualifiedForABetterCompetition.ContainsKey(equipe.IdEquipe))
                                        {
                                            CompetitionsClubs_Memoire.TeamsQualifiedForABetterCompetition.Add(equipe.IdEquipe, new List<int>());
                                        }
                                        CompetitionsClubs_Memoire.TeamsQualifiedForABetterCompetition[equipe.IdEquipe].Add(competition.Id);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                LibTRANSVERSE.Helper.Monitoring.Exception(e, nomClasse + " > " + LibTRANSVERSE.Helper.MethodInfoHelper.GetCurrentMethod(), Partie_Memoire.DateActuelle);
            }
        }

        /// <summary>
        /// Competitions attached to a country (ChampionnatPays above 0), optionally only playable
        /// ones; this is the complement of RechercherToutesLesCompetitionsSansPays.
        /// </summary>
        public static List<CompetitionClub> RechercherTousLesChampionnatsNationaux(bool jouable)
        {
            List<CompetitionClub> liste = new List<CompetitionClub>();
            for (int i = 0; i < CompetitionsClubs_Memoire.ListeChampionnatsClubs.Count; i++)
            {
                if (CompetitionsClubs_Memoire.ListeChampionnatsClubs[i] != null && CompetitionsClubs_Memoire.ListeChampionnatsClubs[i].ChampionnatPays > 0)
                {
                    if (!jouable || Competitions_SVC.EstCeQueLeChampionnatEstJouable(CompetitionsClubs_Memoire.ListeChampionnatsClubs[i].Id))
                    {
                        liste.Add(CompetitionsClubs_Memoire.ListeChampionnatsClubs[i]);
                    }
                }
            }
            return liste;
        }

        /// <summary>
        /// Every non-null in-memory competition in list order. With jouable true, only those
        /// Competitions_SVC reports as playable.
        /// </summary>
        public static List<CompetitionClub> RechercherToutesLesCompetitions(bool jouable)
        {
            List<CompetitionClub> liste = new List<CompetitionClub>();
            for (int i = 0; i < CompetitionsClubs_Memoire.ListeChampionnatsClubs.Count; i++)
            {
                if (CompetitionsClubs_Memoire.ListeChampionnatsClubs[i] != null)
                {
                    if (!jouable || Competitions_SVC.EstCeQueLeChampionnatEstJouable(CompetitionsClubs_Memoire.ListeChampionnatsClubs[i].Id))
                    {
                        liste.Add(CompetitionsClubs_Memoire.ListeChampionnatsClubs[i]);
                    }
                }
            }
            return liste;
        }

        public static int RechercherCompetitionAuHasard(bool jouable = false)
        {
            // Shuffles by sorting on a fresh Guid per element and takes the first. Callers need at
            // least one matching competition, because Id is read directly from the FirstOrDefault
            // result.
            return RechercherToutesLesCompetitions(jouable).OrderBy(u => System.Guid.NewGuid()).FirstOrDefault().Id;
        }

        /*
        * Recupere le nom du championnat passé en parametre
        * Bdd : rechercher depuis la bdd ou la mémoire ?
        */
        public static string RechercherChampionnatNomParId(int id_championnat, bool bdd)
        {
            // The database path asks the DAO for the name. The memory path reads NomCompetition
            // from the in-memory object, so the id must be loaded in memory.
            if (bdd)
            {
                return new Championnats_DAO().rechercherChampionnatNomParId(id_championnat);
            }
            else
            {
                return RechercherCompetitionParId(id_championnat).NomCompetition;
            }
        }

        /// <summary>
        /// In-memory competitions of one country, of every sex and age category, in list order.
        /// Returns an empty list when none match.
        /// </summary>
        public static List<CompetitionClub> RechercherChampionnatParPays(int pays_id)
        {
            List<CompetitionClub> liste = new List<CompetitionClub>();
            for (int i = 0; i < CompetitionsClubs_Memoire.ListeChampionnatsClubs.Count; i++)
            {
                if (CompetitionsClubs_Memoire.ListeChampionnatsClubs[i] != null)
                    if (CompetitionsClubs_Memoire.ListeChampionnatsClubs[i].ChampionnatPays == pays_id)
                        liste.Add(CompetitionsClubs_Memoire.ListeChampionnatsClubs[i]);
            }
            return liste;
        }

        /// <summary>
        /// Like RechercherChampionnatParPays, but keeps only competitions that Competitions_SVC
        /// reports as playable.
        /// </summary>
        public static List<CompetitionClub> RechercherLesChampionnatsJouablesParPays(int pays_id)
        {
            List<CompetitionClub> liste = new List<CompetitionClub>();
            for (int i = 0; i < CompetitionsClubs_Memoire.ListeChampionnatsClubs.Count; i++)
            {
                if (CompetitionsClubs_Memoire.ListeChampionnatsClubs[i] != null)
                    if (CompetitionsClubs_Memoire.ListeChampionnatsClubs[i].ChampionnatPays == pays_id && Competitions_SVC.EstCeQueLeChampionnatEstJouable(CompetitionsClubs_Memoire.ListeChampionnatsClubs[i].Id))
                        liste.Add(CompetitionsClubs_Memoire.ListeChampionnatsClubs[i]);
            }
            return liste;
        }

        /*
        * Recupere la liste de championnat pour un pays et une catégorie spécifique
        * Sexe, 100 : Tous les sexes
        * CategorieAge, 100 : tous les categories d'ages
        */
        public static List<CompetitionClub> RechercherLesChampionnatsDuPays(int pays_id, Byte categorie_age, Byte sexe)
        {
            // Filters apply in sequence: country, then sex, then age category, with 100 acting as
            // a wildcard for sex and age category. Example: (7, 100, 1) returns every age category
            // of country 7 with Sexe 1.
            List<CompetitionClub> liste = new List<CompetitionClub>();
            for (int i = 0; i < CompetitionsClubs_Memoire.ListeChampionnatsClubs.Count; i++)
            {
                if (CompetitionsClubs_Memoire.ListeChampionnatsClubs[i] != null)
                    if (CompetitionsClubs_Memoire.ListeChampionnatsClubs[i].ChampionnatPays == pays_id)
                        if (sexe == 100 || CompetitionsClubs_Memoire.ListeChampionnatsClubs[i].Sexe == sexe)
                        {
                            if (categorie_age == 100 || CompetitionsClubs_Memoire.ListeChampionnatsClubs[i].CategorieAgeCalendrier == categorie_age)
                                liste.Add(CompetitionsClubs_Memoire.ListeChampionnatsClubs[i]);
                        }
            }
            return liste;
        }

        /*
         * Recupère les championnats espoirs depuis la memoire
         * si jouable : Verif que le championnat est jouable
         * si sexe, verif uniquement les sexes du sexe spécifier, sauf si sexe vaut 100
         */
        public static List<CompetitionClub> RechercherToutesLesCompetitionsEspoirsAssocieesAUneCompetitionPro(bool jouable, Byte sexe)
        {
            // Keeps competitions whose TypeAssociation is 1. The same value identifies the
            // associated espoir competition in RechercherIdCompetitionEspoirAssociee.
            List<CompetitionClub> liste = new List<CompetitionClub>();
            for (int i = 0; i < LibMEMOIRE.Championnats.CompetitionsClubs_Memoire.ListeChampionnatsClubs.Count; i++)
            {
                if (LibMEMOIRE.Championnats.CompetitionsClubs_Memoire.ListeChampionnatsClubs[i] != null)
                    if (LibMEMOIRE.Championnats.CompetitionsClubs_Memoire.ListeChampionnatsClubs[i].TypeAssociation == 1)
                    {
                        if (sexe == 100 || LibMEMOIRE.Championnats.CompetitionsClubs_Memoire.ListeChampionnatsClubs[i].Sexe == sexe)
                        {
                            // Uses the overload of EstCeQueLeChampionnatEstJouable that takes the
                            // competition object rather than its id.
                            if (!jouable || Competitions_SVC.EstCeQueLeChampionnatEstJouable(LibMEMOIRE.Championnats.CompetitionsClubs_Memoire.ListeChampionnatsClubs[i]))
                                liste.Add(LibMEMOIRE.Championnats.CompetitionsClubs_Memoire.ListeChampionnatsClubs[i]);
                        }
                    }
            }
            return liste;
        }

        //cette fonction permet de récupérer quels pays ont des championnat dans la partie
        public static List<LibMETIER.Geographie.Pays> RechercherLesPaysAvecAuMoinsUnChampionnat()
        {
            //récupérer tous les pays
            List<LibMETIER.Geographie.Pays> liste_pays = Geographie.Pays_SVC.RechercherTousLesPays(false);
            //générer une liste vide
            List<LibMETIER.Geographie.Pays> pays_compet = new List<LibMETIER.Geographie.Pays>();
            //parcourir tous les pays
            for (int i = 0; i < liste_pays.Count; i++)
            {
                //récupérer la liste des championnats de chaque pays
                if (RechercherLesChampionnatsDuPays(liste_pays[i].Id, 100, 100).Count > 0)
                {
                    //si le pays possède un ou plusieurs championnats
                    //l'ajouter à la liste
                    pays_compet.Add(liste_pays[i]);
                }
            }
            //retourner la liste finie
            return pays_compet;
        }

        /*
        * Fonction qui permet de rechercher un championnat en bdd 
        * Parametre 2 : Connexion en bdd ouverte
        */
        public static List<CompetitionClub> RechercherChampionnatParPays(int pays_id, SQLiteConnection connev)
        {
            // Checks whether the open database is encrypted, so each row can be read in the
            // matching mode by the CompetitionClub constructor.
            bool crypter = LibBDD.Connexion_Bdd.IsDatabaseCrypted(connev);
            // Reads the database directly, unlike the in-memory overload of the same name. The
            // caller owns the connection: it must already be open and is not closed here. Only the
            // command and the reader are disposed.
            List<CompetitionClub> liste = new List<CompetitionClub>();
            // Keeps only rows with type 0 for the given country; pays_id is an int, so it is
            // appended to the SQL text as digits.
            using (SQLiteCommand cmd =
              new SQLiteCommand("SELECT * FROM DYN_championnat where championnat_pays=" + pays_id + " AND type=0",
              connev))
            using (SQLiteDataReader reader = cmd.ExecuteReader())
            {
                while (reader.Read())
                {
                    // Each row becomes a new CompetitionClub built from the current reader
                    // position. These objects are separate from the instances in
                    // ListeChampionnatsClubs.
                    liste.Add(new CompetitionClub(reader, connev, crypter, true));
                }
                reader.Close();
            }
            return liste;
        }

        //recupere le nombre maximum d'américain ou quota international spécifique d'une compétition
        public static int RechercherUSAMax(LibMETIER.Competitions.Competition competition)
        {
            // Returns 100 as the default quota in three cases, checked in order: the competition's
            // TypeCompetition is above 0, its Id is 0, or it is a CompetitionInternationale.
            // Otherwise the league rules supply UsaMax.
            try
            {
                if (competition.TypeCompetition > 0) {
                    return 100;
                }
                else if (competition.Id == 0)
                {
                    return 100;
                }
                else if (competition is LibMETIER.Competitions.Nationales.CompetitionInternationale)
                {
                    return 100;
                }
                else
                {
                    return competition.Regles.UsaMax;
                }
            }
            catch
            {
                // Any failure, including a null competition or null rules, also gives the default
                // of 100.
                return 100;
            }
        }

        //recupere le nombre maximum d'étranger specifique pour une compétition
        public static int RechercherEtrangerMax(LibMETIER.Competitions.Competition competition)
        {
            // Same decision order and defaults as RechercherUSAMax, but reads EtrangerMax from the
            // rules.
            try
            {
                if (competition.TypeCompetition > 0)
                {
                    return 100;
                }
                else if (competition.Id == 0)
                {
                    return 100;
                }
                else if (competition is LibMETIER.Competitions.Nationales.CompetitionInternationale)
                {
                    return 100;
                }
                else
                {
                    return competition.Regles.EtrangerMax;
                }
            }
            catch
            {
                return 100;
            }
        }

        //retourne la string complète des quotas internationaux spécifique à la compétition
        public static string RechercherQuotasChampionnat(CompetitionClub cp)
        {
            // A quota text is only produced when both limits are below 50; if either is 50 or
            // more, an empty string is returned.
            if (cp.Regles.UsaMax < 50 && cp.Regles.EtrangerMax < 50)
            {
                // The resource key gets a sex-specific suffix, so the localized sentence can agree
                // with the league's sex.
                string pluriel = Design_SVC.RechercherStringSexe(cp.Sexe);
                if (cp.Regles.UsaMax == cp.Regles.EtrangerMax)
                {
                    // Equal limits use one sentence with a single #q1 placeholder. Example: both
                    // limits 2 gives the QUOTA_LIGUE_FOREIGN text with #q1 set to 2.
                    return Localisation.GetStringFromResources("QUOTA_LIGUE_FOREIGN" + pluriel).Replace("#q1", cp.Regles.EtrangerMax.ToString());

                }
                else
                {
                    // Different limits use a sentence where #q1 is the foreign limit and #q2 is
                    // the US limit. Example: EtrangerMax 3 and UsaMax 1 fill #q1 with 3 and #q2
                    // with 1.
                    return Localisation.GetStringFromResources("QUOTA_LIGUE_FOREIGN_US" + pluriel).Replace("#q1", cp.Regles.EtrangerMax.ToString()).Replace("#q2", cp.Regles.UsaMax.ToString());

                }
            }
            else
            {
                return string.Empty;
            }
        }

        public static int RechercherIdCompetitionEspoirAssociee(int idl)
        {
            // Looks the competition up through Competitions_SVC, then takes its first associated
            // competition with TypeAssociation 1. The id must exist, because CompetitionsAssociees
            // is read without a null check.
            var associee = Competitions_SVC.RechercherCompetitionParId(idl).CompetitionsAssociees.Where(u => u.TypeAssociation == 1).FirstOrDefault();
            if (associee != null)
            {
                return associee.IdCompetition;
            }
            else
            {
                // 0 means the competition has no associated espoir competition.
                return 0;
            }
        }

        public static bool EstCeQueLaPhaseEstReguliere(int id_competition, byte phase)
        {
            // Resolves the phase by its index in the competition's rules; the competition id must
            // resolve to a non-null competition.
            var phase_au_sein_de_la_competition = Competitions_SVC.RechercherCompetitionParId(id_competition).Regles.RechercherPhaseDepuisIndex(phase);
            // A missing phase or a TypeClassement of 255 both count as not regular; any other
            // ranking type counts as regular.
            if (phase_au_sein_de_la_competition == null || phase_au_sein_de_la_competition.TypeClassement == 255)
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        //Recupère l'age maximum des espoirs pour un equipe passée en parametre
        public static Byte RechercherLAgeMaxDesEspoirsDepuisEquipe(LibMETIER.Equipes.Clubs.EquipeClub equipe)
        {
            // Order of sources: rules of the team's league when it has one, then the team's own
            // AgeMax, then 22.
            if (equipe.ChampionnatId > 0)
            {
                return Competitions_SVC.RechercherCompetitionParId(equipe.ChampionnatId).Regles.AgeMaxEspoirs;
            }
            else if (equipe.AgeMax > 0)
            {
                return equipe.AgeMax;
            }
            else
            {
                return 22;
            }
        }

        //Recupère l'age minimum des espoirs pour un equipe passée en parametre
        public static Byte RechercherLAgeMinDesEspoirsDepuisEquipe(LibMETIER.Equipes.Clubs.EquipeClub equipe)
        {
            // The team's league rules are used when it has a league; otherwise the default is 18.
            // There is no per-team fallback here, unlike the maximum age.
            if (equipe.ChampionnatId > 0)
            {
                return Competitions_SVC.RechercherCompetitionParId(equipe.ChampionnatId).Regles.AgeMinEspoirs;
            }
            else
            {
                return 18;
            }
        }

        //Recupère l'age maximum des espoirs pour une compétition passée en parametre
        public static Byte RechercherLAgeMaxDesEspoirsDepuisCompetition(LibMETIER.Competitions.Competition competition)
        {
            // A null competition falls back to the same default of 22 used for teams without a
            // league.
            if (competition != null)
            {
                return competition.Regles.AgeMaxEspoirs;
            }
            else
            {
                return 22;
            }
        }

        //Recupère l'age minimum des espoirs pour une compétition passée en parametre
        public static Byte RechercherLAgeMinDesEspoirsDepuisCompetition(LibMETIER.Competitions.Competition competition)
        {
            // A null competition falls back to 18, matching the team-based minimum.
            if (competition != null)
            {
                return competition.Regles.AgeMinEspoirs;
            }
            else
            {
                return 18;
            }
        }

        /// <summary>
        /// Builds the competition's schedule first, then resets club satisfaction for the start of
        /// the league, in that order.
        /// </summary>
        public static void CreerCalendrier(int id_competition)
        {
            Competitions_SVC.CreateScheduleCompetition(id_competition);
            LibSVC.Objectifs.Satisfaction_SVC.ResetSatisfactionDebutChampCLub(id_competition);
        }

        #region Conferences

        /// <summary>
        /// The conference and division members below pass straight through to
        /// ConferenceChampionnat_DAO and read storage, not the in-memory store.
        /// </summary>
        public static List<LibMETIER.Competitions.Clubs.ConferenceChampionnat> RechercherLesConferencesDuChampionnat(int id_competition)
        {
            return ConferenceChampionnat_DAO.getConferences(id_competition);
        }

        /// <summary>
        /// Returns the ids of the teams in one conference of the given competition.
        /// </summary>
        public static List<int> getEquipesByConferences(int id_conference, int id_competition)
        {
            return ConferenceChampionnat_DAO.RechercherEquipesParConferences(id_conference, id_competition);
        }

        public static LibMETIER.Competitions.Clubs.ConferenceChampionnat RechercherConferenceParId(int conference_id)
        {
            return ConferenceChampionnat_DAO.RechercherConferenceParId(conference_id);
        }

        public static LibMETIER.Competitions.Clubs.DivisionChampionnat RechercherDivisionParId(int division_id)
        {
            return ConferenceChampionnat_DAO.RechercherDivisionParId(division_id);
        }

        /// <summary>
        /// Returns the id of the conference that holds the given team.
        /// </summary>
        public static int RechercherConferenceIdDepuisEquipeId(int idt)
        {
            return ConferenceChampionnat_DAO.getConferenceByEquipe(idt);
        }

        public static List<LibMETIER.Competitions.Clubs.DivisionChampionnat> RechercherLesDivisionsDuChampionnatParConference(int id_competition, int id_conference)
        {
            return ConferenceChampionnat_DAO.RechercherLesDivisionsDuChampionnatParConference(id_competition, id_conference);
        }

        /// <summary>
        /// Maps each conference id to an array of values for the given competition.
        /// </summary>
        public static Dictionary<int, int[]> RechercherLesEquipesParConference(int id_competition)
        {
            return ConferenceChampionnat_DAO.RechercherToutesLesEquipesParConference(id_competition);
        }

        #endregion

        #region DB
        public static void InsertCompetition(CompetitionClub competition)
        {
            // The competition is written first. Its Id is copied into the rules only after that,
            // so any Id the insert sets on the object is the one the rules are saved with.
            Championnats_DAO.InsertCompetition(competition);
            competition.Regles.IdCompetition = competition.Id; // Update Rules
            Championnats_DAO.InsertRules(competition.Regles);
        }

        public static void PersistCompetition(CompetitionClub competition)
        {
            // Same order as InsertCompetition: the competition is saved before its rules are
            // linked to its Id and saved.
            Championnats_DAO.PersistCompetition(competition);
            competition.Regles.IdCompetition = competition.Id; // Update Rules
            Championnats_DAO.PersistRules(competition.Regles);
        }
        #endregion
        #endregion
    }
}
