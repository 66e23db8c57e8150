namespace LibSVC.Objectifs
{
    /// <summary>The teams of one championship: its id and the list of its teams.</summary>
    public class EquipesDuChampionnat<TCompetition, TListe>
    {
        public EquipesDuChampionnat(TCompetition idCompetition, TListe listeEquipes)
        {
            IdCompetition = idCompetition;
            ListeEquipes = listeEquipes;
        }

        public TCompetition IdCompetition { get; }
        public TListe ListeEquipes { get; }
    }
}
