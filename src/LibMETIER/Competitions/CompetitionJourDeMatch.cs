using System;
using System.Data.SQLite;

namespace LibMETIER.Competitions
{
    /// <summary>
    /// Day on which a league matchday or a knockout game is played (table STA_competition_jours_matchs:
    /// id_phase, journee, tour, numero_match (0 = every game), jour_semaine (0 = Sunday), numero_semaine (0 = any week)).
    /// </summary>
    public class CompetitionJourDeMatch
    {
        public CompetitionJourDeMatch(SQLiteDataReader r)
        {
            IdPhase = Convert.ToInt32(r["id_phase"]);
            Journee = Convert.ToInt32(r["journee"]);
            Tour = Convert.ToByte(r["tour"]);
            NumeroMatch = Convert.ToByte(r["numero_match"]);
            JourDeLaSemaine = (DayOfWeek)Convert.ToInt32(r["jour_semaine"]);
            WeekNumber = Convert.ToInt32(r["numero_semaine"]);
        }

        public int IdPhase { get; set; }
        public int Journee { get; set; }
        public byte Tour { get; set; }
        public byte NumeroMatch { get; set; }
        public DayOfWeek JourDeLaSemaine { get; set; }
        /// <summary>ISO week the matchday must fall in, 0 when any week will do.</summary>
        public int WeekNumber { get; set; }
    }
}
