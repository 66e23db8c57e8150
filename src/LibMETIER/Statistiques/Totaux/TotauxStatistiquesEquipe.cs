namespace LibMETIER.Statistiques.Totaux
{
    /// <summary>
    /// Leader boards of a team's cumulated player totals in a competition (0: all competitions).
    /// </summary>
    public class TotauxStatistiquesEquipe : TotauxStatistiques
    {
        public int IdEquipe { get; set; }

        public TotauxStatistiquesEquipe(int idCompetition, int idPhase, int idEquipe, bool initialiserLesListes)
            : base(idCompetition, idPhase, initialiserLesListes)
        {
            IdEquipe = idEquipe;
        }
    }
}
