namespace LibMETIER.Statistiques.Totaux
{
    /// <summary>
    /// Leader boards of a competition's cumulated player totals.
    /// </summary>
    public class TotauxStatistiquesCompetition : TotauxStatistiques
    {
        public TotauxStatistiquesCompetition(int idCompetition, int idPhase, bool initialiserLesListes)
            : base(idCompetition, idPhase, initialiserLesListes)
        {
        }
    }
}
