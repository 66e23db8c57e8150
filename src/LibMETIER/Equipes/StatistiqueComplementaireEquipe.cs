using System;
using System.Data.SQLite;

namespace LibMETIER.Equipes
{
    /// <summary>
    /// A team's running figures in one competition (table DYN_statistique_complementaire_equipe):
    /// Serie is the current streak, positive for wins and negative for losses.
    /// </summary>
    public class StatistiqueComplementaireEquipe
    {
        public int IdEquipe { get; set; }
        public int IdCompetition { get; set; }
        public int Serie { get; set; }

        public StatistiqueComplementaireEquipe(int idEquipe, int idCompetition, int serie)
        {
            IdEquipe = idEquipe;
            IdCompetition = idCompetition;
            Serie = serie;
        }

        public StatistiqueComplementaireEquipe(SQLiteDataReader reader)
        {
            IdEquipe = Convert.ToInt32(reader["id_equipe"]);
            IdCompetition = Convert.ToInt32(reader["id_competition"]);
            Serie = Convert.ToInt32(reader["serie"]);
        }

    }
}
