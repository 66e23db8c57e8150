/*
 * Manages national teams both in memory and in storage. It covers lookups over the in-memory team
 * list, automatic squad selection, injury replacements, and the calendar events that open and
 * close each national-team gathering. Lookups read EquipesNationales_Memoire.ListeEquipe directly,
 * while squad changes go both to the team's ListeJoueurs and through EquipesNationales_DAO, with
 * tactics compositions cleared alongside. A gathering starts with FaireLaReunionDeLEquipe, which
 * flags the team as in selection and locks its roster, and ends with FinDuRassemblement, which
 * reverses both flags. The meeting-generation methods schedule 'reunion_equipe_nationale' and
 * 'fin_equipe_nationale' events from match dates, and DebloquerEquipesNationalesBloquees releases
 * gatherings left open. The current date, the managed national team and the managed club all come
 * from Partie_Memoire, so results depend on game state at call time.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Linq;
using LibBDD;
using LibDAO.Calendriers;
using LibDAO.Equipes.Nationales;
using LibLOCA;
using LibMEMOIRE.Equipes;
using LibMEMOIRE.Partie;
using LibMETIER.Calendrier;
using LibMETIER.Competitions;
using LibMETIER.Competitions.Phases;
using LibMETIER.Equipes;
using LibMETIER.Equipes.Clubs;
using LibMETIER.Equipes.Nationales;
using LibMETIER.Evenements;
using LibMETIER.Geographie;
using LibMETIER.IHM;
using LibMETIER.Joueurs;
using LibMETIER.Joueurs.Blessures;
using LibMETIER.Statistiques;
using LibSVC.Calendriers;
using LibSVC.Classements;
using LibSVC.Competitions;
using LibSVC.Design;
using LibSVC.Evenements;
using LibSVC.Geographie;
using LibSVC.Joueurs;
using LibSVC.Messageries;
using LibSVC.Scouting;
using LibSVC.Tactiques;
using LibTRANSVERSE.Helper;

namespace LibSVC.Equipes
{
    /// <summary>
    /// Static-only service. Most methods wrap their work in a try/catch that logs to Monitoring
    /// with the class name and the current game date, then return their default value. A few thin
    /// methods have no handler and let exceptions reach the caller.
    /// </summary>
    public class EquipesNationales_SVC
    {
        /// <summary>
        /// Prefix for every Monitoring entry written here, followed by " &gt; " and the current
        /// method name.
        /// </summary>
        private static string nomClasse = "EquipesNationales_SVC";

        /// <summary>
        /// Completes a team loaded from storage. It attaches the extra stats and the country,
        /// appends the ids that RechercherLesJoueursSelectionnes returns for reserviste = false,
        /// and fills default names from the country. Any failure is logged and the partly filled
        /// team is still returned.
        /// </summary>
        public static EquipeNationale InstancierEquipe(EquipeNationale equipeNationale,
            List<StatistiqueComplementaireEquipe> statsComplementaires)
        {
            try
            {
                equipeNationale.StatsComplementaires = statsComplementaires;
                // The country lookup has to come before the default-name checks below, because
                // they read PaysAssocie.
                equipeNationale.PaysAssocie = Pays_SVC.RechercherPaysParId(equipeNationale.PaysId);

                var listPlayer = RechercherLesJoueursSelectionnes(equipeNationale.IdEquipe, false);
                // Ids are appended rather than replaced, so anything already in ListeJoueurs stays
                // there.
                for (var i = 0; i < listPlayer.Count; i++) equipeNationale.ListeJoueurs.Add(listPlayer[i]);

                // A name of zero or one character counts as missing. In that case only the
                // ...Default property is set from the country and the stored name is left as it
                // is.
                if (equipeNationale.NomCourtEquipe.Length <= 1) equipeNationale.NomCourtEquipeDefault = equipeNationale.PaysAssocie.NomPays;

                if (equipeNationale.NomEquipe.Length <= 1) equipeNationale.NomEquipeDefault = equipeNationale.PaysAssocie.NomPays;

                if (equipeNationale.AbrevNom.Length <= 1) equipeNationale.AbrevNomDefault = equipeNationale.PaysAssocie.Abrev;
            }
            catch (Exception e)
            {
                Monitoring.Exception(e, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod(nameof(InstancierEquipe)),
                    Partie_Memoire.DateActuelle);
            }

            return equipeNationale;
        }

        /// <summary>
        /// Linear filter over the in-memory list that skips null slots. sexe = 100 matches every
        /// sex. isActive = true keeps only IsEquipeActive teams, and false returns active and
        /// inactive teams alike. Example: sexe 1 with isActive true returns only active teams whose
        /// Sexe is 1.
        /// </summary>
        public static List<EquipeNationale> RechercherToutesLesEquipesNationales(byte sexe, bool isActive)
        {
            var ret = new List<EquipeNationale>();

            try
            {
                for (var i = 0; i < EquipesNationales_Memoire.ListeEquipe.Count; i++)
                    if (EquipesNationales_Memoire.ListeEquipe[i] != null)
                        if (sexe == 100 || EquipesNationales_Memoire.ListeEquipe[i].Sexe == sexe)
                            if (EquipesNationales_Memoire.ListeEquipe[i].IsEquipeActive || !isActive)
                                ret.Add(EquipesNationales_Memoire.ListeEquipe[i]);
            }
            catch (Exception e)
            {
                Monitoring.Exception(e, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod(
                                            nameof(RechercherToutesLesEquipesNationales)),
                    Partie_Memoire.DateActuelle);
            }

            return ret;
        }

        /// <summary>
        /// Same filter as RechercherToutesLesEquipesNationales plus a continent test. id_continent
        /// 0 keeps every country; any other value requires the team's PaysId to be in that
        /// continent's country list.
        /// </summary>
        public static List<EquipeNationale> RechercherToutesLesEquipesNationalesParContinent(byte sexe, int id_continent, bool isActive)
        {
            var ret = new List<EquipeNationale>();

            try
            {
                // The continent is looked up even when id_continent is 0. The short-circuit on 0
                // below means its value is then never read.
                Continent continent = Continents_SVC.RechercherContinentParId(id_continent);
                for (var i = 0; i < EquipesNationales_Memoire.ListeEquipe.Count; i++)
                    if (EquipesNationales_Memoire.ListeEquipe[i] != null)
                        if (id_continent == 0 || continent.RetournerLaListeDesPays().Contains(EquipesNationales_Memoire.ListeEquipe[i].PaysId))
                            if (sexe == 100 || EquipesNationales_Memoire.ListeEquipe[i].Sexe == sexe)
                                if (EquipesNationales_Memoire.ListeEquipe[i].IsEquipeActive || !isActive)
                                    ret.Add(EquipesNationales_Memoire.ListeEquipe[i]);
            }
            catch (Exception e)
            {
                Monitoring.Exception(e, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod(
                                            nameof(RechercherToutesLesEquipesNationalesParContinent)),
                    Partie_Memoire.DateActuelle);
            }

            return ret;
        }

        /// <summary>
        /// Returns (IdEquipe, player count) pairs for active teams of the given sex and continent.
        /// A team is kept only if it has at least nb_joueurs players as counted by
        /// Joueurs_SVC.RechercherLeNombreDeJoueursParPays. The result is sorted by ascending count.
        /// </summary>
        public static List<Tuple<int, int>> RechercherLeNombreDeJoueursDeToutesLesEquipesNationales(int nb_joueurs, byte sexe, int id_continent)
        {
            var liste = new List<Tuple<int, int>>();

            try
            {
                var liste_equipe = RechercherToutesLesEquipesNationalesParContinent(
                    sexe, 
                    id_continent, 
                    true
                    ); // Seulement les équipes ACTIVES

                for (var i = 0; i < liste_equipe.Count; i++)
                {
                    int nb_jou = (Joueurs_SVC.RechercherLeNombreDeJoueursParPays(
                        liste_equipe[i].PaysId,
                        true,
                        sexe
                    ));
                    // The threshold is inclusive. With nb_joueurs = 12, a team with exactly 12
                    // players is kept and one with 11 is dropped.
                    if (nb_jou >= nb_joueurs) liste.Add(new Tuple<int, int>(liste_equipe[i].IdEquipe, nb_jou));
                }

                // Ascending by player count, so the smallest qualifying pool comes first. Example:
                // counts 30, 14, 22 end up as 14, 22, 30.
                liste.Sort((nb1, nb2) => nb1.Item2.CompareTo(nb2.Item2));
            }
            catch (Exception e)
            {
                Monitoring.Exception(e, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod(nameof(RechercherLeNombreDeJoueursDeToutesLesEquipesNationales)),
                    Partie_Memoire.DateActuelle);
            }

            return liste;
        }

        /// <summary>
        /// Maps the team id to its index in ListeEquipe through CorrespondanceIdEquipe. If the id
        /// has no mapping or the index is out of range, the error is logged and null is returned.
        /// </summary>
        public static EquipeNationale RechercherEquipeNationaleParId(int id)
        {
            EquipeNationale tmp = null;

            try
            {
                tmp = EquipesNationales_Memoire.ListeEquipe[(int)EquipesNationales_Memoire.CorrespondanceIdEquipe[id]];
            }
            catch (Exception e)
            {
                Monitoring.Exception(e, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod(nameof(RechercherEquipeNationaleParId)),
                    Partie_Memoire.DateActuelle);
            }

            return tmp;
        }

        /// <summary>
        /// Resolves each player id in the team's ListeJoueurs to a Joueur via Joueurs_SVC. An
        /// unknown team ends in the catch and yields an empty list. A failure partway through
        /// returns the players resolved so far.
        /// </summary>
        public static List<Joueur> RechercherlesJoueursDeLEquipe(int id_equipe)
        {
            var liste = new List<Joueur>();

            try
            {
                var liste_id = RechercherEquipeNationaleParId(id_equipe).ListeJoueurs;
                for (var i = 0; i < liste_id.Count; i++) liste.Add(Joueurs_SVC.RechercherJoueurParId(liste_id[i]));
            }
            catch (Exception e)
            {
                Monitoring.Exception(e, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod(nameof(RechercherlesJoueursDeLEquipe)),
                    Partie_Memoire.DateActuelle);
            }

            return liste;
        }
        
        /// <summary>
        /// Returns the ids of all non-null teams, or only active ones when isActive is true. No sex
        /// filter applies here.
        /// </summary>
        public static List<int> RechercherToutesLesEquipesId(bool isActive)
        {
            var ret = new List<int>();

            try
            {
                for (var i = 0; i < EquipesNationales_Memoire.ListeEquipe.Count; i++)
                    if (EquipesNationales_Memoire.ListeEquipe[i] != null)
                        if (EquipesNationales_Memoire.ListeEquipe[i].IsEquipeActive || !isActive)
                            ret.Add(EquipesNationales_Memoire.ListeEquipe[i].IdEquipe);
            }
            catch (Exception e)
            {
                Monitoring.Exception(e, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod(nameof(RechercherToutesLesEquipesId)),
                    Partie_Memoire.DateActuelle);
            }

            return ret;
        }

        /// <summary>
        /// Returns 0 when no active team of that sex covers the country, so 0 serves as the "none"
        /// id for callers.
        /// </summary>
        public static int RechercherEquipeNationaleIdParPays(int id_pays, byte sexe)
        {
            var tmp = RechercherEquipeNationaleParPays(id_pays, sexe);
            if (tmp == null) return 0;
            return tmp.IdEquipe;
        }

        /// <summary>
        /// Unlike most methods here this has no try/catch, so an exception from the query reaches
        /// the caller. It relies on PaysAssocie having been set, as InstancierEquipe does. A team
        /// matches when it is active, of the given sex, and its country accepts the id; the first
        /// match in list order wins.
        /// </summary>
        public static EquipeNationale RechercherEquipeNationaleParPays(int id_pays, byte sexe)
        {
            return EquipesNationales_Memoire.ListeEquipe
                .Where(u => u.Sexe == sexe && u.IsEquipeActive && u.PaysAssocie.EstCeQueLaNationaliteEstContenue(id_pays))
                .FirstOrDefault();
        }

        /// <summary>
        /// For each competition the team is entered in, the current phase is found from the
        /// competition's progress index. That phase is then asked for the team's situation in the
        /// year given by Classements_SVC. There is no try/catch, so a failure in any single
        /// competition aborts the whole list. afficher_nom_phase is passed unchanged to
        /// RetournerLaSituationDeLEquipe.
        /// </summary>
        public static List<TupleSituationTeamInCompetition> RechercherLaSituationDUneEquipeInternationale(
            int id_equipe, bool afficher_nom_phase = true)
        {
            var info_equipe = new List<TupleSituationTeamInCompetition>();

            Equipe equipe = Equipes_SVC.RechercherEquipeParId(id_equipe);
            List<Competition>
                competitions = Competitions_SVC.RechercherToutesLesCompetitionsDansLesquellesLEquipeEstEngagee(equipe);
            for (int i = 0; i < competitions.Count; i++)
            {
                var avancement = Competitions_SVC.RechercherAvancementDeLaCompetition(competitions[i].Id);
                PhaseCompetition phase = competitions[i].Regles.RechercherPhaseDepuisIndex(avancement);
                short year = Classements_SVC.GetLatestYearFromPhaseOrYearStart(phase, null);
                info_equipe.Add(phase.RetournerLaSituationDeLEquipe(equipe, year, false, afficher_nom_phase));
            }

            return info_equipe;
        }

        /// <summary>
        /// Candidates are everyone Joueurs_SVC says can play for the country and sex, sorted by
        /// best Moyenne first and capped at limit (default 40). Unlike
        /// LeJoueurPeutIlEtreSelectionne, no injury, retirement or club-competition check is
        /// applied here.
        /// </summary>
        public static List<Joueur> RechercherTousLesJoueursSelectionnables(EquipeNationale equipe, int limit = 40)
        {
            return Joueurs_SVC.RechercherTousLesJoueursQuiPeuventJouerPourLePays(equipe.PaysId, equipe.Sexe)
                .OrderByDescending(u => u.Moyenne)
                .Take(limit)
                .ToList();
        }

        /// <summary>
        /// Matches either the short or the full name exactly, with case-sensitive string equality,
        /// and takes the first in list order. When nothing matches, FirstOrDefault yields null,
        /// reading IdEquipe fails into the catch, and 0 is returned.
        /// </summary>
        public static int RechercherIDEquipeNationaleParNom(string nom)
        {
            int Equipe = 0;

            try
            {
                Equipe = (from u in EquipesNationales_Memoire.ListeEquipe
                          where u.NomCourtEquipe == nom || u.NomEquipe == nom
                          select u).FirstOrDefault().IdEquipe;
            }
            catch (Exception tmpException)
            {
                Monitoring.Exception(tmpException, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod(nameof(RechercherIDEquipeNationaleParNom)),
                    Partie_Memoire.DateActuelle);
            }

            return Equipe;
        }

        /// <summary>
        /// True from the day before the first upcoming competition match onward. Example: with the
        /// first match on the 10th, the test "10th minus 1 day &lt;= now" holds on the 9th but not
        /// on the 8th. With no such match, the date is MinValue and the result is false.
        /// </summary>
        public static bool EstCeQueLEquipeEstEnCompetition(EquipeNationale equipe)
        {
            bool ret = false;

            try
            {
                DateTime dateDebutCompetition = RechercherDateDebutCompetition(equipe);
                // The MinValue test must come first. && short-circuits, and
                // DateTime.MinValue.AddDays(-1) would throw ArgumentOutOfRangeException.
                if ((dateDebutCompetition != DateTime.MinValue)
                    && (dateDebutCompetition.AddDays(-1) <= Partie_Memoire.DateActuelle))
                    ret = true;
            }
            catch (Exception e)
            {
                Monitoring.Exception(e, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod(nameof(EstCeQueLEquipeEstEnCompetition)),
                    Partie_Memoire.DateActuelle);
            }

            return ret;
        }

        /// <summary>
        /// Finds the earliest competition match for the team that is not archived (Archives 0,
        /// IdCompetition &gt; 0), searching from 45 days ago to 12 months ahead. DateTime.MinValue
        /// means none was found. Because the window reaches back 45 days, a past match that is
        /// still unarchived can be the result.
        /// </summary>
        public static DateTime RechercherDateDebutCompetition(EquipeNationale equipe)
        {
            var tmp = DateTime.MinValue;

            try
            {
                var tmp_match = Calendrier_SVC.RechercherMatchSelonPlageEquipe(
                    Partie_Memoire.DateActuelle.AddDays(-45),
                    Partie_Memoire.DateActuelle.AddMonths(12),
                    equipe.IdEquipe
                    )
                    .Where(u => u.Archives == 0 && u.IdCompetition > 0)
                    .OrderBy(u => u.DateDuMatch)
                    .FirstOrDefault();

                if (tmp_match != null) tmp = tmp_match.DateDuMatch;
            }
            catch (Exception e)
            {
                Monitoring.Exception(e, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod(nameof(RechercherDateDebutCompetition)),
                    Partie_Memoire.DateActuelle);
            }

            return tmp;
        }

        /// <summary>
        /// Housekeeping for teams still flagged EstEnSelection. A team's gathering ends via
        /// FinDuRassemblement when it has no match from 7 days ago to 40 days ahead, no match left
        /// ahead, or an end event due before its next match. Teams whose earliest end event is at
        /// most 20 days away are left for that event to close.
        /// </summary>
        public static void DebloquerEquipesNationalesBloquees()
        {
            try
            {
                // 100 means every sex and true keeps only active teams; of those, only the ones
                // currently flagged in selection are examined.
                var equipes = RechercherToutesLesEquipesNationales(100, true).Where(u => u.EstEnSelection).ToList();
                var idEquipes = equipes.Select(u => u.IdEquipe).ToList();
                var ret = Calendrier_SVC.RechercherMatchSelonPlagePourLesEquipes(idEquipes,
                    Partie_Memoire.DateActuelle.AddDays(-7), Partie_Memoire.DateActuelle.AddDays(40));
                var endRdv = Evenement.rechercherEvenementsParFonction("fin_equipe_nationale")
                    .OrderBy(u => u.Date)
                    .ToList();
                var debutRdv = Evenement.rechercherEvenementsParFonction("reunion_equipe_nationale")
                    .OrderBy(u => u.Date)
                    .ToList();
                if (ret.Count > 0)
                    foreach (Equipe team in equipes)
                        try
                        {
                            // Each team has its own try, so one failure is logged and the other
                            // teams are still processed. checkEnd is this team's earliest end
                            // event among all found, including past ones.
                            IEvenement checkEnd = endRdv.Where(u => u.Arg_id == team.IdEquipe).OrderBy(u => u.Date).FirstOrDefault();
                            // TotalDays <= 20 also holds for an end event dated in the past, so
                            // such a team is skipped too. Example: an end event in 12 days is
                            // skipped, while one in 25 days lets the checks continue.
                            if (checkEnd != null && (checkEnd.Date - Partie_Memoire.DateActuelle).TotalDays <= 20) continue;
                            // A team with no match at all in the window has its gathering ended
                            // immediately.
                            if (!ret.ContainsKey(team.IdEquipe) || ret[team.IdEquipe].Count == 0) // Il n'a pas de match
                            {
                                FinDuRassemblement(team.IdEquipe);
                            }
                            else
                            {
                                // Any match dated before now in the window (up to 7 days back)
                                // counts as in progress and keeps the team gathered.
                                if (ret[team.IdEquipe].Where(u => u.DateDuMatch < Partie_Memoire.DateActuelle).OrderBy(u => u.DateDuMatch)
                                        .LastOrDefault() != null)
                                    continue; // Il a un match en cours

                                // Takes the next match from now on. If there is none, the
                                // gathering ends.
                                CalendrierMatch nextRnd = ret[team.IdEquipe].Where(u => u.DateDuMatch >= Partie_Memoire.DateActuelle).OrderBy(u => u.DateDuMatch)
                                    .FirstOrDefault();
                                if (nextRnd == null)
                                {
                                    FinDuRassemblement(team.IdEquipe);
                                    continue;
                                }

                                // Example: an end event on the 15th and the next match on the 20th
                                // means the end comes first, so the gathering closes now. If
                                // checkEnd is null, the team stays gathered.
                                if (checkEnd != null && checkEnd.Date < nextRnd.DateDuMatch)
                                    // Elle a son prochain rdv avant son match
                                    FinDuRassemblement(team.IdEquipe);
                            }
                        }
                        catch (Exception e)
                        {
                            Monitoring.Exception(e,
                                nomClasse + " > " + MethodInfoHelper.GetCurrentMethod(nameof(DebloquerEquipesNationalesBloquees)),
                                Partie_Memoire.DateActuelle);
                        }
            }
            catch (Exception e)
            {
                Monitoring.Exception(e, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod(nameof(DebloquerEquipesNationalesBloquees)),
                    Partie_Memoire.DateActuelle);
            }
        }

        /// <summary>
        /// Clears the stored selection and the team's tactical composition, then empties the
        /// in-memory list. If a storage call throws, the later steps are skipped and ListeJoueurs
        /// keeps its ids.
        /// </summary>
        public static void SupprimerLaSelectionActuelle(Equipe equipe)
        {
            try
            {
                EquipesNationales_DAO.SupprimerLaSelectionActuelle(equipe.IdEquipe);
                Tactiques_SVC.SupprimerLaCompositionDUneEquipe(equipe.IdEquipe);
                equipe.ListeJoueurs.Clear();
            }
            catch (Exception e)
            {
                Monitoring.Exception(e,
                    nomClasse + " > " + MethodInfoHelper.GetCurrentMethod(nameof(SupprimerLaSelectionActuelle)),
                    Partie_Memoire.DateActuelle);
            }
        }

        /// <summary>
        /// Starts a gathering. It flags the team as in selection and locks its roster, auto-selects
        /// players for any team other than the managed national team, and notifies the managed
        /// national team. It also tells the managed club about each of its players in the new
        /// full-time list. A null team does nothing.
        /// </summary>
        public static void FaireLaReunionDeLEquipe(EquipeNationale equipe)
        {
            try
            {
                if (equipe != null)
                {
                    // The sex suffix is appended to the localized title key so the club message
                    // matches the team's sex.
                    var genre = Design_SVC.RechercherStringSexe(equipe.Sexe);

                    // The flags are set before selection, so they stay in place even if selection
                    // fails and only logs.
                    ChangerLeStatutEnSelection(equipe, true);
                    ChangerLeStatutModifiableDeLEffectif(equipe, false);

                    // The managed national team is never auto-selected here; that team receives
                    // message 104 instead.
                    if (equipe.IdEquipe != Partie_Memoire.EquipeNationaleId) FaireLaSelectionDeLEquipe(equipe);

                    if (Partie_Memoire.EquipeNationaleId == equipe.IdEquipe)
                        Messagerie_SVC.envoyerEmail(Partie_Memoire.DateActuelle,
                            Localisation.GetStringFromResources("AUTEUR_MESSAGE_FEDERATION"),
                            Localisation.GetStringFromResources("TITRE_MESSAGE_104_2"),
                            104,
                            "0", equipe.IdEquipe);

                    // Runs only when Partie_Memoire.Equipe_id is positive. Each club player found
                    // in ListeJoueurs gets message 5010. Reserves are not in ListeJoueurs, so they
                    // get no message.
                    if (Partie_Memoire.Equipe_id > 0)
                    {
                        EquipeClub club = EquipesClubs_SVC.RechercherEquipeParId(Partie_Memoire.Equipe_id);
                        for (var index_joueur = 0; index_joueur < equipe.ListeJoueurs.Count; index_joueur++)
                            if (club.ListeJoueurs.Contains(equipe.ListeJoueurs[index_joueur]))
                                Messagerie_SVC.envoyerEmail(Partie_Memoire.DateActuelle,
                                    Localisation.GetStringFromResources("AUTEUR_MESSAGE_FEDERATION"),
                                    Localisation.GetStringFromResources("TITRE_MESSAGE_105" + genre)
                                        .Replace("#j1", Joueurs_SVC.RechercherNomJoueur(equipe.ListeJoueurs[index_joueur])),
                                    5010,
                                    "0", equipe.IdEquipe, equipe.ListeJoueurs[index_joueur]);
                    }
                }
            }
            catch (Exception e)
            {
                Monitoring.Exception(e,
                    nomClasse + " > " + MethodInfoHelper.GetCurrentMethod(nameof(FaireLaReunionDeLEquipe)),
                    Partie_Memoire.DateActuelle);
            }
        }

        /// <summary>
        /// Writes the flag in memory first, then in storage. A storage failure is logged and leaves
        /// the in-memory value already changed.
        /// </summary>
        private static void ChangerLeStatutEnSelection(EquipeNationale equipe, bool nouvelle_valeur)
        {
            try
            {
                equipe.EstEnSelection = nouvelle_valeur;
                EquipesNationales_DAO.ChangerLeStatutEnSelection(equipe.IdEquipe, nouvelle_valeur);
            }
            catch (Exception e)
            {
                Monitoring.Exception(e, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod(nameof(ChangerLeStatutEnSelection)),
                    Partie_Memoire.DateActuelle);
            }
        }

        /// <summary>
        /// Same memory-then-storage order as ChangerLeStatutEnSelection. The false/true pair is
        /// toggled by FaireLaReunionDeLEquipe and FinDuRassemblement.
        /// </summary>
        public static void ChangerLeStatutModifiableDeLEffectif(EquipeNationale equipe, bool nouvelle_valeur)
        {
            try
            {
                equipe.EstCeQueLEffectifEstModifiable = nouvelle_valeur;
                EquipesNationales_DAO.ChangerLeStatutModifiableDeLEffectif(equipe.IdEquipe, nouvelle_valeur);
            }
            catch (Exception e)
            {
                Monitoring.Exception(e,
                    nomClasse + " > " + MethodInfoHelper.GetCurrentMethod(nameof(ChangerLeStatutModifiableDeLEffectif)),
                    Partie_Memoire.DateActuelle);
            }
        }

        /// <summary>
        /// Reads the in-memory flag through RechercherEquipeNationaleParId. There is no try/catch,
        /// so a null from an unknown id throws NullReferenceException to the caller.
        /// </summary>
        public static bool EstCeQueLEquipeEstEnSelection(int id_equipe)
        {
            return RechercherEquipeNationaleParId(id_equipe).EstEnSelection;
        }

        /// <summary>
        /// Returns the next end-of-gathering event from now on, or null when a start event for a
        /// later gathering comes first. Example: if today is the 1st, the next start is the 5th and
        /// the next end is the 10th, the result is null, because that end belongs to the gathering
        /// beginning on the 5th.
        /// </summary>
        private static IEvenement getNextEndMeetingNationalTeam(Equipe team)
        {
            IEvenement nextEnd = Evenement.rechercherEvenementsParArgIdEtFonction("fin_equipe_nationale", team.IdEquipe)
                .Where(u => u.Date >= Partie_Memoire.DateActuelle).OrderBy(u => u.Date).FirstOrDefault();
            IEvenement nextStart = Evenement.rechercherEvenementsParArgIdEtFonction("reunion_equipe_nationale", team.IdEquipe)
                .Where(u => u.Date >= Partie_Memoire.DateActuelle).OrderBy(u => u.Date).FirstOrDefault();
            if (nextEnd != null && nextStart != null && nextStart.Date <= nextEnd.Date &&
                nextStart.Date > Partie_Memoire.DateActuelle) nextEnd = null;

            return nextEnd;
        }

        /// <summary>
        /// Builds an automatic squad in three passes: up to two players for each of positions 1–5,
        /// then fill to 12 full-time players from the best remaining, then up to 3 reserves.
        /// Candidates are players eligible for the country and sex who have not retired
        /// internationally, sorted by best EtatCivil.Moyenne first. Each one must pass
        /// LeJoueurPeutIlEtreSelectionne with the injury check and selection choice both on.
        /// </summary>
        public static void FaireLaSelectionDeLEquipe(EquipeNationale equipe)
        {
            try
            {
                var conserver_selection = false;
                // For the managed national team, an existing selection of 12 and 3 as reported by
                // RechercherCountSelection (the same counts built below) is kept and the method
                // returns. Any other count is wiped and rebuilt.
                if (equipe.IdEquipe == Partie_Memoire.EquipeNationaleId)
                {
                    Tuple<int, int> count_current = RechercherCountSelection(equipe.IdEquipe);
                    conserver_selection = count_current != null && count_current.Item1 == 12 && count_current.Item2 == 3;
                }

                if (!conserver_selection) SupprimerLaSelectionActuelle(equipe);
                else return;

                // The end event bounds the club-match check in LeJoueurPeutIlEtreSelectionne; null
                // there means a horizon of 40 days ahead.
                IEvenement nextEnd = getNextEndMeetingNationalTeam(equipe);
                var joueurs_sortis = Joueurs_SVC.RechercherTousLesJoueursQuiPeuventJouerPourLePays(equipe.PaysId, equipe.Sexe)
                    .Where(u => u.EtatCivil.RetraiteInternationale == 0)
                    .OrderByDescending(u => u.EtatCivil.Moyenne)
                    .ToList();

                // Positions are indexed 1 to 5 in Poste. A player qualifies for a position only
                // with a value of exactly 100 there.
                for (var i = 1; i < 6; i++)
                {
                    var nb_selectionnes = 0;
                    var index = 0;
                    for (; index < joueurs_sortis.Count && nb_selectionnes < 2; index++)
                    {
                        if (joueurs_sortis[index].Aptitudes.Poste[i] != 100) continue;
                        if (!LeJoueurPeutIlEtreSelectionne(joueurs_sortis[index], equipe, nextEnd, out _,
                                true, true)) continue;
                        AjouterUnJoueurALaSelection(joueurs_sortis[index].EtatCivil.IdJoueur, 0, equipe);
                        // Removing the picked player and stepping index back means index++ lands
                        // on the candidate that shifted into that slot. So nobody is skipped and
                        // nobody can be picked twice.
                        joueurs_sortis.RemoveAt(index);
                        index--;
                        nb_selectionnes++;
                    }
                }

                // Selection des joueurs à temps plein
                int idx = 0;
                // Reserves never enter ListeJoueurs, so this count covers full-time players only,
                // including those from the position pass. idx advances only on a refusal, because
                // RemoveAt shifts the next candidate into idx.
                while (equipe.ListeJoueurs.Count < 12 && idx < joueurs_sortis.Count)
                {
                    if (LeJoueurPeutIlEtreSelectionne(joueurs_sortis[idx], equipe, nextEnd, out _,
                            true, true))
                    {
                        AjouterUnJoueurALaSelection(joueurs_sortis[idx].EtatCivil.IdJoueur, 0, equipe);
                        joueurs_sortis.RemoveAt(idx);
                    }
                    else
                    {
                        idx++;
                    }
                }

                // Selection des réservistes
                int idx2 = 0;
                // The reserve pass continues from idx where the full-time pass stopped, so players
                // refused there sit below idx and are not reconsidered. reserviste = 1 stores each
                // pick in the selection without adding it to ListeJoueurs.
                while (idx2 < 3 && idx < joueurs_sortis.Count)
                {
                    if (LeJoueurPeutIlEtreSelectionne(joueurs_sortis[idx], equipe, nextEnd, out _,
                            true, true))
                    {
                        AjouterUnJoueurALaSelection(joueurs_sortis[idx].EtatCivil.IdJoueur, 1, equipe);
                        idx2++;
                        joueurs_sortis.RemoveAt(idx);
                    }
                    else
                    {
                        idx++;
                    }
                }
            }
            catch (Exception e)
            {
                Monitoring.Exception(e,
                    nomClasse + " > " + MethodInfoHelper.GetCurrentMethod(nameof(FaireLaSelectionDeLEquipe)),
                    Partie_Memoire.DateActuelle);
            }
        }

        /// <summary>
        /// Replaces an injured player in a locked, gathered national squad before its competition
        /// starts. It runs only when the roster is not modifiable, the team is in selection, the
        /// player is in ListeJoueurs, and EstCeQueLEquipeEstEnCompetition is false. The injury must
        /// last long enough past the competition start, after which the best fitting healthy
        /// outsider is swapped in.
        /// </summary>
        public static void RemplacerUnJoueurSuiteAUneBlessure(Joueur joueur, Equipe equipe)
        {
            try
            {
                // The cast throws InvalidCastException for a non-national Equipe, which the catch
                // logs. A null equipe casts to null and fails the test below.
                var tmp = (EquipeNationale)equipe;
                if (equipe != null && !tmp.EstCeQueLEffectifEstModifiable && tmp.EstEnSelection
                    && tmp.ListeJoueurs.Contains(joueur.EtatCivil.IdJoueur)
                    && !EstCeQueLEquipeEstEnCompetition(tmp))
                {
                    DateTime dateDebutCompetition = RechercherDateDebutCompetition(tmp);
                    // The start date is shifted to the day before the first match; with no match
                    // it stays MinValue.
                    if (dateDebutCompetition != DateTime.MinValue) dateDebutCompetition = dateDebutCompetition.AddDays(-1);

                    // Example for the injury test: a first match on the 10th gives the 9th, and
                    // adding 3 days gives the 12th. An injury ending on the 12th or later triggers
                    // a replacement, while one ending on the 11th does not. With MinValue, any
                    // recorded injury qualifies.
                    var blessure = Blessures_SVC.RechercherDerniereBlessureDuJoueur(joueur.EtatCivil.IdJoueur);
                    IEvenement nextEnd = getNextEndMeetingNationalTeam(equipe);
                    // Si il a une blessure
                    if (blessure != null && dateDebutCompetition.AddDays(3) <= blessure.DateFinBlessure)
                    {
                        // Each aptitude at which the injured player scores 100 becomes a required
                        // 100 for the replacement; other aptitudes impose no minimum. Example: an
                        // injured player at 100 as meneur and arriere admits only replacements at
                        // 100 in both.
                        byte aptitude_meneurMin = joueur.Aptitudes.Aptitude_meneur == 100 ? (byte)100 : (byte)0;
                        byte aptitude_arriereMin = joueur.Aptitudes.Aptitude_arriere == 100 ? (byte)100 : (byte)0;
                        byte aptitude_ailierMin = joueur.Aptitudes.Aptitude_ailier == 100 ? (byte)100 : (byte)0;
                        byte aptitude_interieurMin = joueur.Aptitudes.Aptitude_interieur == 100 ? (byte)100 : (byte)0;
                        byte aptitude_pivotMin = joueur.Aptitudes.Aptitude_pivot == 100 ? (byte)100 : (byte)0;
                        // Candidates are players outside the current full-time list who meet those
                        // minimums and are not injured (Blesse 0), sorted by best Moyenne first.
                        List<Joueur> joueurs_sortis = Joueurs_SVC.RechercherTousLesJoueursQuiPeuventJouerPourLePays(equipe.PaysId, equipe.Sexe)
                            .Where(u => !equipe.ListeJoueurs.Contains(u.EtatCivil.IdJoueur))
                            .Where(u => u.Aptitudes.Aptitude_meneur >= aptitude_meneurMin
                                        && u.Aptitudes.Aptitude_arriere >= aptitude_arriereMin
                                        && u.Aptitudes.Aptitude_ailier >= aptitude_ailierMin
                                        && u.Aptitudes.Aptitude_interieur >= aptitude_interieurMin
                                        && u.Aptitudes.Aptitude_pivot >= aptitude_pivotMin)
                            .Where(u => u.Blesse == 0)
                            .OrderByDescending(u => u.EtatCivil.Moyenne)
                            .ToList();

                        Joueur joueur_a_rentrer = null;
                        var idx = 0;
                        var selection_ok = false;
                        // Makes up to 10 attempts. Attempt idx takes the idx-th best player with
                        // Forme above 60; once that group is exhausted, each attempt falls back to
                        // the overall best, so the same player is retried. The loop stops at the
                        // first player accepted by LeJoueurPeutIlEtreSelectionne, whose injury
                        // check is off here because Blesse was already filtered.
                        while (selection_ok == false && idx < 10)
                        {
                            if (joueurs_sortis.Count(u => u.EtatDuJoueur.Forme > 60) > idx)
                                joueur_a_rentrer = joueurs_sortis.Where(u => u.EtatDuJoueur.Forme > 60)
                                    .OrderByDescending(u => u.EtatCivil.Moyenne).Skip(idx)
                                    .FirstOrDefault();
                            else
                                joueur_a_rentrer = joueurs_sortis.FirstOrDefault();

                            if (joueur_a_rentrer != null && LeJoueurPeutIlEtreSelectionne(joueur_a_rentrer, tmp, nextEnd, out _,
                                    false, true))
                            {
                                // The overload performs the swap in memory, storage and tactics,
                                // and sends the club message.
                                RemplacerUnJoueurSuiteAUneBlessure(
                                    joueur_a_rentrer,
                                    joueur.EtatCivil.IdJoueur,
                                    tmp
                                );
                                selection_ok = true;
                            }

                            idx++;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Monitoring.Exception(e,
                    nomClasse + " > " + MethodInfoHelper.GetCurrentMethod(nameof(RemplacerUnJoueurSuiteAUneBlessure)),
                    Partie_Memoire.DateActuelle);
            }
        }

        /// <summary>
        /// Takes every match from Calendrier_DAO.RechercherTousLesMatchs(0) whose EquipeHome is
        /// 50000 or more, groups them by (competition, phase), and fills in missing gathering
        /// events for each group. Tuple&lt;int,int&gt; compares by value, so matches of the same
        /// competition and phase share a group. Competitions that are not found or have no Regles
        /// are skipped.
        /// </summary>
        public static void GenererLesReunionsManquantes()
        {
            try
            {
                foreach (var tuple_ in
                         Calendrier_DAO.RechercherTousLesMatchs(0)
                             .Where(u => u.EquipeHome >= 50000)
                             .GroupBy(u => new Tuple<int, int>(u.IdCompetition, u.IdPhase))
                             .Select(u => new Tuple<Tuple<int, int>, List<CalendrierMatch>>(u.Key, u.ToList()))
                             .ToList())
                {
                    Competition competition = Competitions_SVC.RechercherCompetitionParId(tuple_.Item1.Item1);
                    if (competition != null && competition.Regles != null)
                    {
                        PhaseCompetition phase = competition.Regles.RechercherPhaseDepuisId(tuple_.Item1.Item2);
                        GenerateMissingMeetingsForCompetition(competition, phase, tuple_.Item2);
                    }
                }
            }
            catch (Exception e)
            {
                Monitoring.Exception(e,
                    nomClasse + " > " + MethodInfoHelper.GetCurrentMethod(nameof(GenererLesReunionsManquantes)),
                    Partie_Memoire.DateActuelle);
            }
        }

        /// <summary>
        /// For each round (Journee) with a match from yesterday onward, adds start and end
        /// gathering events for both teams of every match. A phase meeting rule for that round
        /// takes precedence. Without one, a start is added when the team has no earlier unplayed
        /// match within 30 days, and an end when it has no later one within 30 days.
        /// </summary>
        public static void GenerateMissingMeetingsForCompetition(Competition competition, PhaseCompetition phase,
            List<CalendrierMatch> list)
        {
            try
            {
                // An empty list returns before any lookup.
                if (list.Count == 0) return;
                // On regroupe les matchs par journée
                var rounds = list.GroupBy(u => u.Journee)
                    .Select(u => new Tuple<short, List<CalendrierMatch>>(u.Key, u.OrderBy(v => v.DateDuMatch).ToList())).ToList();
                // Both home and away ids are collected, duplicates included, so every team's other
                // unplayed matches are available for the gap checks.
                var idTeams = list.Select(u => u.EquipeHome).ToList();
                idTeams.AddRange(list.Select(u => u.EquipeAway).ToList());
                // On prend tous les matchs du moment avec ces équipes
                List<CalendrierMatch> all_matches = Calendrier_SVC.RechercherTousLesMatchsNonJouesDesEquipes(idTeams);

                foreach (var round in rounds)
                {
                    // Skips rounds whose matches all fall before one day ago, measured from the
                    // current game date.
                    if (round.Item2.Count(u => u.DateDuMatch >= Partie_Memoire.DateActuelle.AddDays(-1)) <= 0) continue;
                    var startMeeting = phase.ListStartMeetingNationalTeam
                        .Where(u => u.Journee == round.Item1)
                        .FirstOrDefault();
                    var endMeeting = phase.ListEndMeetingNationalTeam
                        .Where(u => u.Journee == round.Item1)
                        .FirstOrDefault();

                    // Pour chaque équipe, si il n'y a pas de match pendant une période de 30 jours =>
                    // il faut lui ajouter une réunion
                    foreach (CalendrierMatch game in round.Item2)
                    {
                        // A phase-defined start is applied to both teams regardless of any gap.
                        if (startMeeting != null)
                        {
                            addMissingStartMeetingNationalTeam(
                                game,
                                startMeeting,
                                game.EquipeHome
                            );
                            addMissingStartMeetingNationalTeam(
                                game,
                                startMeeting,
                                game.EquipeAway
                            );
                        }
                        else
                        {
                            // Example: if the home team's previous match was on the 1st and this
                            // one is on the 25th, the gap is 24 days and no start is added. A
                            // match on the 31st would give 30 days, and one would be added.
                            CalendrierMatch previousGameHome = all_matches
                                .Where(u => (u.EquipeHome == game.EquipeHome || u.EquipeAway == game.EquipeHome)
                                            && u.DateDuMatch < game.DateDuMatch)
                                .OrderByDescending(u => u.DateDuMatch)
                                .FirstOrDefault();
                            if (previousGameHome == null
                                || (game.DateDuMatch - previousGameHome.DateDuMatch).TotalDays >= 30)
                                addMissingStartMeetingNationalTeam(
                                    game,
                                    new StartMeetingNationalTeam(game.IdPhase, game.Journee, 5),
                                    game.EquipeHome
                                );

                            CalendrierMatch previousGameAway = all_matches
                                .Where(u => (u.EquipeHome == game.EquipeAway || u.EquipeAway == game.EquipeAway)
                                            && u.DateDuMatch < game.DateDuMatch)
                                .OrderByDescending(u => u.DateDuMatch)
                                .FirstOrDefault();
                            if (previousGameAway == null
                                || (game.DateDuMatch - previousGameAway.DateDuMatch).TotalDays >= 30)
                                addMissingStartMeetingNationalTeam(
                                    game,
                                    new StartMeetingNationalTeam(game.IdPhase, game.Journee, 5),
                                    game.EquipeAway
                                );
                        }

                        if (endMeeting != null)
                        {
                            addMissingEnd(game, endMeeting, game.EquipeHome);
                            addMissingEnd(game, endMeeting, game.EquipeAway);
                        }
                        else
                        {
                            // Mirror of the start logic: a later match less than 30 days away
                            // keeps the team gathered, so no end event is added for it.
                            CalendrierMatch nextGameHome = all_matches
                                .Where(u => (u.EquipeHome == game.EquipeHome || u.EquipeAway == game.EquipeHome)
                                            && u.DateDuMatch > game.DateDuMatch)
                                .OrderBy(u => u.DateDuMatch)
                                .FirstOrDefault();
                            if (nextGameHome == null || (nextGameHome.DateDuMatch - game.DateDuMatch).TotalDays >= 30)
                                addMissingEnd(
                                    game,
                                    new EndMeetingNationalTeam(game.IdPhase, game.Journee, 3, true),
                                    game.EquipeHome
                                );

                            CalendrierMatch nextGameAway = all_matches
                                .Where(u => (u.EquipeHome == game.EquipeAway || u.EquipeAway == game.EquipeAway)
                                            && u.DateDuMatch > game.DateDuMatch)
                                .OrderBy(u => u.DateDuMatch)
                                .FirstOrDefault();
                            if (nextGameAway == null || (nextGameAway.DateDuMatch - game.DateDuMatch).TotalDays >= 30)
                                addMissingEnd(
                                    game,
                                    new EndMeetingNationalTeam(game.IdPhase, game.Journee, 3, true),
                                    game.EquipeAway
                                );
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Monitoring.Exception(e, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod(
                                            nameof(GenerateMissingMeetingsForCompetition)),
                    Partie_Memoire.DateActuelle);
            }
        }

        /// <summary>
        /// Adds one 'fin_equipe_nationale' event NbDaysAfter days after the match, unless one
        /// already exists for that team on the same calendar day. Team id 0 or a null rule does
        /// nothing. The duplicate test ignores time of day, so calling again for the same match
        /// adds nothing.
        /// </summary>
        private static void addMissingEnd(CalendrierMatch game, EndMeetingNationalTeam endMeeting, int id_equipe)
        {
            try
            {
                if (id_equipe == 0 || endMeeting == null) return;
                List<IEvenement> evs = Evenement.rechercherEvenementsParArgIdEtFonction("fin_equipe_nationale",
                    id_equipe);
                DateTime date = game.DateDuMatch.AddDays(endMeeting.NbDaysAfter);
                if (evs.Where(u => u.Date.Day == date.Day && u.Date.Month == date.Month && u.Date.Year == date.Year)
                        .FirstOrDefault() == null)
                    Evenements_SVC.AjouterEvenement(
                        0,
                        date.Day,
                        date.Month,
                        date.Year,
                        new FinEquipeNationale(),
                        id_equipe
                    );
            }
            catch (Exception e)
            {
                Monitoring.Exception(e, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod(
                                            nameof(addMissingEnd)),
                    Partie_Memoire.DateActuelle);
            }
        }

        /// <summary>
        /// Adds one 'reunion_equipe_nationale' event NbDaysBefore days before the match, unless
        /// that date has passed or an event already exists on the same calendar day. Example: a
        /// match on the 20th with NbDaysBefore 5 gives the 15th.
        /// </summary>
        public static void addMissingStartMeetingNationalTeam(CalendrierMatch game, StartMeetingNationalTeam startMeeting,
            int id_equipe)
        {
            try
            {
                if (id_equipe == 0 || startMeeting == null) return;
                var date = game.DateDuMatch.AddDays(-startMeeting.NbDaysBefore);
                // A meeting date that falls before now is dropped outright rather than moved.
                if (date < Partie_Memoire.DateActuelle) return;
                List<IEvenement> evs = Evenement.rechercherEvenementsParArgIdEtFonction("reunion_equipe_nationale",
                    id_equipe);
                if (evs.Where(u => u.Date.Day == date.Day && u.Date.Month == date.Month && u.Date.Year == date.Year)
                        .FirstOrDefault() == null)
                {
                    Evenements_SVC.AjouterEvenement(
                        0,
                        date.Day,
                        date.Month,
                        date.Year,
                        new ReunionEquipeNationale(),
                        id_equipe
                    );

                    // For the managed national team, a validation event goes on the day before the
                    // meeting. When the meeting is less than a day away, that day is not after
                    // now, so the validation message is sent at once instead.
                    if (id_equipe == Partie_Memoire.EquipeNationaleId)
                        if (date.AddDays(-1) > Partie_Memoire.DateActuelle)
                            Evenements_SVC.AjouterEvenement(
                                0,
                                date.AddDays(-1),
                                new ValiderLaSelectionNationale(),
                                id_equipe,
                                game.IdCompetition
                            );
                        else
                            EnvoyerUnMessagePourValiderLaSelection(id_equipe, game.IdCompetition);
                }
            }
            catch (Exception e)
            {
                Monitoring.Exception(e,
                    nomClasse + " > " + MethodInfoHelper.GetCurrentMethod(nameof(addMissingStartMeetingNationalTeam)),
                    Partie_Memoire.DateActuelle);
            }
        }

        /// <summary>
        /// Returns true only when the number of selected players (reserviste false) equals
        /// nbPlayersToSelect and every one of them passes LeJoueurPeutIlEtreSelectionne. Every
        /// player is checked even after a failure, so sentences collects all refusal reasons. Any
        /// exception returns false.
        /// </summary>
        public static bool EstCeQueLaSelectionEstValide(Equipe team, out List<Sentence> sentences, int nbPlayersToSelect)
        {
            sentences = new List<Sentence>();

            try
            {
                List<int> list = RechercherLesJoueursSelectionnes(team.IdEquipe, false);
                var isok = list.Count == nbPlayersToSelect;
                IEvenement nextEnd = getNextEndMeetingNationalTeam(team);
                for (var i = 0; i < list.Count; i++)
                {
                    var sentences_ = new List<Sentence>();
                    var tmp = LeJoueurPeutIlEtreSelectionne(Joueurs_SVC.RechercherJoueurParId(list[i]),
                        (EquipeNationale)team, nextEnd, out sentences_, true, true);
                    // Once isok is false it stays false, and a count mismatch makes it false from
                    // the start.
                    if (isok) isok = tmp;
                    if (sentences_.Count > 0) sentences.AddRange(sentences_);
                }

                return isok;
            }
            catch (Exception e)
            {
                Monitoring.Exception(e,
                    nomClasse + " > " + MethodInfoHelper.GetCurrentMethod(nameof(EstCeQueLaSelectionEstValide)),
                    Partie_Memoire.DateActuelle);
                return false;
            }
        }

        /// <summary>
        /// Performs the swap in memory, storage and tactics. The incoming player gets this team as
        /// his national choice if he has none, both players are removed, and then the incoming one
        /// is added full-time. Removing him first keeps him from appearing twice if he was already
        /// recorded in the selection.
        /// </summary>
        public static void RemplacerUnJoueurSuiteAUneBlessure(Joueur joueurQuiArrive, int id_joueur_a_remplacer,
            EquipeNationale equipe)
        {
            try
            {
                if (joueurQuiArrive.EtatCivil.IdPaysSelectionChoisie == 0)
                    Joueurs_SVC.ChoisirUneSelectionNationale(joueurQuiArrive, equipe);
                RetirerUnJoueurDeLaSelection(id_joueur_a_remplacer, equipe);
                RetirerUnJoueurDeLaSelection(joueurQuiArrive.EtatCivil.IdJoueur, equipe);
                AjouterUnJoueurALaSelection(joueurQuiArrive.EtatCivil.IdJoueur, 0, equipe);

                // Only one club message is sent: about the injured player if he belongs to the
                // managed club, otherwise about the incoming one. In both cases the sex suffix
                // comes from the incoming player.
                if (Partie_Memoire.Equipe_id > 0)
                {
                    Equipe equipe_club = Equipes_SVC.RechercherEquipeParId(Partie_Memoire.Equipe_id);
                    if (equipe_club.ListeJoueurs.Contains(id_joueur_a_remplacer))
                    {
                        var genre = Design_SVC.RechercherStringSexe(joueurQuiArrive.EtatCivil.Sexe);
                        Messagerie_SVC.envoyerEmail(Partie_Memoire.DateActuelle,
                            Localisation.GetStringFromResources("AUTEUR_MESSAGE_FEDERATION"),
                            Localisation.GetStringFromResources("TITRE_MESSAGE_106" + genre).Replace("#j1",
                                Joueurs_SVC.RechercherNomJoueur(id_joueur_a_remplacer)),
                            5011, "0", equipe.IdEquipe, id_joueur_a_remplacer);
                    }
                    else if (equipe_club.ListeJoueurs.Contains(joueurQuiArrive.EtatCivil.IdJoueur))
                    {
                        var genre = Design_SVC.RechercherStringSexe(joueurQuiArrive.EtatCivil.Sexe);
                        Messagerie_SVC.envoyerEmail(Partie_Memoire.DateActuelle,
                            Localisation.GetStringFromResources("AUTEUR_MESSAGE_FEDERATION"),
                            Localisation.GetStringFromResources("TITRE_MESSAGE_105" + genre).Replace("#j1",
                                Joueurs_SVC.RechercherNomJoueur(joueurQuiArrive.EtatCivil.IdJoueur)),
                            5010, "0", equipe.IdEquipe, joueurQuiArrive.EtatCivil.IdJoueur);
                    }
                }
            }
            catch (Exception e)
            {
                Monitoring.Exception(e,
                    nomClasse + " > " + MethodInfoHelper.GetCurrentMethod(nameof(RemplacerUnJoueurSuiteAUneBlessure)),
                    Partie_Memoire.DateActuelle);
            }
        }

        /// <summary>
        /// Decides whether a player may join this national team and fills sentences with localized
        /// reasons for retirement, injury and club-competition refusals. A player passes when he
        /// has not retired internationally, matches the team's sex, and is either committed to this
        /// team or, with choisir_selection false, uncommitted with a nationality the country
        /// accepts. With verifier_blessure he also needs fewer than 14 injury days left, and no
        /// club match up to the end of the gathering may fall in a phase that forbids national
        /// selections. Refusals on team or sex give no sentence.
        /// </summary>
        public static bool LeJoueurPeutIlEtreSelectionne(Joueur joueur, EquipeNationale equipe, IEvenement eventEndMeeting,
            out List<Sentence> sentences, bool verifier_blessure = true, bool choisir_selection = false)
        {
            var ret = false;
            sentences = new List<Sentence>();

            try
            {
                if (joueur.EtatCivil.RetraiteInternationale == 0)
                {
                    // Dernière Vérification :
                    // Si le joueur est plutot masculin, mais qu'il joue dans un équipe féminine (ou inverse)
                    // Ne pas le prendre en compte
                    // Prendre en compte seulement si le joueur à déjà choisi une équipe féminine et qu'on ne le force pas en jouer avec une equipe masculine
                    if (joueur.EtatCivil.EquipeNationaleChoisie == 0 & choisir_selection)
                        Joueurs_SVC.ChoisirUneSelectionNationale(joueur, equipe);
                    // With choisir_selection true, an uncommitted player is made to choose first.
                    // If he is still uncommitted afterwards, the uncommitted branch below stays
                    // closed because it requires choisir_selection to be false.
                    Pays paysAssocie = Pays_SVC.RechercherPaysParId(equipe.PaysId);
                    if ((joueur.EtatCivil.EquipeNationaleChoisie == equipe.IdEquipe
                         || ((joueur.EtatCivil.EquipeNationaleChoisie == 0 && !choisir_selection)
                             && (paysAssocie.EstCeQueLaNationaliteEstContenue(joueur.EtatCivil.Nationalite)
                                 || paysAssocie.EstCeQueLaNationaliteEstContenue(joueur.EtatCivil.Nationalite_bis))
                            )
                        )
                        && joueur.EtatCivil.Sexe == equipe.Sexe)
                    {
                        ret = true;
                        if (verifier_blessure)
                        {
                            // Example: 10 days of injury left passes, while exactly 14 does not.
                            ret = Blessures_SVC.RechercherDureeRestanteBlessure(joueur.EtatCivil.IdJoueur,
                                      Partie_Memoire.DateActuelle) < 14;
                            if (!ret)
                            {
                                var sentence = new Sentence();
                                string genre = Design_SVC.RechercherStringSexe(joueur.EtatCivil.Sexe);
                                sentence.Text = Localisation.GetStringFromResources("COMPOSITION_JOUEUR_BLESSE" + genre);
                                sentence.Links.Add(new LinkSentence("#j1", joueur.EtatCivil.NomComplet, joueur, false));
                                sentences.Add(sentence);
                            }
                        }

                        if (ret)
                        {
                            // The horizon for club matches is the next end-of-gathering event, or
                            // 40 days ahead when none is known.
                            DateTime date = eventEndMeeting != null
                                ? eventEndMeeting.Date
                                : Partie_Memoire.DateActuelle.AddDays(40);
                            // Players without a club (IdEquipe 0) skip the club check and are
                            // accepted.
                            if (joueur.EtatCivil.IdEquipe > 0)
                            {
                                // Collects club competition matches from now to one day past the
                                // horizon, excluding Type_competition 2. Any of them whose phase
                                // does not authorize national selections blocks the player, and
                                // the sentence names that competition and phase.
                                List<CalendrierMatch> allMatches = Calendrier_SVC
                                    .RechercherMatchSelonPlageEquipe(
                                        Partie_Memoire.DateActuelle,
                                        date.AddDays(1),
                                        joueur.EtatCivil.IdEquipe
                                    )
                                    .Where(u => u.IdCompetition > 0 && u.Type_competition != 2)
                                    .ToList();
                                PhaseCompetition phaseBlocking;
                                if ((phaseBlocking = allMatches
                                        .Select(u => Competitions_SVC.RechercherCompetitionParId(u.IdCompetition)
                                            .Regles.RechercherPhaseDepuisId(u.IdPhase)).Where(u => !u.EstCeQueLaPhaseAuthorizeLesSelectionsNationales)
                                        .FirstOrDefault()) != null)
                                {
                                    var sentence = new Sentence();
                                    string genre = Design_SVC.RechercherStringSexe(joueur.EtatCivil.Sexe);
                                    Equipe team = Equipes_SVC.RechercherEquipeParId(joueur.EtatCivil.IdEquipe);
                                    Competition comp = Competitions_SVC.RechercherCompetitionParId(phaseBlocking.IdCompetition);
                                    sentence.Text = Localisation.GetStringFromResources("SELECTION_PLAYER_BLOCKED_COMPETITION" + genre);
                                    sentence.Links.Add(new LinkSentence("#j1", joueur.EtatCivil.NomComplet, joueur, false));
                                    sentence.Links.Add(new LinkSentence("#t1", team.NomCourtEquipe, team, false));
                                    sentence.Links.Add(new LinkSentence("#c1", comp.NomCompetition + " - " + phaseBlocking.NomPhase, comp, phaseBlocking, false));
                                    sentences.Add(sentence);
                                    ret = false;
                                }
                                else
                                {
                                    ret = true;
                                }
                            }
                            else
                            {
                                ret = true;
                            }
                        }
                    }
                }
                else
                {
                    var sentence = new Sentence();
                    string genre = Design_SVC.RechercherStringSexe(joueur.EtatCivil.Sexe);
                    sentence.Text = Localisation.GetStringFromResources("RETRAITE_JOUEUR_INTERNATIONALE_ERROR" + genre);
                    sentence.Links.Add(new LinkSentence("#j1", joueur.EtatCivil.NomComplet, joueur, false));
                    sentences.Add(sentence);
                }
            }
            catch (Exception e)
            {
                Monitoring.Exception(e, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod(
                                            nameof(LeJoueurPeutIlEtreSelectionne)),
                    Partie_Memoire.DateActuelle);
            }

            return ret;
        }

        /// <summary>
        /// Reserves (reserviste non-zero) are stored but not added to ListeJoueurs, which therefore
        /// counts full-time players only. There is no try/catch, so a storage error reaches the
        /// caller's handler.
        /// </summary>
        public static void AjouterUnJoueurALaSelection(int id_joueur, byte reserviste, EquipeNationale equipe)
        {
            if (reserviste == 0) equipe.ListeJoueurs.Add(id_joueur);

            EquipesNationales_DAO.AjouterUnJoueurALaSelectionActuelle(
                equipe.IdEquipe, 
                id_joueur,
                reserviste
                );
        }

        /// <summary>
        /// Also drops the player from the team's tactical composition, so no lineup keeps a player
        /// who is outside the squad.
        /// </summary>
        public static void RetirerUnJoueurDeLaSelection(int id_joueur, EquipeNationale equipe)
        {
            equipe.ListeJoueurs.Remove(id_joueur);
            EquipesNationales_DAO.RetirerUnJoueurDeLaSelectionActuelle(
                equipe.IdEquipe, 
                id_joueur
                );
            Tactiques_SVC.SupprimerLaCompositionPourUnJoueur(id_joueur, equipe.IdEquipe);
        }

        /// <summary>
        /// Ends a gathering, but only for a team flagged in selection. It tells the managed club
        /// about each of its players in ListeJoueurs (message 5011), tells the managed national
        /// team (message 126), then clears the selection flag and makes the roster modifiable
        /// again.
        /// </summary>
        public static void FinDuRassemblement(int id_equipe)
        {
            try
            {
                EquipeNationale team = RechercherEquipeNationaleParId(id_equipe);
                if (EstCeQueLEquipeEstEnSelection(id_equipe))
                {
                    string genre = "";
                    if (Partie_Memoire.Equipe_id > 0)
                    {
                        EquipeClub equipe_club = EquipesClubs_SVC.RechercherEquipeParId(Partie_Memoire.Equipe_id);
                        // The sex suffix is taken from the managed club and only when its Sexe is
                        // 1; otherwise the title key is used without a suffix.
                        if (equipe_club.Sexe == 1) genre = Design_SVC.RechercherStringSexe(equipe_club.Sexe);
                        for (var index_joueur = 0; index_joueur < team.ListeJoueurs.Count; index_joueur++)
                            if (equipe_club.ListeJoueurs.Contains(team.ListeJoueurs[index_joueur]))
                                Messagerie_SVC.envoyerEmail(Partie_Memoire.DateActuelle,
                                    Localisation.GetStringFromResources("AUTEUR_MESSAGE_FEDERATION"),
                                    Localisation.GetStringFromResources("TITRE_MESSAGE_106" + genre).Replace("#j1",
                                        Joueurs_SVC.RechercherNomJoueur(team.ListeJoueurs[index_joueur])),
                                    5011,
                                    "0", team.IdEquipe, team.ListeJoueurs[index_joueur]);
                    }

                    if (team.IdEquipe == Partie_Memoire.EquipeNationaleId)
                        Messagerie_SVC.envoyerEmail(Partie_Memoire.DateActuelle,
                            Localisation.GetStringFromResources("AUTEUR_MESSAGE_FEDERATION"),
                            Localisation.GetStringFromResources("TITRE_MESSAGE_126"),
                            126,
                            "0", team.IdEquipe);
                    ChangerLeStatutEnSelection(team, false);
                    ChangerLeStatutModifiableDeLEffectif(team, true);
                }
            }
            catch (Exception e)
            {
                Monitoring.Exception(e, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod(nameof(FinDuRassemblement)),
                    Partie_Memoire.DateActuelle);
            }
        }

        /// <summary>
        /// Ends the gathering of each team id in list order; each call has its own error handling.
        /// </summary>
        public static void FinDuRassemblement(List<int> classement)
        {
            for (var i = 0; i < classement.Count; i++) FinDuRassemblement(classement[i]);
        }


        /// <summary>
        /// Reacts to a match added for a national team, ignoring matches already past. If the phase
        /// has a rule for the round, the start meeting is added from it. Otherwise, for a team not
        /// in selection, the gathering is placed 20 days before the match but no earlier than
        /// tomorrow, and an existing later gathering is pulled forward to that date. If that date
        /// reaches the match, the gathering starts immediately. A team already in selection with no
        /// phase rule is left unchanged.
        /// </summary>
        public static void AjouterUnMatchAUneEquipeNationale(int id_equipe, CalendrierMatch cm, PhaseCompetition phase)
        {
            try
            {
                bool hasPhaseRegles = phase.ListStartMeetingNationalTeam.Count(u => u.Journee == cm.Journee) > 0;
                DateTime now = Partie_Memoire.DateActuelle;
                if (cm.DateDuMatch < now)
                    return;
                if (
                    !RechercherEquipeNationaleParId(id_equipe).EstEnSelection ||
                    hasPhaseRegles) // Si l'équipe n'est pas en sélection ou qu'il y a des règles de phase
                {
                    if (hasPhaseRegles)
                    {
                        var smnt = phase.ListStartMeetingNationalTeam.Where(u => u.Journee == cm.Journee)
                            .FirstOrDefault();
                        if (smnt != null) addMissingStartMeetingNationalTeam(cm, smnt, id_equipe);
                    }
                    else
                    {
                        List<IEvenement> todos = Evenement.rechercherEvenementsParArgIdEtFonction(
                            "reunion_equipe_nationale", id_equipe);
                        if (todos.Count == 0) // Pas de rendez vous
                        {
                            // Example: a match in 30 days gives a meeting in 10 days. A match in
                            // 12 days puts 20 days before it in the past, so the meeting is
                            // tomorrow. A match less than a day away puts tomorrow on or after the
                            // match, so the gathering starts now through
                            // ReunionEquipeNationale.Start instead of being scheduled.
                            DateTime date = cm.DateDuMatch.AddDays(-20);
                            if (date.CompareTo(now) < 0) date = now.AddDays(1);
                            if (date.CompareTo(cm.DateDuMatch) >= 0)
                                new ReunionEquipeNationale().Start(new ReqEvenement
                                {
                                    Evenement = new Evenement(
                                        0, (byte)date.Day, (byte)date.Month, (short)date.Year,
                                        new ReunionEquipeNationale(),
                                        id_equipe, 0, 0, 0, 0, 0, 0, 0, 0, string.Empty
                                    )
                                });
                            else
                            {
                                var recrut = new ReunionEquipeNationale();
                                Evenements_SVC.AjouterEvenement(
                                    0, date.Day, date.Month, date.Year,
                                    recrut,
                                    id_equipe
                                );
                                // The validation event for the managed team follows the same
                                // day-before rule as in addMissingStartMeetingNationalTeam.
                                if (id_equipe == Partie_Memoire.EquipeNationaleId)
                                {
                                    if (date.AddDays(-1) > now)
                                        Evenements_SVC.AjouterEvenement(
                                            0, date.AddDays(-1),
                                            new ValiderLaSelectionNationale(),
                                            id_equipe,
                                            cm.IdCompetition
                                        );
                                    else
                                        EnvoyerUnMessagePourValiderLaSelection(id_equipe, cm.IdCompetition);
                                }
                            }
                        }
                        else // il y a des rendez vous
                        {
                            // Only the earliest meeting is considered. If it is already on or
                            // before the match date, nothing changes.
                            todos = (todos.OrderBy(u => u.Date).ToList());
                            if (todos[0].Date.CompareTo(cm.DateDuMatch) > 0)
                            {
                                // The date is changed on the event object itself, which is then
                                // either used to start the gathering now or saved by
                                // UpdateDateEvenement.
                                todos[0].Date = cm.DateDuMatch.AddDays(-20);
                                if (todos[0].Date.CompareTo(now) < 0) todos[0].Date = now.AddDays(1);
                                if (todos[0].Date.CompareTo(cm.DateDuMatch) >= 0)
                                {
                                    new ReunionEquipeNationale().Start(new ReqEvenement
                                    {
                                        Evenement = new Evenement(0, (byte)todos[0].Date.Day,
                                            (byte)todos[0].Date.Month, (short)todos[0].Date.Year,
                                            new ReunionEquipeNationale(), id_equipe, 0, 0, 0, 0, 0, 0, 0, 0, string.Empty)
                                    });
                                    if (LibMEMOIRE.Partie.Partie_Memoire.EquipeNationaleId == id_equipe)
                                    {
                                        // Starting the gathering now makes any pending validation
                                        // event for the managed team obsolete, so those events are
                                        // deleted.
                                        Evenement.supprimerEvenementsParArgIdEtFonction("validerLaSelectionNationale", id_equipe);
                                    }
                                }
                                else
                                {
                                    Evenements_SVC.UpdateDateEvenement(todos[0]);
                                    if (Partie_Memoire.EquipeNationaleId == id_equipe)
                                    {
                                        // An existing validation event is moved to the day before
                                        // the new meeting date, or replaced by an immediate
                                        // message when that day is not after now. If there is no
                                        // validation event, one is created under the same rule.
                                        var ests = Evenement.rechercherEvenementsParArgIdEtFonction(
                                            "validerLaSelectionNationale", id_equipe);
                                        if (ests.Count == 0)
                                        {
                                            if (todos[0].Date.AddDays(-1) > now)
                                                Evenements_SVC.AjouterEvenement(
                                                    0, todos[0].Date.AddDays(-1),
                                                    new ValiderLaSelectionNationale(),
                                                    id_equipe,
                                                    cm.IdCompetition
                                                );
                                            else
                                                EnvoyerUnMessagePourValiderLaSelection(id_equipe, cm.IdCompetition);
                                        }
                                        else
                                        {
                                            if (todos[0].Date.AddDays(-1) > now)
                                            {
                                                ests[0].Date = todos[0].Date.AddDays(-1);
                                                Evenements_SVC.UpdateDateEvenement(ests[0]);
                                            }
                                            else
                                            {
                                                Evenements_SVC.SupprimerEvenement(ests[0]);
                                                EnvoyerUnMessagePourValiderLaSelection(id_equipe, cm.IdCompetition);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Monitoring.Exception(e, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod(
                                            nameof(AjouterUnMatchAUneEquipeNationale)),
                    Partie_Memoire.DateActuelle);
            }
        }

        /// <summary>
        /// Ties keep their input order because OrderByDescending is a stable sort. Each team
        /// triggers its own player query, so the cost grows with the length of the list.
        /// </summary>
        public static List<int> OrderByNationalTeamRankings(List<int> teams)
        {
            // Teams are ranked by the average Moyenne of their 40 best selectable players. A team
            // with no selectable player gets an average of 0.
            return teams.Select(u => new Tuple<int, double>(u, RechercherTousLesJoueursSelectionnables(RechercherEquipeNationaleParId(u)).Select(v => v.Moyenne).DefaultIfEmpty(0).Average()))
                .OrderByDescending(u => u.Item2)
                .Select(u => u.Item1)
                .ToList();
        }

        /// <summary>
        /// Thin pass-through to storage. FaireLaSelectionDeLEquipe compares the pair against 12 and
        /// 3, the counts it builds.
        /// </summary>
        public static Tuple<int, int> RechercherCountSelection(int id_equipe)
        {
            return EquipesNationales_DAO.RechercherCountSelection(id_equipe);
        }

        /// <summary>
        /// Thin pass-through to storage with the flag as given; team loading and the validity check
        /// both pass false.
        /// </summary>
        public static List<int> RechercherLesJoueursSelectionnes(int id_equipe, bool reserviste)
        {
            return EquipesNationales_DAO.RechercherLesJoueursSelectionnes(id_equipe, reserviste);
        }

        /// <summary>
        /// Runs a full scouting report on the country's 40 best players by Moyenne inside a single
        /// SQLite transaction. The finally block commits even when a report throws, so reports
        /// completed before the failure are kept.
        /// </summary>
        public static void DebloquerLesNotesDesJoueursDuPays(EquipeNationale equipe)
        {
            SQLiteTransaction tr = Connexion_Bdd.CommencerTransaction();
            try
            {
                var joueurs_sortis = Joueurs_SVC.RechercherJoueursParPays(equipe.PaysId,
                        true, equipe.Sexe, false, false).OrderByDescending(u => u.EtatCivil.Moyenne)
                    .Take(40).ToList();

                for (var i = 0; i < joueurs_sortis.Count; i++)
                    Scouting_SVC.FaireUnRapportCompletDuJoueur(joueurs_sortis[i], true, null, true,
                        true, true, true);
            }
            catch (Exception e)
            {
                Monitoring.Exception(e, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod(
                                            nameof(DebloquerLesNotesDesJoueursDuPays)),
                    Partie_Memoire.DateActuelle);
            }
            finally
            {
                Connexion_Bdd.CommiterTransaction(tr);
            }
        }

        /// <summary>
        /// Sends the selection-validation message (type 10005) to the given team, unless a blocking
        /// message of that type that has had no interaction already exists. The title key carries
        /// the team's sex suffix.
        /// </summary>
        public static void EnvoyerUnMessagePourValiderLaSelection(int id_equipe, int id_competition)
        {
            EquipeNationale tmp = RechercherEquipeNationaleParId(id_equipe);
            var genre = Design_SVC.RechercherStringSexe(tmp.Sexe);
            var ret = Messagerie_SVC.RechercherEmailsBloquantsSansInteractionParType(10005);
            if (ret != null && ret.Count > 0) return; // pas de spam
            Messagerie_SVC.envoyerEmail(Partie_Memoire.DateActuelle,
                Localisation.GetStringFromResources("AUTEUR_MESSAGE_FEDERATION"),
                Localisation.GetStringFromResources("TITRE_MESSAGE_10005" + genre),
                10005, "", tmp.IdEquipe, id_competition);
        }

        /// <summary>
        /// Acts only while the roster is modifiable. It uses the first 'reunion_equipe_nationale'
        /// event returned for the team to schedule a validation event the day before, or sends the
        /// message right away (with competition id 0) when that day is not after now. Without any
        /// meeting it does nothing.
        /// </summary>
        public static void RegarderSiIlFautEnvoyerUnMessagePourValiderLaSelection(EquipeNationale equipe)
        {
            if (equipe.EstCeQueLEffectifEstModifiable)
            {
                List<IEvenement> todos = Evenement.rechercherEvenementsParArgIdEtFonction("reunion_equipe_nationale",
                    equipe.IdEquipe);
                if (todos.Count > 0)
                {
                    if (todos[0].Date.AddDays(-1) > Partie_Memoire.DateActuelle)
                        Evenements_SVC.AjouterEvenement(
                            0, todos[0].Date.AddDays(-1),
                            new ValiderLaSelectionNationale(),
                            equipe.IdEquipe
                        );
                    else
                        EnvoyerUnMessagePourValiderLaSelection(equipe.IdEquipe, 0);
                }
            }
        }
    }
}
