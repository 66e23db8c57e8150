/*
 * Writes and reads the season's per-match player lines. A write stores the full line in
 * DYN_statistiques_joueur and a short copy in DYN_stat within one EnTransaction call, and reads
 * filter the full table by match, player, team or competition. Readers that need a date and an
 * opponent use SelectAvecMatch with LireAvecMatch, which join each line to its calendar row.
 * Averages, shooting percentages and team totals are computed in SQL. The last methods read and
 * insert archived season lines of DYN_statistiques_archives_joueur.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Linq;
using LibMETIER.Calendrier;
using LibMETIER.Equipes;
using LibMETIER.Equipes.Clubs;
using LibMETIER.Statistiques;

namespace LibDAO.Statistiques
{
    /// <summary>
    /// Box scores of the season (table DYN_statistiques_joueur of the statistics database, attached as "stats"),
    /// with DYN_stat, the short line per player and match that the match summary reads. Dates and opponents come
    /// from DYN_calendrier.
    /// </summary>
    public class Statistiques_DAO
    {
        /// <summary>
        /// Value of type_competition that marks a friendly; the competition and shooting queries
        /// compare against it to leave friendlies out.
        /// </summary>
        private const int MATCH_AMICAL = 2;

        /// <summary>
        /// The LEFT JOIN keeps a box score whose match has no calendar row. Its date and teams then
        /// come back NULL, and LireAvecMatch turns them into DateTime.MinValue and 0.
        /// </summary>
        private const string SelectAvecMatch = "SELECT s.*, c.date AS date_match, c.equipe_home AS equipe_home, c.equipe_away AS equipe_away " +
            "FROM DYN_statistiques_joueur s LEFT JOIN DYN_calendrier c ON c.match_id=s.id_match";

        /// <summary>
        /// Same efficiency formula as the default case of Records_Equipes_DAO.ColonneDuRecord,
        /// recomputed from the columns rather than read from the stored evaluation.
        /// </summary>
        private const string Evaluation = "(points + rebonds_off + rebonds_def + passes_decisives + interceptions + contres - (tirs_tentes - tirs_reussis) " +
            "- (lf_tentes - lf_reussis) - balles_perdues)";

        /// <summary>Box score with the match date and the opponent (negative when the player's team played at home).</summary>
        private static TupleStatsAndDatePlayer LireAvecMatch(SQLiteDataReader r)
        {
            var stats = new StatistiquesJoueur(r);
            // date_match holds seconds, which DateMetier turns into a date.
            DateTime date = r["date_match"] == DBNull.Value ? DateTime.MinValue : LibMETIER.Dates.DateMetier.RechercherDateDepuisSecondes(Convert.ToInt32(r["date_match"]));
            int home = r["equipe_home"] == DBNull.Value ? 0 : Convert.ToInt32(r["equipe_home"]);
            int away = r["equipe_away"] == DBNull.Value ? 0 : Convert.ToInt32(r["equipe_away"]);
            // When the player's team is the home team, the away team is returned negated;
            // otherwise the home team is returned as is. With home 7 and away 12, a player of team
            // 7 gets -12 and a player of team 12 gets 7. A line with no calendar row gets 0 either
            // way.
            return new TupleStatsAndDatePlayer(stats, date, stats.IdEquipe == home ? -away : home);
        }

        private static List<StatistiquesJoueur> Lignes(string condition, object parametres)
        {
            // The fixed order by match, team and player returns lines in a stable sequence.
            // condition is concatenated into the SQL, so callers pass fixed text and put values in
            // parametres.
            return Requete.Lire("SELECT * FROM DYN_statistiques_joueur WHERE " + condition + " ORDER BY id_match, id_equipe, id_joueur", parametres, r => new StatistiquesJoueur(r));
        }

        /// <summary>
        /// Records the player's box score of the match, with its DYN_stat line. With save_changes a line already recorded
        /// for this match and player is replaced; otherwise it is kept.
        /// </summary>
        public static void AjouterStatistiqueJoueur(StatistiquesJoueur stats, int match_id, int id_joueur, int id_equipe, int id_championnat,
            byte type_competition, int pays_id, byte cinq_majeur, int id_phase, bool save_changes)
        {
            // The identity fields are written into the caller's stats object before the inserts,
            // so the caller sees them set afterwards.
            stats.IdJoueur = id_joueur;
            stats.IdEquipe = id_equipe;
            stats.IdMatch = match_id;
            stats.IdCompetition = id_championnat;
            stats.TypeCompetition = type_competition;
            stats.CinqMajeur = cinq_majeur;
            stats.IdPhase = id_phase;
            // OR REPLACE overwrites a conflicting line and OR IGNORE keeps the stored one; which
            // lines conflict depends on each table's unique key.
            string conflit = save_changes ? "OR REPLACE" : "OR IGNORE";
            // One parameter object serves both inserts; the DYN_stat insert reads only match,
            // player, team, evaluation, points, rebounds and assists from it.
            var p = new
            {
                joueur = id_joueur,
                equipe = id_equipe,
                match = match_id,
                competition = id_championnat,
                phase = id_phase,
                type = type_competition,
                cinq = cinq_majeur,
                temps = stats.TempsDeJeu,
                points = stats.Points,
                tt = stats.TirsTentes,
                tr = stats.TirsReussis,
                t3t = stats.TroisPtsTente,
                t3r = stats.TroisPtsReussi,
                lft = stats.LfTentes,
                lfr = stats.LfReussis,
                ro = stats.RebondsOff,
                rd = stats.RebondsDef,
                pd = stats.PassesDecisives,
                interceptions = stats.Interceptions,
                contres = stats.Contres,
                bp = stats.BallesPerdues,
                fautes = stats.Fautes,
                fp = stats.FautesProvoquees,
                evaluation = stats.Evaluation
            };
            // Both inserts run on the connexion of one EnTransaction call with the same conflict
            // rule, so the full line and its DYN_stat copy are written together.
            Requete.EnTransaction(connexion =>
            {
                Requete.Modifier("INSERT " + conflit + " INTO DYN_statistiques_joueur (id_joueur, id_equipe, id_match, id_competition, id_phase, type_competition, " +
                    "cinq_majeur, temps_de_jeu, points, tirs_tentes, tirs_reussis, trois_pts_tentes, trois_pts_reussis, lf_tentes, lf_reussis, rebonds_off, " +
                    "rebonds_def, passes_decisives, interceptions, contres, balles_perdues, fautes, fautes_provoquees) VALUES (@joueur, @equipe, @match, " +
                    "@competition, @phase, @type, @cinq, @temps, @points, @tt, @tr, @t3t, @t3r, @lft, @lfr, @ro, @rd, @pd, @interceptions, @contres, @bp, " +
                    "@fautes, @fp)", p, connexion);
                Requete.Modifier("INSERT " + conflit + " INTO DYN_stat (match_id, id_joueur, id_equipe, evaluation, points, rebond_def, rebond_off, passe_decisive) " +
                    "VALUES (@match, @joueur, @equipe, @evaluation, @points, @rd, @ro, @pd)", p, connexion);
            });
        }

        public static bool EstCeQueLeJoueurADesStatistiques(int id_joueur)
        {
            // True as soon as the player has one line, in any competition or match.
            return Requete.Entier("SELECT COUNT(*) FROM DYN_statistiques_joueur WHERE id_joueur=@joueur", new { joueur = id_joueur }) > 0;
        }

        /// <summary>Every box score of the player this season, oldest first.</summary>
        public static List<TupleStatsAndDatePlayer> RechercherLesStatistiquesDUnJoueur(int id_joueur)
        {
            // Lines on the same date are ordered by match id. Lines without a calendar row have a
            // NULL date, which SQLite sorts first.
            return Requete.Lire(SelectAvecMatch + " WHERE s.id_joueur=@joueur ORDER BY c.date, s.id_match", new { joueur = id_joueur }, LireAvecMatch);
        }

        /// <summary>Box scores of the team's players (only those listed, when a list is given).</summary>
        public static List<StatistiquesJoueur> RechercherLesStatistiquesDesJoueursDUneEquipe(int id_equipe, List<int> joueurs)
        {
            // A null or empty list means no player filter, so every line of the team is returned.
            if (joueurs == null || joueurs.Count == 0)
                return Lignes("id_equipe=@equipe", new { equipe = id_equipe });
            return Lignes("id_equipe=@equipe AND id_joueur IN (@joueurs)", new { equipe = id_equipe, joueurs });
        }

        public static List<StatistiquesJoueur> RechercherLesStatistiquesDUnMatch(int id_match)
        {
            return Lignes("id_match=@match", new { match = id_match });
        }

        public static List<StatistiquesJoueur> RechercherLesStatistiquesDesMatchs(List<int> ids_match)
        {
            // A null list is replaced by an empty one, so the parameter is never null.
            return Lignes("id_match IN (@matchs)", new { matchs = ids_match ?? new List<int>() });
        }

        public static StatistiquesJoueur RechercherLesStatistiquesDUnMatchPourUnJoueur(int id_match, int id_joueur)
        {
            // FirstOrDefault gives null when the player has no line in the match.
            return Lignes("id_match=@match AND id_joueur=@joueur", new { match = id_match, joueur = id_joueur }).FirstOrDefault();
        }

        public static StatistiquesJoueur RechercherStatistiquesJoueurMatch(int id_joueur, int id_match)
        {
            // Same lookup with the arguments in player-then-match order.
            return RechercherLesStatistiquesDUnMatchPourUnJoueur(id_match, id_joueur);
        }

        public static List<StatistiquesJoueur> RechercherStatistiquesEquipeMatch(int id_equipe, int id_match)
        {
            return Lignes("id_match=@match AND id_equipe=@equipe", new { match = id_match, equipe = id_equipe });
        }

        /// <summary>Box scores of a competition, friendly games left out unless asked, restricted to the listed players when given.</summary>
        public static List<StatistiquesJoueur> RechercherLesStatistiquesDUnChampionnat(int id_championnat, bool includeFriendlyGames, List<int> liste_joueurs_a_inclure)
        {
            // Without includeFriendlyGames, lines whose type_competition equals MATCH_AMICAL are
            // dropped. A non-empty player list narrows the result further; a null or empty one
            // does not.
            string condition = "id_competition=@competition" + (includeFriendlyGames ? "" : " AND type_competition<>@amical");
            if (liste_joueurs_a_inclure != null && liste_joueurs_a_inclure.Count > 0)
                return Lignes(condition + " AND id_joueur IN (@joueurs)", new { competition = id_championnat, amical = MATCH_AMICAL, joueurs = liste_joueurs_a_inclure });
            return Lignes(condition, new { competition = id_championnat, amical = MATCH_AMICAL });
        }

        /// <summary>Team totals of the match (null when the team has no line).</summary>
        public static StatistiquesEquipe RechercherLesStatsdeLEquipePourUnMatch(int id_match, int id_equipe)
        {
            // GROUP BY on one match and team yields either a single summed row or none. Playing
            // time and fouls drawn are not summed.
            return Requete.Premier("SELECT id_match, id_equipe, SUM(points) AS points, SUM(tirs_tentes) AS tirs_tentes, SUM(tirs_reussis) AS tirs_reussis, " +
                "SUM(trois_pts_tentes) AS trois_pts_tentes, SUM(trois_pts_reussis) AS trois_pts_reussis, SUM(lf_tentes) AS lf_tentes, SUM(lf_reussis) AS lf_reussis, " +
                "SUM(rebonds_off) AS rebonds_off, SUM(rebonds_def) AS rebonds_def, SUM(passes_decisives) AS passes_decisives, SUM(interceptions) AS interceptions, " +
                "SUM(contres) AS contres, SUM(balles_perdues) AS balles_perdues, SUM(fautes) AS fautes FROM DYN_statistiques_joueur " +
                "WHERE id_match=@match AND id_equipe=@equipe GROUP BY id_match, id_equipe", new { match = id_match, equipe = id_equipe }, r => new StatistiquesEquipe(r));
        }

        /// <summary>Box scores of the team's matches this season, with dates and opponents.</summary>
        public static List<TupleStatsAndDatePlayer> RechercherLesStatistiquesDeLEquipe(int id_equipe)
        {
            return Requete.Lire(SelectAvecMatch + " WHERE s.id_equipe=@equipe ORDER BY c.date, s.id_match", new { equipe = id_equipe }, LireAvecMatch);
        }

        /// <summary>Box scores of the competition (of one phase, or all phases for 255), with dates and opponents.</summary>
        public static List<TupleStatsAndDatePlayer> RechercherLesStatistiquesDeLaCompetition(int id_competition, int id_phase)
        {
            // 255 stands for every phase, since with it the phase test is always true.
            return Requete.Lire(SelectAvecMatch + " WHERE s.id_competition=@competition AND (@phase=255 OR s.id_phase=@phase) ORDER BY c.date, s.id_match",
                new { competition = id_competition, phase = id_phase }, LireAvecMatch);
        }

        /// <summary>Every box score of the season, with dates and opponents (archived at the end of the season).</summary>
        public static List<TupleStatsAndDatePlayer> RechercherToutesLesStatistiques()
        {
            return Requete.Lire(SelectAvecMatch + " ORDER BY c.date, s.id_match", null, LireAvecMatch);
        }

        public static void SupprimerToutesLesStatistiques()
        {
            // Both tables are emptied on one EnTransaction connexion, so they are cleared
            // together.
            Requete.EnTransaction(connexion =>
            {
                Requete.Modifier("DELETE FROM DYN_statistiques_joueur", null, connexion);
                Requete.Modifier("DELETE FROM DYN_stat", null, connexion);
            });
        }

        public static List<int> RechercherTousLesJoueursQuiOntDesStatsDansLaCompetition(int id_competition)
        {
            return Requete.Lire("SELECT DISTINCT id_joueur FROM DYN_statistiques_joueur WHERE id_competition=@competition ORDER BY id_joueur",
                new { competition = id_competition }, r => Convert.ToInt32(r["id_joueur"]));
        }

        /// <summary>Points scored by the team's substitutes in the competition.</summary>
        public static double RechercherLeNombreDePointsMarquesParLeBanc(int id_competition, int id_equipe)
        {
            // cinq_majeur=0 selects the lines of players who did not start. Friendly games count
            // as well.
            return Requete.Entier("SELECT SUM(points) FROM DYN_statistiques_joueur WHERE id_competition=@competition AND id_equipe=@equipe AND cinq_majeur=0",
                new { competition = id_competition, equipe = id_equipe });
        }

        /// <summary>Points per match of each player of the line-up in the competition (0 = every competition).</summary>
        public static List<TupleStatJoueurDouble> RechercherLesStatistiquesPointsAPartirDeLaComposition(List<CompositionEquipe> composition, int id_competition, byte type_competition, int pays_id)
        {
            return MoyennesDeLaComposition("points", composition, id_competition);
        }

        /// <summary>Efficiency per match of each player of the line-up in the competition (0 = every competition).</summary>
        public static List<TupleStatJoueurDouble> RechercherLesStatistiquesEvaluationAPartirDeLaComposition(List<CompositionEquipe> composition, int id_competition, byte type_competition, int pays_id)
        {
            // Passes the Evaluation expression, so each line's efficiency is recomputed from its
            // box-score columns before averaging.
            return MoyennesDeLaComposition(Evaluation, composition, id_competition);
        }

        /// <summary>Players of the teams with at least tentativesMin three-point attempts and a success rate at the threshold or above (below it when inferieur).</summary>
        public static List<TupleStatJoueurDouble> RechercherTousLesJoueursEnFonctionDeLeurMoyenneA3Pts(int pourcentage, List<EquipeClub> equipes, int tentativesMin, bool inferieur)
        {
            // The made and attempted column names are concatenated into the SQL of Adresse, so
            // only fixed column names are passed.
            return Adresse("trois_pts_reussis", "trois_pts_tentes", pourcentage, equipes, tentativesMin, inferieur);
        }

        public static List<TupleStatJoueurDouble> RechercherTousLesJoueursEnFonctionDeLeurMoyenneAuxLF(int pourcentage, List<EquipeClub> equipes, int tentativesMin, bool inferieur)
        {
            return Adresse("lf_reussis", "lf_tentes", pourcentage, equipes, tentativesMin, inferieur);
        }

        public static List<TupleStatJoueurDouble> RechercherTousLesJoueursEnFonctionDeLeurMoyenneAuxTirs(int pourcentage, List<EquipeClub> equipes, int tentativesMin, bool inferieur)
        {
            return Adresse("tirs_reussis", "tirs_tentes", pourcentage, equipes, tentativesMin, inferieur);
        }

        private static List<TupleStatJoueurDouble> MoyennesDeLaComposition(string expression, List<CompositionEquipe> composition, int id_competition)
        {
            // A null composition gives an empty id list; Distinct drops a player listed twice.
            List<int> joueurs = composition == null ? new List<int>() : composition.Select(c => c.IdJoueur).Distinct().ToList();
            // Each line is one match, so AVG gives the figure per match: 10, 20 and 15 points
            // average 15.0. @competition 0 takes every competition. Players with no line are
            // absent, and results come highest average first.
            return Requete.Lire("SELECT id_joueur, AVG(" + expression + ") AS moyenne FROM DYN_statistiques_joueur WHERE id_joueur IN (@joueurs) " +
                "AND (@competition=0 OR id_competition=@competition) GROUP BY id_joueur ORDER BY moyenne DESC", new { joueurs, competition = id_competition },
                r => new TupleStatJoueurDouble(Convert.ToInt32(r["id_joueur"]), Convert.ToDouble(r["moyenne"])));
        }

        private static List<TupleStatJoueurDouble> Adresse(string reussis, string tentes, int pourcentage, List<EquipeClub> equipes, int tentativesMin, bool inferieur)
        {
            // A null team list gives an empty id list.
            List<int> ids = equipes == null ? new List<int>() : equipes.Select(e => e.IdEquipe).ToList();
            // Percentages are summed over all non-friendly lines of each player. For example, 40
            // made of 100 attempts gives 40.0: kept with threshold 35 when inferieur is false,
            // dropped when it is true. inferieur also turns the order to lowest first. The minimum
            // is raised to at least 1, so every returned percentage rests on one attempt or more.
            return Requete.Lire("SELECT id_joueur, 100.0 * SUM(" + reussis + ") / SUM(" + tentes + ") AS pourcentage FROM DYN_statistiques_joueur " +
                "WHERE id_equipe IN (@equipes) AND type_competition<>@amical GROUP BY id_joueur HAVING SUM(" + tentes + ")>=@minimum AND " +
                "100.0 * SUM(" + reussis + ") / SUM(" + tentes + ") " + (inferieur ? "<" : ">=") + " @pourcentage ORDER BY pourcentage " + (inferieur ? "ASC" : "DESC"),
                new { equipes = ids, amical = MATCH_AMICAL, minimum = Math.Max(1, tentativesMin), pourcentage },
                r => new TupleStatJoueurDouble(Convert.ToInt32(r["id_joueur"]), Convert.ToDouble(r["pourcentage"])));
        }
    
        // --- Added for LibSVC.Statistiques.StatistiquesArchivesJoueurs_SVC (season archives) ---

        public static List<StatistiquesArchivesJoueur> RechercherLesStatsArchiveesDeLEquipe(int id_equipe)
        {
            // Every archived season line of the team, in any competition and phase, with no set
            // order.
            return Requete.Lire("SELECT * FROM DYN_statistiques_archives_joueur WHERE id_equipe=@id_equipe", new { id_equipe }, r => new StatistiquesArchivesJoueur(r));
        }

        public static List<StatistiquesArchivesJoueur> RechercherLesStatsArchiveesDeLaCompetition(int id_competition)
        {
            // Every archived line of the competition, for all teams and phases.
            return Requete.Lire("SELECT * FROM DYN_statistiques_archives_joueur WHERE id_competition=@id_competition", new { id_competition }, r => new StatistiquesArchivesJoueur(r));
        }

        public static void InsererStatistiquesArchivees(StatistiquesArchivesJoueur a)
        {
            // The parameter names are the property names of StatistiquesArchivesJoueur, so the
            // object itself is the parameter set. Each call inserts one line with its phase as
            // stored.
            Requete.Modifier("INSERT INTO DYN_statistiques_archives_joueur (id_joueur, id_equipe, id_competition, type_competition, id_phase, nb_matchs, secondes, points, " +
                "tirs_tentes, tirs_reussis, trois_pts_tentes, trois_pts_reussis, lf_tentes, lf_reussis, rebonds_off, rebonds_def, passes_decisives, interceptions, contres, " +
                "balles_perdues, fautes, fautes_provoquees) VALUES (@IdJoueur, @IdEquipe, @IdCompetition, @TypeCompetition, @IdPhase, @NbMatchsJoues, @SecondesPeriode, " +
                "@PointsTotalPeriode, @TirsTentesPeriode, @TirsReussisPeriode, @TirsA3ptsTentesPeriode, @TirsA3ptsReussisPeriode, @LFTentesPeriode, @LFReussisPeriode, " +
                "@RebondsOffensifsPeriode, @RebondsDefensifsPeriode, @PassesDecisivesPeriode, @InterceptionsPeriode, @ContresPeriode, @BallesPerduesPeriode, @FautesPeriode, " +
                "@FautesProvoqueesPeriode)", a);
        }
    }
}
