/*
 * Loads, inserts, updates and clears teams' per-competition streak rows in
 * DYN_statistique_complementaire_equipe. Each row is matched by the pair id_equipe and
 * id_competition.
 */
using System.Collections.Generic;
using LibMETIER.Equipes;

namespace LibDAO.Equipes
{
    /// <summary>Running figures of a team in a competition, its current streak (table DYN_statistique_complementaire_equipe of the statistics database).</summary>
    public class StatistiqueComplementaireEquipe_DAO
    {
        public static List<StatistiqueComplementaireEquipe> RechercherToutesLesStatistiquesComplementaires()
        {
            // Rows come back ordered by team, then by competition.
            return Requete.Lire("SELECT * FROM DYN_statistique_complementaire_equipe ORDER BY id_equipe, id_competition", null, r => new StatistiqueComplementaireEquipe(r));
        }

        public static void InsererStatistiqueComplementaire(StatistiqueComplementaireEquipe stat)
        {
            // INSERT OR REPLACE lets one call either create the row or overwrite a conflicting
            // one.
            Requete.Modifier("INSERT OR REPLACE INTO DYN_statistique_complementaire_equipe (id_equipe, id_competition, serie) VALUES (@equipe, @competition, @serie)",
                new { equipe = stat.IdEquipe, competition = stat.IdCompetition, serie = stat.Serie });
        }

        public static void MettreAJourLaSerie(StatistiqueComplementaireEquipe stat)
        {
            // Only serie changes here. A pair with no row is left without one, so a new pair must
            // first go through InsererStatistiqueComplementaire.
            Requete.Modifier("UPDATE DYN_statistique_complementaire_equipe SET serie=@serie WHERE id_equipe=@equipe AND id_competition=@competition",
                new { equipe = stat.IdEquipe, competition = stat.IdCompetition, serie = stat.Serie });
        }

        public static void ViderLaTable()
        {
            // Empties the whole table, every team and competition.
            Requete.Modifier("DELETE FROM DYN_statistique_complementaire_equipe", null);
        }
    }
}
