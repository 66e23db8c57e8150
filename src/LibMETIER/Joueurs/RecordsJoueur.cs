using LibMETIER.Statistiques;

namespace LibMETIER.Joueurs
{
    /// <summary>
    /// Best single-game marks of a player in a competition phase (null when he holds none).
    /// </summary>
    public class RecordsJoueur
    {
        public int IdJoueur { get; set; }
        public int IdCompetition { get; set; }
        public byte IdPhase { get; set; }
        public StatistiquesRecordJoueur RecordPoints { get; set; }
        public StatistiquesRecordJoueur RecordRebonds { get; set; }
        public StatistiquesRecordJoueur RecordPassesDecisives { get; set; }
    }
}
