/*
 * Gathers fixtures and player match lines into per-team buckets so team or player figures can be
 * filtered and summed. AddGame files each game under both teams and sorts played, non-drawn games
 * into Wins and Losses; AddStats files lines by team, then by player. Both averages methods pick
 * the games with SelectGames, then Cumuler adds the matching lines and can divide by the game
 * count. Team entries are created on first mention, while the averages methods only look up, so an
 * unknown team or player gives empty figures.
 */
using System.Collections.Generic;
using System.Linq;
using LibMETIER.Matchs;
using LibMETIER.Statistiques;

namespace LibMETIER.Calendrier
{
    /// <summary>
    /// The games of a competition (or a team) with their results, indexed by team, and the players' match lines.
    /// </summary>
    public class ListOfGameAndResult
    {
        public List<TupleGameAndResult> Games { get; private set; }
        public Dictionary<int, TeamGamesAndStats> DictionaryTeams { get; private set; }

        public ListOfGameAndResult()
        {
            Games = new List<TupleGameAndResult>();
            DictionaryTeams = new Dictionary<int, TeamGamesAndStats>();
        }

        /// <summary>Adds a game (result null when not played yet) to the list and to both teams' wins or losses.</summary>
        public void AddGame(CalendrierMatch game, ResultatMatch result)
        {
            var tuple = new TupleGameAndResult(game, result);
            Games.Add(tuple);
            TeamGamesAndStats home = GetTeam(game.EquipeHome);
            TeamGamesAndStats away = GetTeam(game.EquipeAway);
            home.Games.Add(tuple);
            away.Games.Add(tuple);
            // A drawn played game goes in neither Wins nor Losses, yet SelectGames treats any game
            // not in Wins as lost, so a draw passes the losses filter.
            if (result == null || result.ScoreHome == result.ScoreAway)
                return;
            // Example: a 85–78 result gives homeWins true, so the tuple goes to the home team's
            // Wins and the away team's Losses.
            bool homeWins = result.ScoreHome > result.ScoreAway;
            (homeWins ? home : away).Wins.Add(tuple);
            (homeWins ? away : home).Losses.Add(tuple);
        }

        /// <summary>Files a player's match line under his team.</summary>
        public void AddStats(StatistiquesJoueur stat)
        {
            TeamGamesAndStats team = GetTeam(stat.IdEquipe);
            // Lines are grouped by team first, so a player with lines for two teams keeps two
            // separate lists.
            if (!team.Players.TryGetValue(stat.IdJoueur, out List<StatistiquesJoueur> lignes))
            {
                lignes = new List<StatistiquesJoueur>();
                team.Players.Add(stat.IdJoueur, lignes);
            }
            lignes.Add(stat);
        }

        /// <summary>
        /// Team figures over its played games kept by the filters (home/away, won/lost, phases: all when null or empty):
        /// per game when <paramref name="average"/>, else totals. Nb_match is the number of games kept.
        /// </summary>
        public StatistiquesMoyennes GetTeamAverages(int idTeam, bool home, bool away, bool wins, bool losses, bool average, List<int> idPhases)
        {
            var retour = new StatistiquesMoyennes();
            retour.Id_equipe = idTeam;
            if (!DictionaryTeams.TryGetValue(idTeam, out TeamGamesAndStats team))
                return retour;
            HashSet<int> matchs = SelectGames(team, home, away, wins, losses, idPhases);
            // Only lines from kept games count, but the divisor is the number of kept games, even
            // those with no line filed.
            IEnumerable<StatistiquesJoueur> lignes = team.Players.Values.SelectMany(u => u).Where(u => matchs.Contains(u.IdMatch));
            return Cumuler(retour, lignes, matchs.Count, average);
        }

        /// <summary>Same as <see cref="GetTeamAverages"/> for one player of the team.</summary>
        public StatistiquesMoyennes GetPlayerAverages(int idPlayer, int idTeam, bool home, bool away, bool wins, bool losses, bool average, List<int> idPhases)
        {
            var retour = new StatistiquesMoyennes();
            retour.Id_equipe = idTeam;
            retour.Id_joueur = idPlayer;
            if (!DictionaryTeams.TryGetValue(idTeam, out TeamGamesAndStats team) || !team.Players.TryGetValue(idPlayer, out List<StatistiquesJoueur> lignesJoueur))
                return retour;
            HashSet<int> matchs = SelectGames(team, home, away, wins, losses, idPhases);
            List<StatistiquesJoueur> lignes = lignesJoueur.Where(u => matchs.Contains(u.IdMatch)).ToList();
            // The player's divisor is the number of distinct kept matches he has lines for, so
            // team games he missed do not lower his average; example: 10 kept games, lines in 8,
            // totals divided by 8.
            return Cumuler(retour, lignes, lignes.Select(u => u.IdMatch).Distinct().Count(), average);
        }

        private TeamGamesAndStats GetTeam(int idTeam)
        {
            if (!DictionaryTeams.TryGetValue(idTeam, out TeamGamesAndStats team))
            {
                team = new TeamGamesAndStats(idTeam);
                // Only AddGame and AddStats reach this, which is why the averages methods use
                // TryGetValue and add no empty teams.
                DictionaryTeams.Add(idTeam, team);
            }
            return team;
        }

        private static HashSet<int> SelectGames(TeamGamesAndStats team, bool home, bool away, bool wins, bool losses, List<int> idPhases)
        {
            var matchs = new HashSet<int>();
            foreach (TupleGameAndResult g in team.Games)
            {
                // Unplayed fixtures never count, whatever the filters.
                if (g.Result == null)
                    continue;
                bool aDomicile = g.Game.EquipeHome == team.IdTeam;
                // With home and away both false no game passes, giving Nb_match 0.
                if (aDomicile ? !home : !away)
                    continue;
                // Contains compares references here; it works because AddGame puts the same tuple
                // object in Games and Wins.
                bool gagne = team.Wins.Contains(g);
                if (gagne ? !wins : !losses)
                    continue;
                if (idPhases != null && idPhases.Count > 0 && !idPhases.Contains(g.Game.IdPhase))
                    continue;
                matchs.Add(g.Game.IdMatch);
            }
            return matchs;
        }

        private static StatistiquesMoyennes Cumuler(StatistiquesMoyennes retour, IEnumerable<StatistiquesJoueur> lignes, int nbMatchs, bool average)
        {
            foreach (StatistiquesJoueur ligne in lignes)
                retour.AjouterStatistiques(new StatistiquesMoyennes(ligne), false);
            // Dividing only above zero avoids a division by zero when no game was kept.
            if (average && nbMatchs > 0)
                retour.Diviser(nbMatchs);
            // Nb_match is set last, replacing whatever the summing or division left in it.
            retour.Nb_match = nbMatchs;
            return retour;
        }
    }
}
