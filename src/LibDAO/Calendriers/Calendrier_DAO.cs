/*
 * Reads and writes the schedule of games, their results and the playoff series links for the
 * loaded career. Every fixture query goes through Matchs, which appends a WHERE fragment built
 * from the shared clause constants to the DYN_calendrier select and orders by date, then match id,
 * unless the caller gives another order. A game counts as played when DYN_resultat holds a row for
 * it. Day filters use the window from midnight of the day to midnight of the next; season filters
 * use 1 July of the start year to 1 July of the next. Win-loss figures come from Bilan, which
 * loads results through Matchs_DAO, and series winners come from VainqueurSerie over
 * DYN_playoff_correspondance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LibMETIER.Calendrier;
using LibMETIER.Competitions;
using LibMETIER.Competitions.Phases;
using LibMETIER.Equipes;
using LibMETIER.Journal;
using LibMETIER.Matchs;

namespace LibDAO.Calendriers
{
    /// <summary>
    /// The schedule (DYN_calendrier), read with the results (DYN_resultat) and the playoff series (DYN_playoff_correspondance).
    /// A season "annee" runs from 1 July of that year to 30 June of the next.
    /// </summary>
    public class Calendrier_DAO
    {
        /// <summary>
        /// Every fixture query starts with this select; Matchs appends "WHERE", the caller's
        /// fragment and the ordering after it.
        /// </summary>
        private const string Select = "SELECT DYN_calendrier.* FROM DYN_calendrier ";
        /// <summary>
        /// A game is played when a DYN_resultat row exists for it, whatever its date; the leading
        /// and trailing spaces let it be glued straight after "AND" without a separator.
        /// </summary>
        private const string Joue = " match_id IN (SELECT id_match FROM DYN_resultat) ";
        /// <summary>
        /// Games with no result row, including past games that have no result yet.
        /// </summary>
        private const string NonJoue = " match_id NOT IN (SELECT id_match FROM DYN_resultat) ";
        /// <summary>
        /// Matches the team on either side; every query that uses it must bind idt.
        /// </summary>
        private const string Equipe = " (equipe_home=@idt OR equipe_away=@idt) ";
        /// <summary>
        /// Half-open window, debut included and fin excluded, so a game dated exactly 1 July 00:00
        /// falls in the season that starts that day only.
        /// </summary>
        private const string Saison = " date>=@debut AND date<@fin ";

        /// <summary>
        /// The default order by date then match_id gives a stable order for games on the same day;
        /// callers that take FirstOrDefault rely on it to get the earliest game.
        /// </summary>
        private static List<CalendrierMatch> Matchs(string where, object p, string ordre = " ORDER BY date, match_id")
        {
            return Requete.Lire(Select + "WHERE " + where + ordre, p, r => new CalendrierMatch(r));
        }

        /// <summary>
        /// Drops the time part so day windows start at midnight: 5 March 14:30 becomes 5 March
        /// 00:00, and callers end the window at 6 March 00:00 with AddDays(1).
        /// </summary>
        private static DateTime Jour(DateTime date) => date.Date;
        /// <summary>
        /// Season annee starts on 1 July; DebutSaison(2023) to DebutSaison(2024) covers 1 July 2023
        /// up to but not including 1 July 2024.
        /// </summary>
        private static DateTime DebutSaison(int annee) => new DateTime(annee, 7, 1);

        /// <summary>
        /// Maps one DYN_playoff_correspondance row: tour is the round, index_match the series
        /// within the round, match_nb the game's number inside the series.
        /// </summary>
        private static PlayoffsCorrespondance LirePlayoffs(System.Data.SQLite.SQLiteDataReader r)
        {
            return new PlayoffsCorrespondance
            {
                IdMatch = Convert.ToInt32(r["id_match"]),
                IdCompetition = Convert.ToInt32(r["id_competition"]),
                IdPhase = Convert.ToInt32(r["id_phase"]),
                Tour = Convert.ToByte(r["tour"]),
                Annee = Convert.ToInt16(r["annee"]),
                IndexMatch = Convert.ToByte(r["index_match"]),
                MatchNb = Convert.ToByte(r["match_nb"]),
                Conference = Convert.ToInt32(r["conference"]),
                Groupe = Convert.ToByte(r["groupe"])
            };
        }

        /// <summary>Games with their results (null when not played) gathered in a ListOfGameAndResult.</summary>
        private static ListOfGameAndResult AvecResultats(List<CalendrierMatch> matchs)
        {
            var retour = new ListOfGameAndResult();
            // Results for the whole list are loaded in one call and keyed by match id, so each
            // game needs a single lookup; ToDictionary throws if two results share an id.
            Dictionary<int, ResultatMatch> resultats = LibDAO.Matchs.Matchs_DAO.RechercherResultatCompletMatchs(matchs).ToDictionary(u => u.IdMatch);
            // Games keep their list order; unplayed ones are added with a null result so the
            // caller still gets every fixture of the list.
            foreach (CalendrierMatch match in matchs)
                retour.AddGame(match, resultats.TryGetValue(match.IdMatch, out ResultatMatch res) ? res : null);
            return retour;
        }

        /// <summary>[0] wins, [1] defeats, [2] draws of the team over the played games of the list.</summary>
        private static int[] Bilan(int id_equipe, IEnumerable<CalendrierMatch> matchs)
        {
            var bilan = new int[3];
            List<CalendrierMatch> liste = matchs.ToList();
            // Only games for which Matchs_DAO returns a result are counted, so unplayed games in
            // the list add nothing to any slot.
            foreach (ResultatMatch res in LibDAO.Matchs.Matchs_DAO.RechercherResultatCompletMatchs(liste))
            {
                // Links each result back to its fixture to know on which side the team played.
                CalendrierMatch match = liste.First(u => u.IdMatch == res.IdMatch);
                // Scores are read from the team's side: at home an 85-80 result gives pour 85 and
                // contre 80; away the same result gives pour 80 and contre 85.
                int pour = match.EquipeHome == id_equipe ? res.ScoreHome : res.ScoreAway;
                int contre = match.EquipeHome == id_equipe ? res.ScoreAway : res.ScoreHome;
                // Chooses the slot: 85-80 for the team gives index 0 (win), 80-85 gives index 1
                // (defeat), 80-80 gives index 2 (draw).
                bilan[pour > contre ? 0 : pour < contre ? 1 : 2]++;
            }
            return bilan;
        }

        // ---- instance look-ups

        public CalendrierMatch RechercherMatchFromId(int id_match)
        {
            // Null when no fixture has that id.
            return Matchs("match_id=@id", new { id = id_match }).FirstOrDefault();
        }

        public List<CalendrierMatch> RechercherMatchsFromId(List<int> ids_matchs)
        {
            // Only ids present in the table come back, in date order rather than the order of the
            // list.
            return Matchs("match_id IN (@ids)", new { ids = ids_matchs });
        }

        /// <summary>The team's games from the given day on.</summary>
        public List<CalendrierMatch> RechercherMatchAVenirEquipe(DateTime date, int idt)
        {
            // The window starts at midnight of the day, so games earlier on that same day are
            // included; played and unplayed games alike.
            return Matchs(Equipe + "AND date>=@debut", new { idt, debut = Jour(date) });
        }

        public CalendrierMatch MatchEnFctDuJour(DateTime date, int idt)
        {
            // The team's first game of that calendar day by date then match id, or null when it
            // has none.
            return Matchs(Equipe + "AND date>=@debut AND date<@fin", new { idt, debut = Jour(date), fin = Jour(date).AddDays(1) }).FirstOrDefault();
        }

        public bool IsMatchEnFctDuJour(DateTime date, int idt)
        {
            return MatchEnFctDuJour(date, idt) != null;
        }

        // ---- fixtures

        public static List<CalendrierMatch> RechercherTousLesMatchs(byte archive)
        {
            // Every fixture with that archive flag, across all competitions and seasons.
            return Matchs("archive=@archive", new { archive });
        }

        public static List<CalendrierMatch> RechercherTousLesMatchsNonJouesDesEquipes(List<int> id_equipes, DateTime date)
        {
            // Unplayed games of any listed team from midnight of date on; a game between two
            // listed teams appears only once.
            return Matchs("(equipe_home IN (@ids) OR equipe_away IN (@ids)) AND date>=@debut AND" + NonJoue, new { ids = id_equipes, debut = Jour(date) });
        }

        /// <summary>Every game of the competition of the given fixture.</summary>
        public static List<CalendrierMatch> RechercherMatchParChampionnat(CalendrierMatch cm)
        {
            return RechercherMatchParChampionnat(cm.IdCompetition);
        }

        /// <summary>Every game of the competition, in date order.</summary>
        public static List<CalendrierMatch> RechercherMatchParChampionnat(int idl)
        {
            // No season filter: games of every season still in the table are returned.
            return Matchs("competition_id=@idl", new { idl });
        }

        public static List<CalendrierMatch> RechercherMatchParChampionnat(int competitionID, byte archive)
        {
            return Matchs("competition_id=@idl AND archive=@archive", new { idl = competitionID, archive });
        }

        /// <summary>Games of a round of a phase in the season of the given date.</summary>
        public static List<CalendrierMatch> RechercherMatchParChampionnat(int idl, int journee, DateTime date, int id_phase)
        {
            // Maps the date to its season start year: 15 March 2024 gives 2023, so the window is 1
            // July 2023 to 1 July 2024; 10 August 2024 gives 2024.
            int annee = date.Month >= 7 ? date.Year : date.Year - 1;
            // The round column is named journe in the table; id_phase keeps rounds of different
            // phases apart.
            return Matchs("competition_id=@idl AND journe=@journee AND id_phase=@id_phase AND" + Saison,
                new { idl, journee, id_phase, debut = DebutSaison(annee), fin = DebutSaison(annee + 1) });
        }

        /// <summary>Games of a round of a group of a phase in the season starting in annee_debut.</summary>
        public static List<CalendrierMatch> RechercherMatchParChampionnat(int idl, int journee, int annee_debut, DateTime date, int id_phase, byte groupe)
        {
            // Unlike the overload above, the season comes from annee_debut and the date argument
            // plays no part in the filter.
            return Matchs("competition_id=@idl AND journe=@journee AND id_phase=@id_phase AND groupe=@groupe AND" + Saison,
                new { idl, journee, id_phase, groupe, debut = DebutSaison(annee_debut), fin = DebutSaison(annee_debut + 1) });
        }

        public static List<CalendrierMatch> GetGamesForPhase(int idCompetition, int idPhase)
        {
            // Every game of the phase over all seasons still in the table.
            return Matchs("competition_id=@idl AND id_phase=@id_phase", new { idl = idCompetition, id_phase = idPhase });
        }

        public static List<CalendrierMatch> RechercherMatchParChampionnatDate(int idl, DateTime d)
        {
            // Games of the competition on that calendar day only.
            return Matchs("competition_id=@idl AND date>=@debut AND date<@fin", new { idl, debut = Jour(d), fin = Jour(d).AddDays(1) });
        }

        /// <summary>Games of the day; of one team when id_equipe is not 0.</summary>
        public static List<CalendrierMatch> RechercherMatchParDate(DateTime date, int id_equipe)
        {
            // With id_equipe 0 the team clause is left out and every game of the day is returned;
            // idt is still bound but unused then.
            return Matchs("date>=@debut AND date<@fin" + (id_equipe != 0 ? " AND" + Equipe : ""), new { idt = id_equipe, debut = Jour(date), fin = Jour(date).AddDays(1) });
        }

        /// <summary>Games of the day in the given competitions; friendlies (type_competition 3) only when asked.</summary>
        public static List<CalendrierMatch> RechercherMatchParDate(DateTime date, List<Competition> competitions, bool includeFriendlyGames)
        {
            // With no competition there is nothing to match, so an empty list is returned without
            // a query.
            if (competitions.Count == 0)
                return new List<CalendrierMatch>();
            // Competition ids are integers joined straight into the IN list; the friendly clause
            // narrows the result only when includeFriendlyGames is false.
            return Matchs("date>=@debut AND date<@fin AND competition_id IN (" + string.Join(",", competitions.Select(u => u.Id)) + ")"
                + (includeFriendlyGames ? "" : " AND type_competition<>3"), new { debut = Jour(date), fin = Jour(date).AddDays(1) });
        }

        public static List<CalendrierMatch> RechercherMatchParDateEtEquipe(DateTime date, int id_equipe)
        {
            return Matchs("date>=@debut AND date<@fin AND" + Equipe, new { idt = id_equipe, debut = Jour(date), fin = Jour(date).AddDays(1) });
        }

        public static List<CalendrierMatch> RechercherMatchParDateEtCompetition(DateTime date, int id_competition)
        {
            return Matchs("date>=@debut AND date<@fin AND competition_id=@idl", new { idl = id_competition, debut = Jour(date), fin = Jour(date).AddDays(1) });
        }

        public static List<CalendrierMatch> RechercherMatchSelonPlage(int id_competition, DateTime d1, DateTime d2)
        {
            // Both bounds are inclusive and compared as full timestamps, not days: with d2 at
            // 00:00 a game later that day is left out.
            return Matchs("competition_id=@idl AND date>=@d1 AND date<=@d2", new { idl = id_competition, d1, d2 });
        }

        public static List<CalendrierMatch> RechercherMatchSelonPlageEquipe(DateTime d1, DateTime d2, int id_equipe)
        {
            // Same inclusive timestamp bounds as above, for the team on either side.
            return Matchs(Equipe + "AND date>=@d1 AND date<=@d2", new { idt = id_equipe, d1, d2 });
        }

        public static List<CalendrierMatch> RechercherMatchExterieurSelonPlage(int id_eq, DateTime d1, DateTime d2)
        {
            // Away games only; the team's home games in the range are not returned.
            return Matchs("equipe_away=@idt AND date>=@d1 AND date<=@d2", new { idt = id_eq, d1, d2 });
        }

        public static Dictionary<int, List<CalendrierMatch>> RechercherMatchSelonPlagePourLesEquipes(List<int> teams, DateTime dateMin, DateTime dateMax)
        {
            // One query for all teams, then the rows are split per team in memory.
            List<CalendrierMatch> matchs = Matchs("(equipe_home IN (@ids) OR equipe_away IN (@ids)) AND date>=@d1 AND date<=@d2", new { ids = teams, d1 = dateMin, d2 = dateMax });
            // Keys are the distinct team ids; a team with no game gets an empty list, and a game
            // between two listed teams appears in both lists.
            return teams.Distinct().ToDictionary(t => t, t => matchs.Where(u => u.EquipeHome == t || u.EquipeAway == t).ToList());
        }

        /// <summary>The team's games before the given day, newest first.</summary>
        public static List<CalendrierMatch> RechercherMatchPasses(int _idt, DateTime d)
        {
            // Strictly before midnight of d, so the team's games of that day are left out.
            return Matchs(Equipe + "AND date<@debut", new { idt = _idt, debut = Jour(d) }, " ORDER BY date DESC, match_id DESC");
        }

        public static List<CalendrierMatch> RechercherMatchPasses(int id_competition, byte type_competition, int pays_id, DateTime d)
        {
            // Same before-the-day window, narrowed to one competition, competition type and
            // country.
            return Matchs("competition_id=@idl AND type_competition=@type AND pays_id=@pays AND date<@debut",
                new { idl = id_competition, type = type_competition, pays = pays_id, debut = Jour(d) }, " ORDER BY date DESC, match_id DESC");
        }

        /// <summary>Games the player appeared in (a line in DYN_stat) before the given day, newest first.</summary>
        public static List<CalendrierMatch> RechercherMatchPassesJoueur(int _idj, DateTime d)
        {
            // A player counts as having appeared when DYN_stat holds a line for him in that game;
            // games of the given day are left out.
            return Matchs("match_id IN (SELECT match_id FROM DYN_stat WHERE id_joueur=@idj) AND date<@debut", new { idj = _idj, debut = Jour(d) }, " ORDER BY date DESC, match_id DESC");
        }

        public static List<CalendrierMatch> RechercherMatchPassesAyantUnResultat(int id_equipe)
        {
            // Played games of the team in any competition and season, newest first.
            return Matchs(Equipe + "AND" + Joue, new { idt = id_equipe }, " ORDER BY date DESC, match_id DESC");
        }

        public static List<CalendrierMatch> RechercherTousLesMatchsFinisDUneEquipe(int id_equipe)
        {
            // Same filter as the method above, but oldest first through the default order.
            return Matchs(Equipe + "AND" + Joue, new { idt = id_equipe });
        }

        /// <summary>Played games of the competition with their results; friendlies (type_competition 3) only when asked.</summary>
        public static ListOfGameAndResult RechercherTousLesMatchsFinisDUneCompetition(int id_competition, bool includeFriendlyGames)
        {
            // Only played games are selected, so each entry of the list carries a result when
            // Matchs_DAO returns one for it.
            return AvecResultats(Matchs("competition_id=@idl AND" + Joue + (includeFriendlyGames ? "" : " AND type_competition<>3"), new { idl = id_competition }));
        }

        public static ListOfGameAndResult RechercherMatchSelonCompetitionEquipe(int id_equipe, int id_competition, int id_phase, byte archive)
        {
            // Games of one phase with the team on either side, unplayed ones with a null result.
            return AvecResultats(Matchs("competition_id=@idl AND id_phase=@id_phase AND archive=@archive AND" + Equipe, new { idl = id_competition, id_phase, archive, idt = id_equipe }));
        }

        public static ListOfGameAndResult RechercherMatchSelonCompetition(int id_competition, int id_phase, byte archive)
        {
            return AvecResultats(Matchs("competition_id=@idl AND id_phase=@id_phase AND archive=@archive", new { idl = id_competition, id_phase, archive }));
        }

        /// <summary>Games of the phase between the team and any of the others.</summary>
        public static ListOfGameAndResult RechercherMatchsSelonPhaseEtEquipes(int id_competition, int id_phase, byte archive, int id_equipe, List<int> equipes)
        {
            // Only the team's games against listed opponents; games between two listed opponents
            // are not included.
            return AvecResultats(Matchs("competition_id=@idl AND id_phase=@id_phase AND archive=@archive AND ((equipe_home=@idt AND equipe_away IN (@ids)) OR (equipe_away=@idt AND equipe_home IN (@ids)))",
                new { idl = id_competition, id_phase, archive, idt = id_equipe, ids = equipes }));
        }

        /// <summary>Past games not archived yet.</summary>
        public static List<CalendrierMatch> RechercherMatchNonArchives(DateTime date)
        {
            // Games before midnight of the date still flagged archive 0, played or not.
            return Matchs("archive=0 AND date<@debut", new { debut = Jour(date) });
        }

        public static CalendrierMatch RechercherProchainMatchEquipe(int id_equipe, DateTime date)
        {
            // Earliest unplayed game from midnight of the date on; unplayed games on earlier days
            // are skipped by the date filter.
            return Matchs(Equipe + "AND date>=@debut AND" + NonJoue, new { idt = id_equipe, debut = Jour(date) }).FirstOrDefault();
        }

        public static CalendrierMatch RechercherLeDernierMatchJoueParLEquipe(Equipe _equipe)
        {
            // The newest-first order with LIMIT 1 gives the most recent played game; null when the
            // team has played none.
            return Matchs(Equipe + "AND" + Joue, new { idt = _equipe.IdEquipe }, " ORDER BY date DESC, match_id DESC LIMIT 1").FirstOrDefault();
        }

        public static CalendrierMatch RechercherLeDernierMatchJoueParLEquipeDansLaCompetition(Equipe equipe, Competition competition)
        {
            // Same as above within one competition.
            return Matchs("competition_id=@idl AND" + Equipe + "AND" + Joue, new { idt = equipe.IdEquipe, idl = competition.Id }, " ORDER BY date DESC, match_id DESC LIMIT 1").FirstOrDefault();
        }

        public static CalendrierMatch RechercherLeProchainMatchDeLEquipeDansLaCompetition(Equipe equipe, Competition competition)
        {
            // Earliest unplayed game in the competition with no date bound, so an unplayed game on
            // an earlier day comes before later ones.
            return Matchs("competition_id=@idl AND" + Equipe + "AND" + NonJoue, new { idt = equipe.IdEquipe, idl = competition.Id }, " ORDER BY date, match_id LIMIT 1").FirstOrDefault();
        }

        /// <summary>Next unplayed game of the competition; of that team when id_equipe is not 0.</summary>
        public static CalendrierMatch RechercherLeProchainMatchDeLaCompetition(int id_competition, int pays_id, byte type_competition, int id_equipe)
        {
            // With id_equipe 0 the team clause is dropped and the competition's next unplayed game
            // for any team is returned.
            return Matchs("competition_id=@idl AND pays_id=@pays AND type_competition=@type AND" + NonJoue + (id_equipe != 0 ? " AND" + Equipe : ""),
                new { idl = id_competition, pays = pays_id, type = type_competition, idt = id_equipe }, " ORDER BY date, match_id LIMIT 1").FirstOrDefault();
        }

        /// <summary>The next unplayed game of each team (one per team that has one).</summary>
        public static List<CalendrierMatch> RechercherLesProchainsMatchsDesEquipes(List<int> _equipes)
        {
            // No date bound: all unplayed games of any listed team, in date order.
            List<CalendrierMatch> matchs = Matchs("(equipe_home IN (@ids) OR equipe_away IN (@ids)) AND" + NonJoue, new { ids = _equipes });
            // Because the list is in date order, FirstOrDefault per team is its earliest unplayed
            // game; teams with none give null and are dropped, and if teams 10 and 11 both next
            // play game 500, GroupBy keeps game 500 once.
            return _equipes.Select(e => matchs.FirstOrDefault(u => u.EquipeHome == e || u.EquipeAway == e))
                .Where(u => u != null).GroupBy(u => u.IdMatch).Select(g => g.First()).ToList();
        }

        /// <summary>Played games of the competition on the range, with their scores, as journal lines.</summary>
        public static List<JournalResultat> RechercherResultatsMatchs(int id_championnat, DateTime dateDebut, DateTime dateFin)
        {
            // The inner join keeps only played games; columns are renamed to the names
            // JournalResultat reads, and both date bounds are inclusive.
            return Requete.Lire("SELECT c.match_id AS id_match, c.date AS date_match, c.equipe_home, c.equipe_away, r.home_score AS score_home, r.away_score AS score_away " +
                "FROM DYN_calendrier c JOIN DYN_resultat r ON r.id_match=c.match_id WHERE c.competition_id=@idl AND c.date>=@d1 AND c.date<=@d2 ORDER BY c.date, c.match_id",
                new { idl = id_championnat, d1 = dateDebut, d2 = dateFin }, r => new JournalResultat(r));
        }

        /// <summary>Competitions in which one of the teams has a game in the schedule.</summary>
        public static List<int> DeterminerLesCompetitionsDansLesquellesNotreEquipeEstEngagee(List<int> listEquipeIds)
        {
            // Played and unplayed games alike count; each competition id comes back once.
            return Requete.Lire("SELECT DISTINCT competition_id FROM DYN_calendrier WHERE equipe_home IN (@ids) OR equipe_away IN (@ids)",
                new { ids = listEquipeIds }, r => Convert.ToInt32(r["competition_id"]));
        }

        // ---- rounds and counts

        /// <summary>Round of the first unplayed game of the phase from the given day (else the last round), 0 when none.</summary>
        public static int RechercherJourneeActuelleDUnChampionnat(int id_competition, DateTime dateActuelle, int id_phase)
        {
            // Takes the round of the earliest game on or after the day, played or not; ordering by
            // journe breaks ties between games on the same date.
            object journee = Requete.Valeur("SELECT journe FROM DYN_calendrier WHERE competition_id=@idl AND id_phase=@id_phase AND date>=@debut ORDER BY date, journe LIMIT 1",
                new { idl = id_competition, id_phase, debut = Jour(dateActuelle) });
            // Null means the phase has no game from that day on.
            if (journee != null)
                return Convert.ToInt32(journee);
            // Past the phase's last game date, falls back to its highest round, so a finished
            // phase reports its last round.
            return Requete.Entier("SELECT MAX(journe) FROM DYN_calendrier WHERE competition_id=@idl AND id_phase=@id_phase", new { idl = id_competition, id_phase });
        }

        public static int RechercherJourneeMaxDUnChampionnat(int id_competition, int id_phase, short annee)
        {
            // Highest round of the phase within the season window of annee.
            return Requete.Entier("SELECT MAX(journe) FROM DYN_calendrier WHERE competition_id=@idl AND id_phase=@id_phase AND" + Saison,
                new { idl = id_competition, id_phase, debut = DebutSaison(annee), fin = DebutSaison(annee + 1) });
        }

        public static int RechercherJourneeMaxDUnChampionnat(int id_competition, int id_phase)
        {
            // Highest round of the phase over every season still in the table.
            return Requete.Entier("SELECT MAX(journe) FROM DYN_calendrier WHERE competition_id=@idl AND id_phase=@id_phase", new { idl = id_competition, id_phase });
        }

        /// <summary>How many games of the list have a result.</summary>
        public static int RechercherLeNombreDeMatchsTermines(List<CalendrierMatch> listMatch)
        {
            // Counts result rows for the ids of the list, which is the number of its games already
            // played.
            return Requete.Entier("SELECT COUNT(*) FROM DYN_resultat WHERE id_match IN (@ids)", new { ids = listMatch.Select(u => u.IdMatch).ToList() });
        }

        public static int RechercherLeNombreDeMatchsJouesParLEquipe(int id_competition, int id_equipe)
        {
            // Played games of the team in the competition over every season still in the table.
            return Requete.Entier("SELECT COUNT(*) FROM DYN_calendrier WHERE competition_id=@idl AND" + Equipe + "AND" + Joue, new { idl = id_competition, idt = id_equipe });
        }

        public static bool EquipeAEncoreDesMatchs(int equipe, int id_champ, DateTime date)
        {
            // True when at least one unplayed game of the team in the competition is dated on or
            // after midnight of the date.
            return Requete.Entier("SELECT COUNT(*) FROM DYN_calendrier WHERE competition_id=@idl AND" + Equipe + "AND date>=@debut AND" + NonJoue,
                new { idl = id_champ, idt = equipe, debut = Jour(date) }) > 0;
        }

        public static bool EstCeQueLEquipeADejaJoueDansCettePhase(int id_equipe, short annee, int id_competition, int id_phase)
        {
            // Any game of the team in the phase during the season counts, played or not.
            return Requete.Entier("SELECT COUNT(*) FROM DYN_calendrier WHERE competition_id=@idl AND id_phase=@id_phase AND" + Equipe + "AND" + Saison,
                new { idl = id_competition, id_phase, idt = id_equipe, debut = DebutSaison(annee), fin = DebutSaison(annee + 1) }) > 0;
        }

        public static bool EstCeQueLEquipeADesMatchsDansCesPhases(int id_equipe, List<int> id_phases)
        {
            // Not bounded by season or competition: any game of the team in any listed phase
            // counts.
            return Requete.Entier("SELECT COUNT(*) FROM DYN_calendrier WHERE id_phase IN (@ids) AND" + Equipe, new { ids = id_phases, idt = id_equipe }) > 0;
        }

        /// <summary>True when the team has no game left to play in any competition other than this one.</summary>
        public static bool EstCeQueLEquipeEstElimineeDesAutresCompetitions(int id_competition, int id_equipe)
        {
            // Counts unplayed games in other competitions with no date bound; a team that never
            // took part in another competition also gives true.
            return Requete.Entier("SELECT COUNT(*) FROM DYN_calendrier WHERE competition_id<>@idl AND" + Equipe + "AND" + NonJoue, new { idl = id_competition, idt = id_equipe }) == 0;
        }

        /// <summary>Teams that played the previous phase of the competition and are not among the qualified ones.</summary>
        public static List<int> RechercherLaListeDesEquipesElimineesDeCeTour(int id_phase, int id_ancienne_phase, int id_competition, List<int> equipes_qualifiees)
        {
            // All games of the previous phase in the competition, every season still in the table.
            List<CalendrierMatch> matchs = Matchs("competition_id=@idl AND id_phase=@id_phase", new { idl = id_competition, id_phase = id_ancienne_phase });
            // Each team seen on either side of those games, once, minus the qualified ones: if
            // teams 1 to 4 played and 1 and 3 qualified, the result is 2 and 4.
            return matchs.SelectMany(u => new[] { u.EquipeHome, u.EquipeAway }).Distinct().Where(u => !equipes_qualifiees.Contains(u)).ToList();
        }

        public static List<CalendrierMatch> RechercherLesConfrontationsEntrePlusieursEquipes(int id_competition, int id_phase, short annee, DateTime date, List<int> equipes)
        {
            // Both teams must be in the list, so these are the played games inside the group, from
            // 1 July of annee through the end of the given day.
            return Matchs("competition_id=@idl AND id_phase=@id_phase AND equipe_home IN (@ids) AND equipe_away IN (@ids) AND date>=@debut AND date<@fin AND" + Joue,
                new { idl = id_competition, id_phase, ids = equipes, debut = DebutSaison(annee), fin = Jour(date).AddDays(1) });
        }

        /// <summary>[team id, points scored, points conceded] over the played games of the phase in the season, up to the date.</summary>
        public static List<int[]> RechercherLesPointsAveragesDesEquipes(int id_competition, int id_phase, short annee, DateTime date, List<int> equipes)
        {
            // Each distinct team starts at [id, 0, 0]; only teams of the list get a total.
            var parEquipe = equipes.Distinct().ToDictionary(e => e, e => new[] { e, 0, 0 });
            // The inner join keeps played games only, from 1 July of annee through the end of the
            // given day.
            Requete.Lire("SELECT c.equipe_home, c.equipe_away, r.home_score, r.away_score FROM DYN_calendrier c JOIN DYN_resultat r ON r.id_match=c.match_id " +
                "WHERE c.competition_id=@idl AND c.id_phase=@id_phase AND c.date>=@debut AND c.date<@fin AND (c.equipe_home IN (@ids) OR c.equipe_away IN (@ids))",
                new { idl = id_competition, id_phase, ids = equipes, debut = DebutSaison(annee), fin = Jour(date).AddDays(1) }, r =>
                {
                    int home = Convert.ToInt32(r["equipe_home"]), away = Convert.ToInt32(r["equipe_away"]);
                    int sh = Convert.ToInt32(r["home_score"]), sa = Convert.ToInt32(r["away_score"]);
                    // A 90-82 home win adds 90 scored and 82 conceded to the home team's entry.
                    if (parEquipe.TryGetValue(home, out int[] h)) { h[1] += sh; h[2] += sa; }
                    // The away team gets the mirror, 82 scored and 90 conceded; a side not in the
                    // list is skipped.
                    if (parEquipe.TryGetValue(away, out int[] a)) { a[1] += sa; a[2] += sh; }
                    // The mapper's return value is discarded; the totals are built up in parEquipe
                    // while the rows are read.
                    return 0;
                });
            return parEquipe.Values.ToList();
        }

        private static int CompterResultats(int id_equipe, int id_competition, short annee, bool victoires)
        {
            // All the team's games of the competition in the season, played or not; Bilan counts
            // only those with a result.
            List<CalendrierMatch> matchs = Matchs("competition_id=@idl AND" + Equipe + "AND" + Saison,
                new { idl = id_competition, idt = id_equipe, debut = DebutSaison(annee), fin = DebutSaison(annee + 1) });
            // Slot 0 holds wins and slot 1 defeats; draws are not returned by either public
            // method.
            return Bilan(id_equipe, matchs)[victoires ? 0 : 1];
        }

        public static int RechercherNombreDeVictoiresDeLEquipeDansLaCompetition(int id_equipe, int id_competition, short annee_debut)
        {
            return CompterResultats(id_equipe, id_competition, annee_debut, true);
        }

        public static int RechercherNombreDeDefaitesDeLEquipeDansLaCompetition(int id_equipe, int id_competition, short annee_debut)
        {
            return CompterResultats(id_equipe, id_competition, annee_debut, false);
        }

        /// <summary>{wins, draws, defeats} at home in the phase.</summary>
        public static int[] RechercherResultatsMatchsADomicile(int id_competition, int id_equipe, int id_phase)
        {
            // Home games of the phase only, over every season still in the table.
            int[] bilan = Bilan(id_equipe, Matchs("competition_id=@idl AND id_phase=@id_phase AND equipe_home=@idt", new { idl = id_competition, id_phase, idt = id_equipe }));
            // Bilan gives wins, defeats, draws; this reorders to wins, draws, defeats, so {10, 4,
            // 1} becomes {10, 1, 4}.
            return new[] { bilan[0], bilan[2], bilan[1] };
        }

        /// <summary>{wins, draws, defeats} away in the phase.</summary>
        public static int[] RechercherResultatsMatchsALExterieur(int id_competition, int id_equipe, int id_phase)
        {
            // Same reordering for away games of the phase.
            int[] bilan = Bilan(id_equipe, Matchs("competition_id=@idl AND id_phase=@id_phase AND equipe_away=@idt", new { idl = id_competition, id_phase, idt = id_equipe }));
            return new[] { bilan[0], bilan[2], bilan[1] };
        }

        /// <summary>{wins, defeats, draws} of the season (games not archived) against teams of the conference (DYN_conference_equipe, DYN_division_championnat).</summary>
        public static int[] RechercherResultatsMatchsConference(int id_competition, int id_equipe, int id_phase, int conference)
        {
            // The CASE picks the opponent, the away team when ours is at home and the home team
            // otherwise; that opponent must belong to a division of conference conf, and archive 0
            // keeps only current games.
            return Bilan(id_equipe, Matchs("competition_id=@idl AND id_phase=@id_phase AND archive=0 AND" + Equipe +
                "AND (CASE WHEN equipe_home=@idt THEN equipe_away ELSE equipe_home END) IN (SELECT ce.id_equipe FROM DYN_conference_equipe ce JOIN DYN_division_championnat d ON d.id=ce.division WHERE ce.id_competition=@idl AND d.id_conference=@conf)",
                new { idl = id_competition, id_phase, idt = id_equipe, conf = conference }));
        }

        /// <summary>{wins, defeats, draws} against teams of the division (DYN_conference_equipe).</summary>
        public static int[] RechercherResultatsMatchsDivision(int id_competition, int id_equipe, int id_phase, short division)
        {
            // Same opponent test against the division, without the archive filter.
            return Bilan(id_equipe, Matchs("competition_id=@idl AND id_phase=@id_phase AND" + Equipe +
                "AND (CASE WHEN equipe_home=@idt THEN equipe_away ELSE equipe_home END) IN (SELECT id_equipe FROM DYN_conference_equipe WHERE id_competition=@idl AND division=@div)",
                new { idl = id_competition, id_phase, idt = id_equipe, div = division }));
        }

        /// <summary>{wins, defeats, draws} over the team's last 10 played games of the phase.</summary>
        public static int[] RechercherLesResultatsSurLes10DerniersMatchs(int id_equipe, int id_competition, int id_pays, byte type_competition, int id_phase)
        {
            // Newest first with LIMIT 10 keeps the 10 latest played games before counting; fewer
            // when fewer have been played.
            return Bilan(id_equipe, Matchs("competition_id=@idl AND pays_id=@pays AND type_competition=@type AND id_phase=@id_phase AND" + Equipe + "AND" + Joue,
                new { idl = id_competition, pays = id_pays, type = type_competition, id_phase, idt = id_equipe }, " ORDER BY date DESC LIMIT 10"));
        }

        /// <summary>{wins, defeats, draws} over every played game of the team in the schedule.</summary>
        public static int[] RechercherResultatsMatchsSurLaSaison(int id_equipe)
        {
            // Every played game of the team in any competition, whatever its archive flag.
            return Bilan(id_equipe, Matchs(Equipe + "AND" + Joue, new { idt = id_equipe }));
        }

        /// <summary>{wins, defeats, draws} of the team over the games of the list.</summary>
        public static int[] RechercherLesResultatsSurLesMatchs(int id_equipe, List<CalendrierMatch> _matchs)
        {
            // Games of the list the team did not play in are dropped first, because Bilan would
            // otherwise read the team's score from the away side.
            return Bilan(id_equipe, _matchs.Where(u => u.EquipeHome == id_equipe || u.EquipeAway == id_equipe));
        }

        /// <summary>Winner of a played game, 0 when it has no result or ended level.</summary>
        public static int RechercherVainqueurMatchFromId(int id_match)
        {
            // The inner join gives a row only for a game that has a result.
            return Requete.Premier("SELECT c.equipe_home, c.equipe_away, r.home_score, r.away_score FROM DYN_calendrier c JOIN DYN_resultat r ON r.id_match=c.match_id WHERE c.match_id=@id",
                new { id = id_match }, r =>
                {
                    int sh = Convert.ToInt32(r["home_score"]), sa = Convert.ToInt32(r["away_score"]);
                    // The higher score wins: 78-81 returns the away team, 80-80 returns 0.
                    return sh > sa ? Convert.ToInt32(r["equipe_home"]) : sa > sh ? Convert.ToInt32(r["equipe_away"]) : 0;
                });
        }

        // ---- playoff series

        private const string SelectPlayoffs = "SELECT * FROM DYN_playoff_correspondance WHERE ";

        public static int RechercherCountMatchPlayoffs(int id_match)
        {
            // A count above 0 means the game belongs to a playoff series.
            return Requete.Entier("SELECT COUNT(*) FROM DYN_playoff_correspondance WHERE id_match=@id", new { id = id_match });
        }

        public static int RechercherCountMatchPlayoffs(int id_competition, int id_phase, short annee, int id_conference)
        {
            // Number of series games recorded for one conference of the phase in the season.
            return Requete.Entier("SELECT COUNT(*) FROM DYN_playoff_correspondance WHERE id_competition=@idl AND id_phase=@id_phase AND annee=@annee AND conference=@conf",
                new { idl = id_competition, id_phase, annee, conf = id_conference });
        }

        public static int RechercherCountMatchPlayoffsParTour(int id_competition, int id_phase, byte tour, short annee, int id_conference)
        {
            return Requete.Entier("SELECT COUNT(*) FROM DYN_playoff_correspondance WHERE id_competition=@idl AND id_phase=@id_phase AND tour=@tour AND annee=@annee AND conference=@conf",
                new { idl = id_competition, id_phase, tour, annee, conf = id_conference });
        }

        public static PlayoffsCorrespondance RechercherMatchPlayoffsParId(int id_match)
        {
            // Series link of that game, as the first matching row.
            return Requete.Premier(SelectPlayoffs + "id_match=@id", new { id = id_match }, LirePlayoffs);
        }

        public static List<PlayoffsCorrespondance> RechercherMatchsPlayoffsEnFonctionDuTour(int id_competition, byte tour, short annee, int id_conference, int id_phase)
        {
            // Series of the round in bracket order, each series' games in game-number order.
            return Requete.Lire(SelectPlayoffs + "id_competition=@idl AND tour=@tour AND annee=@annee AND conference=@conf AND id_phase=@id_phase ORDER BY index_match, match_nb",
                new { idl = id_competition, tour, annee, conf = id_conference, id_phase }, LirePlayoffs);
        }

        public static List<PlayoffsCorrespondance> RechercherMatchsPlayoffsEnFonctionDuTourEtDeLaSerie(byte tour, int id_phase, byte index_match, int id_competition, short annee, int id_conference)
        {
            return Requete.Lire(SelectPlayoffs + "tour=@tour AND id_phase=@id_phase AND index_match=@index AND id_competition=@idl AND annee=@annee AND conference=@conf ORDER BY match_nb",
                new { tour, id_phase, index = index_match, idl = id_competition, annee, conf = id_conference }, LirePlayoffs);
        }

        public static List<PlayoffsCorrespondance> RechercherMatchsPlayoffsTriesParTour(int id_competition, int id_phase, short annee)
        {
            // All rounds of the phase in the season across conferences and groups, round by round.
            return Requete.Lire(SelectPlayoffs + "id_competition=@idl AND id_phase=@id_phase AND annee=@annee ORDER BY tour, index_match, match_nb",
                new { idl = id_competition, id_phase, annee }, LirePlayoffs);
        }

        public static List<PlayoffsCorrespondance> RechercherMatchsPlayoffsTriesParTour(int id_competition, int id_phase, short annee, int conference, int id_groupe)
        {
            // Same order, limited to one conference and one group.
            return Requete.Lire(SelectPlayoffs + "id_competition=@idl AND id_phase=@id_phase AND annee=@annee AND conference=@conf AND groupe=@groupe ORDER BY tour, index_match, match_nb",
                new { idl = id_competition, id_phase, annee, conf = conference, groupe = id_groupe }, LirePlayoffs);
        }

        /// <summary>Latest season of the phase's playoff series, 0 when it has none.</summary>
        public static short GetLatestYearFromPhasePlayoffs(PhaseCompetition phase)
        {
            // Highest annee among the phase's series links, narrowed to short.
            return (short)Requete.Entier("SELECT MAX(annee) FROM DYN_playoff_correspondance WHERE id_competition=@idl AND id_phase=@id_phase", new { idl = phase.IdCompetition, id_phase = phase.Id });
        }

        public static List<int> RechercherToutesLesEquipesDUnePhaseAElimination(PhaseCompetition phase, short year)
        {
            // DISTINCT works on home-away pairs, so the pairs are flattened and deduplicated again
            // to list each team once.
            return Requete.Lire("SELECT DISTINCT c.equipe_home, c.equipe_away FROM DYN_calendrier c JOIN DYN_playoff_correspondance p ON p.id_match=c.match_id WHERE p.id_competition=@idl AND p.id_phase=@id_phase AND p.annee=@annee",
                new { idl = phase.IdCompetition, id_phase = phase.Id, annee = year }, r => new[] { Convert.ToInt32(r["equipe_home"]), Convert.ToInt32(r["equipe_away"]) })
                .SelectMany(u => u).Distinct().ToList();
        }

        /// <summary>
        /// Winner of a series of the phase (the one with more wins, then more points; 0 while undecided or unknown).
        /// </summary>
        private static int VainqueurSerie(string filtre, object p)
        {
            // Per team of the series: [wins, points scored].
            var victoires = new Dictionary<int, int[]>();
            // Counts series games that have no result yet.
            int nonJoues = 0;
            Requete.Lire("SELECT c.equipe_home, c.equipe_away, r.home_score, r.away_score FROM DYN_playoff_correspondance p JOIN DYN_calendrier c ON c.match_id=p.id_match " +
                "LEFT JOIN DYN_resultat r ON r.id_match=p.id_match WHERE " + filtre, p, r =>
                {
                    int home = Convert.ToInt32(r["equipe_home"]), away = Convert.ToInt32(r["equipe_away"]);
                    // Both teams get an entry even for unplayed games, so victoires.Count is the
                    // number of distinct teams found in the series.
                    if (!victoires.ContainsKey(home)) victoires[home] = new int[2];
                    if (!victoires.ContainsKey(away)) victoires[away] = new int[2];
                    // The LEFT JOIN leaves home_score null for a game with no result; such a game
                    // is counted and scores nothing.
                    if (r["home_score"] == DBNull.Value) { nonJoues++; return 0; }
                    int sh = Convert.ToInt32(r["home_score"]), sa = Convert.ToInt32(r["away_score"]);
                    // The home team is credited with the win when its score is higher, the away
                    // team otherwise.
                    victoires[sh > sa ? home : away][0]++;
                    victoires[home][1] += sh;
                    victoires[away][1] += sa;
                    return 0;
                });
            // No winner while any game is unplayed, and none when the filter found no game or more
            // than two teams.
            if (nonJoues > 0 || victoires.Count != 2)
                return 0;
            // Sorted by wins, then points: A with 4 wins and 400 points ranks above B with 3 wins
            // and 410.
            List<KeyValuePair<int, int[]>> tri = victoires.OrderByDescending(u => u.Value[0]).ThenByDescending(u => u.Value[1]).ToList();
            // Level on both wins and points gives 0.
            bool egalite = tri[0].Value[0] == tri[1].Value[0] && tri[0].Value[1] == tri[1].Value[1];
            return egalite ? 0 : tri[0].Key;
        }

        public static int RechercherIdEquipeQualifieeDepuisTourPrecedent(CompetitionBracket competitionBracket, short annee, int id_phase)
        {
            // The bracket's TourPrecedent and IndexMatchTourPrecedent name the series of the
            // previous round whose winner fills this slot.
            return VainqueurSerie("p.id_phase=@id_phase AND p.annee=@annee AND p.tour=@tour AND p.index_match=@index",
                new { id_phase, annee, tour = competitionBracket.TourPrecedent, index = competitionBracket.IndexMatchTourPrecedent });
        }

        public static int RechercherIdEquipeQualifieeDepuisTourPrecedentConference(CompetitionBracket competitionBracket, short annee, int id_conference, int id_phase)
        {
            // Same lookup, narrowed to one conference so series with the same round and index in
            // other conferences are ignored.
            return VainqueurSerie("p.id_phase=@id_phase AND p.annee=@annee AND p.tour=@tour AND p.index_match=@index AND p.conference=@conf",
                new { id_phase, annee, tour = competitionBracket.TourPrecedent, index = competitionBracket.IndexMatchTourPrecedent, conf = id_conference });
        }

        public static int RechercherIdEquipeQualifieeDepuisTourPrecedentGroupe(CompetitionBracket competitionBracket, short annee, int id_groupe, int id_phase)
        {
            // Same lookup, narrowed to one group.
            return VainqueurSerie("p.id_phase=@id_phase AND p.annee=@annee AND p.tour=@tour AND p.index_match=@index AND p.groupe=@groupe",
                new { id_phase, annee, tour = competitionBracket.TourPrecedent, index = competitionBracket.IndexMatchTourPrecedent, groupe = id_groupe });
        }

        // ---- writes

        /// <summary>Stores a fixture: inserted (and given its id) when new, updated otherwise.</summary>
        public static void PersisterUnMatch(CalendrierMatch game)
        {
            // One parameter set serves both the update and the insert.
            var p = new
            {
                id = game.IdMatch, idl = game.IdCompetition, home = game.EquipeHome, away = game.EquipeAway, salle = game.IdSalle, date = game.DateDuMatch,
                pays = game.Pays_id, cote_home = game.CoteHome, cote_away = game.CoteAway, type = game.Type_competition, journee = game.Journee,
                archive = game.Archives, id_phase = game.IdPhase, groupe = game.Groupe
            };
            // For a positive id the update is tried first, and the method returns when it changed
            // a row.
            if (game.IdMatch > 0 && Requete.Modifier("UPDATE DYN_calendrier SET competition_id=@idl, equipe_home=@home, equipe_away=@away, id_salle=@salle, date=@date, " +
                "pays_id=@pays, cote_home=@cote_home, cote_away=@cote_away, type_competition=@type, journe=@journee, archive=@archive, id_phase=@id_phase, groupe=@groupe WHERE match_id=@id", p) > 0)
                return;
            // Reached when the id is 0 or less or no row had it: a positive id is written as
            // match_id, otherwise the column is left out and game.IdMatch takes the value
            // Requete.Inserer returns.
            game.IdMatch = Requete.Inserer("INSERT INTO DYN_calendrier (" + (game.IdMatch > 0 ? "match_id, " : "") +
                "competition_id, equipe_home, equipe_away, id_salle, date, pays_id, cote_home, cote_away, type_competition, journe, archive, id_phase, groupe) VALUES (" +
                (game.IdMatch > 0 ? "@id, " : "") + "@idl, @home, @away, @salle, @date, @pays, @cote_home, @cote_away, @type, @journee, @archive, @id_phase, @groupe)", p);
        }

        public static void PersisterCorrespondancePlayoffs(PlayoffsCorrespondance pc)
        {
            // Always inserts a new series link row; nothing here looks for an existing one.
            Requete.Modifier("INSERT INTO DYN_playoff_correspondance (id_match, id_competition, id_phase, tour, annee, index_match, match_nb, conference, groupe) " +
                "VALUES (@id_match, @idl, @id_phase, @tour, @annee, @index, @nb, @conf, @groupe)",
                new { id_match = pc.IdMatch, idl = pc.IdCompetition, id_phase = pc.IdPhase, tour = pc.Tour, annee = pc.Annee, index = pc.IndexMatch, nb = pc.MatchNb, conf = pc.Conference, groupe = pc.Groupe });
        }

        public static void SupprimerUnMatch(int id_match)
        {
            // Deletes only the fixture row; results and series links are left to their own calls.
            Requete.Modifier("DELETE FROM DYN_calendrier WHERE match_id=@id", new { id = id_match });
        }

        public static void SupprimerCorrespondancePlayoffs(int id_competition, int id_match)
        {
            // Matched on both the competition and the game id.
            Requete.Modifier("DELETE FROM DYN_playoff_correspondance WHERE id_competition=@idl AND id_match=@id", new { idl = id_competition, id = id_match });
        }
    }
}
