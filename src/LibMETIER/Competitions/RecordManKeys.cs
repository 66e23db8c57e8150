namespace LibMETIER.Competitions
{
    /// <summary>Indexes of the array returned by Recompenses_SVC.RechercherLeRecordManPourCeTypeDeRecompense.</summary>
    public enum RecordManKeys
    {
        IdJoueur = 0,
        NbRecompenses = 1
    }
}
